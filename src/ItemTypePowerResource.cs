/*
 * Power resource that reports whether its power is unlocked in the current save and how many eyes
 * it requires.
 */
using UnityEngine;
using ElvaRen.Framework;

[System.Serializable]
[Category("Powers")]
public class ItemTypePowerResource : ItemType {
    public ItemCategory PowerKey;
    
    public int RequiresEyes 
    {
        get { return requiresEys; }
    }

    [SerializeField] private int requiresEys;

    /// <summary>
    /// Returns false when there is no save game. Otherwise PowerKey is matched against the bomb,
    /// shield and bezerk resources in ItemLibrary, and the matching unlock flag is read from the
    /// save; kiosk mode makes those flags report true. A key that matches none of them gives false.
    /// </summary>
    public bool IsUnlocked(){
        
        if (MonoSingleton<SessionHandler>.Instance.SaveGame == null) return false;
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource.PowerKey 
            && MonoSingleton<SessionHandler>.Instance.SaveGame.BombsUnlocked) 
            return true;
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource.PowerKey && MonoSingleton<SessionHandler>.Instance.SaveGame.ShieldUnlocked) 
            return true;
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource.PowerKey && MonoSingleton<SessionHandler>.Instance.SaveGame.BezerkUnlocked) 
            return true;
        return false;
    }
}
