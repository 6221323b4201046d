/*
 * Grants one of three power resources, chosen at random, or its coin value when that resource is
 * still locked. GenerateReward picks the resource and fills the display text and icon for it, then
 * swaps in coin text if the resource is locked. ApplyReward gives the stored resource or credits
 * coins. GenerateReward must run before ApplyReward, and AwardCategory returns the default until
 * it has run, since both read the resource it stores.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

#region using
#endregion

[Category("Rewards")]
public class AmmoReward : BaseReward
{
	/// <summary>
	/// Set only by GenerateReward, and null until then.
	/// </summary>
	private ItemTypePowerResource selectedResource;
	public LocalizedString BezerkRewardName;
	public LocalizedString BezerkShortDescription;
	public LocalizedString BezerkLongDescription;
	public LocalizedString BombRewardName;
	public LocalizedString BombShortDescription;
	public LocalizedString BombLongDescription;
	public LocalizedString ShieldRewardName;
	public LocalizedString ShieldShortDescription;
	public LocalizedString ShieldLongDescription;
	public AtlasIcon PayoutIcon;
	/// <summary>
	/// Units of the resource given, and also the multiplier on its price for the coin payout.
	/// </summary>
	public int Amount = 1;

	public override void GenerateReward()
	{
		selectedResource = GetRandomResource();

		if (!selectedResource.IsUnlocked())
		{
			GlobalLocalizationsManager.ItemStringsContainer rewardsText = GlobalLocalizationsManager.Instance.Rewards.GetRandomRewardStringSet();

			// Coin value of the locked resource, e.g. Price 50 and Amount 2 give 100 coins and a
			// name of "100 " followed by the localized coin word.
			uint coins = (uint)(selectedResource.Price * Amount);
			RewardNameL = coins + " " + rewardsText.CoinsReplacementName.Text;
			ShortDescriptionL = rewardsText.CoinsReplacementShortDescription.Text;
			LongDescriptionL = rewardsText.CoinsReplacementLongDescription.Text;
			Icon = PayoutIcon;
		}
	}

	public override void ApplyReward(string reason)
	{
		GiveReward(reason);
	}

	public override void ApplyReward(string reason, string friend)
	{
		GiveReward(reason);
	}

	private void GiveReward(string reason)
	{
		// Unlock state is read again here at apply time, not taken from GenerateReward.
		if (selectedResource.IsUnlocked())
		{
			IdentityHandler.Vault.Give(selectedResource.BrainCloudKey, Amount);
		}
		else
		{
			IdentityHandler.Vault.Credit(reason, (uint)(selectedResource.Price * Amount));
		}
	}

	private ItemTypePowerResource GetRandomResource()
	{
		// Integer Range excludes the upper bound, so index is 0, 1 or 2 and the three resources
		// are equally likely.
		int index = Random.Range(0, 3);
		switch (index)
		{
			case 0:
				RewardNameL = BezerkRewardName.Text;
				ShortDescriptionL = BezerkShortDescription.Text;
				LongDescriptionL = BezerkLongDescription.Text;
				Icon = ItemLibrary.Instance.bezerkResource.icon;
				return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource;
			case 1:
				RewardNameL = BombRewardName.Text;
				ShortDescriptionL = BombShortDescription.Text;
				LongDescriptionL = BombLongDescription.Text;
				Icon = ItemLibrary.Instance.bombResource.icon;
				return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource;
			default:
				RewardNameL = ShieldRewardName.Text;
				ShortDescriptionL = ShieldShortDescription.Text;
				LongDescriptionL = ShieldLongDescription.Text;
				Icon = ItemLibrary.Instance.shieldResource.icon;
				return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource;
		}
	}

	public override ItemCategory AwardCategory
	{
		get
		{
			if (selectedResource != null)
			{
				if (selectedResource.IsUnlocked())
				{
					return selectedResource.Category;
				}
				return ItemCategory.Gold;
			}

			return default(ItemCategory);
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
