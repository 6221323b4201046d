using UnityEngine;

/// <summary>
/// How a gear item changes the player character's looks.
/// </summary>
public abstract class VanityEffect : ScriptableObject
{
	public abstract VanityType VanityType { get; }

	public abstract void ApplyEffect(ElvaRen.Tentacles2Touch.LemmyVanityItemsHandler handler);

	/// <summary>
	/// Keeps the prefabs the effect uses referenced, so they stay loaded.
	/// </summary>
	public abstract void KeepReferences();
}
