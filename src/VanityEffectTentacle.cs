/*
 * Vanity effect holding a serialized Tentacle: applying passes it to the handler, and
 * KeepReferences registers its transform with PrefabReferenceKeeper.
 */
using ElvaRen.Framework;
using UnityEngine;

public class VanityEffectTentacle : VanityEffect {
	[SerializeField]
	private Tentacle _tentacle;

	public Tentacle Tentacle { get { return _tentacle; } }

	public override void ApplyEffect(ElvaRen.Tentacles2Touch.LemmyVanityItemsHandler handler)
	{
		handler.ApplyTentacleEffect((_tentacle));
	}

	public override VanityType VanityType
	{
		get { return VanityType.Tentacle; }
	}

	public override void KeepReferences()
	{
		MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(_tentacle.transform);
	}
}
