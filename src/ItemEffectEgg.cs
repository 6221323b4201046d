/*
 * Serializable holder for an egg's reward giver, which JSON serialization skips.
 */
using System;
using ElvaRen.Framework;

[Serializable]
public class ItemEffectEgg {
	[JsonFx.Json.JsonIgnore]
	public RewardGiver reward;
}
