using UnityEngine;

/// <summary>
/// Settings of scoring and egg rewards.
/// </summary>
public class ScoreSettings : ScriptableObject
{
	/// <summary>
	/// How many times an egg's reward is rolled; the rarest roll is kept.
	/// </summary>
	public int EggRewardChances = 1;
}
