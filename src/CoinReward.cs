/*
 * Fixed coin reward: GenerateReward copies the serialized localized text into the display
 * properties and leaves Icon unchanged, and both ApplyReward overloads credit the same coin count
 * under the given reason.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

#region using
#endregion

[Category("Rewards")]
public class CoinReward : BaseReward
{
	[SerializeField]
	private LocalizedString RewardName;
	[SerializeField]
	private LocalizedString ShortDescription;
	[SerializeField]
	private LocalizedString LongDescription;

	public int coins = 100;

	public override void GenerateReward()
	{
		RewardNameL = RewardName.Text;
		ShortDescriptionL = ShortDescription.Text;
		LongDescriptionL = LongDescription.Text;
	}

	public override void ApplyReward(string reason)
	{
		IdentityHandler.Vault.Credit(reason, (uint)coins);
	}

	/// <summary>
	/// The friend argument is ignored, so the payout matches the single-argument overload.
	/// </summary>
	public override void ApplyReward(string reason, string friend)
	{
		IdentityHandler.Vault.Credit(reason, (uint)coins);
	}

	public override ItemCategory AwardCategory
	{
		get
		{
			return ItemCategory.Gold;
		}
	}

	public override float Rarity
	{
		get
		{
			return 0.0f;
		}
	}
}
