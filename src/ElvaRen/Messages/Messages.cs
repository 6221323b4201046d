/*
 * Defines the message structs implementing Message that carry commerce events: vault errors, item
 * purchases, gold grants, in-app purchase requests and their results, vault changes, offline sync
 * credits, and the store's product list. Each one stores its constructor arguments in read-only
 * fields. ProductData copies the id, localized price and consumable flag from a Unity IAP Product,
 * and ReceivedInAppData turns a whole ProductCollection into an array of these values.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages
{
    public struct ProductData
    {
        public string ProductId;
        public string Name;
        private string _formattedPrice;
        public bool IsConsumable;

        /// <summary>
        /// The call to this() zero-fills every field first, which lets the struct constructor
        /// assign through the FormattedPrice setter; _formattedPrice starts as null.
        /// </summary>
        public ProductData(Product product) : this()
        {
            ProductId = product.definition.id;
            Name = product.definition.id;
            // The price string comes from the store's localized metadata, so it keeps the store's
            // currency symbol and format.
            FormattedPrice = product.metadata.localizedPriceString;
            IsConsumable = product.definition.type == ProductType.Consumable;
        }

        public string FormattedPrice
        {
            get
            {
                // A price that was never set, including in a default ProductData, reads as the
                // localized "waiting for store" text, so it never shows up blank.
                if(_formattedPrice == null)
                {
                    return MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance.IAPS.WaitingForStore.Text;
                }
                return _formattedPrice;
            }
            set
            {
                _formattedPrice = value;
            }
        }
    }
    
    public struct CommerceMessages
    {   
        public struct VaultError : Message
        {
            public readonly string Message;

            public VaultError(string message)
            {
                Message = message;
            }
        }
        
        public struct ItemPurchased : Message
        { 
            public readonly IOffer Offer; 
            /// <summary>
            /// The gold spent is split into free and paid amounts, and the two are kept apart.
            /// </summary>
            public readonly int FreeGoldSpend; 
            public readonly int PaidGoldSpend; 
            public readonly ItemType itemType; 

            public ItemPurchased(IOffer offer, int freeGoldSpend, int paidGoldSpend) 
            { 
                // itemType holds the offer as an ItemType when it is one, and null otherwise.
                itemType = offer is ItemType ? offer as ItemType : null;
                Offer = offer; 
                FreeGoldSpend = freeGoldSpend; 
                PaidGoldSpend = paidGoldSpend; 
            } 
        } 
        
        public struct GoldAdded : Message
        {
            public readonly string Reason;
            public readonly int AmountAdded;

            public GoldAdded(string reason, int amountAdded)
            {
                Reason = reason;
                AmountAdded = amountAdded;
            }
        }

        public struct PurchaseIAP : Message
        {
            public readonly IInAppPurchasable Offer;

            public PurchaseIAP(IInAppPurchasable offer )
            {
                Offer = offer;
            }
        }

        public struct IAPPurchaseDone : Message
        {
            public readonly IInAppPurchasable Offer;
            public readonly PurchaseStatus Status;
            public readonly string Receipt;
            public readonly string Orderid;
            public readonly string Productid;

            /// <summary>
            /// Receipt, order id and product id default to empty strings, so a failed or cancelled
            /// result can be built from only the offer and the status.
            /// </summary>
            public IAPPurchaseDone(IInAppPurchasable offer, PurchaseStatus status, string receipt = "", string orderid = "", string productid = "")
            {
                Offer = offer;
                Status = status;
                Receipt = receipt;
                Orderid = orderid;
                Productid = productid;
            }

            public enum PurchaseStatus
            {
                Success,
                Cancelled,
                Fail,
                AlreadyPurchased,
                Offline,
                SyncNeeded,
                NotAvailable,
                XBoxNeeded
            }
        }

        /// <summary>
        /// Sent after every change to the vault's coins or items.
        /// </summary>
        public struct VaultChanged : Message
        {
        }

        public struct OfflineSyncCredit : Message
        {
            public readonly int Amount;

            public OfflineSyncCredit(int amount)
            {
                Amount = amount;
            }
        }

        public struct ReceivedInAppData : Message
        {
            public ProductData[] InAppData;

            /// <summary>
            /// Fills one ProductData for each entry of products.all, in the same order, so the
            /// array length equals the collection's length.
            /// </summary>
            public ReceivedInAppData(ProductCollection products)
            {
                InAppData = new ProductData[products.all.Length];
                for(int i = 0; i < InAppData.Length; ++i)
                {
                    InAppData[i] = new ProductData(products.all[i]);
                }
            }

            /// <summary>
            /// Keeps the given array reference as it is.
            /// </summary>
            public ReceivedInAppData(ProductData[] inAppData)
            {
                InAppData = inAppData;
            }
        }
    }
}
