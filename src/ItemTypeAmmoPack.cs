/*
 * Ammo pack for a single power type.
 */
using UnityEngine;
using System;
using ElvaRen.Framework;

[Category("Items")]
public class ItemTypeAmmoPack : ItemType {
    public LemmyPower PowerType;

	/// <summary>
	/// Purchase is allowed only once the ItemLibrary power resource matching PowerType reports that
	/// it is unlocked.
	/// </summary>
	public override bool CanBuy()
	{
	    switch (PowerType)
	    {
	        case LemmyPower.PowerBomb: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource.IsUnlocked(); 
            case LemmyPower.PowerShield: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource.IsUnlocked(); 
            case LemmyPower.AutoClaw: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource.IsUnlocked(); 
            // Any other power value throws instead of returning false.
            default: throw new ArgumentOutOfRangeException();
	    }
	}
}
