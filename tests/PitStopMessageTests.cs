/*
 * Drives the pit-stop shopkeeper hint queue, the daily login bonus, the rating request and the
 * news hash check only through MessageSystem messages, then reads what the queue wrote to its
 * label and bubble and what the save holds. MakeQueue builds the queue with its bubble, label and
 * a one-second duration, and records each shopkeeper state change; Hint wraps a ShopkeeperMessage
 * in an InPitstopMessage with a priority. Hint timing is measured in frames from Engine.RunFrames,
 * and the assertions fit the 30 frames per second that RunTests' sprint timings show.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;

public class PitStopMessageTests : GameTest
{
	/// <summary>
	/// Its IsClosed tells whether a hint is on screen.
	/// </summary>
	private UICachedPanel bubble;
	private UILabel text;
	/// <summary>
	/// Shopkeeper states in the order the queue sent them, filled by the handler MakeQueue
	/// registers.
	/// </summary>
	private readonly List<string> states = new List<string>();

	private void MakeQueue()
	{
		bubble = Make<UICachedPanel>();
		text = Make<UILabel>();
		// The fields are injected in the setUp callback so they are in place before the queue
		// wakes, while its game object is still inactive.
		Make<InPitstopInfoQueue>(q =>
		{
			Set(q, "_speechbubble", bubble);
			Set(q, "_messageText", text);
			Set(q, "_messageDuration", 1f);
		});
		MessageSystem.Register<ChangeShopKeeperState>(m => states.Add(m.State));
	}

	/// <summary>
	/// A priority above 0 sets the reaction "shout"; at 0 the reaction is null, and the first test
	/// then records the state "talk".
	/// </summary>
	private static void Hint(string key, int priority = 0, bool inShop = true, GameObject highlight = null)
	{
		MessageSystem.Send(new InPitstopInfo.InPitstopMessage(new ShopkeeperMessage { Message = new LocalizedString { key = key }, ShowInShop = inShop, HighlightUIReference = highlight, ShopkeeperReaction = priority > 0 ? "shout" : null }, priority));
	}

	[Fact]
	public void HintsShowOneAtATime_TheNextWhenTheBubbleCloses()
	{
		MakeQueue();
		GameObject button = new GameObject("button");
		// Both hints are queued before the shuffle, so neither shows until OnShopShuffleDone
		// arrives.
		Hint("first", 0, true, button);
		Hint("second");
		MessageSystem.Send(new OnShopShuffleDone());
		Assert.Equal("first", text.text);
		Assert.False(bubble.IsClosed);
		Assert.NotNull(button.GetComponent<HighlightUIElement>());

		// 20 frames are about two thirds of the one-second duration, so the first hint must still
		// be up; 35 frames in all pass it and the second hint takes over.
		Engine.RunFrames(20);
		Assert.Equal("first", text.text);
		Engine.RunFrames(15);
		Assert.Equal("second", text.text);
		// Closing a hint removes the highlight it added to its UI reference.
		Assert.Null(button.GetComponent<HighlightUIElement>());
		Assert.Equal(new[] { "talk", "talk" }, states);
	}

	[Fact]
	public void AHigherPriorityReplacesTheFront_AndShopOnlyRulesHoldHintsBack()
	{
		MakeQueue();
		Hint("low");
		// "outside" is not allowed in the shop, so after the shuffle the label stays empty even
		// though "low" and "queued" are queued too.
		Hint("outside", 5, false);
		Hint("queued", 5);
		MessageSystem.Send(new OnShopShuffleDone());
		Assert.Equal(string.Empty, text.text);

		MessageSystem.Send(new OnEnterPitstopMainMenu());
		Assert.Equal("outside", text.text);
		Assert.Equal(new[] { "shout" }, states);
		// 40 frames pass the one-second duration, yet no other queued hint overwrites the label in
		// the main menu.
		Engine.RunFrames(40);
		Assert.Equal("outside", text.text);
	}

	[Fact]
	public void AnEmptyQueueInTheShopGetsTheNextTip_AndLeavingClearsIt()
	{
		MakeQueue();
		MessageSystem.Send(new OnShopShuffleDone());
		// With no hint queued the shop shows the next tip and advances CurrentTip to 1.
		Assert.Equal("Three new offers every pit stop!", text.text);
		Assert.Equal(1, Save.CurrentTip);
		Hint("left behind");
		// Leaving the pit stop closes the bubble and the queued hint is never shown, even 40
		// frames later.
		MessageSystem.Send(new ExitPitStop());
		Assert.True(bubble.IsClosed);
		Engine.RunFrames(40);
		Assert.Equal("Three new offers every pit stop!", text.text);

		// A new scene and a new queue pick up the following tip, since CurrentTip lives in the
		// save.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Pitstop");
		MakeQueue();
		MessageSystem.Send(new OnShopShuffleDone());
		Assert.Equal("Find a hammer to crack your egg.", text.text);
	}

	[Fact]
	public void APanelQueuesItsHintWhenItHasOpened()
	{
		var queued = new List<string>();
		MessageSystem.Register<InPitstopInfo.InPitstopMessage>(m => queued.Add(m.Message.Message.key));
		AnimatedPanel panel = Make<AnimatedPanel>();
		Make<OpenPanelHints>(h => { h.panel = panel; h.hint = new ShopkeeperMessage { Message = new LocalizedString { key = "shop hint" } }; });
		// Opening twice sends the hint only once.
		panel.Open();
		panel.Open();
		Assert.Equal(new[] { "shop hint" }, queued);
	}

	[Fact]
	public void TheDailyBonusCountsDaysInARow()
	{
		var bonuses = new List<int>();
		MessageSystem.Register<ShowDailyLoginBonus>(m => bonuses.Add(m.DaysInARow));
		DateTime now = DateTime.UtcNow;
		// Starting at 3 days: a bonus last taken yesterday gives 4, one taken today gives none,
		// and one three days old restarts the streak at 1.
		Save.daysPlayedInARow = 3;
		foreach (DateTime last in new[] { now.AddDays(-1), now, now.AddDays(-3) })
		{
			Save.LastServerTimeWelcomeBonus = last;
			MessageSystem.Send(new EnterPitStop());
		}
		Assert.Equal(new[] { 4, 1 }, bonuses);
		Assert.Equal(Core.State.InPitstop, Core.GlobalState);

		IdentityHandler.Vault.Give("EggLvl1");
		// An owned EggLvl1 whose time lies a minute in the past yields HammerLvl1 within one frame
		// of entering.
		Save.EggLvl1Time = now.AddMinutes(-1);
		MessageSystem.Send(new EnterPitStop());
		Engine.RunFrames(1);
		Assert.True(IdentityHandler.Vault.Has("HammerLvl1"));
	}

	[Fact]
	public void WithoutServerTimeTheGameAsksForARatingOnce()
	{
		// Rebooting after marking the server unreachable starts the game without server time.
		BrainCloud.GameServer.SetReachableForTest(false);
		Boot();
		var asked = new List<ShowChoiceDialouge>();
		MessageSystem.Register<ShowChoiceDialouge>(asked.Add);
		SessionHandler.GameSession.RippedEyes = 201;
		// Two pit stops with the same eye count must raise exactly one dialog and set the flag
		// that stops the second.
		MessageSystem.Send(new EnterPitStop());
		MessageSystem.Send(new EnterPitStop());
		Assert.Equal("Rate", Assert.Single(asked).AcceptText.Text);
		Assert.True(Save.HasGottenRateRequest);
	}

	[Fact]
	public void TheFirstLoginStoresTheHashOfTheNewsText()
	{
		// Boot has already stored this value; after it is zeroed, IdentityInitDone(false) does not
		// write it again.
		Assert.Equal(784395926, Save.LastNewInGameTextHash);
		Save.LastNewInGameTextHash = 0;
		MessageSystem.Send(new IdentityInitDone(false));
		Assert.Equal(0, Save.LastNewInGameTextHash);
	}
}
