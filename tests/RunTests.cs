/*
 * Checks the run lifecycle held by SessionHandler: starting from the save, cashing in at a pit
 * stop, tier progress, highscores per game mode, leaderboard merging, death, quitting and mode
 * switches. Tests act through SessionHandler calls and MessageSystem messages, then compare the
 * in-memory save with SaveGame.json read back by SavedFile, so a SavedFile assertion passes only
 * if the code under test wrote the file. StartRun begins a session from the current save and then
 * overwrites its eye count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.Analytics;
using ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;
using Facebook.Unity;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	private static SessionHandler Session { get { return SessionHandler.Instance; } }

	/// <summary>
	/// Reads the file from DataPath, where GameTest points GAME_DATA_PATH; it fails if nothing has
	/// saved yet.
	/// </summary>
	private SaveGame SavedFile()
	{
		return JsonReader.Deserialize<SaveGame>(File.ReadAllText(Path.Combine(DataPath, "SaveGame.json")));
	}

	/// <summary>
	/// The eyes are set after the start because starting from the save sets the run's own count,
	/// which would otherwise replace them.
	/// </summary>
	private static void StartRun(int eyes)
	{
		Session.StartSessionFromSavegame(Save);
		SessionHandler.GameSession.RippedEyes = eyes;
	}

	[Fact]
	public void APitStopCashesInTheSprint_AdvancesTheTier_AndSaves()
	{
		// The indexes used below rely on the send order: EndLayer first, then BeginLayer, then
		// SprintEnded.
		var sent = new List<object>();
		MessageSystem.Register<EndLayer>(m => sent.Add(m));
		MessageSystem.Register<BeginLayer>(m => sent.Add(m));
		MessageSystem.Register<SprintEnded>(m => sent.Add(m));
		// Leaving the pit stop first puts the game in play, so the 30 frames below count as one
		// second of sprint time.
		MessageSystem.Send(new ExitPitStop());
		StartRun(0);
		SessionHandler.SprintSession.Gold = 75;
		SessionHandler.GameSession.RippedEyes = 120;
		Engine.RunFrames(30);

		// 75 gold goes to the vault and 120 eyes move the tier from 0 to 1, which is saved to disk
		// as highscore, highest tier and run eyes.
		Session.BeforePrePitstop();

		Assert.Equal(75, IdentityHandler.Vault.Coins);
		Assert.Equal(1, Save.ActiveTier);
		Assert.True(SessionHandler.GameSession.FirstTimeNewTierReached);
		// CurrentTier still names the tier just played; only a new session from the save picks the
		// tier ActiveTier now points to.
		Assert.Equal("Light Sleep", SprintTier.CurrentTier.Name);
		Assert.Equal(2, ((BeginLayer)sent[1]).Layer);
		Assert.True(((EndLayer)sent[0]).Completed);
		Assert.Equal(new[] { 75, 120 }, new[] { ((SprintEnded)sent[2]).SprintScore, ((SprintEnded)sent[2]).RunScore });
		Assert.Equal(1f, ((SprintEnded)sent[2]).TimeInSprint, 1);
		SaveGame saved = SavedFile();
		Assert.Equal(120, saved.GetHighscore(GameMode.Campaign));
		Assert.Equal(1, saved.HighestTierReached);
		Assert.Equal(120, saved.CurrentRunEyes);
		Assert.Equal(120, Save.PlayerStats.MostEyesEatenInRun);

		Session.StartSessionFromSavegame(Save);
		Assert.Equal("Deep Sleep", SprintTier.CurrentTier.Name);
	}

	[Fact]
	public void SprintAndRunTimeCountOnlyWhilePlaying()
	{
		// The frames before the restart are dropped by it; 45 frames of play make 1.5 seconds, and
		// the 30 frames in the pit stop add nothing to either timer.
		Engine.RunFrames(59);
		Core.RestartLevel(SprintTier.CurrentTier);
		Engine.RunFrames(45);
		MessageSystem.Send(new EnterPitStop());
		Engine.RunFrames(30);
		Assert.Equal(1.5f, SessionHandler.SprintSession.TimeInSprint, 2);
		Assert.Equal(1.5f, SessionHandler.GameSession.RunDuration, 2);

		Core.RestartLevel(SprintTier.CurrentTier);
		Assert.Equal(0f, SessionHandler.SprintSession.TimeInSprint);
	}

	[Fact]
	public void TheLastTierIsNotPassed()
	{
		// Tier 2 is the last, so even 900 eyes leave it in place.
		Save.ActiveTier = 2;
		StartRun(900);
		Session.BeforePrePitstop();
		Assert.Equal(2, Save.ActiveTier);
		Assert.False(SessionHandler.GameSession.NewTierReached);
	}

	[Fact]
	public void EndlessRunsStartAtZero_AndScoreInTheirOwnSlot()
	{
		var posted = new List<PostHighscore>();
		MessageSystem.Register<PostHighscore>(posted.Add);
		// The campaign highscore of 500 must survive an endless run that scores less, because each
		// mode has its own slot.
		Save.SetHighscore(GameMode.Campaign, 500);
		Session.GameMode = GameMode.EndlessRunner;
		Session.StartSessionFromSavegame(Save);
		Assert.Equal(0, SessionHandler.GameSession.RippedEyes);
		Assert.Same(TweakableData.Instance.EndlessTier, SprintTier.CurrentTier);
		SessionHandler.GameSession.RippedEyes = 80;

		Session.CheckInScore(false, true);

		Assert.Equal(new[] { 500, 80 }, new[] { Save.GetHighscore(GameMode.Campaign), Save.GetHighscore(GameMode.EndlessRunner) });
		Assert.Equal(GameMode.EndlessRunner, posted.Last().GameMode);
		// The endless slot was empty before this check-in, so the old survival highscore reads 0.
		Assert.Equal(0, Session.OldHighscoreSurvival);
	}

	[Fact]
	public void TheLeaderboardRaisesThePlayersScoreAndUnlocks_AndCountsFriends()
	{
		Person me = IdentityHandler.Instance.Me;
		// Three rows, one of them the player, give 2 friends; the player's 230 raises the saved
		// highscore and unlocks bombs and shield but not bezerk.
		var rows = new List<LeaderboardRow> { new LeaderboardRow(new Person(SocialAccount.Facebook, "f1", "Ann"), 900), new LeaderboardRow(me, 230), new LeaderboardRow(new Person(SocialAccount.Facebook, "f2", "Bo"), 10) };
		MessageSystem.Send(new ReceivedLeaderboard(GameMode.Campaign, rows));

		Assert.Equal(2, Session.NumberOfFriends);
		Assert.Equal(230, Save.GetHighscore(GameMode.Campaign));
		Assert.Equal(1, Save.HighestTierReached);
		Assert.True(Save.BombsUnlocked && Save.ShieldUnlocked);
		Assert.False(Save.BezerkUnlocked);

		// A lower leaderboard score never lowers the saved highscore.
		MessageSystem.Send(new ReceivedLeaderboard(GameMode.Campaign, new List<LeaderboardRow> { new LeaderboardRow(me, 100) }));
		Assert.Equal(230, Save.GetHighscore(GameMode.Campaign));
		// An endless score fills only the endless slot and does not change the tier reached.
		MessageSystem.Send(new ReceivedLeaderboard(GameMode.EndlessRunner, new List<LeaderboardRow> { new LeaderboardRow(me, 999) }));
		Assert.Equal(999, Save.GetHighscore(GameMode.EndlessRunner));
		Assert.Equal(1, Save.HighestTierReached);
	}

	[Fact]
	public void PostedScoresComeBack_AnotherProfileIsAFriend_AndTheSameIdentityElsewhereIsMe()
	{
		// Another device: a profile signed in to Facebook scores 230.
		FB.SetUserForTest("fb-1", "Ann", "user_friends");
		MessageSystem.Send(new Connect(SocialAccount.Facebook));
		StartRun(230);
		Session.CheckInScore(false, true);

		// This device: a new guest profile on the same server scores 40.
		FacebookHelper.Instance.LogoutFacebook();
		Session.ResetProfile();
		IdentityHandler.Instance.AttemptAuthenticate(false);
		StartRun(40);
		Session.CheckInScore(false, true);
		Assert.Equal(1, Session.NumberOfFriends);
		Assert.Equal(40, Save.GetHighscore(GameMode.Campaign));

		// Connecting to the same Facebook identity turns the 230 row into the player's own: no
		// friends left, and the highscore and unlocks follow it.
		MessageSystem.Send(new Connect(SocialAccount.Facebook));
		Session.CheckInScore(false, true);
		Assert.Equal(0, Session.NumberOfFriends);
		Assert.Equal(230, Save.GetHighscore(GameMode.Campaign));
		Assert.True(Save.BombsUnlocked && Save.ShieldUnlocked);
	}

	[Fact]
	public void QuittingAfterDeathWipesTheRun_WhileAliveKeepsTheDamage()
	{
		Save.ActiveTier = 1;
		MessageSystem.Send(new ExitPitStop());
		StartRun(180);
		SessionHandler.GameSession.LemmyDamage = 0.4f;
		// Quitting while alive keeps the run's damage in the saved file.
		Engine.Quit();
		Assert.Equal(0.4f, SavedFile().CurrentRunDamage);

		// Quitting after death resets the saved run to 100 eyes and no damage, and drops the
		// temporary item.
		Lemmy.Instance.healthLogic.Health = 0f;
		Engine.Quit();
		SaveGame saved = SavedFile();
		Assert.Equal(new[] { 100f, 0f }, new[] { saved.CurrentRunEyes, saved.CurrentRunDamage });
		Assert.Null(saved.activeTemporaryItem);
	}

	[Fact]
	public void DeathChecksInTheScoreAndClearsTheSavedRun_LimboSavesItCleared()
	{
		StartRun(60);
		// Limbo writes a save with the run cleared while memory still holds the 60 eyes.
		MessageSystem.Send(new LemmyInLimbo());
		Assert.Equal(0, SavedFile().CurrentRunEyes);
		Assert.Equal(60, Save.CurrentRunEyes);

		int deaths = SessionHandler.DeathsThisSession;
		// Death counts one more death, checks in 60 as the highscore and clears the saved run.
		MessageSystem.Send(new LemmyDeath());
		Assert.Equal(deaths + 1, SessionHandler.DeathsThisSession);
		Assert.Equal(60, SavedFile().GetHighscore(GameMode.Campaign));
		Assert.Equal(0, SavedFile().CurrentRunEyes);
	}

	[Fact]
	public void CashingInSkipsOwnedEggsAndHammersAndUnknownKeys_AndHappensOnce()
	{
		var awarded = new List<string>();
		MessageSystem.Register<AwardEgg>(m => awarded.Add(m.EggItemKey));
		MessageSystem.Register<AwardHammer>(m => awarded.Add(m.HammerItemKey));
		// EggLvl1 is already owned and NoSuchItem is unknown, so only HammerLvl2 is awarded while
		// ReviveToken goes straight to the vault.
		IdentityHandler.Vault.Give("EggLvl1");
		SessionHandler.SprintSession.pickedUpConsumables.AddRange(new[] { "EggLvl1", "HammerLvl2", "ReviveToken", "NoSuchItem" });
		SessionHandler.SprintSession.Gold = 30;

		MessageSystem.Send(new OnFinishLevel());
		// The second finish finds the list emptied and adds neither coins nor items, so the vault
		// stays at 30 coins.
		MessageSystem.Send(new OnFinishLevel());

		Assert.Equal(new[] { "HammerLvl2" }, awarded);
		Assert.Equal(4, IdentityHandler.Vault.Count("ReviveToken"));
		Assert.Equal(30, IdentityHandler.Vault.Coins);
		Assert.Empty(SessionHandler.SprintSession.pickedUpConsumables);
		Assert.Equal(30, SavedFile().TotalGoldEarned);
	}

	[Fact]
	public void SwitchingGameModeRestartsTheLevelAtItsTier()
	{
		// With tier 1 reached, switching to endless saves the mode, restarts play on the endless
		// tier, and switching back restarts the campaign run at 100 eyes.
		Save.HighestTierReached = 1;
		MessageSystem.Send(new SwitchGameMode(GameMode.EndlessRunner));
		Assert.Equal(GameMode.EndlessRunner, Save.LastPlayedGameMode);
		Assert.Equal(Core.State.InGameplay, Core.GlobalState);
		Assert.Same(TweakableData.Instance.EndlessTier, SessionHandler.GameSession.initialTier);

		MessageSystem.Send(new SwitchGameMode(GameMode.Campaign));
		Assert.Equal(100, SessionHandler.GameSession.RippedEyes);
		Assert.True(SessionHandler.IsLoaded);
	}
}
