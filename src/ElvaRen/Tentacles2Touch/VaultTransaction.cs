namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// A single change to coins or items. Coin transactions use ItemName "Coins", and the Vault
	/// queues them for BrainCloud.
	/// </summary>
	public class VaultTransaction
	{
		public const string COINS = "Coins";
		public string Key = string.Empty;
		public string ItemName = string.Empty;
		/// <summary>
		/// Defaults to 1, so the single-item factories add exactly one item.
		/// </summary>
		public int Amount = 1;
		public string Reason = string.Empty;

		/// <summary>
		/// Negative when spending, positive when crediting.
		/// </summary>
		public int Coins;
		public bool PaidCoins;
		public TransactionStatus Status;

		public string Receipt;
		public string orderID;
		public string productID;

		private VaultTransaction() { }

		internal static VaultTransaction Create(string key, string itemName, int amount, int coins, string reason, bool paidCoins)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Reason = reason,
				Amount = amount,
				Coins = coins,
				PaidCoins = paidCoins
			};
		}
        #region Creating

		/// <summary>
		/// Create a transaction with the option of adding coins.
		/// </summary>
		public static VaultTransaction CreateCoins(int amount, string reason)
		{
			return new VaultTransaction { Key = COINS, ItemName = COINS, Reason = reason, Coins = amount };
		}

        /// <summary>
        /// Create a transaction with the option of adding paid coins, with the receipt and order id.
        /// </summary>
        /// <param name="amount">The amount of coins.</param>
        /// <param name="reason">The reason text.</param>
        /// <param name="receipt">The receipt.</param>
        /// <param name="orderid">The order id.</param>
        /// <returns>The new coin transaction.</returns>
        public static VaultTransaction CreatePaidCoins(int amount, string reason, string receipt, string orderid = "", string productid = "")
        {
            return new VaultTransaction { Key = COINS, ItemName = COINS, Reason = reason, Coins = amount, PaidCoins = true, Receipt = receipt, orderID = orderid, productID = productid };
        }

		/// <summary>
		/// Create a vault transaction
		/// </summary>
		public static VaultTransaction BuySingleItem(string key, int price)
		{
			// The price is stored as negative coins, e.g. price 50 becomes Coins -50, while Amount
			// stays 1.
			return new VaultTransaction { Key = key, ItemName = key, Coins = -price };
		}

		/// <summary>
		/// Create a transaction with quantity and options of paying coins
		/// </summary>
		public static VaultTransaction BuyMultipleItems(string key, string itemName, int amount, int totalPrice)
		{
			return new VaultTransaction { Key = key, ItemName = itemName, Amount = amount, Coins = -totalPrice };
		}

		/// <summary>
		/// Consume a set number of items
		/// </summary>
		public static VaultTransaction ConsumeItems(string key, string itemName, int amount)
		{
            // Negated so Apply subtracts, e.g. consuming 3 gives Amount -3.
            return new VaultTransaction { Key = key, ItemName = itemName, Amount = -amount };
		}

		/// <summary>
		/// Give a vault item without cost.
		/// </summary>
		public static VaultTransaction GiveSingleItem(string key)
		{
			return new VaultTransaction { Key = key, ItemName = key };
		}

		/// <summary>
		/// Create a transaction giving a vault item without cost, with the receipt and order id.
		/// </summary>
		/// <param name="key">The BrainCloud item key</param>
		/// <param name="receipt">The receipt.</param>
		/// <param name="orderid">The order id.</param>
        public static VaultTransaction GiveSingleItem(string key, string receipt, string orderid, string productid)
		{
            return new VaultTransaction { Key = key, ItemName = key, Receipt = !string.IsNullOrEmpty(receipt)?receipt:string.Empty, orderID = orderid, productID = productid };
		}

		/// <summary>
		/// Give a number of vault items without cost
		/// </summary>
		public static VaultTransaction GiveMultipleItems(string key, string itemName, int amount)
		{
			return new VaultTransaction { Key = key, ItemName = itemName, Amount = amount };
		}

		/// <summary>
		/// Create a transaction giving a number of vault items without cost, with the receipt and order id.
		/// </summary>
		/// <param name="key">The BrainCloud item key</param>
		/// <param name="itemName">The name of the item bundle.</param>
		/// <param name="amount">The amount.</param>
		/// <param name="receipt">The receipt.</param>
		/// <param name="orderid">The order id.</param>
		public static VaultTransaction GiveMultipleItems(string key, string itemName, int amount, string receipt, string orderid, string productid)
		{
			return new VaultTransaction { Key = key, ItemName = itemName, Amount = amount, Receipt = !string.IsNullOrEmpty(receipt)?receipt:string.Empty, orderID = orderid, productID = productid };
		}

		#endregion Creating


		public bool IsCoins
		{
			// Any transaction whose item is named "Coins" counts as coins and never changes the
			// item dictionary.
			get { return ItemName == COINS; }
		}

		public override string ToString()
		{
			if (IsCoins)
			{
				return string.Format("{0} coins - {1}", Coins, Reason);
			}

			// Placeholders {4} and {3} print coins before the reason.
			return string.Format("{0} of {1} with key {2} for {4} - {3}", Amount, ItemName, Key, Reason, Coins);
		}

		public enum TransactionStatus
		{
			NotProcessed,
			BeingProcessed,
			Done,
			Error
		}
	}

}
