using System.Linq;
using ElvaRen.Framework;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine.Purchasing;
using static ElvaRen.Messages.CommerceMessages;

/// <summary>
/// The in-app store: offers the library's real-money items to it, tells each item what the store
/// says of it, and answers PurchaseIAP with IAPPurchaseDone.
/// </summary>
public class StoreHandler : MonoSingleton<StoreHandler>, IStoreListener
{
	private IStoreController store;
	private IInAppPurchasable pending;
	private IInAppPurchasable[] offers;

	protected override void Awake()
	{
		base.Awake();
		// Every category, so every item of the library is looked at.
		offers = ItemLibrary.Items((ItemCategory)~0).OfType<IInAppPurchasable>().ToArray();
		MessageSystem.Register<PurchaseIAP>(OnPurchaseIAP, gameObject);
		UnityPurchasing.Initialize(this, offers.Select(o => new ProductDefinition(o.BrainCloudKey, o is ItemTypeGold ? ProductType.Consumable : ProductType.NonConsumable)));
	}

	public void OnInitialized(IStoreController controller)
	{
		store = controller;
		ReceivedInAppData data = new ReceivedInAppData(controller.products);
		foreach (IInAppPurchasable offer in offers)
		{
			offer.InAppData = data.InAppData.First(p => p.ProductId == offer.BrainCloudKey);
		}
		MessageSystem.Send(data);
	}

	private void OnPurchaseIAP(PurchaseIAP message)
	{
		pending = message.Offer;
		store.InitiatePurchase(message.Offer.BrainCloudKey);
	}

	public void ProcessPurchase(Product product)
	{
		MessageSystem.Send(new IAPPurchaseDone(pending, IAPPurchaseDone.PurchaseStatus.Success, product.receipt, product.transactionID, product.definition.id));
	}

	public void OnPurchaseFailed(Product product, string reason)
	{
		MessageSystem.Send(new IAPPurchaseDone(pending, IAPPurchaseDone.PurchaseStatus.Fail));
	}
}
