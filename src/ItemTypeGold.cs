/*
 * Purchasable gold pack with effects. It adds a purchased message, a sales pitch, an iOS product
 * id exposed as IOSProducID, and product data in InAppData; buying rules come from
 * ItemTypeWithEffects.
 */
using UnityEngine;
using System;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;

using ElvaRen.Tentacles2Touch;

[System.Serializable]
public class ItemTypeGold : ItemTypeWithEffects, IInAppPurchasable {
	[SerializeField] private LocalizedString _purchasedMessage;
	[SerializeField] private string iosProductID;
	
	[SerializeField] private LocalizedString _salesPitch;

	public LocalizedString PurchasedMessage { get { return _purchasedMessage; } }
	public string IOSProducID { get { return iosProductID; } }
	public LocalizedString SalesPitch { get { return _salesPitch; } }

	public ProductData InAppData {get; set;}
}
