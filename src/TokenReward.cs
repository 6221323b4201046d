/*
 * Grants a fixed number of revive tokens: GenerateReward copies the serialized localized text into
 * the display properties without setting Icon, and ApplyReward gives the tokens under the revive
 * token item's key.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

#region using
#endregion

[Category("Rewards")]
public class TokenReward : BaseReward
{
	[SerializeField]
	private LocalizedString RewardName;
	[SerializeField]
	private LocalizedString ShortDescription;
	[SerializeField]
	private LocalizedString LongDescription;

	public int tokens = 5;

	public override void GenerateReward()
	{
		RewardNameL = RewardName.Text;
		ShortDescriptionL = ShortDescription.Text;
		LongDescriptionL = LongDescription.Text;
	}

	public override void ApplyReward(string reason)
	{
		// The reason argument is not used here; tokens are given as items rather than credited
		// like coins.
		IdentityHandler.Vault.Give(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken.BrainCloudKey, tokens);
	}

	public override void ApplyReward(string reason, string friend)
	{
		IdentityHandler.Vault.Give(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken.BrainCloudKey, tokens);
	}

	public override ItemCategory AwardCategory
	{
		get
		{
			return ItemCategory.ReviveToken;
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
