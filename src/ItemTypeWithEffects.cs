/*
 * Abstract item that carries an array of effects. Purchase is blocked when the item is already
 * owned or when any non-null effect is restricted. For gear, the effect descriptions are added to
 * the description.
 */
using System;
using UnityEngine;

using ElvaRen.Tentacles2Touch;

[System.Serializable]
public abstract class ItemTypeWithEffects : ItemType {
	[SerializeField] private ItemEffect[] _itemEffects = new ItemEffect[0];

	public ItemEffect[] ItemEffects { get { return _itemEffects; } }

	public override bool CanBuy() {
        if (IdentityHandler.Vault.Has(Key)) return false;

		for(int i = 0; i < _itemEffects.Length; i++) {
			if(_itemEffects[i] != null && _itemEffects[i].IsRestricted()) {
				return false;
			}
		}
		
		return true;
	}

	public override string Description {
		get {
			// Only the first two effect descriptions are added, each on its own line; a gear item
			// with three effects shows two.
			if(ItemEffects.Length > 0 && IsCategory(ItemCategoryMask.Gear)) {
				if(ItemEffects.Length == 1) {
					return base.Description + "\n" + ItemEffects[0].Description;
				}
				else {
					return base.Description + "\n" + ItemEffects[0].Description + "\n" + ItemEffects[1].Description;	
				}
			}
			else {
				return base.Description;
			}
		}
	}
}
