/*
 * Rule-set condition that passes only when the current sprint tier's number is in _allowedTiers,
 * so an empty list never passes.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class TierFilter : RuleSetFilter
{
    [SerializeField] private List<int> _allowedTiers;

    public override bool CanUseRuleSet(ShopItemSelector selector)
    {
        return _allowedTiers.Contains(SprintTier.CurrentTier.TierNumber);
    }
}
