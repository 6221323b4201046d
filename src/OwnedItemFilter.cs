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
            // All: fails at the first listed item that is not owned. Any: passes at the first owned
            // one. An empty list passes.
            for (int i = 0; i < _items.Count; i++)
            {
                if (IdentityHandler.Vault.Has(_items[i].Key) == (_option == Option.AllowIfAnyOwned))
                    return _option == Option.AllowIfAnyOwned;
            }
            return _option == Option.AllowIfAllOwned || _items.Count == 0;
        }else
        {
            // All: fails at the first listed item that is owned. Any: passes at the first one not
            // owned. An empty list passes.
            for(int i = 0; i < _items.Count; i++)
            {
                if (IdentityHandler.Vault.Has(_items[i].Key) != (_option == Option.AllowIfAnyNotOwned))
                    return _option == Option.AllowIfAnyNotOwned;
            }
            return _option == Option.AllowIfAllNotOwned || _items.Count == 0;
        }
    }
}
