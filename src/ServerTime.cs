using System;
using System.Collections;
using ElvaRen.Framework;

/// <summary>
/// The game server's clock, asked for with UpdateServerTime; the answer comes a frame later.
/// TimeDifference is how far the server is ahead of this device.
/// </summary>
public class ServerTime : MonoSingleton<ServerTime>
{
	public bool HasServerTime { get; private set; }
	public DateTime LastServerTime { get; private set; }
	public TimeSpan TimeDifference { get; private set; }

	public void UpdateServerTime(Action<bool, DateTime> callback)
	{
		StartCoroutine(Request(callback));
	}

	private IEnumerator Request(Action<bool, DateTime> callback)
	{
		yield return null;
		DateTime serverTime;
		bool success = MonoSingleton<BrainCloudHelper>.Instance.GetServerTime(out serverTime);
		if (success)
		{
			HasServerTime = true;
			LastServerTime = serverTime;
			TimeDifference = serverTime.ToLocalTime() - DateTime.Now;
		}
		if (callback != null) callback(success, serverTime);
	}
}
