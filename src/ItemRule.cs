/*
 * Offer rule that limits the candidates to its AllowedItems list before the base class makes its
 * random pick.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

[Category("Shop")]
public class ItemRule : OfferRule
{
    public List<ItemType> AllowedItems;

    public override ItemType CreateItem(IEnumerable<ItemType> items)
    {
        // Intersect keeps distinct candidates that also appear in AllowedItems, in the order of
        // the incoming sequence.
        items = items.Intersect(AllowedItems);       
       
        return base.CreateItem(items);
    }
}
