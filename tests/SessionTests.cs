using System.IO;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class SessionTests : GameTest
{
	private static int Tokens { get { return IdentityHandler.Vault.Count("ReviveToken"); } }

	[Fact]
	public void FirstLoginGivesTokensOnce_AndTheNextStartLoadsTheSave()
	{
		Assert.Equal(3, Tokens);
		Assert.True(IdentityHandler.Vault.Has("EyeDefault"));
		Assert.Equal("EyeDefault", Save.activeVanityItems[VanityType.Eye]);
		Assert.Equal(System.DateTime.UtcNow.Date, Save.CoinDoublerLastGiven);
		IdentityHandler.Vault.Credit("test", 40);
		string profile = Save.ProfileIDBrainCloud;

		IdentityHandler.LoginStatus status = IdentityHandler.LoginStatus.UnknownPlayer;
		Engine.Quit();
		Engine.Reset();
		MessageSystem.Register<LiftLoginDone>(m => status = m.Status);
		new GameObject("Core").AddComponent<Core>();
		Engine.RunFrames(3);

		Assert.Equal(IdentityHandler.LoginStatus.KnownPlayer, status);
		Assert.Equal(profile, Save.ProfileIDBrainCloud);
		Assert.Equal(40, IdentityHandler.Vault.Coins);
		Assert.Equal(3, Tokens);
	}

	[Fact]
	public void WithoutTheServer_AKnownPlayerPlaysOffline_AndANewOneStaysUnknown()
	{
		var statuses = new System.Collections.Generic.List<IdentityHandler.LoginStatus>();
		MessageSystem.Register<LiftLoginDone>(m => statuses.Add(m.Status));
		BrainCloud.GameServer.SetReachableForTest(false);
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
		IdentityHandler.Vault.Credit("test", 5);
		SessionHandler.Instance.ReloadGame();
		Assert.Equal(25, IdentityHandler.Vault.Coins);

		SessionHandler.Instance.ResetProfile();
		Assert.Equal(string.Empty, Save.AnonymousIDBrainCloud);
		Assert.Equal(string.Empty, JsonReader.Deserialize<SaveGame>(File.ReadAllText(Path.Combine(DataPath, "SaveGame.json"))).AnonymousIDBrainCloud);
	}

	[Fact]
	public void HighscoresAreKeptPerGameMode()
	{
		Save.Highscore = 120;
		SessionHandler.Instance.GameMode = GameMode.EndlessRunner;
		Save.Highscore = 70;
		Assert.Equal(120, Save.GetHighscore(GameMode.Campaign));
		Assert.Equal(70, Save.GetHighscore(GameMode.EndlessRunner));

		Save.SetHighscore(GameMode.Campaign, 300);
		Assert.Equal(70, Save.Highscore);
		SessionHandler.Instance.GameMode = GameMode.Campaign;
		Assert.Equal(300, Save.LastLeaderboardScore);
	}

	[Fact]
	public void ActiveTierRaisesTheHighestTierButNeverLowersIt()
	{
		Save.ActiveTier = 2;
		Save.ActiveTier = 1;
		Assert.Equal(1, Save.ActiveTier);
		Assert.Equal(2, Save.HighestTierReached);
	}

	[Fact]
	public void UpgradeFillsTheLastLeaderboardScoreFromTheHighscore()
	{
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
		Save.AddSocialIdentity(new Person(SocialAccount.Facebook, "fb-2", "Bob"));
		Save.AddSocialIdentity(new Person(SocialAccount.XBoxLive, "xb-1", "Ann"));
		Assert.True(Save.HasSocialIdentity(new Person(SocialAccount.Facebook, "fb-1", "Ann")));
		Assert.False(Save.HasSocialIdentity(new Person(SocialAccount.Facebook, "fb-2", "Bob")));
		Assert.True(Save.HasSocialIdentity(new Person(SocialAccount.XBoxLive, "xb-1", "Ann")));
		Assert.False(Save.HasSocialIdentity(new Person(SocialAccount.GooglePlay, "fb-1", "Ann")));
	}

	[Fact]
	public void TheSaveFileUsesTheJsonNames_AndKeepsSoundSettingsInPlayerPrefs()
	{
		Save.HighestTierReached = 2;
		Save.MusicOn = false;
		string json = JsonWriter.Serialize(Save);
		Assert.Contains("\"currentTier\": 2", json);
		Assert.DoesNotContain("MusicOn", json);
		Assert.Equal(2, JsonReader.Deserialize<SaveGame>(json).HighestTierReached);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
		Save.GetPlatformSaveData().SoundOn = true;
		Assert.True(Save.PlatformData[Application.platform.ToString()].SoundOn);
	}
}
