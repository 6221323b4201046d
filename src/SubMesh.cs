using UnityEngine;

/// <summary>
/// A piece of a split mesh, centred on its own origin, and where that origin lies.
/// </summary>
public class SubMesh
{
	public Mesh mesh;
	public Vector3 localPosition;
}
