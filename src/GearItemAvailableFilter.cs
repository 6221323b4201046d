/*
 * Shop item filter that keeps only gear items the vault does not hold yet and whose previous gear
 * item, if there is one, is already owned. All other item kinds are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

using ElvaRen.Framework;

[Category("Shop")]
public class GearItemAvailableFilter : ItemFilter
{
    public override IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector)
    {
        List<ItemType> validItems = new List<ItemType>();

        foreach (ItemType item in items)
        {
            ItemTypeGear gear = item as ItemTypeGear;
            if (gear == null) continue;

            // A gear item stays locked until the one before it in its chain is owned.
            if (gear.PreviousGearItem != null && IdentityHandler.Vault.Has(gear.PreviousGearItem) == false) continue;

            if (IdentityHandler.Vault.Has(gear)) continue;

            validItems.Add(item);
        }

        return validItems;
    }
}
