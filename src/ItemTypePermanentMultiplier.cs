/*
 * In-app purchasable permanent multiplier with effects, carrying a purchased message, a sales
 * pitch, an iOS product id and InAppData, with the ownership and restriction checks of
 * ItemTypeWithEffects.
 */
using UnityEngine;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;

using ElvaRen.Tentacles2Touch;

public class ItemTypePermanentMultiplier : ItemTypeWithEffects, IInAppPurchasable
{
	[SerializeField] private LocalizedString _purchasedMessage;
	[SerializeField] private string iosProductID;
	[SerializeField] private LocalizedString _salesPitch;

	public LocalizedString PurchasedMessage { get { return _purchasedMessage; } }
	public string IOSProducID { get { return iosProductID; } }
	public LocalizedString SalesPitch { get { return _salesPitch; } }

	public ProductData InAppData {get; set;}
}
