/*
 * Exercises the pit-stop shop's item choice built from Resources assets: the ShopItemSelector and
 * its slots, the filters that let a rule set run, the rules that pick an item, and the item types'
 * buy, gear-chain and discount logic. Selector loads the selector asset and sets the gold and eye
 * counts its filters read. Randomised tests seed UnityEngine.Random over a range of seeds so each
 * assertion holds across many draws, not just one.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	private static Vault Vault { get { return IdentityHandler.Vault; } }

	private static ShopItemSelector Selector(int gold, int eyes)
	{
		ShopItemSelector selector = Resources.Load<ShopItemSelector>("Shop/ShopItemSelector");
		selector.CurrentGold = gold;
		selector.CurrentEyeCount = eyes;
		return selector;
	}

	/// <summary>
	/// Object is UnityEngine.Object here, since the file does not import System.
	/// </summary>
	private static T Asset<T>(string path) where T : Object
	{
		return Resources.Load<T>(path);
	}

	[Fact]
	public void ThePitStopShopOffersThreeDistinctBuyableItems()
	{
		// Over 20 seeds every offer must be non-null, buyable and priced, the three keys distinct,
		// none in the egg, gold or power-bomb categories, and at most one a hammer.
		for (int seed = 0; seed < 20; seed++)
		{
			Random.InitState(seed);
			ItemType[] offers = Selector(1000, 500).FindItems();
			Assert.Equal(3, offers.Length);
			Assert.All(offers, o => Assert.True(o != null && o.CanBuy() && o.Price > 0));
			Assert.Equal(3, offers.Select(o => o.Key).Distinct().Count());
			Assert.DoesNotContain(offers, o => o.IsCategory(ItemCategory.Egg | ItemCategory.Gold | ItemCategory.PowerBomb));
			Assert.True(offers.Count(o => o is ItemTypeHammer) <= 1);
		}
	}

	[Fact]
	public void ANewPlayersShopFillsAllThreeSlots_EvenAtFewEyes()
	{
		// A new player's coins and only 60 eyes must still fill every slot on each of 300 seeds.
		for (int seed = 0; seed < 300; seed++)
		{
			Random.InitState(seed);
			Assert.DoesNotContain(null, Selector(Vault.Coins, 60).FindItems());
		}
	}

	[Fact]
	public void ForcedItemsAreOfferedOnce_AndClashingItemsAreRemoved()
	{
		ShopItemSelector selector = Selector(1000, 500);
		for (int seed = 0; seed < 10; seed++)
		{
			Random.InitState(seed);
			// The forced items are set again on each pass because FindItems clears forcedItem1
			// once it has offered it.
			selector.forcedItem1 = Item<ItemType>("HammerLvl1");
			selector.forcedItem2 = Item<ItemType>("EyeLvl1");
			ItemType[] offers = selector.FindItems();
			Assert.Equal("HammerLvl1", offers[0].Key);
			Assert.Equal("EyeLvl1", offers[1].Key);
			// The third slot may be null, but never a hammer or an eye item, since those clash
			// with the forced ones.
			Assert.False(offers[2] is ItemTypeHammer || offers[2] != null && offers[2].IsCategory(ItemCategory.Eye));
			Assert.Null(selector.forcedItem1);
		}
	}

	[Fact]
	public void ASlotFallsBackToItsLastRuleSetWhenTheFiltersRefuse()
	{
		// At tier 2 the first slot must still produce gear at least once in 30 seeds.
		Save.ActiveTier = 2;
		var firstSlot = new HashSet<string>();
		for (int seed = 0; seed < 30; seed++)
		{
			Random.InitState(seed);
			firstSlot.Add(Selector(1000, 500).FindItems()[0].Key);
		}
		Assert.Contains(firstSlot, k => Item<ItemType>(k) is ItemTypeGear);
	}

	[Fact]
	public void TheFilterHookAndTheProhibitedCategoriesNarrowTheChoice()
	{
		ShopItemSelector selector = Selector(1000, 500);
		// Only tentacles and revive tokens pass the hook, and revive tokens are prohibited, so
		// TentacleSpiked is the only item left; empty slots are dropped before collecting.
		selector.ItemFilter = i => i.IsCategory(ItemCategory.Tentacle | ItemCategory.ReviveToken);
		selector.ProhibitedItemCategories |= ItemCategory.ReviveToken;
		var offered = new HashSet<string>();
		for (int seed = 0; seed < 10; seed++)
		{
			Random.InitState(seed);
			offered.UnionWith(selector.FindItems().Where(o => o != null).Select(o => o.Key));
		}
		Assert.Equal(new[] { "TentacleSpiked" }, offered);
	}

	[Fact]
	public void OwnedItemFilterPassesByItsOption()
	{
		OwnedItemFilter filter = Asset<OwnedItemFilter>("Shop/Filters/OwnsEyeLvl1");
		// The private item list and option are reached by reflection; TrailFire, not owned, is put
		// in front of the list while EyeLvl1 is owned.
		var items = (List<ItemType>)typeof(OwnedItemFilter).GetField("_items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(filter);
		System.Reflection.FieldInfo option = typeof(OwnedItemFilter).GetField("_option", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		items.Insert(0, Item<ItemType>("TrailFire"));
		Vault.Give("EyeLvl1");

		var passes = new List<bool>();
		// Each option in declaration order gives one result: false, true, false, true.
		foreach (object value in System.Enum.GetValues(option.FieldType))
		{
			option.SetValue(filter, value);
			passes.Add(filter.CanUseRuleSet(null));
		}
		Assert.Equal(new[] { false, true, false, true }, passes);
	}

	[Fact]
	public void TierEyeCountAndGearFiltersKeepWhatTheyAllow()
	{
		// EarlyTiers passes at the starting tier and refuses at tier 2.
		Assert.True(Asset<TierFilter>("Shop/Filters/EarlyTiers").CanUseRuleSet(null));
		Save.ActiveTier = 2;
		Assert.False(Asset<TierFilter>("Shop/Filters/EarlyTiers").CanUseRuleSet(null));

		ItemType[] items = { Item<ItemType>("EyeLvl1"), Item<ItemType>("EyeLvl2"), Item<ItemType>("BodyCrown"), Item<ItemType>("HammerLvl1") };
		ShopItemSelector selector = Selector(0, 150);
		// At 150 eyes BodyCrown is dropped by the eye count filter while both eye items and the
		// hammer stay.
		Assert.Equal(new[] { "EyeLvl1", "EyeLvl2", "HammerLvl1" }, Asset<EyeCountItemFilter>("Shop/Filters/WithinEyeCount").FilterItems(items, selector).Select(i => i.Key));
		Assert.Equal(new[] { "EyeLvl1", "BodyCrown" }, Asset<GearItemAvailableFilter>("Shop/Filters/GearAvailable").FilterItems(items, selector).Select(i => i.Key));
		Vault.Give("EyeLvl1");
		// Once EyeLvl1 is owned the gear filter offers the next link, EyeLvl2, in its place.
		Assert.Equal(new[] { "EyeLvl2", "BodyCrown" }, Asset<GearItemAvailableFilter>("Shop/Filters/GearAvailable").FilterItems(items, selector).Select(i => i.Key));
	}

	[Fact]
	public void RarityRuleOffersOnlyItemsOfThePickedRarityAndCategories()
	{
		RarityRule rule = Asset<RarityRule>("Shop/Rules/CommonGear");
		ItemType[] items = { Item<ItemType>("TrailFire"), Item<ItemType>("EyeLvl1"), Item<ItemType>("ReviveToken"), Item<ItemType>("BodyCrown") };
		var picked = new HashSet<string>();
		for (int seed = 0; seed < 30; seed++)
		{
			Random.InitState(seed);
			// Over 30 seeds CommonGear picks only EyeLvl1 and TrailFire from this list; the
			// Hammers rule finds no hammer and returns null.
			picked.Add(rule.CreateItem(items).Key);
		}
		Assert.Equal(new[] { "EyeLvl1", "TrailFire" }, picked.OrderBy(k => k));
		Assert.Null(Asset<ItemRule>("Shop/Rules/Hammers").CreateItem(items));
	}

	[Fact]
	public void CanBuyFollowsEachItemTypesRule()
	{
		Assert.True(Item<ItemType>("TentacleSpiked").CanBuy());
		Assert.False(Item<ItemType>("TentacleEvent").CanBuy());
		Assert.False(Item<ItemType>("EyeDefault").CanBuy());
		Assert.True(Item<ItemType>("HammerLvl1").CanBuy());
		Vault.Give("HammerLvl1");
		// A hammer is buyable only until it is owned; AmmoBomb needs BombsUnlocked, and AmmoShield
		// stays locked because shields have their own flag.
		Assert.False(Item<ItemType>("HammerLvl1").CanBuy());

		Assert.False(Item<ItemType>("AmmoBomb").CanBuy());
		Save.BombsUnlocked = true;
		Assert.True(Item<ItemType>("AmmoBomb").CanBuy());
		Assert.False(Item<ItemType>("AmmoShield").CanBuy());
	}

	[Fact]
	public void AGearChainStacksItsEffectsUpToTheLevelOwned()
	{
		ItemTypeGear eyeTwo = Item<ItemTypeGear>("EyeLvl2");
		// With nothing owned the chain's highest gear is its first link; owning EyeLvl1 moves it
		// to EyeLvl2, whose effects stack both levels.
		Assert.Equal("EyeLvl1", eyeTwo.GetHighestLevelGear().Key);
		Vault.Give("EyeLvl1");
		Assert.Equal("EyeLvl2", eyeTwo.GetHighestLevelGear().Key);
		Assert.Equal(new[] { "ScoreBoostSmall", "ScoreBoostLarge" }, eyeTwo.GetStackedListOfItemEffects().Select(e => e.name));
		Vault.Give("EyeLvl2");
		// Owning EyeLvl2 also makes it the highest gear seen from EyeLvl1.
		Assert.Equal("EyeLvl2", Item<ItemTypeGear>("EyeLvl1").GetHighestLevelGear().Key);
		Assert.Equal("Wear it in style.\nScore +25%", eyeTwo.Description);
		Assert.True(eyeTwo.IsRare);
		Assert.False(Item<ItemType>("EyeLvl1").IsRare);
	}

	[Fact]
	public void ADiscountedCopyKeepsTheKeyAndRoundsHalfToEven()
	{
		ItemType item = Item<ItemType>("TentacleSpiked");
		// 250 × 0.15 is 37.5, which rounds to 38 off; 180 × 0.1 is exactly 18; 90 × 0.05 is 4.5,
		// which rounds to 4 off.
		ItemType discounted = item.CreateDiscoutItem(0.15f);
		Assert.Equal(250 - 38, discounted.Price);
		Assert.Equal(250, item.Price);
		// The copy equals the original by key while the original keeps its price of 250.
		Assert.Equal(item, discounted);
		Assert.Equal(180 - 18, Item<ItemType>("TrailFire").CreateDiscoutItem(0.1f).Price);
		Assert.Equal(90 - 4, Item<ItemType>("MagnetBoost").CreateDiscoutItem(0.05f).Price);
	}
}
