/*
 * Exercises the egg-and-hammer feature through the game's own singletons and its message system.
 * It covers awarding eggs and hammers from a level session, cracking an egg for a reward, egg
 * timers with their local notifications, the text shown for time left, each reward kind and the
 * placement of pickups in level sections. The vault, the save game and the egg manager are reached
 * through static properties. After sending a message, tests run engine frames so that work done in
 * later frames has happened before they assert. Seeds set with Random.InitState make random
 * choices repeatable, but only while the code under test keeps the same order of random calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using ElvaRen.Messages.Tentacles2Touch.BrainCloudMessages;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;
using Random = UnityEngine.Random;

public class EggTests : GameTest
{
	private static Vault Vault { get { return IdentityHandler.Vault; } }
	private static EggsAndHammers Eggs { get { return EggsAndHammers.Instance; } }
	private static ItemTypeEgg EggOne { get { return Item<ItemTypeEgg>("EggLvl1"); } }

	[Fact]
	public void PickedUpEggAndHammerAreAwarded_AndCrackingPaysTheReward()
	{
		// Pretends the sprint picked up one egg and one hammer, then cashes the session in. A
		// frame runs before the vault is checked, so anything awarded in a later frame has
		// arrived.
		SessionHandler.SprintSession.pickedUpConsumables.AddRange(new[] { "EggLvl1", "HammerLvl1" });
		SessionHandler.Instance.CashInLevelSession();
		Engine.RunFrames(1);
		Assert.True(Vault.Has("EggLvl1") && Vault.Has("HammerLvl1"));

		string cracked = null;
		// Records the key carried by the CrackEgg message, which shows that cracking announces
		// which egg broke.
		MessageSystem.Register<CrackEgg>(m => cracked = m.EggKey);
		// Seed 3 only keeps the run repeatable. The test asserts just that the reward is one of
		// the egg's possible rewards, not which one.
		Random.InitState(3);
		BaseReward reward = Eggs.CrackEgg(EggOne);
		var possible = new List<BaseReward>();
		EggOne.eggEffect.reward.GetPossibleRewards(possible);
		int changes = 0;
		// Registered after CrackEgg has removed the egg and hammer, so the count covers only
		// changes made while generating and applying the reward.
		MessageSystem.Register<ElvaRen.Messages.CommerceMessages.VaultChanged>(m => changes++);
		reward.GenerateReward();
		reward.ApplyReward("Egg");

		Assert.Equal("EggLvl1", cracked);
		Assert.False(Vault.Has("EggLvl1") || Vault.Has("HammerLvl1"));
		Assert.Contains(reward, possible);
		Assert.True(changes > 0);
		// With the egg and hammer both spent, a second crack returns null instead of a reward.
		Assert.Null(Eggs.CrackEgg(EggOne));
	}

	[Fact]
	public void AnEggTimerIsStoredWithANotification_AndHatchingAwardsTheHammer()
	{
		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.AwardEgg("EggLvl1"));
		Engine.RunFrames(1);
		// The hatch time is stored in the save as UTC. PlayerPrefs maps the egg key to the id of
		// the scheduled notification.
		DateTime crack = Save.EggLvl1Time;
		// The 23.9 to 24 hour window allows up to six minutes (0.1 hour) between the award and
		// this check.
		Assert.InRange((crack - DateTime.UtcNow).TotalHours, 23.9, 24);
		string id = PlayerPrefs.GetString("EggLvl1");
		Assert.Equal("Your Level 1 Egg has hatched a Level 1 Hammer!", NPBinding.NotificationService.Scheduled[id].AlertBody);
		Assert.InRange(Eggs.GetEggTimerLeft(EggOne).TotalHours, 23.9, 24);

		var shown = new List<ShowEggHatchHammerBonus>();
		MessageSystem.Register<ShowEggHatchHammerBonus>(shown.Add);
		// At the present time the hatch time is still about a day away, so nothing is awarded.
		Eggs.CheckEggTimerAndAward(EggOne, DateTime.UtcNow);
		Assert.Empty(shown);
		// One minute past the hatch time the hammer is awarded once and the notification is
		// cancelled. The stored time also returns to DateTime.MinValue, which the last assert
		// reads as 0:00 left.
		Eggs.CheckEggTimerAndAward(EggOne, crack.AddMinutes(1));

		Assert.Equal("HammerLvl1", Assert.Single(shown).Hammer.Key);
		Assert.True(Vault.Has("HammerLvl1"));
		Assert.False(NPBinding.NotificationService.Scheduled.ContainsKey(id));
		Assert.Equal(DateTime.MinValue, Save.EggLvl1Time);
		Assert.Equal("0:00", Eggs.TimeSpanToEggTime(Eggs.GetEggTimerLeft(EggOne)));
	}

	[Fact]
	public void ARescheduledReminderFiresWhenTheEggCracks()
	{
		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.AwardEgg("EggLvl1"));
		Engine.RunFrames(1);
		// Drops the reminder, then entering the pit stop schedules it anew; two frames run before
		// it is read.
		Eggs.CancelAllNotifications();
		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LevelMessages.EnterPitStop());
		Engine.RunFrames(2);

		DateTime fires = NPBinding.NotificationService.Scheduled[PlayerPrefs.GetString("EggLvl1")].FireDate;
		// FireDate is checked against local time while the save's hatch time is checked against
		// UTC, so each is about 24 hours ahead on its own clock.
		Assert.InRange((fires - DateTime.Now).TotalHours, 23.9, 24);
		Assert.InRange((Save.EggLvl1Time - DateTime.UtcNow).TotalHours, 23.9, 24);
	}

	[Fact]
	public void SetAllEggTimersStartsMissingTimers_AndCancelAllDropsTheNotifications()
	{
		Vault.Give("EggLvl1");
		Vault.Give("EggLvl2");
		Vault.Give("HammerLvl2");
		// The vault holds two eggs but only a level 2 hammer. Afterwards the level 1 egg has a
		// timer, the level 2 egg stays at DateTime.MinValue, and exactly one notification is
		// scheduled.
		Eggs.SetAllEggTimers();
		Assert.InRange(Save.EggLvl1Time - DateTime.UtcNow, TimeSpan.FromHours(23), TimeSpan.FromHours(24));
		Assert.Equal(DateTime.MinValue, Save.EggLvl2Time);
		Assert.Single(NPBinding.NotificationService.Scheduled);
		// A second call still leaves the level 1 timer between 23 and 24 hours ahead.
		Eggs.SetAllEggTimers();
		Assert.InRange(Save.EggLvl1Time - DateTime.UtcNow, TimeSpan.FromHours(23), TimeSpan.FromHours(24));

		Eggs.CancelAllNotifications();
		Assert.Empty(NPBinding.NotificationService.Scheduled);
		// The stored id reads back as an empty string rather than the default "x". GetString
		// returns the default only for a missing key, so the key is kept with an empty value, not
		// deleted.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("EggLvl1", "x"));
	}

	[Fact]
	public void TimeLeftIsShownInDaysHoursOrMinutes()
	{
		// Fifty hours shows as days while 44 hours still shows as hours, so the switch to days
		// comes somewhere above 44 hours.
		Assert.Equal("2d", Eggs.TimeSpanToEggTime(TimeSpan.FromHours(50)));
		Assert.Equal("44h", Eggs.TimeSpanToEggTime(TimeSpan.FromHours(44)));
		// Sixty-one minutes shows as 2h, so a part hour beyond the first is rounded up.
		Assert.Equal("2h", Eggs.TimeSpanToEggTime(TimeSpan.FromMinutes(61)));
		// Under an hour the text is minutes and two-digit seconds: TimeSpan(0, 4, 7) is 4 minutes
		// 7 seconds, shown as 4:07.
		Assert.Equal("4:07", Eggs.TimeSpanToEggTime(new TimeSpan(0, 4, 7)));
		Assert.Equal("12:30", Eggs.TimeSpanToEggTime(new TimeSpan(0, 12, 30)));
		// A negative span, as for a timer already past, shows as 0:00.
		Assert.Equal("0:00", Eggs.TimeSpanToEggTime(TimeSpan.FromSeconds(-5)));
	}

	[Fact]
	public void CoinAndTokenRewardsPay()
	{
		CoinReward coins = Resources.Load<CoinReward>("Rewards/Coins100");
		TokenReward tokens = Resources.Load<TokenReward>("Rewards/Tokens2");
		coins.GenerateReward();
		tokens.GenerateReward();
		coins.ApplyReward("Egg");
		tokens.ApplyReward("Egg", "friend");
		Assert.Equal("Coins", coins.RewardNameL);
		// Exactly 100 coins means the vault holds none before this reward is applied.
		Assert.Equal(100, Vault.Coins);
		Assert.Equal(5, Vault.Count("ReviveToken"));
	}

	[Fact]
	public void AmmoForALockedPowerIsPaidInCoins()
	{
		AmmoReward ammo = Resources.Load<AmmoReward>("Rewards/Ammo2");
		Random.InitState(1);
		ammo.GenerateReward();
		// Reads the private selectedResource field by reflection to learn which power resource
		// seed 1 chose.
		ItemTypePowerResource power = (ItemTypePowerResource)typeof(AmmoReward).GetField("selectedResource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ammo);
		// While that power is locked, the reward shows and pays twice its price in coins; a price
		// of 150, for instance, shows as "300 Coins".
		Assert.Equal(power.Price * 2 + " Coins", ammo.RewardNameL);
		Assert.Equal(ItemCategory.Gold, ammo.AwardCategory);
		ammo.ApplyReward("Egg");
		Assert.Equal(power.Price * 2, Vault.Coins);

		// Once all three powers are unlocked, the same reward gives two of the resource and takes
		// that resource's category.
		Save.BombsUnlocked = Save.ShieldUnlocked = Save.BezerkUnlocked = true;
		ammo.ApplyReward("Egg");
		Assert.Equal(2, Vault.Count(power.Key));
		Assert.Equal(power.Category, ammo.AwardCategory);
	}

	[Fact]
	public void AVanityRewardGivesUnownedGear_ThenTheCoinsItShows()
	{
		VanityReward vanity = Resources.Load<VanityReward>("Rewards/VanityRare");
		var won = new List<string>();
		// Six rolls give four distinct unowned items. With nothing left to give, the reward falls
		// back to 200 coins, so the last two rolls make the 400 coins asserted below.
		for (int i = 0; i < 6; i++)
		{
			vanity.GenerateReward();
			vanity.ApplyReward("Egg");
			won.Add(vanity.RewardNameL);
		}
		Assert.Equal(new[] { "BodyCrown", "EyeLvl1", "EyeLvl2", "TentacleSpiked" }, PitStopFlow.Instance.NewItems.Select(i => i.Key).OrderBy(k => k));
		Assert.Equal("200 Coins", won.Last());
		Assert.Null(vanity.Icon);
		Assert.Equal(2 * 200, Vault.Coins);
	}

	[Fact]
	public void TheRandomGiverKeepsTheRarestOfItsRolls()
	{
		RandomRewardGiver giver = Resources.Load<RandomRewardGiver>("Rewards/EggLvl1Rewards");
		ScoreSettings settings = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
		// The value is set on the shared ScoreSettings object, so it holds for every later roll in
		// this test. Seed 5 with a chance of 60 gives VanityRare, and a chance of 0 gives null.
		settings.EggRewardChances = 60;
		Random.InitState(5);
		Assert.Equal("VanityRare", giver.GenerateReward().name);
		settings.EggRewardChances = 0;
		Assert.Null(giver.GenerateReward());
	}

	[Fact]
	public void AForcedPositionGetsItsPickup_TheHistoryKeepsTwo_AndALoadRemovesIt()
	{
		LevelSection section = Make<LevelSection>();
		EggAndHammerPickupPosition free = Make<EggAndHammerPickupPosition>("free");
		EggAndHammerPickupPosition forced = Make<EggAndHammerPickupPosition>("forced");
		forced.forceHammerHere = true;
		section.eggAndHammerPositions.AddRange(new[] { free, forced });
		// The history before the call is NoSpawn then Egg. After the forced position yields a
		// hammer, it holds only its last two entries: Egg then Hammer.
		Save.eggSpawnHistory.AddRange(new[] { SaveGame.EggSpawnType.NoSpawn, SaveGame.EggSpawnType.Egg });

		Eggs.RandomizePickupsInSections(new List<LevelSection> { section });
		Assert.Equal(new[] { SaveGame.EggSpawnType.Egg, SaveGame.EggSpawnType.Hammer }, Save.eggSpawnHistory);
		ItemPickup pickup = forced.GetComponentInChildren<ItemPickup>();
		Assert.NotNull(pickup);

		// An empty section list still records a NoSpawn and removes the pickup placed before.
		Eggs.RandomizePickupsInSections(new List<LevelSection>());
		// Uses == because a destroyed engine object equals null only through the engine's
		// overloaded operator; Assert.Null would see the live reference.
		Assert.True(pickup == null);
		Assert.Equal(SaveGame.EggSpawnType.NoSpawn, Save.eggSpawnHistory.Last());

		forced.forceHammerHere = false;
		forced.forceReviveTokenHere = true;
		Eggs.RandomizePickupsInSections(new List<LevelSection> { section });
		pickup = forced.GetComponentInChildren<ItemPickup>();
		// The pickup is an instantiated copy, hence the (Clone) suffix on its name.
		Assert.Equal("ReviveTokenPickup(Clone)", pickup.name);
		// Loading a scene destroys root objects that are not kept across loads, and the pickup
		// goes with them.
		SceneManager.LoadScene("Level");
		Assert.True(pickup == null);
	}

	[Fact]
	public void AfterTwoSpawnsWithoutAHammerOrNothing_AHammerIsPlaced()
	{
		LevelSection section = Make<LevelSection>();
		section.eggAndHammerPositions.Add(Make<EggAndHammerPickupPosition>());
		for (int seed = 0; seed < 20; seed++)
		{
			Random.InitState(seed);
			Save.eggSpawnHistory.Clear();
			// For each of seeds 0 to 19, a history of Egg then ReviveToken, with no hammer in it,
			// must be followed by a real placement rather than NoSpawn, and the history stays two
			// entries long.
			Save.eggSpawnHistory.AddRange(new[] { SaveGame.EggSpawnType.Egg, SaveGame.EggSpawnType.ReviveToken });
			Eggs.RandomizePickupsInSections(new List<LevelSection> { section });
			Assert.NotEqual(SaveGame.EggSpawnType.NoSpawn, Save.eggSpawnHistory.Last());
			Assert.Equal(2, Save.eggSpawnHistory.Count);
		}
	}
}
