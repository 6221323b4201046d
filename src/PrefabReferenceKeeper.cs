using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// Holds references to prefabs so they are not unloaded while the game may need them.
/// </summary>
public class PrefabReferenceKeeper : MonoSingleton<PrefabReferenceKeeper>
{
	public readonly List<Transform> Kept = new List<Transform>();

	public void KeepReferences(Transform prefab)
	{
		if (!Kept.Contains(prefab)) Kept.Add(prefab);
	}
}
