/*
 * Runs single PlayMaker actions outside any state machine and checks what they write into their
 * Fsm variables and which events they send. Enter mimics a state: it builds the action, resets it,
 * applies the test's settings, enters it and requires it to finish. Sent then lists the event
 * names recorded on the action's Fsm. The actions read shared game state: the item library, the
 * vault, the save, social identities and the Lemmy instance. Each test therefore sets up that
 * state through the real APIs before reading the outputs.
 */
using System;
using System.Linq;
using Ads;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Tentacles2Shared;
using ElvaRen.Tentacles2Shared.PlayMaker.Actions;
using ElvaRen.Tentacles2Touch;
using HutongGames.PlayMaker;
using Tentacles2Shared.PlayMaker;
using Tentacles2Shared.PlayMaker.Actions;
using Tentacles2Touch.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PlayMakerActionTests : GameTest
{
	/// <summary>
	/// Runs the action as a state does: Reset, the state's settings, then OnEnter.
	/// </summary>
	private static T Enter<T>(Action<T> settings) where T : FsmStateAction, new()
	{
		T action = new T();
		action.Reset();
		// Settings come after Reset, which would otherwise overwrite them with defaults.
		settings(action);
		action.OnEnter();
		// GetLemmyHealthAction is exempt because with everyFrame set it keeps running after
		// OnEnter.
		Assert.True(action.Finished || action is GetLemmyHealthAction);
		return action;
	}

	private static FsmObject Obj(UnityEngine.Object value) { return new FsmObject { Value = value }; }
	private static FsmEvent Event(string name) { return new FsmEvent(name); }
	private static string[] Sent(FsmStateAction action) { return action.Fsm.SentEvents.Select(e => e.Name).ToArray(); }

	[Fact]
	public void ItemActionsReadTheItemsTextsEffectsAndIcons()
	{
		FsmString name = new FsmString { Value = "" }, description = new FsmString(), vip = new FsmString(), effect = new FsmString();
		Enter<GetItemText>(a => { a.item = Obj(Item<ItemType>("EyeLvl1")); a.storeName = name; a.storeDescription = description; a.storeShortDescription = new FsmString(); });
		FsmObject power = new FsmObject(), icon = new FsmObject();
		Enter<GetItemType>(a => { a.power = new PowerSelector { Power = LemmyPower.PowerShield }; a.storePower = power; });
		Enter<GetItemEffect>(a => { a.item = Obj(Item<ItemType>("EyeLvl1")); a.storeEffect = effect; });
		Enter<GetItemIcon>(a => { a.item = Obj(Item<ItemType>("EyeLvl1")); a.storeIcon = icon; });
		Enter<GetGoldItemVIPEffect>(a => { a.ItemType = Obj(Item<ItemType>("GoldPackSmall")); a.storeVIPEffect = vip; });

		Assert.Equal(new[] { "Glowing Eyes", "Wear it in style.\nScore +10%", "+10%", "25" }, new[] { name.Value, description.Value, effect.Value, vip.Value });
		Assert.Same(ItemLibrary.Instance.shieldResource, power.Value);
		Assert.Equal("Blank", icon.Value.name);

		// The outputs are reused here: a revive token has no effect text and a non-gold item has
		// no VIP effect, so both overwrite the earlier values with empty strings.
		Enter<GetItemEffect>(a => { a.item = Obj(Item<ItemType>("ReviveToken")); a.storeEffect = effect; });
		Enter<GetGoldItemVIPEffect>(a => { a.ItemType = Obj(Item<ItemType>("EyeLvl1")); a.storeVIPEffect = vip; });
		// An object that is not an item gives a null icon.
		Enter<GetItemIcon>(a => { a.item = Obj(new Material()); a.storeIcon = icon; });
		Assert.Equal(new[] { "", "" }, new[] { effect.Value, vip.Value });
		Assert.Null(icon.Value);
	}

	[Fact]
	public void FindItemTypeFromKeyMatchesByKey()
	{
		GameObject eyes = new GameObject("eyes"), hammer = new GameObject("hammer");
		var table = new[]
		{
			new FindItemTypeFromkeyAction.KeyValuePair { Key = Obj(Item<ItemType>("EyeLvl1")), Value = new FsmGameObject { Value = eyes } },
			new FindItemTypeFromkeyAction.KeyValuePair { Key = Obj(Item<ItemType>("HammerLvl1")), Value = new FsmGameObject { Value = hammer } }
		};
		FsmGameObject result = new FsmGameObject();
		Action<FindItemTypeFromkeyAction, ItemType> set = (a, key) => { a.LookupTable = table; a.KeyToFind = Obj(key); a.storeResult = result; a.FoundMatch = Event("found"); a.NoMatch = Event("none"); };

		// A discounted copy of HammerLvl1 still finds the HammerLvl1 row, so the lookup compares
		// keys rather than object identity.
		Assert.Equal(new[] { "found" }, Sent(Enter<FindItemTypeFromkeyAction>(a => set(a, Item<ItemType>("HammerLvl1").CreateDiscoutItem(0.5f)))));
		Assert.Same(hammer, result.Value);
		// TrailFire is not in the table, so none is sent and the shared result, which held hammer,
		// is cleared to null.
		Assert.Equal(new[] { "none" }, Sent(Enter<FindItemTypeFromkeyAction>(a => set(a, Item<ItemType>("TrailFire")))));
		Assert.Null(result.Value);
	}

	[Fact]
	public void EggAndHammerActionsReadTheLibraryAndTheVault()
	{
		FsmObject hammer = new FsmObject(), single = new FsmObject(), singleHammer = new FsmObject();
		FsmInt tokens = new FsmInt(), coins = new FsmInt();
		FsmObject[] eggs = { new FsmObject(), new FsmObject() };
		Enter<GetHammerForEgg>(a => { a.ItemEgg = Obj(Item<ItemType>("EggLvl2")); a.storeHammer = hammer; });
		// SingleIndex 1 picks the second egg slot, EggLvl2, and its hammer HammerLvl2; the empty
		// Hammers array leaves no hammer slots to fill.
		Enter<GetEggsAndHammersAction>(a => { a.Eggs = eggs; a.Hammers = new FsmObject[0]; a.SingleEgg = single; a.SingleHammer = singleHammer; a.SingleIndex = new FsmInt { Value = 1 }; });
		IdentityHandler.Vault.Credit("test", 12);
		Enter<GetReviveTokensAction>(a => a.outReviveTokenCount = tokens);
		Enter<GetPlayerCoins>(a => a.outCoins = coins);

		Assert.Equal("HammerLvl2", hammer.Value.name);
		Assert.Equal(new[] { "EggLvl1", "EggLvl2", "EggLvl2", "HammerLvl2" }, new[] { eggs[0].Value.name, eggs[1].Value.name, single.Value.name, singleHammer.Value.name });
		// The 3 revive tokens are the ones a fresh profile starts with, and the coins are the 12
		// credited above.
		Assert.Equal(new[] { 3, 12 }, new[] { tokens.Value, coins.Value });
	}

	[Fact]
	public void HasEggHammerMatchTellsNoEgg_EggWithoutHammer_AndAMatch()
	{
		FsmBool match = new FsmBool { Value = true };
		FsmObject egg = new FsmObject();
		Func<string> enter = () => Sent(Enter<HasEggHammerMatchAction>(a => { a.storeHasMatch = match; a.storeEgg = egg; a.HasMatch = Event("match"); a.NoMatch = Event("none"); a.HasEggGetTheHammer = Event("egg"); })).Single();

		// match starts true, so the false after this first call shows that the action writes it.
		Assert.Equal("none", enter());
		Assert.False(match.Value);
		IdentityHandler.Vault.Give("EggLvl1");
		IdentityHandler.Vault.Give("EggLvl2");
		// With two eggs and no hammer, EggLvl2 is the egg reported.
		Assert.Equal("egg", enter());
		Assert.Equal("EggLvl2", egg.Value.name);
		IdentityHandler.Vault.Give("HammerLvl1");
		// Owning HammerLvl1 makes a match, and the stored egg switches to EggLvl1, the egg that
		// hammer pairs with.
		Assert.Equal("match", enter());
		Assert.True(match.Value);
		Assert.Equal("EggLvl1", egg.Value.name);
	}

	[Fact]
	public void AHammerIsBoughtInTheStoreOrForAnAd_AndNeitherPaysUnlessATestSaysSo()
	{
		Func<string, string> get = key => Sent(Enter<GetHammerAction>(a => { a.HammerItem = Obj(Item<ItemType>(key)); a.Success = Event("ok"); a.Failed = Event("failed"); })).Single();
		// By default neither the store nor the ad provider pays, so both attempts fail and nothing
		// is given.
		Assert.Equal("failed", get("HammerLvl2"));
		Assert.Equal("failed", get("HammerLvl1"));
		Assert.False(IdentityHandler.Vault.Has("HammerLvl1") || IdentityHandler.Vault.Has("HammerLvl2"));

		// With both test hooks set, each path succeeds and exactly one ad is counted.
		UnityPurchasing.SetPaidForTest(true);
		RewardedAds.SetFilledForTest(true);
		Assert.Equal("ok", get("HammerLvl2"));
		Assert.Equal("ok", get("HammerLvl1"));
		Assert.True(IdentityHandler.Vault.Has("HammerLvl1") && IdentityHandler.Vault.Has("HammerLvl2"));
		Assert.Equal(1, Save.TotalAdsWatched);
	}

	[Fact]
	public void PlayerActionsReadTheIdentityModePitStopsChallengeAndHealth()
	{
		Save.AddSocialIdentity(new Person(SocialAccount.Facebook, "fb-9", "Ann"));
		// Two pit-stop exits make the pitstop number 2.
		MessageSystem.Send(new ExitPitStop());
		MessageSystem.Send(new ExitPitStop());
		FsmString id = new FsmString(), facebook = new FsmString(), xbox = new FsmString { Value = "kept" };
		FsmString name = new FsmString(), description = new FsmString(), reward = new FsmString(), progress = new FsmString();
		FsmEnum mode = new FsmEnum();
		FsmInt pitstops = new FsmInt();
		FsmFloat health = new FsmFloat();
		Enter<GetOwnFriendID>(a => a.storeFriendID = id);
		Enter<GetOwnFriendInfo>(a => { a.storeFriendFaceTexture = new FsmTexture(); a.storeFriendNameFacebook = facebook; a.storeFriendNameXBoxLive = xbox; });
		string[] modeEvents = Sent(Enter<GetGameModeAction>(a => { a.outGameMode = mode; a.CampaingEvent = Event("campaign"); a.EndlessEvent = Event("endless"); }));
		Enter<GetPitstopNumberAction>(a => a.storePitstopNumber = pitstops);
		string[] challengeEvents = Sent(Enter<GetChallengeInfoAction>(a => { a.Name = name; a.Description = description; a.Reward = reward; a.Progress = progress; a.Icon = new FsmObject(); a.IsComplete = new FsmBool(); a.Completed = Event("done"); a.NotCompleted = Event("open"); }));
		// With no Lemmy, the health action stores 0.
		UnityEngine.Object.Destroy(Lemmy.Instance.gameObject);
		Enter<GetLemmyHealthAction>(a => { a.storeHealth = health; a.everyFrame = new FsmBool(); });
		Assert.True(Lemmy.Instance == null);
		Assert.Equal(0f, health.Value);
		Make<Lemmy>().healthLogic.Health = 0.5f;
		// everyFrame true keeps the action unfinished, and OnUpdate then picks up the lowered
		// 0.25.
		GetLemmyHealthAction polling = Enter<GetLemmyHealthAction>(a => { a.storeHealth = health; a.everyFrame = new FsmBool { Value = true }; });
		Lemmy.Instance.healthLogic.Health = 0.25f;
		polling.OnUpdate();
		bool forfeited = false;
		MessageSystem.Register<ForfeitRevive>(m => forfeited = true);
		Enter<ForfeitReviveMessageAction>(a => { });

		// The own ID reads Guest here. The Facebook name comes from the identity added above,
		// while the Xbox Live output keeps its old value because no such identity exists.
		Assert.Equal(new[] { "Guest", "Ann", "kept" }, new[] { id.Value, facebook.Value, xbox.Value });
		Assert.Equal(new[] { "campaign" }, modeEvents);
		Assert.Equal(GameMode.Campaign, mode.Value);
		Assert.Equal(2, pitstops.Value);
		// A fresh challenge shows zero progress, so the not-completed event is sent.
		Assert.Equal(new[] { "Eye Eater", "Eat 100 eyes in one run.", "+100", "0/100" }, new[] { name.Value, description.Value, reward.Value, progress.Value });
		Assert.Equal(new[] { "open" }, challengeEvents);
		Assert.False(polling.Finished);
		Assert.Equal(0.25f, health.Value);
		Assert.True(forfeited);
	}

	[Fact]
	public void FriendActionsLookUpKnownPeople()
	{
		// Constructing the Person is enough for the lookups below to find it.
		new Person(SocialAccount.Facebook, "f7", "Bea");
		FsmString name = new FsmString { Value = "old" }, friendId = new FsmString();
		Enter<GetFriendInfo>(a => { a.FriendID = new FsmString { Value = "f7" }; a.storeFriendFaceTexture = new FsmTexture(); a.storeFriendName = name; });
		Assert.Equal("Bea", name.Value);
		// An unknown ID leaves the stored name unchanged.
		Enter<GetFriendInfo>(a => { a.FriendID = new FsmString { Value = "nobody" }; a.storeFriendFaceTexture = new FsmTexture(); a.storeFriendName = name; });
		Assert.Equal("Bea", name.Value);
		Enter<GetReverseFriendInfo>(a => { a.FriendName = new FsmString { Value = "f7" }; a.storeFriendFaceTexture = new FsmTexture(); a.storeFriendID = friendId; });
		Assert.Equal("f7", friendId.Value);

		GameObject[] slots = { new GameObject(), new GameObject(), new GameObject(), new GameObject() };
		Enter<PopulateFriendsPopup>(a => { a.uiTexture1 = new FsmGameObject { Value = slots[0] }; a.uiTexture2 = new FsmGameObject { Value = slots[1] }; a.uiTexture3 = new FsmGameObject { Value = slots[2] }; a.uiTexture4 = new FsmGameObject { Value = slots[3] }; a.egg = Obj(Item<ItemType>("EggLvl1")); });
		// No friend qualifies, so all four slots end inactive and the random request sends none.
		Assert.DoesNotContain(slots, s => s.activeSelf);
		Assert.Equal(new[] { "none" }, Sent(Enter<RequestRandomFriendWithEgg>(a => { a.NoFriends = Event("none"); a.FoundFriend = Event("found"); })));
	}
}
