/*
 * Base asset for conditions that decide whether a slot's rule set may be used, given the
 * selector's state.
 */
using UnityEngine;
using ElvaRen.Framework;

[Category("Shop")]
public abstract class RuleSetFilter : ScriptableObject
{
    public abstract bool CanUseRuleSet(ShopItemSelector selector);
}
