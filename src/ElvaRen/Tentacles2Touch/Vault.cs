/*
 * Keeps the player's coins and items in a VaultInventory and records each change as a
 * VaultTransaction. A mutating call builds a transaction, optionally passes it with the pending
 * list to BrainCloudHelper, applies it to the inventory, then marks the vault dirty and broadcasts
 * VaultChanged. ConsolidateSaveData writes the inventory and pending transactions into the save as
 * text, and LoadTransactions reads that text back. Real-money purchase results arrive only through
 * the IAPPurchaseDone handler that Initialize registers, and that handler answers the callback
 * stored by Buy.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Messages.Tentacles2Touch.WindowsMessages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	
	public class Vault
	{
		private const string IAPPurchaseID = "IAP purchase";
		/// <summary>
		/// Separates the six fields of each saved transaction line; GetTransactionData joins with
		/// it and ParseTransaction splits on it, so both depend on the same value.
		/// </summary>
		private const string FieldDelimiter = "#�";

		/// <summary>
		/// Set by every change and by WipeOfflineTransactions; ConsolidateSaveData writes the save
		/// only while it is true, then clears it.
		/// </summary>
		private bool _dirty;

		/// <summary>
		/// All the offline transactions that have not been consolidated
		/// and pushed to BrainCloud.
		/// </summary>
		private readonly List<VaultTransaction> _offlineTransactions = new List<VaultTransaction>();

		protected VaultInventory inventory = new VaultInventory();

		public Vault () {}

		public void Initialize () {
			MessageSystem.Register<IAPPurchaseDone>(OnIAPPurchaseDone);
			MessageSystem.Register<NetworkStatusChanged>(OnNetworkStatusChanged);
			IsOnline = true;
		}

		public static bool IsOnline { get; private set; }

		private void OnNetworkStatusChanged(NetworkStatusChanged message) {
			IsOnline = message.IsOnline;
		}

		public IEnumerable<VaultTransaction> OfflineTransactions
		{
			get { return _offlineTransactions; }
		}

		public void Load(SaveGame save)
		{
			inventory = VaultInventory.Create(save.VaultData);

			// Items with an ItemBundleKey are used up entirely on load without going to
			// BrainCloud. The keys are copied with ToArray first because Consume removes a key
			// once its count reaches zero, and the loop must not walk the live key collection
			// while that happens.
			foreach (string key in inventory.Items.ToArray())
			{
				ItemType item = ItemLibrary.Item<ItemType>(key);
				if (item != null && !string.IsNullOrEmpty(item.ItemBundleKey)) {
					Consume(key, Count(key), false);
				}
			}

			if(!string.IsNullOrEmpty (MonoSingleton<SessionHandler>.Instance.SaveGame.activeTemporaryItem)){
				ItemTypeTemporary item = ItemLibrary.Item<ItemTypeTemporary>(MonoSingleton<SessionHandler>.Instance.SaveGame.activeTemporaryItem);
				MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.ActivateTemporaryItem(item);

				MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.OnVaultChanged(new VaultChanged());
			}

			MessageSystem.Send (new VaultChanged());
		}

		public void LoadTransactions(string data)
		{
			if (string.IsNullOrEmpty(data)) return;

			// Lines end with Environment.NewLine because GetTransactionData uses AppendLine. Blank
			// lines are dropped, and ParseTransaction silently skips malformed lines, so bad
			// entries are lost rather than failing the load.
			string[] lines = data.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines) {
				ParseTransaction(line);
			}
		}

		public void ConsolidateSaveData()
		{
			if (_dirty)
			{
				MonoSingleton<SessionHandler>.Instance.SaveGame.VaultData = inventory.GetOfflineData();
				SaveGameHelper.TransactionData = GetTransactionData();
				_dirty = false;
			}
		}

		private string GetTransactionData()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < _offlineTransactions.Count; i++)
			{
				VaultTransaction trans = _offlineTransactions[i];
				// Paid coins carry a trailing P, so 50 paid coins are written as 50P and 50 free
				// coins as 50; ParseTransaction strips the P to restore the flag.
				string coins = trans.Coins.ToString(CultureInfo.InvariantCulture) + (trans.PaidCoins ? "P" : string.Empty);
				string receipt = trans.PaidCoins || !string.IsNullOrEmpty(trans.Receipt) ? trans.Receipt : string.Empty;

				string line = string.Join(FieldDelimiter, trans.Key, trans.ItemName, trans.Amount.ToString(CultureInfo.InvariantCulture), trans.Reason, coins, receipt);
				sb.AppendLine(line);
			}

			return sb.ToString();
		}

		private void ParseTransaction( string data )
		{
			string[] parts = data.Split( new[] { FieldDelimiter }, StringSplitOptions.None );

			// A line is kept only when it has exactly six fields and its amount is a whole number.
			// An empty coin field counts as zero, but coin text that is still not a number after
			// removing P drops the line.
			if( parts.Length != 6 )
			{
				return;
			}

			int amount = 0;
			if (!int.TryParse(parts[2], out amount)) return;

			int coins = 0;
			bool paidCoins = false;

			string coinsString = parts[4];
			if (!string.IsNullOrEmpty(coinsString)) {
				if (coinsString.EndsWith("P")) {
					coinsString = coinsString.Substring(0, coinsString.Length-1);
					paidCoins = true;
				}

				if (!int.TryParse(coinsString, out coins)) {
					return;
				}
			}

			string receipt = parts[5];
			// A receipt marks a real-money purchase: paid coins are restored with coins, reason and
			// receipt, an item with its key, item name, amount and receipt.
			if (!string.IsNullOrEmpty(receipt) && paidCoins)
			{
				_offlineTransactions.Add(VaultTransaction.CreatePaidCoins(coins, parts[3], receipt, string.Empty, string.Empty));
			}
			else if (!string.IsNullOrEmpty(receipt))
			{
				_offlineTransactions.Add(VaultTransaction.GiveMultipleItems(parts[0], parts[1], amount, receipt, string.Empty, string.Empty));
			}
			else
			{
				_offlineTransactions.Add(VaultTransaction.Create(parts[0], parts[1], amount, coins, parts[3], paidCoins));
			}
		}

		#region Coins

		public int Coins
		{
			get { return inventory.Coins; }
		}

		public int FreeCoins
		{
			get { return inventory.FreeCoins; }
		}

		public int PaidCoins
		{
			get { return inventory.PaidCoins; }
		}
		#endregion COINS

		#region Items
		public int Count(string key)
		{
			return inventory.Count(key);
		}

		public bool Has(IOffer offer)
		{
			return inventory.Has(offer);
		}

		public bool Has(string key)
		{
			return inventory.Has(key);
		}

		protected void OnVaultChanged()
		{
			_dirty = true;
			MessageSystem.Send(new VaultChanged());
		}

		public virtual IEnumerable<string> Items
		{
			get { return inventory.Items; }
		}
		#endregion

		#region Crediting

		public virtual void Credit(string reason, uint coinsAdded, bool paidGold = false, string receipt = "", bool brainCloud = true, string orderid = "", string productid = "")
		{
			// Zero coins do nothing. With brainCloud false the transaction changes only the local
			// inventory and is not passed to BrainCloudHelper.
			if (coinsAdded == 0) return;

		    VaultTransaction trans = paidGold 
                ? VaultTransaction.CreatePaidCoins((int)coinsAdded, reason, receipt, orderid, productid) 
                : VaultTransaction.CreateCoins((int)coinsAdded, reason);

			if (brainCloud)
			{
				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudTransaction(trans, _offlineTransactions);
			}
			
			inventory.Apply(trans);
			OnVaultChanged();

			MessageSystem.Send(new GoldAdded(reason, (int)coinsAdded)); 
		}

		#endregion Crediting

		#region Debiting

		public virtual void Debit(string reason, uint coinsRemoved, bool brainCloud = true)
		{
		    if (coinsRemoved == 0) return;
		    // Debits spend free coins first. With 10 free and 20 paid, a debit of 15 leaves 0 free
		    // and 15 paid, because the inventory moves the free shortfall onto paid coins.
		    VaultTransaction trans = VaultTransaction.CreateCoins(-(int)coinsRemoved, reason);

			if (brainCloud)
			{
				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudTransaction(trans, _offlineTransactions);
			}

			inventory.Apply(trans);
			OnVaultChanged();
		}

		#endregion Debiting

		#region Buying / Giving / Consuming

		public void Give(IOffer offer, int quantity=1)
		{
			if (offer.OneTimeBuy && this.Has(offer))
				return;

			Give(offer.BrainCloudKey, quantity, true);
		}

		public void Give(string key, int quantity = 1, bool brainCloud = true, string receipt = "", string orderid = "", string productid = "")
		{
		    if (string.IsNullOrEmpty(key)) return;

		    VaultTransaction trans = quantity == 1 
				? VaultTransaction.GiveSingleItem(key, receipt, orderid, productid) 
				: VaultTransaction.GiveMultipleItems(key, key, quantity, receipt, orderid, productid);

			if (brainCloud)
			{
				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudTransaction(trans, _offlineTransactions);
			}

			inventory.Apply(trans);
			OnVaultChanged();
		}

		private Action<bool> m_buyCallback;
		public void Buy(IOffer offer, Action<bool> callback = null)
		{
		    if (offer == null || string.IsNullOrEmpty(offer.BrainCloudKey)) return;

			// Only one callback is kept, so a later Buy replaces an earlier one; it is answered in
			// OnIAPPurchaseDone and never for coin purchases.
			m_buyCallback = callback;

			//Special case if it's an in-app purchasable, as we need to ask Brainy before we Credit it
			IInAppPurchasable iap = offer as IInAppPurchasable;
			if (iap != null)
			{
				// Each early exit for a real-money offer still sends an IAPPurchaseDone, so the
				// stored callback gets false through the same handler as a store result. When
				// online, PurchaseIAP asks the store, and the result comes back later as
				// IAPPurchaseDone.
				if (string.IsNullOrEmpty(iap.InAppData.FormattedPrice))
				{
					MessageSystem.Send(new IAPPurchaseDone(iap, IAPPurchaseDone.PurchaseStatus.NotAvailable, string.Empty, string.Empty, string.Empty));
					return;
				}

				if (TweakableData.Instance.IAP_Disallowed)
				{
                    MessageSystem.Send(new IAPPurchaseDone(iap, IAPPurchaseDone.PurchaseStatus.Offline, string.Empty, string.Empty, string.Empty));
					return;
				}

				if (IsOnline)
					MessageSystem.Send(new PurchaseIAP(iap));
				else
                    MessageSystem.Send(new IAPPurchaseDone(iap, IAPPurchaseDone.PurchaseStatus.Offline, string.Empty, string.Empty, string.Empty));
				return;
			}

			if (offer.OneTimeBuy && this.Has(offer))
				return;

			if (Coins >= offer.Price)
			{
				int oldFree = FreeCoins;
				int oldPaid = PaidCoins;

				// Items are recorded under the offer's bundle key when it has one, otherwise under
				// its BrainCloud key, matching how the inventory's Has checks offers.
				string itemName = string.IsNullOrEmpty(offer.ItemBundleKey) ? offer.BrainCloudKey : offer.ItemBundleKey;
				VaultTransaction trans = offer.Quantity == 1
					? VaultTransaction.BuySingleItem(itemName, offer.Price)
					: VaultTransaction.BuyMultipleItems(offer.BrainCloudKey, itemName, offer.Quantity, offer.Price);

				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudTransaction(trans, _offlineTransactions);

				// note the existing inventory transaction will still go through to keep gold positive
				// even if BC fails. next BC transaction will make up for it.
				inventory.Apply(trans);

				// The differences show how the price was split: with 30 free, 100 paid and a price
				// of 50, free falls to 0 and paid to 80, so freeDiff is 30 and paidDiff is 20.
				int freeDiff = oldFree - FreeCoins;
				int paidDiff = oldPaid - PaidCoins;

				MessageSystem.Send(new ItemPurchased(offer, freeDiff, paidDiff));

				OnVaultChanged();
			}
		}

		private void OnIAPPurchaseDone(IAPPurchaseDone message)
		{
			if (message.Status == IAPPurchaseDone.PurchaseStatus.Success)
			{
				// Gold offers add their quantity as paid coins, with the store receipt and ids.
				// Other offers with a receipt are given by key with that receipt, and offers
				// without one go through Give, which skips one-time offers already owned.
				if (message.Offer is ItemTypeGold)
					this.Credit(IAPPurchaseID, (uint)message.Offer.Quantity, true, receipt: message.Receipt, orderid: message.Orderid, productid: message.Productid);
				else if (!string.IsNullOrEmpty(message.Receipt))
					this.Give(message.Offer.BrainCloudKey, message.Offer.Quantity, true, message.Receipt);
				else
					this.Give(message.Offer);
				
				if (m_buyCallback != null) m_buyCallback(true);

				MonoSingleton<SessionHandler>.Instance.Save(false, true, false);
			}
			else
			{
				if (m_buyCallback != null) m_buyCallback(false);
			}
		}

		public virtual void Consume(string key, int number = 1, bool brainCloud = true)
		{
			if (string.IsNullOrEmpty(key))
			{
				Debug.LogError("Cannot consume a null item");
				return;
			}

			if (number < 1)
			{
				Debug.LogError("Cannot consume less than one item");
				return;
			}

			// The negative amount lowers the count, and the inventory removes the key once it
			// reaches zero or less, so consuming 5 of 3 removes the item.
			VaultTransaction trans = VaultTransaction.ConsumeItems(key, key, number);

			if (brainCloud)
			{
				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudTransaction(trans, _offlineTransactions);
			}

			inventory.Apply(trans);
			OnVaultChanged();
		}

		public bool ConsumeIfAvailable(string key, int number = 1)
		{
			if (Count (key) >= number) {
				Consume (key, number);
				return true;
			}
			return false;
		}

		#endregion Buying / Giving / Consuming

		public void ConsumeAllItemsAndCoins()
		{
			// Coins are debited as one transaction, then each item is consumed in full; the keys
			// are copied first because consuming removes them.
			this.Debit("Emptying vault", (uint)this.Coins);

			string[] items = this.inventory.Items.ToArray();
			foreach (string item in items)
			{
				this.Consume(item, this.inventory.Count(item));
			}
		}

		public void ReplaceData( VaultInventory vaultInventory )
		{
			inventory = vaultInventory;
			OnVaultChanged();
		}
		
		public void WipeOfflineTransactions()
		{
			_offlineTransactions.Clear();
			// Marking dirty makes the next consolidation write an empty transaction list to the
			// save.
			_dirty = true;
		}

		public void Reset()
		{
			_offlineTransactions.Clear();
			inventory = new VaultInventory();
			this.OnVaultChanged();
		}

		public void ApplyOfflineTransactions(bool applyToInventory = true, Action<bool> callback = null)
		{
			if (applyToInventory)
			{
				// Each pending transaction is replayed on the inventory; one that throws is logged
				// and skipped so the rest still apply.
				foreach (VaultTransaction trans in _offlineTransactions)
				{
					try
					{
						inventory.Apply(trans);
					}
					catch (Exception)
					{
						Debug.Log("Exception during transaction merging with: " + trans);
					}
				}

				// If the replay leaves a negative total, the difference is credited as free coins,
				// so a total of -40 gets 40 added to bring it to zero, and OfflineSyncCredit
				// reports the amount.
				if (Coins < 0)
				{
					int negativeFix = -Coins;
					inventory.Apply(VaultTransaction.CreateCoins(negativeFix, "Offline play resulted in negative currency."));
					MessageSystem.Send(new OfflineSyncCredit(negativeFix));
				}

				// Sent directly rather than through OnVaultChanged, so this replay does not mark
				// the save dirty.
				MessageSystem.Send(new VaultChanged());
			}

			// The pending list and callback go to BrainCloudHelper's coroutine whether or not they
			// were replayed locally.
			MonoSingleton<BrainCloudHelper>.Instance.StartCoroutine(
				MonoSingleton<BrainCloudHelper>.Instance.ApplyBrainCloudOfflineTransactions(_offlineTransactions, callback)
			);
		}
	}
	
}
