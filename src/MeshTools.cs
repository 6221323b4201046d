using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers for the static batching: baking skinned meshes and ordering renderers by depth.
/// </summary>
public static class MeshTools
{
	/// <summary>
	/// The skinned mesh as posed now, as a plain mesh in the renderer's unscaled local space.
	/// </summary>
	public static Mesh BakeSkinnedMesh(SkinnedMeshRenderer renderer)
	{
		Mesh mesh = new Mesh();
		MeshUtilities.SkinnedMeshRendererToMesh(renderer, ref mesh, false);
		// The baking folds the local scale in; the renderer's matrix applies it again.
		Vector3 scale = renderer.transform.localScale;
		mesh.vertices = mesh.vertices.Select(v => new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z)).ToArray();
		mesh.RecalculateBounds();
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
