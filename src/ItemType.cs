/*
 * Abstract ScriptableObject base for shop items, holding localized texts, price, quantity,
 * discount, category flags and store keys. Identity comes from BrainCloudKey, which is _iapKey
 * when set and otherwise the asset name; Equals and GetHashCode both use it. Key resolves the same
 * way from _iapKeyGoogle. CreateDiscoutItem clones the asset, so a discounted copy keeps that
 * identity but gets its own lower price. Subclasses change purchase rules by overriding CanBuy,
 * and some override Description.
 */
using JsonFx.Json;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;

using ElvaRen.Tentacles2Touch;

[System.Serializable]
[Category("Items")]
public abstract class ItemType : ScriptableObject, IOffer {
	
	// LEGACY DATA DEFAULTS
	
	[JsonIgnore]
	public LocalizedString nameK;
	
	[JsonIgnore]
	public LocalizedString shortDescriptionK;
	
	[JsonIgnore]
	public LocalizedString descriptionK;
	
	public int EyeCount = 0;
	
	public int Difficulty = 0;
	
	public bool NotAvailableOnWP = false;
	
	[JsonIgnore]
	public GameObject pickupPrefab;
	
	[SerializeField] private string _itemKey;
	
	[SerializeField] private ItemCategory _category;
	
	[SerializeField] private int _price;
	
	[SerializeField] private int _priority;
	
	[SerializeField] private float _discount;
	
	[SerializeField] private int _sentientID;
	
	[SerializeField] private bool _oneTimeBuy;
	
	[JsonIgnore]
	public AtlasIcon icon;
	
	[Range(1f, 4f)]
	public float rarity = 1;
	/// <summary>
	/// rarity is compared with a global threshold from TweakableData; for example, rarity 2.5
	/// against a threshold of 2 counts as rare.
	/// </summary>
	public bool IsRare { get { return rarity >= TweakableData.Instance.whenIsItemRare; }}

	[SerializeField] private string _iapKey = string.Empty;
	
	[SerializeField] private string _iapKeyGoogle = string.Empty;
	
	[SerializeField] private int _quantity = 1;

	public string Name { get { return nameK.Text; } }
	public virtual string Description { get { return descriptionK.Text; } }
	public string ShortDescription { get { return shortDescriptionK.Text; } }

	public virtual bool CanBuy(){
		return true;
	}
	/// <summary>
	/// The category is a flag set, so this matches when any bit is shared; an item flagged with two
	/// categories passes for either one.
	/// </summary>
	public bool IsCategory(ItemCategory category) { return (category & _category) != 0; }
	public bool IsCategory(ItemCategoryMask category) { return ((int)category & (int)_category) != 0; }
	public string Key { 
		get
		{
			// A non-empty Google IAP key wins; otherwise Unity's object-to-bool conversion picks
			// the asset name, or an empty string for a destroyed object.
			if(_iapKeyGoogle != string.Empty)
			{
				return _iapKeyGoogle;
			}
			else
			{
				return (this)?name:string.Empty;
			}
		}
		set
		{
			// The setter renames the asset, which changes Key only while no Google key is set.
			if(name != value)
			{
				name = value; 
			}
		}
	}
	
	public string BrainCloudKey {
		get { 
			// Works like Key, but uses _iapKey; this value drives equality and hashing.
			if(_iapKey != string.Empty){
				return _iapKey;
			}else{
				return (this)?name:string.Empty; 
			}
		}
		set{
			name = value;
		}
		}
	
	public string ItemBundleKey { 
		get { return _itemKey; }
		set { _itemKey = value; }
	}

	public ItemCategory Category
	{
		get { return _category; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	public int Quantity {
		get { return _quantity; }
		set { _quantity = value; }
	}


	public int Priority {
		get { return _priority; }
		set { _priority = value; }
	}
	
	/// <summary>
	/// 1.0 == 100%
	/// </summary>
	public float Discount {
		get { return _discount; }
		set { _discount = value; }
	}

	public int SentientID
	{
		get { return _sentientID; }
	}

	public bool OneTimeBuy {
		get { return _oneTimeBuy; }
		set { _oneTimeBuy = value; }
	}

	/// <summary>
	/// Two distinct assets, or an asset and its discounted clone, are equal whenever their
	/// BrainCloudKey strings match.
	/// </summary>
	public override bool Equals(object o) {
		ItemType other = o as ItemType;
		if (other != null) {
			return this.BrainCloudKey.Equals(other.BrainCloudKey);
		}
		return false;
	}

	public override int GetHashCode() {
		return BrainCloudKey.GetHashCode();
	}

	public override string ToString() {
		// For example, key "A" with bundle key "B" gives "A (B)"; with no bundle key it gives just
		// "A".
		return string.IsNullOrEmpty(_itemKey) ? (BrainCloudKey) : (BrainCloudKey + " (" + _itemKey + ")");
	}
	
	/// <summary>
	/// Coppies the item type in memory and applies a discount to it. Iterations on this new 'item type' will not affect in-game item types.
	/// </summary>
	public ItemType CreateDiscoutItem(float discount)
	{
		ItemType discountedItem = Instantiate(this) as ItemType;
		// Writing BrainCloudKey into the clone's name keeps the clone equal to this item even if
		// Unity renamed the copy.
		discountedItem.BrainCloudKey = BrainCloudKey;
		discountedItem.Discount = discount;
		// The discount comes off the clone's price only; for example, price 100 with discount 0.25
		// becomes 100 - 25 = 75.
		discountedItem.Price = discountedItem.Price - Mathf.RoundToInt(discountedItem.Price*discount);
		return discountedItem;
	}
}
