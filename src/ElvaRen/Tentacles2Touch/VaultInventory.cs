using ElvaRen.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// Local balances and item counts. Entries whose count would drop to zero or below are removed
	/// rather than stored.
	/// </summary>
	public class VaultInventory
	{
		private const string FieldDelimiter = "#¤";
		private readonly Dictionary<string, int> Inventory = new Dictionary<string, int>();

		// a map between items that have timers attached
		// e.g. egg timer is egg type id, "Something"
		public readonly Dictionary<string, long> EggTimers = new Dictionary<string, long>();

		public VaultInventory() { }

		public int Coins {
			get { return FreeCoins + PaidCoins; }
		}

		public int FreeCoins {
			get;
			private set;
		}

		public int PaidCoins {
			get;
			private set;
		}

		public int Count(string key)
		{
			if (string.IsNullOrEmpty(key)) return 0;

			int count;
			Inventory.TryGetValue(key, out count);
			return count;
		}

		public bool Has(IOffer offer)
		{
			if (string.IsNullOrEmpty(offer.ItemBundleKey))
				return Inventory.ContainsKey(offer.BrainCloudKey);
			return Inventory.ContainsKey(offer.ItemBundleKey);
		}

		public bool Has(string key)
		{
			return Inventory.ContainsKey(key);
		}

		public virtual IEnumerable<string> Items
		{
			get { return Inventory.Keys; }
		}

		/// <summary>
		/// Convert the inventory contents into a single string that can be 
		/// stored in the save game save.
		/// </summary>
		public string GetOfflineData()
		{
			StringBuilder sb = new StringBuilder();

			// Zero balances are omitted. Parse then leaves that pool at 0.
			if (FreeCoins > 0)
				sb.AppendLine("F" + FreeCoins.ToString(CultureInfo.InvariantCulture));

			if (PaidCoins > 0)
				sb.AppendLine("P" + PaidCoins.ToString(CultureInfo.InvariantCulture));

			lock (Inventory)
			{
				foreach (KeyValuePair<string, int> item in Inventory)
				{
					sb.AppendLine("I" + string.Join(FieldDelimiter, item.Key, item.Value.ToString()));
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Parse the single string from the save game file into an Inventory object
		/// as desired.
		/// </summary>
		public void Parse(string s)
		{
			if (string.IsNullOrEmpty(s)) return;

			string[] lines = s.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines)
			{
				// Empty lines are removed by the split, so line[0] always exists.
				char type = line[0];
				string data = line.Substring(1);

				switch (type)
				{
					//Supports legacy C, free gold
					case 'C':
					case 'F':
						int free;
						if (int.TryParse(data, out free))
							FreeCoins = free;
						break;

					case 'P':
						int paid;
						if (int.TryParse(data, out paid))
							PaidCoins = paid;
						break;

					case 'I':
						ParseInventoryItem(data);
						break;

					// Ignored items
					case 'T':
						break;

					default:
						break;
				}
			}
		}

		private void ParseInventoryItem(string data)
		{
			string[] fields = data.Split(new[] { FieldDelimiter }, StringSplitOptions.None);
			// Item lines without exactly two fields or with a non-numeric count are skipped.
			if (fields.Length == 2)
			{
				int count;
				if (int.TryParse(fields[1], out count))
					Inventory[fields[0]] = count;
			}
		}

		/// <summary>
		/// Returns null if parsing throws, so callers receive no inventory in that case.
		/// </summary>
		public static VaultInventory Create(string vaultData)
		{
			try
			{
				VaultInventory i = new VaultInventory();
				i.Parse(vaultData);

				return i;
			}
			catch (Exception)
			{
				// Blow away the inventory in case of error!
				return null;
			}
		}

		/// <summary>
		/// Applies the transaction to the inventory.
		/// </summary>
		/// <param name="trans">The Vault Transaction</param>
		public void Apply(VaultTransaction trans)
		{
			if (trans.PaidCoins)
			{
				PaidCoins += trans.Coins;
			}
			else
			{
				// A free-coin debit larger than the free balance takes the rest from paid. E.g.
				// free 30, paid 100, debit 50 leaves free 0 and paid 80.
				FreeCoins += trans.Coins;

				// These shouldn't have gone negative, but if it did, reduce from paid
				if (FreeCoins < 0)
				{
					PaidCoins += FreeCoins;
					FreeCoins = 0;

					// Negative coins are handled higher up
					if (PaidCoins < 0)
						PaidCoins = 0;
				}

				// Only non-paid transactions add to TotalGoldEarned, and debits count as
				// negatives.
				MonoSingleton<SessionHandler>.Instance.SaveGame.TotalGoldEarned += trans.Coins;
			}

			if (!trans.IsCoins)
			{
				if (trans.Amount > 0)
				{
					if (Inventory.ContainsKey(trans.ItemName))
						Inventory[trans.ItemName] += trans.Amount;
					else
						Inventory.Add(trans.ItemName, trans.Amount);
				}
				else if (trans.Amount < 0)
				{
					int inventory = 0;
					Inventory.TryGetValue(trans.ItemName, out inventory);

					// Consuming more than is held removes the entry instead of storing a negative
					// count.
					int remaining = inventory + trans.Amount;
					if (remaining > 0)
						Inventory[trans.ItemName] = remaining;
					else
						Inventory.Remove(trans.ItemName);
				}
			}
		}
	}
}
