/*
 * Vanity effect that hands its serialized eye material to the vanity handler and has no prefab
 * references to keep.
 */
using UnityEngine;

public class VanityEffectEye : VanityEffect {
	[SerializeField]
	private Material _eyeMaterial;

	public Material EyeMaterial { get { return _eyeMaterial; } }

	public override void ApplyEffect(ElvaRen.Tentacles2Touch.LemmyVanityItemsHandler handler)
	{
		handler.ApplyEyeEffect(_eyeMaterial);
	}
	
	public override VanityType VanityType
	{
		get { return VanityType.Eye; }
	}

	public override void KeepReferences()
	{
		//Not needed.
	}
}
