/*
 * Item with effects that stores the key of its paired item.
 */
using System;

[Serializable]
public class ItemTypeUpgradePair : ItemTypeWithEffects {
    
    public string PairKey;
}
