using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

/// <summary>
/// Game settings tuned by design, loaded from Resources/TweakableData.
/// </summary>
public class TweakableData : ScriptableObject
{
	public static TweakableData Instance
	{
		get { return Resources.Load<TweakableData>("TweakableData"); }
	}

	public int initialReviveTokens;
	public float whenIsItemRare = 3f;
	public bool IAP_Disallowed;
	public int EyesBeforeRateRequest;
	public SprintTier EndlessTier;
	public ShopkeeperMessage[] inPitstopTipsInOrderMessages = new ShopkeeperMessage[0];

	public float spawnEggBetweenPitstopsWeight;
	public float spawnHammerBetweenPitstopsWeight;
	public float spawnReviveTokenBetweenPistopsWeight;
	public float spawnNothingBetweenPistopsWeight;
	/// <summary>
	/// Scales the revive token weight by the number of tokens the player holds.
	/// </summary>
	public AnimationCurve spawnReviveTokenStockpileModifier = new AnimationCurve();
}
