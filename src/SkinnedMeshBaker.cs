using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bakes every skinned mesh in the scene into static per-piece objects under one parent, and
/// records them so Reset can undo the bake.
/// </summary>
public sealed class SkinnedMeshBaker : MonoBehaviour {
	[HideInInspector]
	public readonly List< GameObject > bakedObjects = new List< GameObject >(0);
	[HideInInspector]
	public readonly List< SkinnedMeshRenderer > skinnedMeshRenderers = new List< SkinnedMeshRenderer >(0);
	
	[ContextMenu("Bake")]
	public void Bake ()
	{
		// An earlier bake is undone first, so its objects are not left behind unrecorded.
		Reset();

		// Finds renderers in the whole scene, not just under this object.
		SkinnedMeshRenderer[] result = FindObjectsOfType(typeof(SkinnedMeshRenderer))
				as SkinnedMeshRenderer[];

		// Created and recorded even when nothing is found, so Reset removes it; parented only when
		// something is found.
		GameObject bigParent = new GameObject("bakedParent");
		bakedObjects.Add(bigParent);
		if (result.Length > 0)
		{
			bigParent.transform.parent        = transform;
			bigParent.transform.localPosition = Vector3.zero;
			bigParent.transform.localRotation = Quaternion.identity;
			bigParent.transform.localScale    = Vector3.one;
		}
		for (int i = 0; i < result.Length; i++)
		{
			skinnedMeshRenderers.Add(result[i]);
			// Disabled instead of destroyed so Reset can turn it back on.
			result[i].enabled = false;
			// Unscaled, since SplitIntoSubmeshes applies the renderer's scale.
			Mesh newMesh = MeshTools.BakeSkinnedMesh(result[i]);
			SubMesh[] subMeshes = MeshUtilities.SplitIntoSubmeshes(result[i].transform, newMesh);

			for (int j = 0; j < subMeshes.Length; j++)
			{
				SubMesh subMesh = subMeshes[j];
				GameObject subObject = new GameObject(string.Format("subMesh{0}", j), typeof(MeshRenderer)) as GameObject;
				MeshFilter subMeshFilter = subObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
				subMeshFilter.sharedMesh        = subMesh.mesh;
				// World position is composed from this object, the piece offset and the renderer's
				// parent, with the parent term added after reparenting.
				subObject.transform.position    = transform.position + subMesh.localPosition;
				subObject.GetComponent< Renderer >().sharedMaterials = result[i].GetComponent< Renderer >().sharedMaterials;
				subObject.transform.parent  = bigParent.transform;
				// The renderer's parent, or the renderer itself when it sits at the scene root.
				subObject.transform.position = subObject.transform.position + (result[i].transform.parent != null ? result[i].transform.parent : result[i].transform).position;
				subObject.isStatic = true;
				bakedObjects.Add(subObject);
			}
		}
	}	// END of Bake()

	/// <summary>
	/// Undoes the last Bake: destroys its objects and re-enables the renderers it disabled.
	/// </summary>
	[ContextMenu("Reset")]
	public void Reset ()
	{
		// Destoroy baked objects
		if (bakedObjects.Count > 0)
		{
			for (int i = 0; i < bakedObjects.Count; i++)
			{
				DestroyImmediate(bakedObjects[i]);
			}
		}
		bakedObjects.Clear();

		//  Re-enabled baked SkinnendMeshRenderer components
		if (skinnedMeshRenderers.Count > 0)
		{
			for (int i = 0; i < skinnedMeshRenderers.Count; i++)
			{
				skinnedMeshRenderers[i].enabled = true;
			}
		}
		skinnedMeshRenderers.Clear();
	}	// END of Reset()
}
