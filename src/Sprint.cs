using System;

/// <summary>
/// Timing of a sprint between two pit stops, in seconds.
/// </summary>
[Serializable]
public class Sprint
{
	public float GameplayStartDuration;
	public float totalDuration;
}
