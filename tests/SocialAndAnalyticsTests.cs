/*
 * Checks Facebook and Google Play sign-in through FacebookHelper, IdentityHandler and the Connect
 * message, and how analytics messages become events. Results are read from the player identity,
 * the save and the Logged list that GameTest fills from Application.logMessageReceived, so several
 * assertions match exact log texts.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.Analytics;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Tentacles2Touch;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SocialAndAnalyticsTests : GameTest
{
	/// <summary>
	/// Expects the helper to call back before Login returns; result.Value throws if no callback
	/// came.
	/// </summary>
	private static bool Login(bool repeat = true)
	{
		bool? result = null;
		FacebookHelper.Instance.Login((ok, answer) => result = ok, repeat);
		return result.Value;
	}

	[Fact]
	public void FacebookLogInNeedsAUser_StoresTheName_AndLogOutGoesBackToGuest()
	{
		Assert.True(FB.IsInitialized);
		// With no Facebook user the login fails and logs its error.
		Assert.False(Login());
		Assert.Contains("FacebookLogin Error: No Facebook account on this machine, Cancel: False", Logged);

		FB.SetUserForTest("fb-1", "Ann", "user_friends");
		Assert.True(Login());
		Assert.Equal("Ann", FacebookHelper.Name);
		Assert.Equal("fb-1", FacebookHelper.UserID);
		string profile = null;
		FacebookHelper.Instance.GetProfile(name => profile = name);
		Assert.Equal("Ann", profile);

		IdentityHandler.Instance.Me = new Person(SocialAccount.Facebook, "fb-1", "Ann");
		// Logging out resets the player to Guest and clears the stored name.
		FacebookHelper.Instance.LogoutFacebook();
		Assert.Same(IdentityHandler.Guest, IdentityHandler.Instance.Me);
		Assert.Equal(string.Empty, FacebookHelper.Name);
		Assert.False(FacebookHelper.Instance.IsLoggedIn);
	}

	[Fact]
	public void ConnectingToFacebookMakesThePlayerThatPerson_InTheSaveAndTheNameLabel()
	{
		// Connecting with no user and to XBoxLive leaves the player as Guest; XBoxLive only logs.
		MessageSystem.Send(new Connect(SocialAccount.Facebook));
		MessageSystem.Send(new Connect(SocialAccount.XBoxLive));
		Assert.Same(IdentityHandler.Guest, IdentityHandler.Instance.Me);
		Assert.Contains("No XBoxLive service in this build: not connected", Logged);

		FB.SetUserForTest("fb-1", "Ann", "user_friends");
		MessageSystem.Send(new Connect(SocialAccount.Facebook));
		Assert.Equal("Ann", Make<NameToLabel>(n => n.label = Make<UILabel>()).label.text);
		// The identity must survive a quit and boot, so it is read from the save after restarting.
		QuitAndBoot();
		Assert.Equal("fb-1", Save.SocialIdentities["Facebook"]);
	}

	[Fact]
	public void LoggingOutOfFacebookKeepsTheSignedInGooglePlayer()
	{
		PlayGamesPlatform.SetAccountForTest("g-1", "Gus");
		PlayGamesPlatform.Instance.Authenticate(ok => { }, true);
		IdentityHandler.Instance.Me = new Person(SocialAccount.Facebook, "fb-1", "Ann");
		// With Google Play signed in, logging out of Facebook switches the player to the Google
		// account, not to Guest.
		FacebookHelper.Instance.LogoutFacebook();
		Assert.Equal(new[] { "g-1", "Gus" }, new[] { IdentityHandler.Instance.Me.Id, IdentityHandler.Instance.Me.Name });
		Assert.Equal(SocialAccount.GooglePlay, IdentityHandler.Instance.Me.Network);
	}

	[Fact]
	public void ALoggedInSessionWithoutFriendsPermissionLogsInOnceMore()
	{
		FB.SetUserForTest("fb-2", "Bo");
		// Without user_friends the second login logs the missing permission and logs in once more,
		// staying logged in.
		Assert.True(Login());
		Assert.True(Login());
		Assert.Contains("Facebook doesn't have permission", Logged);
		Assert.True(FB.IsLoggedIn);

		Logged.Clear();
		// Without a repeat the same login fails and logs out.
		Assert.False(Login(false));
		Assert.Contains("Facebook doesn't have permission", Logged);
		Assert.False(FB.IsLoggedIn);

		FB.SetUserForTest("fb-2", "Bo", "user_friends");
		Assert.True(Login());
		Logged.Clear();
		Assert.True(Login());
		Assert.DoesNotContain("Facebook doesn't have permission", Logged);
	}

	[Fact]
	public void AnAnalyticsMessageBecomesAnEventWithTheDefaultPayload()
	{
		MessageSystem.Send(new BeginLayer(2));
		// The event carries the default payload of profile, tier and game mode, followed by the
		// message's layer.
		Assert.Contains("Analytics event BeginLayer: ProfileId=" + Save.ProfileIDBrainCloud + ", Tier=0, GameMode=Campaign, Layer=2", Logged);
	}

	[Fact]
	public void AnEventTheServiceRefusesIsOnlyLogged()
	{
		// Eight fields are refused by the service with TooManyItems, which is only logged and not
		// thrown.
		new UnityAnalyticsEventManager().Event("Big", new { A = 1, B = 2, C = 3, D = 4, E = 5, F = 6, G = 7, H = 8 });
		Assert.Contains("Analytics failed: TooManyItems", Logged);
	}
}
