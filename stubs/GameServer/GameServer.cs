// Stand-in for the game's server (brainCloud; not rebuilt), in process. It is reachable unless a
// test's own call takes it down; while down every call fails. Profiles it knows are kept in a file
// under persistentDataPath, so a second run logs in to the same profile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BrainCloud
{
	public static class GameServer
	{
		private static readonly List<string> accepted = new List<string>();

		public static bool IsReachable { get; private set; } = true;

		/// <summary>Each transaction the server accepted, as "key item amount coins".</summary>
		public static IList<string> AcceptedTransactions { get { return accepted; } }

		/// <summary>For tests only: takes the server down or brings it back.</summary>
		public static void SetReachableForTest(bool reachable) { IsReachable = reachable; }

		private static string ProfilesFile { get { return Path.Combine(Application.persistentDataPath, "GameServerProfiles.txt"); } }

		/// <summary>
		/// Logs in with the device's anonymous id; an empty or unknown id gets a new profile.
		/// </summary>
		public static bool AuthenticateAnonymous(ref string anonymousId, out string profileId, out bool newProfile)
		{
			profileId = null;
			newProfile = false;
			if (!IsReachable) return false;
			Dictionary<string, string> profiles = File.Exists(ProfilesFile)
				? File.ReadAllLines(ProfilesFile).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => p[1])
				: new Dictionary<string, string>();
			if (string.IsNullOrEmpty(anonymousId)) anonymousId = Guid.NewGuid().ToString("N");
			newProfile = !profiles.TryGetValue(anonymousId, out profileId);
			if (newProfile)
			{
				profileId = Guid.NewGuid().ToString("N");
				File.AppendAllLines(ProfilesFile, new[] { anonymousId + " " + profileId });
			}
			return true;
		}

		/// <summary>The server's clock (this machine's, in UTC).</summary>
		public static bool GetServerTime(out DateTime serverTime)
		{
			serverTime = IsReachable ? DateTime.UtcNow : DateTime.MinValue;
			return IsReachable;
		}

		public static bool ApplyTransaction(string key, string itemName, int amount, int coins)
		{
			if (!IsReachable) return false;
			accepted.Add(key + " " + itemName + " " + amount + " " + coins);
			return true;
		}
	}
}
