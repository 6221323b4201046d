/*
 * Picks a reward by weighted chance, rolling several times and keeping the roll whose reward has
 * the highest rarity field.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[Serializable]
[Category("Rewards")]
public class RandomRewardGiver : RewardGiver
{
	public List<RandomRewardHolder> rewards;

	public override BaseReward GenerateReward()
	{
		ScoreSettings settings = MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.GetSettings<ScoreSettings>();

		int totalChance = 0;
		foreach (RandomRewardHolder holder in rewards)
		{
			totalChance += holder.chance;
		}

		// Roll several times and keep the rarest reward
		BaseReward bestReward = null;
		// EggRewardChances sets the roll count; with no rolls, or only null results, this returns
		// null. A candidate replaces the best only when strictly rarer, so ties keep the earliest.
		for (int i = 0; i < settings.EggRewardChances; i++)
		{
			BaseReward candidate = GetBestRandomReward(totalChance);
			if (candidate == null)
			{
				continue;
			}

			if (bestReward != null)
			{
				if (candidate.rarity > bestReward.rarity)
				{
					bestReward = candidate;
				}
			}
			else
			{
				bestReward = candidate;
			}
		}

		return bestReward;
	}

	private BaseReward GetBestRandomReward(int totalChance)
	{
		// Weighted pick: with chances 3 and 1 the total is 4, rolls 0 to 2 land on the first
		// holder and 3 on the second, and a holder with chance 0 is never chosen.
		int roll = UnityEngine.Random.Range(0, totalChance);
		int accumulated = 0;
		foreach (RandomRewardHolder holder in rewards)
		{
			accumulated += holder.chance;
			if (roll < accumulated)
			{
				if (holder.reward == null)
				{
					Debug.LogError("RandomRewardGiver: Reward was null!!!!");
					return null;
				}
				return holder.reward;
			}
		}

		return null;
	}

	public override void GetPossibleRewards(List<BaseReward> outRewards)
	{
		// Lists every holder's reward, including null ones and those with chance 0.
		outRewards.Clear();
		for (int i = 0; i < rewards.Count; i++)
		{
			outRewards.Add(rewards[i].reward);
		}
	}
}
