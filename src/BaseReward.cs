/*
 * Base for reward assets: subclasses roll a reward in GenerateReward, expose its localized text
 * and icon through the L properties, and grant it in ApplyReward.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseReward : ScriptableObject
{
	public abstract ItemCategory AwardCategory { get; }

	public abstract float Rarity { get; }

	public abstract void GenerateReward();

	public abstract void ApplyReward(string reason);

	public abstract void ApplyReward(string reason, string friend);

	/// <summary>
	/// RandomRewardGiver compares this serialized field, not the Rarity property, when keeping the
	/// rarest of several rolls.
	/// </summary>
	public float rarity = 1f;

	public string RewardNameL { get; protected set; }

	public string ShortDescriptionL { get; protected set; }

	public string LongDescriptionL { get; protected set; }

	public AtlasIcon Icon { get; protected set; }
}
