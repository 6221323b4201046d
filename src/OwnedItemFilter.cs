using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

/// <summary>
/// Lets a rule set through depending on whether the listed items are owned in the vault.
/// </summary>
public class OwnedItemFilter : RuleSetFilter
{
    enum Option
    {
        AllowIfAllOwned,
        AllowIfAnyOwned,
        AllowIfAllNotOwned,
        AllowIfAnyNotOwned
    }

    [SerializeField] private Option _option;
    [SerializeField] private List<ItemType> _items;

    public override bool CanUseRuleSet(ShopItemSelector selector)
    {
        if (_option == Option.AllowIfAllOwned || _option == Option.AllowIfAnyOwned)
        {
            // Returns on the first listed item that is not owned; an empty list passes.
            for (int i = 0; i < _items.Count; i++)
            {
                if (IdentityHandler.Vault.Has(_items[i].Key) == false)
                    return false;

                if (_option == Option.AllowIfAnyOwned)
                    return true;
            }
            return true;
        }else
        {
            // Returns on the first listed item that is owned; an empty list passes.
            for(int i = 0; i < _items.Count; i++)
            {
                if (IdentityHandler.Vault.Has(_items[i].Key))
                    return false;

                if (_option == Option.AllowIfAnyNotOwned)
                    return true;
            }
            return true;
        }
    }
}
