/*
 * Offers a random vanity item the player does not yet own within configured price and rarity
 * ranges, falling back to a fixed coin payout when none qualifies. GenerateReward chooses the item
 * and fills the display text and icon. ApplyReward, AwardCategory and Rarity all branch on that
 * stored choice, so GenerateReward must run first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

#region using
#endregion

[Category("Rewards")]
public class VanityReward : BaseReward
{
	public float RarityMin;
	public float RarityMax;

	public int PriceMin;
	public int PriceMax;

	/// <summary>
	/// Coins shown and credited when no vanity item qualifies.
	/// </summary>
	public int payoutValue;

	private ItemType itemToGive;
	public LocalizedString CoinsRewardName;
	public LocalizedString CoinsShortDescription;
	public LocalizedString CoinsLongDescription;

	public override void GenerateReward()
	{
		GenerateRandomUpgrade();
		if (itemToGive != null)
		{
			RewardNameL = itemToGive.Name;
			ShortDescriptionL = itemToGive.ShortDescription;
			LongDescriptionL = itemToGive.Description;
			Icon = itemToGive.icon;
		}
		else
		{
			uint coins = (uint)payoutValue;
			RewardNameL = coins + " " + CoinsRewardName.Text;
			ShortDescriptionL = CoinsShortDescription.Text;
			LongDescriptionL = CoinsLongDescription.Text;
			Icon = null;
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
		if (itemToGive != null)
		{
			IdentityHandler.Vault.Give(itemToGive.BrainCloudKey, 1);
			// Besides granting one unit, the item is also passed to PitStopFlow.
			PitStopFlow.Instance.AddNewItem(itemToGive);
		}
		else
		{
			// Credits the payoutValue coins that GenerateReward showed.
			IdentityHandler.Vault.Credit(reason, (uint)payoutValue);
		}
	}

	private void GenerateRandomUpgrade()
	{
		List<ItemType> upgradeToUnlock = new List<ItemType>();

		foreach (ItemType item in MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.VanityItems)
		{
			// All four bounds are inclusive, e.g. PriceMin 100 and PriceMax 500 accept an item
			// priced 500; items the vault already has are skipped.
			if (item.Price <= PriceMax &&
				item.Price >= PriceMin &&
				item.rarity <= RarityMax &&
				item.rarity >= RarityMin &&
				!IdentityHandler.Vault.Has(item.Key))
			{
				upgradeToUnlock.Add(item);
			}
		}

		// Uniform pick: Range excludes Count, so every index from 0 to Count - 1 can be drawn.
		if (upgradeToUnlock.Count != 0)
			itemToGive = upgradeToUnlock[UnityEngine.Random.Range(0, upgradeToUnlock.Count)];
		else
		{
			itemToGive = null;
		}
	}

	/// <summary>
	/// With no item chosen, including before GenerateReward, this reports Gold and Rarity reports
	/// 0.
	/// </summary>
	public override ItemCategory AwardCategory
	{
		get
		{
			return itemToGive == null ? ItemCategory.Gold : itemToGive.Category;
		}
	}

	public override float Rarity
	{
		get
		{
			return itemToGive == null ? 0.0f : itemToGive.rarity;
		}
	}
}
