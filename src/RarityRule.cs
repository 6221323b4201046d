/*
 * Offer rule that picks one option through SelectRandomWithWeighedIndex keyed on Chance. It then
 * keeps the items whose rarity matches that option's Value1 and that fall in AllowedCategories.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using ElvaRen.Tentacles2Touch;

[Category("Shop")]
public class RarityRule : OfferRule
{
    [EnumMask]
    public ItemCategory AllowedCategories;

    public override ItemType CreateItem(IEnumerable<ItemType> items)
    {
        RuleOption selectedRule = options.SelectRandomWithWeighedIndex(r => r.Chance);
        // Rarity is a float, so equality is tested within Mathf.Epsilon. For example, with Value1
        // = 2, only items of rarity 2 are kept.
        items = items.Where((i) => Math.Abs(i.rarity - selectedRule.Value1) < Mathf.Epsilon && i.IsCategory(AllowedCategories));
        return base.CreateItem(items);
    }
}
