// Stand-in for the Facebook SDK (sign-in, not rebuilt). Nobody can log in on this machine unless a
// test's own call sets a user.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAccessTokenRefreshResult : IResult { }

	internal sealed class Result : ILoginResult, IGraphResult, IAccessTokenRefreshResult
	{
		public Result(string error, IDictionary<string, object> data = null)
		{
			Error = error;
			ResultDictionary = data ?? new Dictionary<string, object>();
			RawResult = error ?? string.Join(",", ResultDictionary.Select(p => p.Key + ":" + p.Value));
		}

		public string Error { get; private set; }
		/// <summary>
		/// This stub always gives false, even when the login fails; the real SDK sets it when the
		/// user backs out of a dialog.
		/// </summary>
		public bool Cancelled { get { return false; } }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		private static string userId, userName;
		private static string[] userGrants = new string[0];

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>For tests only: the account that can log in here and the permissions it grants; null for nobody.</summary>
		public static void SetUserForTest(string id, string name, params string[] grants)
		{
			userId = id;
			userName = name;
			userGrants = grants;
			if (id == null) AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// This stub never calls onHideUnity; the real SDK calls it as its dialogs cover and
		/// uncover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (userId == null)
			{
				callback(new Result("No Facebook account on this machine"));
				return;
			}
			AccessToken.CurrentAccessToken = new AccessToken { UserId = userId, Permissions = permissions.Intersect(userGrants).ToList() };
			callback(new Result(null, new Dictionary<string, object> { { "user_id", userId } }));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// This stub answers only /me; the real Graph API serves other paths too.
			if (!IsLoggedIn || query != "/me") callback(new Result(IsLoggedIn ? "Unknown query " + query : "Not logged in"));
			else callback(new Result(null, new Dictionary<string, object> { { "id", userId }, { "name", userName } }));
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
			{
				callback(new Result(IsLoggedIn && userId != null ? null : "Not logged in"));
			}
		}
	}
}
