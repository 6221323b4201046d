/*
 * Base asset for shop filters that narrow an item sequence using the selector's state; a rule-set
 * holder chains these filters in order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ElvaRen.Framework;

[Category("Shop")]
public abstract class ItemFilter : ScriptableObject
{
    public abstract IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector);
}
