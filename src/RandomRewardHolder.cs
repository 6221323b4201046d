/*
 * Pairs a reward with its weight, relative to the sum of all holders' chances.
 */
using System;

[Serializable]
public class RandomRewardHolder
{
	public int chance;
	public BaseReward reward;
}
