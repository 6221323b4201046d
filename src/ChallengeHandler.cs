using System.Linq;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;

/// <summary>
/// Keeps the player's current global challenge and writes its progress into the save game.
/// </summary>
public static class ChallengeHandler
{
	private static Challenge current;

	/// <summary>
	/// The challenge the save game has active, else the first one not completed; null when every
	/// challenge is done.
	/// </summary>
	public static Challenge CurrentGlobalChallenge
	{
		get
		{
			if (current == null)
			{
				SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
				string activeId = save.activeChallenge != null ? save.activeChallenge.challengeID : null;
				Challenge[] all = Resources.LoadAll<Challenge>("Challenges");
				current = all.FirstOrDefault(c => c.name == activeId) ?? all.FirstOrDefault(c => !save.completedChallenges.Contains(c.name));
				if (current != null) current.progress = current.name == activeId ? save.activeChallenge.progress : 0;
			}
			return current;
		}
	}

	public static void ConsolidateSavegame(BeforeSave message)
	{
		if (current == null) return;
		SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
		save.activeChallenge = new ActiveChallengeData { challengeID = current.name, progress = current.progress };
		if (current.IsCompleted && !save.completedChallenges.Contains(current.name)) save.completedChallenges.Add(current.name);
	}

	/// <summary>
	/// Forgets the current challenge, so it is read again from the save game.
	/// </summary>
	public static void Reset()
	{
		current = null;
	}
}
