/*
 * In-app purchasable hammer tied to an egg through EggKey, which the attribute marks as an
 * ItemTypeEgg key; it can be flagged to be bought only with real money.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;

using ElvaRen.Tentacles2Touch;

[System.Serializable]
[Category("Items")]
public class ItemTypeHammer : ItemType, IInAppPurchasable {
	[ItemTypeKeyAttribute(typeof(ItemTypeEgg))]
	public string EggKey;
	
	[SerializeField] private LocalizedString _purchasedMessage;
	
	public bool OnlyBuyWithRealMoney;
	
	[SerializeField] private LocalizedString _salesPitch;

	public LocalizedString PurchasedMessage { get { return _purchasedMessage; } }
	public LocalizedString SalesPitch { get { return _salesPitch; } }

	public ProductData InAppData {get; set;}

	/// <summary>
	/// Buying is refused once the vault holds this item's Key, so a hammer cannot be bought again
	/// while it is owned.
	/// </summary>
	public override bool CanBuy() {
        if (IdentityHandler.Vault.Has(Key)) return false;
        return true;
	}
}
