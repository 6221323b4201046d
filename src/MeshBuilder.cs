using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Combines mesh parts, in world space, into as few meshes as the vertex limit allows, built as
/// children of one parent with this builder's material.
/// </summary>
public class MeshBuilder
{
	/// <summary>
	/// Most vertices one built mesh may have.
	/// </summary>
	public const int MaxVertices = 65000;

	[Flags]
	public enum BuildData
	{
		Normals = 1,
		Tangents = 2,
		Colors = 4,
		UVs = 8,
		UV1s = 16,
		All = Normals | Tangents | Colors | UVs | UV1s
	}

	public class Vertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color color = Color.white;
		public Vector2 uv;
		public Vector2 uv1;
	}

	/// <summary>
	/// One submesh of a mesh in world space; indices point into its own vertices.
	/// </summary>
	public class Mesh
	{
		public List<Vertex> vertices = new List<Vertex>();
		public List<int> triangles = new List<int>();
		public bool forceChunk;

		public Mesh()
		{
		}

		/// <summary>
		/// Takes the submesh through the matrix; a mirrored part has its winding turned back. A
		/// null mesh gives an empty part.
		/// </summary>
		public Mesh(UnityEngine.Mesh mesh, int submesh, Matrix4x4 localToWorld, bool mirrored)
		{
			if (mesh == null) return;
			Vector3[] positions = mesh.vertices, normals = mesh.normals;
			Vector4[] tangents = mesh.tangents;
			Color[] colors = mesh.colors;
			Vector2[] uvs = mesh.uv, uv1s = mesh.uv2;
			for (int i = 0; i < positions.Length; i++)
			{
				Vertex v = new Vertex { position = localToWorld.MultiplyPoint3x4(positions[i]) };
				if (i < normals.Length) v.normal = Vector3.Normalize(localToWorld.MultiplyVector(normals[i]));
				if (i < tangents.Length)
				{
					Vector3 tangent = Vector3.Normalize(localToWorld.MultiplyVector(tangents[i]));
					v.tangent = new Vector4(tangent.x, tangent.y, tangent.z, tangents[i].w);
				}
				if (i < colors.Length) v.color = colors[i];
				if (i < uvs.Length) v.uv = uvs[i];
				if (i < uv1s.Length) v.uv1 = uv1s[i];
				vertices.Add(v);
			}
			int[] tris = mesh.GetTriangles(submesh);
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				triangles.AddRange(mirrored ? new[] { tris[i], tris[i + 2], tris[i + 1] } : new[] { tris[i], tris[i + 1], tris[i + 2] });
			}
		}

		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(vertices.Count > 0 ? vertices[0].position : Vector3.zero, Vector3.zero);
				foreach (Vertex v in vertices) b.Encapsulate(v.position);
				return b;
			}
		}

		public Vector3 TriangleCentre(int t)
		{
			return (vertices[triangles[t]].position + vertices[triangles[t + 1]].position + vertices[triangles[t + 2]].position) / 3f;
		}

		/// <summary>
		/// A new part holding the given triangles (start indices) and only the vertices they use.
		/// </summary>
		public Mesh Part(IEnumerable<int> triangleStarts)
		{
			Mesh part = new Mesh { forceChunk = forceChunk };
			Dictionary<int, int> map = new Dictionary<int, int>();
			foreach (int t in triangleStarts)
			{
				for (int k = 0; k < 3; k++)
				{
					int index;
					if (!map.TryGetValue(triangles[t + k], out index))
					{
						map[triangles[t + k]] = index = part.vertices.Count;
						part.vertices.Add(vertices[triangles[t + k]]);
					}
					part.triangles.Add(index);
				}
			}
			return part;
		}

		public IEnumerable<int> TriangleStarts
		{
			get { return Enumerable.Range(0, triangles.Count / 3).Select(t => t * 3); }
		}
	}

	private readonly Transform parent;
	public Material material;
	public BuildData buildData = BuildData.All;
	public string nameSuffix = string.Empty;

	public MeshBuilder(Transform parent, Material material)
	{
		this.parent = parent;
		this.material = material;
	}

	/// <summary>
	/// Cuts a part by the sectors: each triangle goes to the first sector holding its centre, else
	/// to the nearest sector. Empty pieces are left out.
	/// </summary>
	public List<Mesh> SplitMesh(Mesh mesh, List<Bounds> sectors)
	{
		ILookup<int, int> bySector = mesh.TriangleStarts.ToLookup(t =>
		{
			Vector3 c = mesh.TriangleCentre(t);
			int inside = sectors.FindIndex(s => s.Contains(c));
			return inside >= 0 ? inside : sectors.IndexOf(sectors.OrderBy(s => Vector3.Distance(s.center, c)).First());
		});
		return bySector.OrderBy(g => g.Key).Select(g => mesh.Part(g)).ToList();
	}

	/// <summary>
	/// Orders parts for a side-on game by depth, then from left to right: far to near when
	/// transparent, near to far otherwise.
	/// </summary>
	public void SortFor2DGame(List<Mesh> meshes, bool transparent)
	{
		List<Mesh> sorted = meshes.OrderBy(m => transparent ? -m.bounds.center.z : m.bounds.center.z).ThenBy(m => m.bounds.center.x).ToList();
		meshes.Clear();
		meshes.AddRange(sorted);
	}

	/// <summary>
	/// Orders a part's triangles along the direction: the farthest first when transparent, the
	/// nearest first otherwise.
	/// </summary>
	public List<Mesh> DepthSortMesh(Mesh mesh, Vector3 direction, bool transparent, bool sortTriangles)
	{
		if (!sortTriangles) return new List<Mesh> { mesh };
		IEnumerable<int> order = mesh.TriangleStarts.OrderBy(t => Vector3.Dot(mesh.TriangleCentre(t), direction) * (transparent ? -1f : 1f));
		return new List<Mesh> { mesh.Part(order) };
	}

	/// <summary>
	/// Builds the parts into children of the parent, each with a MeshFilter and a MeshRenderer. A
	/// child takes parts in order until the vertex limit; a forced chunk, or every part when
	/// chunkEach, gets a child of its own.
	/// </summary>
	public List<GameObject> Build(List<Mesh> meshes, bool chunkEach)
	{
		List<GameObject> built = new List<GameObject>();
		List<Mesh> chunk = new List<Mesh>();
		foreach (Mesh mesh in meshes)
		{
			bool alone = chunkEach || mesh.forceChunk;
			if (chunk.Count > 0 && (alone || chunk.Sum(m => m.vertices.Count) + mesh.vertices.Count > MaxVertices))
			{
				built.Add(BuildChunk(chunk, built.Count));
				chunk.Clear();
			}
			chunk.Add(mesh);
			if (alone)
			{
				built.Add(BuildChunk(chunk, built.Count));
				chunk.Clear();
			}
		}
		if (chunk.Count > 0) built.Add(BuildChunk(chunk, built.Count));
		return built;
	}

	private GameObject BuildChunk(List<Mesh> chunk, int index)
	{
		List<Vertex> vertices = new List<Vertex>();
		List<int> triangles = new List<int>();
		foreach (Mesh mesh in chunk)
		{
			triangles.AddRange(mesh.triangles.Select(t => t + vertices.Count));
			vertices.AddRange(mesh.vertices);
		}
		UnityEngine.Mesh built = new UnityEngine.Mesh { name = "MeshBuilder" + nameSuffix + "_" + index };
		built.vertices = vertices.Select(v => v.position).ToArray();
		if ((buildData & BuildData.Normals) != 0) built.normals = vertices.Select(v => v.normal).ToArray();
		if ((buildData & BuildData.Tangents) != 0) built.tangents = vertices.Select(v => v.tangent).ToArray();
		if ((buildData & BuildData.Colors) != 0) built.colors = vertices.Select(v => v.color).ToArray();
		if ((buildData & BuildData.UVs) != 0) built.uv = vertices.Select(v => v.uv).ToArray();
		if ((buildData & BuildData.UV1s) != 0) built.uv2 = vertices.Select(v => v.uv1).ToArray();
		built.triangles = triangles.ToArray();
		built.RecalculateBounds();

		GameObject go = new GameObject(built.name);
		go.transform.parent = parent;
		go.AddComponent<MeshFilter>().sharedMesh = built;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}
}
