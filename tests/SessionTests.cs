/*
 * Checks what survives a restart of the game session. This covers first-login gifts, login status
 * with and without the server, pause saving and reload, highscores and unlocks, a Google Play
 * sign-in picked up on resume, the save upgrade and the one-identity-per-network rule. Restarts go
 * through Engine.Quit and Engine.Reset followed by booting Core, or through QuitAndBoot. Values
 * checked afterwards must therefore come back from the stored save.
 */
using System.IO;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using GooglePlayGames;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class SessionTests : GameTest
{
	private static int Tokens { get { return IdentityHandler.Vault.Count("ReviveToken"); } }

	[Fact]
	public void FirstLoginGivesTokensOnce_AndTheNextStartLoadsTheSave()
	{
		// A fresh profile starts with 3 revive tokens, owns and wears EyeDefault, and records
		// today's UTC date for the coin doubler.
		Assert.Equal(3, Tokens);
		Assert.True(IdentityHandler.Vault.Has("EyeDefault"));
		Assert.Equal("EyeDefault", Save.activeVanityItems[VanityType.Eye]);
		Assert.Equal(System.DateTime.UtcNow.Date, Save.CoinDoublerLastGiven);
		IdentityHandler.Vault.Credit("test", 40);
		string profile = Save.ProfileIDBrainCloud;

		IdentityHandler.LoginStatus status = IdentityHandler.LoginStatus.UnknownPlayer;
		Engine.Quit();
		Engine.Reset();
		// Registered after Reset, so it hears the login of the new boot.
		MessageSystem.Register<LiftLoginDone>(m => status = m.Status);
		new GameObject("Core").AddComponent<Core>();
		Engine.RunFrames(3);

		Assert.Equal(IdentityHandler.LoginStatus.KnownPlayer, status);
		Assert.Equal(profile, Save.ProfileIDBrainCloud);
		Assert.Equal(40, IdentityHandler.Vault.Coins);
		// Still 3 tokens, so the first-login gift is not given a second time.
		Assert.Equal(3, Tokens);
	}

	[Fact]
	public void WithoutTheServer_AKnownPlayerPlaysOffline_AndANewOneStaysUnknown()
	{
		var statuses = new System.Collections.Generic.List<IdentityHandler.LoginStatus>();
		MessageSystem.Register<LiftLoginDone>(m => statuses.Add(m.Status));
		BrainCloud.GameServer.SetReachableForTest(false);
		// The first attempt, for the existing profile, reports Offline; after ResetProfile the
		// same attempt reports UnknownPlayer.
		IdentityHandler.Instance.AttemptAuthenticate(false);
		SessionHandler.Instance.ResetProfile();
		IdentityHandler.Instance.AttemptAuthenticate(false);
		Assert.Equal(new[] { IdentityHandler.LoginStatus.Offline, IdentityHandler.LoginStatus.UnknownPlayer }, statuses);
	}

	[Fact]
	public void PauseWritesTheSave_ReloadReadsIt_AndResetStartsANewProfile()
	{
		IdentityHandler.Vault.Credit("test", 25);
		Engine.Pause(true);
		// These 5 coins come after the pause save and are lost on reload, leaving 25.
		IdentityHandler.Vault.Credit("test", 5);
		SessionHandler.Instance.ReloadGame();
		Assert.Equal(25, IdentityHandler.Vault.Coins);

		SessionHandler.Instance.ResetProfile();
		Assert.Equal(string.Empty, Save.AnonymousIDBrainCloud);
		// The cleared anonymous ID is written to SaveGame.json as well, not only held in memory.
		Assert.Equal(string.Empty, JsonReader.Deserialize<SaveGame>(File.ReadAllText(Path.Combine(DataPath, "SaveGame.json"))).AnonymousIDBrainCloud);
	}

	[Fact]
	public void BothHighscoresAndTheUnlocksComeBackAfterARestart_WhateverTheMode()
	{
		Save.SetHighscore(GameMode.Campaign, 4321);
		Save.SetHighscore(GameMode.EndlessRunner, 876);
		Save.BombsUnlocked = true;
		SessionHandler.Instance.GameMode = GameMode.EndlessRunner;
		QuitAndBoot();
		Assert.Equal(new[] { 4321, 876 }, new[] { Save.GetHighscore(GameMode.Campaign), Save.GetHighscore(GameMode.EndlessRunner) });
		Assert.True(Save.BombsUnlocked);
	}

	[Fact]
	public void SigningInToGooglePlayWhileTheGameRunsMakesThatPlayerMe_OnResume()
	{
		PlayGamesPlatform.SetAccountForTest("g-1", "Gus");
		Ads.OfferWall.SetOwedCoinsForTest(30);
		// Pause, resume and one frame adopt the Google Play account and pay the 30 coins the offer
		// wall owes.
		Engine.Pause(true);
		Engine.Pause(false);
		Engine.RunFrames(1);
		Assert.Equal(new[] { "GooglePlay", "g-1", "Gus" }, new[] { IdentityHandler.Instance.Me.Network.ToString(), IdentityHandler.Instance.Me.Id, IdentityHandler.Instance.Me.Name });
		Assert.Equal(30, IdentityHandler.Vault.Coins);

		// Still signed in at the next start, which logs in without waiting for the platform.
		Logged.Clear();
		QuitAndBoot();
		Assert.Contains("Login: KnownPlayer", Logged);
	}

	[Fact]
	public void UpgradeFillsTheLastLeaderboardScoreFromTheHighscore()
	{
		// −1 marks the leaderboard score as unset, so Upgrade fills it from Highscore, 90.
		SaveGame old = new SaveGame { m_lastCampaignLeaderboardScore = -1 };
		old.Highscore = 90;
		old.Upgrade();
		Assert.Equal(90, old.LastLeaderboardScore);
		Assert.Equal(0, old.ActiveTier);
	}

	[Fact]
	public void OneSocialIdentityIsKeptPerNetwork()
	{
		Save.AddSocialIdentity(new Person(SocialAccount.Facebook, "fb-1", "Ann"));
		// A second Facebook identity is ignored and the first one is kept.
		Save.AddSocialIdentity(new Person(SocialAccount.Facebook, "fb-2", "Bob"));
		Save.AddSocialIdentity(new Person(SocialAccount.XBoxLive, "xb-1", "Ann"));
		Assert.True(Save.HasSocialIdentity(new Person(SocialAccount.Facebook, "fb-1", "Ann")));
		Assert.False(Save.HasSocialIdentity(new Person(SocialAccount.Facebook, "fb-2", "Bob")));
		Assert.True(Save.HasSocialIdentity(new Person(SocialAccount.XBoxLive, "xb-1", "Ann")));
		// Matching needs the network too: the same id on Google Play is not held.
		Assert.False(Save.HasSocialIdentity(new Person(SocialAccount.GooglePlay, "fb-1", "Ann")));
	}
}
