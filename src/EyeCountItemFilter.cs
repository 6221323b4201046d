/*
 * Shop item filter that keeps, in order, only items whose EyeCount is at most the selector's
 * CurrentEyeCount. For example, with a count of 3, an item needing 4 is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ElvaRen.Framework;

[Category("Shop")]
public class EyeCountItemFilter : ItemFilter
{
    public override IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector)
    {
        List<ItemType> validItems = new List<ItemType>();

        foreach (ItemType item in items)
        {
            if (item.EyeCount <= selector.CurrentEyeCount) validItems.Add(item);
        }

        return validItems;
    }
}
