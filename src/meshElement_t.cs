using UnityEngine;

/// <summary>
/// An edge-connected piece of a mesh, centred on its average vertex, and where that lies.
/// </summary>
public class meshElement_t
{
	public Mesh mesh;
	public Vector3 position;
}
