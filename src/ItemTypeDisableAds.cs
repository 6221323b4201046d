/*
 * In-app purchasable item that turns ads off for a number of Days; it carries a purchased message,
 * a sales pitch and product data held in InAppData.
 */
using UnityEngine;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;

using ElvaRen.Tentacles2Touch;

[System.Serializable]
public class ItemTypeDisableAds : ItemType, IInAppPurchasable
{
	[SerializeField] private LocalizedString _purchasedMessage;
	
	public int Days = 0;
	
	[SerializeField] private LocalizedString _salesPitch;

	public LocalizedString PurchasedMessage { get { return _purchasedMessage; } }
	public LocalizedString SalesPitch { get { return _salesPitch; } }

	public ProductData InAppData {get; set;}
}
