// Stand-in for Google Play Games (sign-in and saved games, not rebuilt). Nobody is signed in unless
// a test's own call signs a user in; saved games then live in memory for this run.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private static string accountId, accountName;
		private bool signedIn;

		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		/// <summary>For tests only: the account that can sign in here; null for nobody.</summary>
		public static void SetAccountForTest(string id, string name)
		{
			accountId = id;
			accountName = name;
			Instance = new PlayGamesPlatform();
			if (Social.Active is PlayGamesPlatform) Social.Active = Instance;
		}

		public static void Activate() { Social.Active = Instance; }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public string id { get { return signedIn ? accountId : string.Empty; } }
		public string userName { get { return signedIn ? accountName : string.Empty; } }
		public ISavedGameClient SavedGame { get; } = new CloudSaves();

		/// <summary>
		/// This stub ignores silent and signs in whenever an account is set; in the plugin, a
		/// silent sign-in shows no UI.
		/// </summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			signedIn = accountId != null;
			callback(signedIn);
		}

		private sealed class CloudSaves : ISavedGameClient
		{
			/// <summary>
			/// These saves live only in memory, keyed by account, so they are gone when the run
			/// ends, unlike the plugin's cloud copies.
			/// </summary>
			private static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

			public void WriteData(string fileName, byte[] data, Action<SavedGameRequestStatus> callback)
			{
				if (!Instance.signedIn) { callback(SavedGameRequestStatus.AuthenticationError); return; }
				files[accountId + "/" + fileName] = data;
				callback(SavedGameRequestStatus.Success);
			}

			public void ReadData(string fileName, Action<SavedGameRequestStatus, byte[]> callback)
			{
				byte[] data;
				if (!Instance.signedIn) callback(SavedGameRequestStatus.AuthenticationError, null);
				else if (files.TryGetValue(accountId + "/" + fileName, out data)) callback(SavedGameRequestStatus.Success, data);
				else callback(SavedGameRequestStatus.InternalError, null);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, InternalError, AuthenticationError }

	public interface ISavedGameClient
	{
		void WriteData(string fileName, byte[] data, Action<SavedGameRequestStatus> callback);
		void ReadData(string fileName, Action<SavedGameRequestStatus, byte[]> callback);
	}
}
