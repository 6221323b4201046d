/*
 * Exercises the vault that holds coins and items. It covers buying, consuming, free versus paid
 * coins, offline transactions queued and replayed, store and network gating, and what persists
 * across QuitAndBoot. The tests drive it through IdentityHandler.Vault and observe it through
 * messages, the log, the save file and the GameServer test hooks.
 */
using System.Collections.Generic;
using System.Linq;
using BrainCloud;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.WindowsMessages;
using ElvaRen.Tentacles2Touch;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static ElvaRen.Messages.CommerceMessages;

public class VaultTests : GameTest
{
	private static Vault Vault { get { return IdentityHandler.Vault; } }

	[Fact]
	public void CoinsAndItemsLastBetweenStarts()
	{
		Vault.Credit("test", 500);
		var bought = new List<string>();
		MessageSystem.Register<ItemPurchased>(m => bought.Add(m.Offer.BrainCloudKey));
		// TrailFire costs 180 and AmmoBomb 120, leaving 500 − 180 − 120 = 200 coins.
		Vault.Buy(Item<ItemType>("TrailFire"));
		Vault.Buy(Item<ItemType>("AmmoBomb"));
		Assert.True(Vault.ConsumeIfAvailable("PowerBomb", 2));
		// AmmoBomb gave three PowerBomb: taking 2 leaves 1, and a second request for 2 fails
		// without taking the last one.
		Assert.False(Vault.ConsumeIfAvailable("PowerBomb", 2));
		Assert.Equal(new[] { "TrailFire", "AmmoBomb" }, bought);

		QuitAndBoot();

		Assert.Equal(500 - 180 - 120, Vault.Coins);
		Assert.True(Vault.Has("TrailFire"));
		Assert.Equal(1, Vault.Count("PowerBomb"));
	}

	[Fact]
	public void FreeCoinsAreSpentFirst_AndPaidCoinsCoverTheRest()
	{
		Vault.Credit("free", 30);
		Vault.Credit("store", 100, true, "receipt-1");
		ItemPurchased purchase = default(ItemPurchased);
		MessageSystem.Register<ItemPurchased>(m => purchase = m);
		// ReviveToken costs 100: the 30 free coins go first and 70 paid coins cover the rest,
		// leaving 30 paid.
		Vault.Buy(Item<ItemType>("ReviveToken"), null);
		Assert.Equal(new[] { 0, 30, 30, 70 }, new[] { Vault.FreeCoins, Vault.PaidCoins, purchase.FreeGoldSpend, purchase.PaidGoldSpend });

		Vault.Debit("test", 50);
		// Debiting 50 from 30 ends at 0, and the next purchase then fails for lack of coins.
		Assert.Equal(0, Vault.Coins);
		Vault.Buy(Item<ItemType>("TrailFire"));
		Assert.False(Vault.Has("TrailFire"));
	}

	[Fact]
	public void CreditOfZeroAndOneTimeOffersOwnedAreNotApplied_AndBadConsumesAreLogged()
	{
		int changes = 0;
		MessageSystem.Register<VaultChanged>(m => changes++);
		Vault.Credit("nothing", 0);
		Vault.Give(Item<ItemType>("EyeDefault"));
		// Neither a zero credit nor giving an already-owned one-time item changes the vault or
		// raises VaultChanged.
		Assert.Equal(0, changes);
		Assert.Equal(1, Vault.Count("EyeDefault"));

		Logged.Clear();
		Vault.Consume("", 1);
		Vault.Consume("ReviveToken", 0);
		// Bad consumes are only logged and change nothing.
		Assert.Equal(new[] { "Cannot consume a null item", "Cannot consume less than one item" }, Logged);
	}

	[Fact]
	public void OfflineTransactionsAreSavedWithTheGame_AndSentOnTheNextStart()
	{
		GameServer.SetReachableForTest(false);
		Vault.Credit("store", 250, true, "receipt-7");
		Vault.Give("HammerLvl1");
		Vault.Give("HammerLvl2", 1, true, "receipt-8");
		// With the server unreachable, the coin credit and both hammers are queued as three
		// offline transactions.
		Assert.Equal(3, Vault.OfflineTransactions.Count());
		SessionHandler.Instance.Save(true);
		string[] lines = SaveGameHelper.TransactionData.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		// The save keeps one line per transaction; the paid coin credit and the free hammer are
		// checked field by field.
		Assert.Equal("Coins#\uFFFDCoins#\uFFFD1#\uFFFDstore#\uFFFD250P#\uFFFDreceipt-7", lines[0].Trim());
		Assert.Equal("HammerLvl1#\uFFFDHammerLvl1#\uFFFD1#\uFFFD#\uFFFD0#\uFFFD", lines[1].Trim());

		GameServer.SetReachableForTest(true);
		int before = GameServer.AcceptedTransactions.Count;
		QuitAndBoot();

		Assert.Empty(Vault.OfflineTransactions);
		// On the next start with the server back, the queue is sent and emptied, and the paid
		// coins remain.
		Assert.Contains("HammerLvl1 HammerLvl1 1 0", GameServer.AcceptedTransactions.Skip(before));
		Assert.Contains("HammerLvl2 HammerLvl2 1 0", GameServer.AcceptedTransactions.Skip(before));
		Assert.Equal(250, Vault.PaidCoins);
		int sent = GameServer.AcceptedTransactions.Count(t => t == "HammerLvl1 HammerLvl1 1 0");
		QuitAndBoot();
		// A further start does not send them again, so the count is unchanged.
		Assert.Equal(sent, GameServer.AcceptedTransactions.Count(t => t == "HammerLvl1 HammerLvl1 1 0"));
	}

	[Fact]
	public void ReplayingOfflineSpendingBelowZeroIsToppedUp()
	{
		int credited = 0;
		MessageSystem.Register<OfflineSyncCredit>(m => credited = m.Amount);
		Vault.ReplaceData(VaultInventory.Create("P-40"));
		GameServer.SetReachableForTest(false);
		Vault.Give("HammerLvl1");
		// Replaying against this inventory would go below zero, so the vault credits 40 to reach
		// 0. The unsent transaction stays queued.
		Vault.ApplyOfflineTransactions();
		Assert.Equal(40, credited);
		Assert.Equal(0, Vault.Coins);
		Assert.Single(Vault.OfflineTransactions);
	}

	[Fact]
	public void TheStoreAnswersUnpaid_UnlessATestPays()
	{
		ItemTypeGold gold = Item<ItemTypeGold>("GoldPackSmall");
		Assert.Equal("Waiting for the store...", gold.InAppData.FormattedPrice);
		var results = new List<bool>();
		// The first buy is answered unpaid. The paid buy credits 500 paid coins, and the save on
		// disk records it.
		Vault.Buy(gold, results.Add);
		UnityPurchasing.SetPaidForTest(true);
		Vault.Buy(gold, results.Add);
		UnityPurchasing.SetPaidForTest(false);

		Assert.Equal(new[] { false, true }, results);
		Assert.Equal(500, Vault.PaidCoins);
		Assert.Contains("P500", System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "SaveGame.json")));
	}

	[Fact]
	public void RealMoneyBuysStopWhenDisallowedOrOffline()
	{
		var statuses = new List<IAPPurchaseDone.PurchaseStatus>();
		MessageSystem.Register<IAPPurchaseDone>(m => statuses.Add(m.Status));
		TweakableData.Instance.IAP_Disallowed = true;
		// Both a disallowed store and an offline network stop the buy with status Offline.
		Vault.Buy(Item<ItemTypeGold>("GoldPackSmall"));
		TweakableData.Instance.IAP_Disallowed = false;
		MessageSystem.Send(new NetworkStatusChanged(false));
		Vault.Buy(Item<ItemTypeGold>("GoldPackSmall"));
		Assert.False(Vault.IsOnline);
		Assert.Equal(new[] { IAPPurchaseDone.PurchaseStatus.Offline, IAPPurchaseDone.PurchaseStatus.Offline }, statuses);
	}

	[Fact]
	public void TheServerAnswersNetworkStatusRequests_AndVaultChangesReachTheStateMachines()
	{
		bool? online = null;
		MessageSystem.Register<NetworkStatusChanged>(m => online = m.IsOnline);
		GameServer.SetReachableForTest(false);
		MessageSystem.Send(new RequestNetworkStatusChanged());
		Assert.False(online);

		PlayMakerFSM fsm = Make<PlayMakerFSM>();
		Vault.Give("ReviveToken");
		// A single vault change sends both events to an existing state machine.
		Assert.Equal(new[] { "OnVaultChanged", "VaultUpdated" }, fsm.Fsm.SentEvents.Select(e => e.Name));
	}

	[Fact]
	public void ABoughtTemporaryItemBecomesActive_AndIsActiveAgainAfterLoad()
	{
		Vault.Credit("test", 100);
		Vault.Buy(Item<ItemType>("MagnetBoost"));
		ItemEffectManager manager = ItemEffectManager.Instance;
		Assert.Equal("MagnetBoost", manager.TemporaryItem.Key);
		// A bought temporary item becomes the active effect instead of a vault item; loading
		// restores it and blocks buying another.
		Assert.False(Vault.Has("MagnetBoost"));

		Vault.Load(Save);
		Assert.Equal("MagnetBoost", ItemEffectManager.Instance.TemporaryItem.Key);
		Assert.False(Item<ItemType>("MagnetBoost").CanBuy());
	}

	[Fact]
	public void ConsumeAllEmptiesTheVault_AndReplaceDataSwapsTheInventory()
	{
		Vault.Credit("test", 10);
		Vault.ConsumeAllItemsAndCoins();
		Assert.Equal(0, Vault.Coins);
		Assert.Empty(Vault.Items);

		// Newlines are converted to Environment.NewLine before parsing, and the resulting
		// inventory holds 7 coins and EggLvl1.
		VaultInventory other = VaultInventory.Create("F7\nIEggLvl1#¤1\n".Replace("\n", System.Environment.NewLine));
		Vault.ReplaceData(other);
		Assert.Equal(7, Vault.Coins);
		Assert.True(Vault.Has("EggLvl1"));
		Vault.WipeOfflineTransactions();
		Assert.Empty(Vault.OfflineTransactions);
	}
}
