using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Time that ignores the time scale, and pausing: the game stops while any stop-time key is held.
/// </summary>
public static class TimeUtils
{
	private static readonly HashSet<string> stopTimes = new HashSet<string>();

	public static float deltaTimeIgnoreTimescale
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static float fps
	{
		get { return Time.unscaledDeltaTime > 0f ? 1f / Time.unscaledDeltaTime : 0f; }
	}

	public static void AddStopTime(string key)
	{
		stopTimes.Add(key);
		Time.timeScale = 0f;
	}

	public static void RemoveStopTime(string key)
	{
		stopTimes.Remove(key);
		if (stopTimes.Count == 0) Time.timeScale = 1f;
	}
}
