using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player gathered in the sprint since the last pit stop.
/// </summary>
public class SprintSession
{
	public int Gold;
	public float TimeInSprint;
	/// <summary>
	/// Keys of the items picked up, cashed in at the next pit stop.
	/// </summary>
	public List<string> pickedUpConsumables = new List<string>();

	public int TotalGoldThisSprint
	{
		get { return Gold; }
	}

	public void ResetGold()
	{
		Gold = 0;
	}

	/// <summary>
	/// Called as a session starts, so the sprint's time starts afresh too.
	/// </summary>
	public void ResetPickedUpConsumables()
	{
		pickedUpConsumables.Clear();
		TimeInSprint = 0f;
	}

	/// <summary>
	/// Counts only time played: not in menus, the pit stop or while loading.
	/// </summary>
	public void Update()
	{
		if (Core.GlobalState == Core.State.InGameplay) TimeInSprint += Time.deltaTime;
	}
}
