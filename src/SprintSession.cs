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

	public void ResetPickedUpConsumables()
	{
		pickedUpConsumables.Clear();
	}

	public void Update()
	{
		TimeInSprint += Time.deltaTime;
	}
}
