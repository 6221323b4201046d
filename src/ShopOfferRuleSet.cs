/*
 * Asset listing offer rules, each paired with an InvokeChance. ShopItemSelector scores the rules
 * with these chances and asks them in turn to create an item. Filter exposes the assigned
 * ShopItemFilter read-only.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;


[Category("Shop")]
public class ShopOfferRuleSet : ScriptableObject
{
    [SerializeField]
    private List<OfferRuleWithChance> _rules;
    [SerializeField]
    private ShopItemFilter _itemFilter;

    public List<OfferRuleWithChance> Rules
    {
        get { return _rules; }
        set { _rules = value; }
    }

    public ShopItemFilter Filter
    {
        get { return _itemFilter; }
    }
}

[System.Serializable]
public class OfferRuleWithChance
{
    /// <summary>
    /// Range limits inspector input to 0..1, and 0 makes the rule's score always zero.
    /// </summary>
    [SerializeField, Range(0, 1f)]
    private float invokeChance;
    [SerializeField]
    private OfferRule offerRule;

    public float InvokeChance
    {
        get { return invokeChance; }
        set { invokeChance = value; }
    }

    public OfferRule OfferRule
    {
        get { return offerRule; }
        set { offerRule = value; }
    }
}
