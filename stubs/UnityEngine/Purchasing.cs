// Stand-in for the billing service (Unity IAP and the app stores behind it); not rebuilt. It
// answers unpaid: every purchase fails and no price is known, unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public string receipt;
		public string transactionID;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		/// <summary>
		/// Returns nothing and takes the product itself. In Unity IAP it takes purchase event
		/// arguments and returns a PurchaseProcessingResult.
		/// </summary>
		void ProcessPurchase(Product product);
		void OnPurchaseFailed(Product product, string reason);
	}

	public static class UnityPurchasing
	{
		private static bool paid;

		/// <summary>For tests only: from now on purchases are paid (or not).</summary>
		public static void SetPaidForTest(bool isPaid) { paid = isPaid; }

		/// <summary>
		/// Calls OnInitialized straight away, inside this call, with only the controller. Unity IAP
		/// takes a configuration builder and reports initialisation later, with an extensions
		/// provider as well.
		/// </summary>
		public static void Initialize(IStoreListener listener, IEnumerable<ProductDefinition> products)
		{
			listener.OnInitialized(new Store(listener, products));
		}

		private sealed class Store : IStoreController
		{
			private readonly IStoreListener listener;

			public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
			{
				this.listener = listener;
				products = new ProductCollection
				{
					all = definitions.Select(d => new Product { definition = d, metadata = new ProductMetadata() }).ToArray()
				};
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				// Failure reasons are plain strings in this stub. Unity IAP passes a
				// PurchaseFailureReason value.
				if (product == null) listener.OnPurchaseFailed(null, "ProductUnavailable");
				else if (!paid) listener.OnPurchaseFailed(product, "PaymentDeclined");
				else
				{
					product.transactionID = Guid.NewGuid().ToString();
					product.receipt = "receipt:" + productId + ":" + product.transactionID;
					listener.ProcessPurchase(product);
				}
			}
		}
	}
}
