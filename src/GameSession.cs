using System;
using UnityEngine;

/// <summary>
/// The current run: eyes ripped, damage taken and the tier it started in, with its copy in the
/// save game so a run can be resumed.
/// </summary>
public class GameSession
{
	public int RippedEyes;
	public float LemmyDamage;
	public SprintTier initialTier;
	public int TombstonesPickedUp;
	public bool NewTierReached;
	public bool FirstTimeNewTierReached;
	public float RunDuration;
	public Guid RunID;

	public void ResetRun(SprintTier tier, int score)
	{
		initialTier = tier;
		RippedEyes = score;
		LemmyDamage = 0f;
		RunDuration = 0f;
		NewTierReached = false;
		FirstTimeNewTierReached = false;
		RunID = Guid.NewGuid();
	}

	/// <summary>
	/// Counts only time played: not in menus, the pit stop or while loading.
	/// </summary>
	public void Update()
	{
		if (Core.GlobalState == Core.State.InGameplay) RunDuration += Time.deltaTime;
	}

	public void SaveToSavegame(SaveGame save)
	{
		save.CurrentRunEyes = RippedEyes;
		save.CurrentRunDamage = LemmyDamage;
		save.CurrentRunDuration = (int)RunDuration;
		save.CurrentPickedUpTombstones = TombstonesPickedUp;
		save.CurrentRunID = RunID;
	}

	/// <summary>
	/// Clears the saved run, so the next start begins the current tier afresh.
	/// </summary>
	public void ResetSavedSession(SaveGame save)
	{
		save.CurrentRunEyes = SprintTier.CurrentTier.GetStartEyes();
		save.CurrentRunDamage = 0f;
		save.CurrentRunDuration = 0;
		save.CurrentPickedUpTombstones = 0;
		save.CurrentRunID = Guid.Empty;
	}

	public void LoadSavegame(SaveGame save)
	{
		LemmyDamage = Math.Max(0f, save.CurrentRunDamage);
		RunDuration = Math.Max(0, save.CurrentRunDuration);
		TombstonesPickedUp = save.CurrentPickedUpTombstones;
		if (save.CurrentRunID != Guid.Empty) RunID = save.CurrentRunID;
	}
}
