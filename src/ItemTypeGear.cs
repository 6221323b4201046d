/*
 * Gear items form a doubly linked upgrade chain through their previous and next links, which
 * SetNextGearItem fills in. GetHighestLevelGear walks that chain against the player's vault.
 * GetStackedListOfItemEffects then gathers effects from the bottom of the chain up to the level it
 * returns. IsShown and IsEquipped compare this item with the vanity handler's current item for the
 * item's category.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

public class ItemTypeGear : ItemTypeWithEffects {
	[SerializeField] private VanityEffect _vanityEffect;

	[SerializeField, HideInInspector] private ItemTypeGear m_previousGearItem;
	[SerializeField, HideInInspector] private ItemTypeGear m_nextGearItem;
	[SerializeField, HideInInspector] private int m_gearLevel = -1;

	public VanityEffect VanityEffect { get { return _vanityEffect; } }
	public ItemTypeGear PreviousGearItem { get { return m_previousGearItem; } }
	public int GearLevel { get { return m_gearLevel; } }

	public void SetNextGearItem(ItemTypeGear nextGear) {
		m_nextGearItem = nextGear;
		// The back link is set here as well, so one call per link builds both directions.
		nextGear.m_previousGearItem = this;
	}
	public void SetGearLevel(int gearLevel) {
		m_gearLevel = gearLevel;
	}

	/// <summary>
	/// When this level is owned, walk forward while the next level is also owned: owning levels 1–3
	/// of 5 and starting at 1 gives 3. When it is not owned, walk back and return the first level
	/// whose predecessor is owned: starting at 5 gives 4. When nothing is owned, the first level is
	/// returned.
	/// </summary>
	public ItemTypeGear GetHighestLevelGear() {
		ItemTypeGear highestLevelGear = this;

		//We already own a higher level gear
		if(IdentityHandler.Vault.Has(this)) {
			//Loop frontwards, stop when the gear level is the highest we own.
			while(highestLevelGear.m_nextGearItem != null && IdentityHandler.Vault.Has(highestLevelGear.m_nextGearItem)) {
				highestLevelGear = highestLevelGear.m_nextGearItem;
			}
		}
		//We don't own a higher level gear yet
		else {
			while(highestLevelGear.m_previousGearItem != null) {
				// Found the current highest gear level that we own. Return it.
				if(IdentityHandler.Vault.Has(highestLevelGear.m_previousGearItem)) {
					return highestLevelGear;
				}

				highestLevelGear = highestLevelGear.m_previousGearItem;
			}
		}

		return highestLevelGear;
	}

	public List<ItemEffect> GetStackedListOfItemEffects() {
		List<ItemEffect> listOfEffects = new List<ItemEffect>();

		GetHighestLevelGear().RecursivePopulateStackedEffectList(ref listOfEffects);

		return listOfEffects;
	}

	/// <summary>
	/// Recursion reaches the lowest level before adding anything, so effects are listed from the
	/// lowest level up to this one.
	/// </summary>
	private void RecursivePopulateStackedEffectList(ref List<ItemEffect> effectList) {
		if(m_previousGearItem != null) {
			m_previousGearItem.RecursivePopulateStackedEffectList(ref effectList);
		}

		effectList.AddRange(ItemEffects);
	}

	public bool IsShown() {
		if(LemmyVanityItemsHandler.Instance == null) return false;

		// Categories are tested in the order Body, Eye, Trail, Tentacle; an item with several
		// flags is judged only by the first one that matches.
		if(IsCategory(ItemCategory.Body)) return LemmyVanityItemsHandler.Instance.ShownAccessory == this;
		if(IsCategory(ItemCategory.Eye)) return LemmyVanityItemsHandler.Instance.ShownEye == this;
		if(IsCategory(ItemCategory.Trail)) return LemmyVanityItemsHandler.Instance.ShownTrail == this;
		if(IsCategory(ItemCategory.Tentacle)) return LemmyVanityItemsHandler.Instance.ShownTentacle == this;

		return false;
	}

	public bool IsEquipped() {
		if(LemmyVanityItemsHandler.Instance == null) return false;

		if(IsCategory(ItemCategory.Body)) return LemmyVanityItemsHandler.Instance.GetEquippedItem(VanityType.Body) == this;
		if(IsCategory(ItemCategory.Eye)) return LemmyVanityItemsHandler.Instance.GetEquippedItem(VanityType.Eye) == this;
		if(IsCategory(ItemCategory.Trail)) return LemmyVanityItemsHandler.Instance.GetEquippedItem(VanityType.Trail) == this;
		if(IsCategory(ItemCategory.Tentacle)) return LemmyVanityItemsHandler.Instance.GetEquippedItem(VanityType.Tentacle) == this;

		return false;
	}
}
