// Stand-in for the game's server (brainCloud; not rebuilt), in process. It is reachable unless a
// test's own call takes it down; while down every call fails. Profiles it knows and leaderboards
// are kept in files under persistentDataPath, so a second run logs in to the same profile. Every
// other player on a leaderboard counts as the player's friend.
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

		/// <summary>
		/// Keeps the profile's best score on the board, with the poster's social identity.
		/// </summary>
		public static bool PostScore(string board, string profileId, long score, string network, string socialId, string name)
		{
			if (!IsReachable) return false;
			List<string[]> lines = ReadLeaderboards();
			string[] old = lines.Find(l => l[0] == board && l[1] == profileId);
			if (old != null) score = Math.Max(score, long.Parse(old[2]));
			lines.Remove(old);
			lines.Add(new[] { board, profileId, score.ToString(), network, socialId, name });
			File.WriteAllLines(LeaderboardsFile, lines.Select(l => string.Join("\t", l)));
			return true;
		}

		/// <summary>
		/// Every profile's best score on the board, highest first.
		/// </summary>
		public static bool GetLeaderboard(string board, out List<LeaderboardEntry> entries)
		{
			entries = null;
			if (!IsReachable) return false;
			entries = ReadLeaderboards().Where(l => l[0] == board)
				.Select(l => new LeaderboardEntry { ProfileId = l[1], Score = long.Parse(l[2]), Network = l[3], SocialId = l[4], Name = l[5] })
				.OrderByDescending(e => e.Score).ToList();
			return true;
		}

		private static string LeaderboardsFile { get { return Path.Combine(Application.persistentDataPath, "GameServerLeaderboards.txt"); } }

		private static List<string[]> ReadLeaderboards()
		{
			return File.Exists(LeaderboardsFile) ? File.ReadAllLines(LeaderboardsFile).Select(l => l.Split('\t')).ToList() : new List<string[]>();
		}

		public static bool ApplyTransaction(string key, string itemName, int amount, int coins)
		{
			if (!IsReachable) return false;
			accepted.Add(key + " " + itemName + " " + amount + " " + coins);
			return true;
		}
	}

	public sealed class LeaderboardEntry
	{
		public string ProfileId;
		public long Score;
		public string Network;
		public string SocialId;
		public string Name;
	}
}
