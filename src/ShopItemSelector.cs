/*
 * Picks the three items offered in the shop. Each call to FindItems rebuilds the candidate pool
 * from the purchasable items: prohibited categories and items rejected by the optional ItemFilter
 * predicate are dropped. Forced items take their slots directly and are taken out of the pool.
 * Each remaining slot walks its list of rule-set holders, and every item picked is also taken out
 * of the pool, so later slots cannot repeat it.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.CSPSolver;
using ElvaRen.Tentacles2Touch;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using JsonFx.Json;

[Category("Shop")]
public class ShopItemSelector : ScriptableObject
{
    /// <summary>
    /// One entry for each of slot1, slot2 and slot3.
    /// </summary>
    private const int ItemsToSelect = 3;
    private readonly List<ItemType> NormalItems = new List<ItemType>(100);
    [EnumMask]
    [SerializeField]
    private ItemCategory prohibitedItemCategories;

    /// <summary>
    /// Rebuilt on every FindItems call from prohibitedItemCategories.
    /// </summary>
    private ItemCategory finalProhibitedList;

    [SerializeField] private List<RuleSetHolder> slot1;
    [SerializeField] private List<RuleSetHolder> slot2;
    [SerializeField] private List<RuleSetHolder> slot3;

    /// <summary>
    /// Optional extra predicate applied after the category exclusion. JsonIgnore keeps it out of
    /// JsonFx serialization.
    /// </summary>
    [JsonIgnore]
    public Func<ItemType, bool> ItemFilter;

    /// <summary>
    /// This is the shared pool that every slot draws from. Picks shrink it during a single
    /// FindItems call.
    /// </summary>
    private readonly List<ItemType> ItemsToSelectFrom = new List<ItemType>();
    private readonly List<ItemType> ItemsYouCanAfford = new List<ItemType>();
    private readonly List<ItemType> ItemsYouCannotAfford = new List<ItemType>();

    public ItemCategory ProhibitedItemCategories
    {
        get { return prohibitedItemCategories; }
        set { prohibitedItemCategories = value; }
    }

    public int CurrentDifficulty { get; set; }
    public int CurrentPitstop { get; set; }
    public int CurrentGold { get; set; }
    public int CurrentEyeCount { get; set; }
    public ItemType forcedItem1 { get; set; }
    public ItemType forcedItem2 { get; set; }
    public ItemType forcedItem3 { get; set; }

    public ItemType[] FindItems()
    {
        NormalItems.Clear();
        foreach(ItemType item in ItemLibrary.PurchasableItems())
        {
            NormalItems.Add(item);
        }
        
        ItemsToSelectFrom.Clear();
        ItemsYouCanAfford.Clear();
        ItemsYouCannotAfford.Clear();

        finalProhibitedList = 0;

        finalProhibitedList |= prohibitedItemCategories;

        // Start with all products
        IEnumerable<ItemType> firstEnum = NormalItems;

        // Prohibited item categories
        if(finalProhibitedList != 0)
        {
            // Drops items that IsCategory reports as matching the prohibited mask. The check is
            // skipped when the mask is zero.
            firstEnum = firstEnum.Where(i => i.IsCategory(ProhibitedItemCategories) == false);
        }

        IEnumerable<ItemType> filteredItems = firstEnum;

        if(ItemFilter != null)
        {
            filteredItems = filteredItems.Where(ItemFilter);
        }

        // Copies the filtered items into the pool, which also runs the lazy Where chains once.
        ItemsToSelectFrom.AddRange(filteredItems);

        // Add items to affordable lists
        for(int i = 0; i < ItemsToSelectFrom.Count; ++i)
        {
            ItemType check = ItemsToSelectFrom[i];

            // An item priced exactly at CurrentGold counts as affordable.
            if(check.Price <= CurrentGold)
            {
                ItemsYouCanAfford.Add(check);
            }else
            {
                ItemsYouCannotAfford.Add(check);
            }
        }
        

        ItemType[] items = new ItemType[ItemsToSelect];

        // Forced items are removed before any slot picks. This also removes other hammers, and
        // gear in the same category, so no slot offers a clash with them.
        RemoveSelectedItem(forcedItem1);
        RemoveSelectedItem(forcedItem2);
        RemoveSelectedItem(forcedItem3);

        // Slots are filled in order 1, 2, 3, so an earlier slot's pick is already gone from the
        // pool when a later slot chooses. A slot is null if none of its rule sets yields an item.
        items[0] = forcedItem1 ?? GetOfferFromRuleSet(slot1);
        items[1] = forcedItem2 ?? GetOfferFromRuleSet(slot2);
        items[2] = forcedItem3 ?? GetOfferFromRuleSet(slot3);

        // Forced items are cleared, so they apply to one FindItems call only.
        forcedItem1 = null;
        forcedItem2 = null;
        forcedItem3 = null;

        return items;
    }

    [Serializable]
    class RuleSetHolder
    {
        [SerializeField] private List<RuleSetFilter> _rulesetFilters;
        [SerializeField] private List<ItemFilter> _itemFilters;
        public ShopOfferRuleSet RuleSet;

        /// <summary>
        /// Every non-null filter must pass. Null entries are ignored, and an empty list passes.
        /// </summary>
        public bool CanUseRuleSet(ShopItemSelector selector)
        {
            for (int i = 0; i < _rulesetFilters.Count; i++)
            {
                if (_rulesetFilters[i] != null && _rulesetFilters[i].CanUseRuleSet(selector) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// With no item filters, the passed list itself is returned. Otherwise each filter takes
        /// the previous filter's output, and the result is copied into a new list.
        /// </summary>
        public List<ItemType> FilterItems(List<ItemType> itemList, ShopItemSelector selector)
        {
            if (_itemFilters == null || _itemFilters.Count == 0)
                return itemList;

            IEnumerable<ItemType> items = itemList;
            foreach(ItemFilter filter in _itemFilters)
            {
                items = filter.FilterItems(items, selector);
            }

            return new List<ItemType>(items);
        }
    }

    /// <summary>
    /// Tries the holders in order. A holder whose conditions fail is skipped. A holder whose rules
    /// all return null falls through to the next one. With no holders, the result is null.
    /// </summary>
    private ItemType GetOfferFromRuleSet(List<RuleSetHolder> rulesets)
    {
        for (int i = 0; i < rulesets.Count; i++)
        {
            // The last holder is always tried, whatever its conditions say. For example, with
            // three holders where the first fails and the second yields nothing, the third is
            // still used.
            if (i == rulesets.Count - 1 || rulesets[i].CanUseRuleSet(this))
            {
                List<ItemType> items = rulesets[i].FilterItems(ItemsToSelectFrom, this);
                // Each rule gets a score of its InvokeChance times a fresh Random.value in [0, 1],
                // so a rule with zero chance always scores zero.
                WeightedRandomEnumerator<OfferRuleWithChance> ruleSetEnum = new WeightedRandomEnumerator<OfferRuleWithChance>(
                    rulesets[i].RuleSet.Rules,
                    entry => entry.InvokeChance * Random.value);

                foreach (OfferRuleWithChance rule in ruleSetEnum)
                {
                    rule.OfferRule.SetOptions(this);
                    ItemType itemRes = rule.OfferRule.CreateItem(items);

                    if (itemRes != null)
                    {
                        // The pick and its related hammers or gear leave the pool before later
                        // slots run.
                        RemoveSelectedItem(itemRes);

                        return itemRes;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Ignores null. Removes the item itself, plus every hammer when it is a hammer, and every gear
    /// that IsCategory matches against its Category when it is gear.
    /// </summary>
    private void RemoveSelectedItem(ItemType itemToRemove)
    {
        if (itemToRemove == null)
        {
            return;
        }

        // Walks backwards, so a removal at i only disturbs entries that were already checked.
        for (int i = ItemsToSelectFrom.Count - 1; i >= 0; i--)
        {
            ItemType check = ItemsToSelectFrom[i];

            if (check is ItemTypeHammer && itemToRemove is ItemTypeHammer || check is ItemTypeGear && itemToRemove is ItemTypeGear && check.IsCategory(itemToRemove.Category) || check == itemToRemove)
            {
                ItemsToSelectFrom.RemoveSwapLastAt(i);

                // The affordability lists are kept in step with the pool.
                ItemsYouCanAfford.RemoveSwapLast(check);
                ItemsYouCannotAfford.RemoveSwapLast(check);
            }
        }
    }
}
