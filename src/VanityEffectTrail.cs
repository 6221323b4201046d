/*
 * Vanity effect holding a serialized particle object: applying passes it to the handler as a
 * trail, and KeepReferences registers its transform with PrefabReferenceKeeper.
 */
using ElvaRen.Framework;
using UnityEngine;

public class VanityEffectTrail : VanityEffect {
	[SerializeField]
	private GameObject _particleObject;

	public GameObject ParticleObject { get { return _particleObject; } }

	public override void ApplyEffect(ElvaRen.Tentacles2Touch.LemmyVanityItemsHandler handler){
		handler.ApplyTrailEffect(_particleObject);
	}

	public override VanityType VanityType
	{
		get { return VanityType.Trail; }
	}

	public override void KeepReferences(){
		MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(_particleObject.transform);
	}
}
