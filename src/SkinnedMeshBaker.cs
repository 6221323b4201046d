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
		bakedObjects.Clear();
		skinnedMeshRenderers.Clear();

		// Finds renderers in the whole scene, not just under this object.
		SkinnedMeshRenderer[] result = FindObjectsOfType(typeof(SkinnedMeshRenderer))
				as SkinnedMeshRenderer[];

		// Created even when nothing is found, but only recorded and parented in that case, so
		// Reset does not remove an empty parent.
		GameObject bigParent = new GameObject("bakedParent");
		if (result.Length > 0)
		{
			bigParent.transform.parent        = transform;
			bigParent.transform.localPosition = Vector3.zero;
			bigParent.transform.localRotation = Quaternion.identity;
			bigParent.transform.localScale    = Vector3.one;
			bakedObjects.Add(bigParent);
		}
		for (int i = 0; i < result.Length; i++)
		{
			skinnedMeshRenderers.Add(result[i]);
			// Disabled instead of destroyed so Reset can turn it back on.
			result[i].enabled = false;
			Mesh newMesh = new Mesh();
			MeshUtilities.SkinnedMeshRendererToMesh(result[i], ref newMesh, false);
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
				subObject.GetComponent< Renderer >().materials = result[i].GetComponent< Renderer >().materials;
				subObject.transform.parent  = bigParent.transform;
				// Needs a parent on the skinned renderer's transform, or the access throws.
				subObject.transform.position = subObject.transform.position + result[i].transform.parent.position;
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
