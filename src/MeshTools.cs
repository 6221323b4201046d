using UnityEngine;

/// <summary>
/// Helpers for the static batching: baking skinned meshes and ordering renderers by depth.
/// </summary>
public static class MeshTools
{
	/// <summary>
	/// The skinned mesh as posed now, as a plain mesh.
	/// </summary>
	public static Mesh BakeSkinnedMesh(SkinnedMeshRenderer renderer)
	{
		Mesh mesh = new Mesh();
		MeshUtilities.SkinnedMeshRendererToMesh(renderer, ref mesh, false);
		return mesh;
	}

	/// <summary>
	/// Orders static renderers by depth: the nearer the camera (smaller z), the later it is drawn.
	/// </summary>
	public static void ComputeSortOrder(Renderer renderer)
	{
		MeshFilter filter = renderer.GetComponent<MeshFilter>();
		Vector3 centre = filter != null && filter.sharedMesh != null
			? renderer.transform.localToWorldMatrix.MultiplyPoint3x4(filter.sharedMesh.bounds.center)
			: renderer.transform.position;
		renderer.sortingOrder = -Mathf.RoundToInt(centre.z * 100f);
	}
}
