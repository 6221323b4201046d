/*
 * Always hands out the same configured reward asset, and reports it as the only possible reward
 * after clearing the caller's list.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;

[Serializable]
[Category("Rewards")]
public class SingleRewardGiver : RewardGiver
{
	public BaseReward reward;

	public override BaseReward GenerateReward()
	{
		return reward;
	}

	public override void GetPossibleRewards(List<BaseReward> outRewards)
	{
		outRewards.Clear();
		outRewards.Add(reward);
	}
}
