/*
 * Wraps the Facebook Unity SDK in a singleton. CreateAsync creates the instance, starts SDK init
 * and waits frame by frame until FB.IsInitialized before running its callback. Login refreshes the
 * token if already logged in and requires the user_friends permission; otherwise it runs a
 * read-permission login. Success fetches /me to store the user's name in the static Name. A failed
 * refresh or profile request logs the user out.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class FacebookHelper : MonoSingleton<FacebookHelper> 
{
	/// <summary>
	/// Static backing field, so the name is shared; set from the profile response and cleared on
	/// logout.
	/// </summary>
	private static string _name;
	/// <summary>
	/// Kept for HandleLogin, which the SDK calls without the caller's callback.
	/// </summary>
	private Action<bool, IResult> loginCallback = null;
	private Action<string> profileCallback = null;

	public static AccessToken Token
	{
		get
		{
			return AccessToken.CurrentAccessToken;
		}
	}
	public static string UserID
	{
		get
		{
			return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : string.Empty;
		}
	}
	
	public static string Name
	{ 
		get
		{ 
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	public bool IsLoggedIn
	{
		get
		{
			Debug.Log("Facebook Is Logged In: " + FB.IsLoggedIn);
			return FB.IsLoggedIn;
		}
	}

	static bool isInitializing = true;

	/// <summary>
	/// Runs as a coroutine; if the SDK never reports initialized, the loop keeps waiting and the
	/// callback never runs.
	/// </summary>
	public static IEnumerator CreateAsync(Action initDoneCallback)
	{
		MonoSingleton<FacebookHelper>.Create();
		yield return null;
		MonoSingleton<FacebookHelper>.Instance.InitializeFacebookSDK();
		while (!FB.IsInitialized)
		{
			yield return null;
		}

		if (initDoneCallback != null)
			initDoneCallback();
	}

	/// <summary>
	/// repeat allows one retry: a refreshed token without user_friends logs out and calls Login
	/// again with repeat false. A second failure reports false with the refresh result.
	/// </summary>
	public void Login(Action<bool, IResult> callback, bool repeat = true)
	{
		loginCallback = callback;
		if (FB.IsLoggedIn)
		{
			FB.Mobile.RefreshCurrentAccessToken(result =>
			{
				if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
				{
					if (AccessToken.CurrentAccessToken.Permissions.Contains("user_friends"))
					{
						MonoSingleton<FacebookHelper>.Instance.GetProfile();
						if (callback != null)
							callback(true, null);
					}
					else
					{
						Debug.Log("Facebook doesn't have permission");
						LogoutFacebook();
						if (repeat)
							Login(callback, false);
						else if (callback != null)
							callback(false, result);
					}
				}
				else
				{
					Debug.Log("Facebook Error: " + result.Error + ", Cancel: " + result.Cancelled);
					Debug.Log("Facebook raw: " + result.RawResult);
					LogoutFacebook();
					if (callback != null)
						callback(false, result);
				}
			});
		}
		else
		{
			FB.LogInWithReadPermissions(new List<string> { "user_friends" }, HandleLogin);
		}

	}

	private void LoginSuccess(ILoginResult result)
	{
		GetProfile();
		if (loginCallback != null)
			loginCallback(true, result);
	}

	private void HandleLogin(ILoginResult result)
	{
		if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
			LoginSuccess(result);
		}
		else
		{
			Debug.Log("FacebookLogin Error: " + result.Error + ", Cancel: " + result.Cancelled);
			Debug.Log("FacebookLogin raw: " + result.RawResult);
			if (loginCallback != null)
				loginCallback(false, result);
		}
	}

	/// <summary>
	/// Replaces any pending profile callback; Login calls it with none, so only the name is stored.
	/// </summary>
	public void GetProfile(Action<string> callback = null)
	{
		profileCallback = callback;
		FB.API("/me", HttpMethod.GET, HandleGetProfile);
	}

	void HandleGetProfile(IGraphResult profile)
	{
		if (!string.IsNullOrEmpty(profile.Error))
		{
			LogoutFacebook();
		}
		else
		{
			Name = profile.ResultDictionary["name"].ToString();
			if (profileCallback != null)
				profileCallback(Name);
		}
	}

	/// <summary>
	/// Only an identity that came from Facebook is swapped for the authenticated platform user or
	/// Guest; SDK logout and clearing the name always happen.
	/// </summary>
	public void LogoutFacebook()
	{
		if (IdentityHandler.Instance.Me.Network == SocialAccount.Facebook)
		{
			if (Social.localUser.authenticated)
			{
				IdentityHandler.Instance.Me = Person.CreateFromUnitySocialUser(Social.localUser);
			}
			else
			{
				IdentityHandler.Instance.Me = IdentityHandler.Guest;
			}
		}
		FB.LogOut();
		Name = string.Empty;
	}

	/// <summary>
	/// A token without a logged-in session is only logged; the init flag is cleared either way.
	/// </summary>
	public void OnInitComplete()
	{
		if (AccessToken.CurrentAccessToken != null && !FB.IsLoggedIn)
		{
			Log.Info("Facebook not logged in");
		}
		
		isInitializing = false;
	}

	public void OnHideUnity(bool isGameShown)
	{

	}

	internal void InitializeFacebookSDK()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}
}
