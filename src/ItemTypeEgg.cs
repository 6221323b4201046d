/*
 * Egg item with hammer keys and a hatch time in days.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

[System.Serializable]
public class ItemTypeEgg : ItemType {
	public LocalizedString MatchText;

	public ItemEffectEgg eggEffect;
	
	[SerializeField] private string _googleHammerKey;
	/// <summary>
	/// HammerKey reads and writes the Google field, while HammerKeyBC only reads the iOS field.
	/// </summary>
	public string HammerKey
	{
		get{
			return _googleHammerKey;
		}
		set{
			_googleHammerKey = value;
		}
	}
	
	[SerializeField] private string _iOSHammerKey;
	public string HammerKeyBC
	{
		get{
			return _iOSHammerKey;
		}
	}
	
	[SerializeField] private float _daysToHatch;
	public float DaysToHatch
	{
		get {return _daysToHatch;}
		set {_daysToHatch = value;}
	}
	
	/// <summary>
	/// Delegates to the reward giver stored in eggEffect.
	/// </summary>
	public BaseReward GenerateReward(){
		return eggEffect.reward.GenerateReward();
	}

}
