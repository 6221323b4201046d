/*
 * Base for assets that produce a reward and fill a caller-supplied list with every reward they can
 * produce.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class RewardGiver : ScriptableObject
{
	public abstract BaseReward GenerateReward();

	public abstract void GetPossibleRewards(List<BaseReward> outRewards);
}
