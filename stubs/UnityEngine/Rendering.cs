// Stand-in for the engine (Unity): meshes and the renderer components that hold them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }
	public enum BlendWeights { OneBone, TwoBones, FourBones }

	public static class QualitySettings
	{
		public static BlendWeights blendWeights = BlendWeights.FourBones;
	}

	public sealed class Mesh : Object
	{
		private Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		private Vector4[] tangentArray = new Vector4[0];
		private Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
		private Color[] colorArray = new Color[0];
		private BoneWeight[] boneWeightArray = new BoneWeight[0];
		private Matrix4x4[] bindposeArray = new Matrix4x4[0];
		private List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])tangentArray.Clone(); } set { tangentArray = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = Copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])uv2Array.Clone(); } set { uv2Array = Copy(value); } }
		public Color[] colors { get { return (Color[])colorArray.Clone(); } set { colorArray = Copy(value); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])boneWeightArray.Clone(); } set { boneWeightArray = Copy(value); } }
		public Matrix4x4[] bindposes { get { return (Matrix4x4[])bindposeArray.Clone(); } set { bindposeArray = Copy(value); } }
		public int vertexCount { get { return vertexArray.Length; } }
		public Bounds bounds { get; set; }

		public int[] triangles
		{
			get { return subMeshes.SelectMany(t => t).ToArray(); }
			set { subMeshes = new List<int[]> { Copy(value) }; }
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set
			{
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
				if (subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = Copy(triangles); }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds(vertexArray.Length > 0 ? vertexArray[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertexArray) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Each vertex normal is the normalised sum of the normals of the faces using it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] sum = new Vector3[vertexArray.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 n = Vector3.Cross(vertexArray[t[i + 1]] - vertexArray[t[i]], vertexArray[t[i + 2]] - vertexArray[t[i]]);
				sum[t[i]] += n; sum[t[i + 1]] += n; sum[t[i + 2]] += n;
			}
			normalArray = sum.Select(Vector3.Normalize).ToArray();
		}

		/// <summary>
		/// Does nothing in this stub. Unity's Optimize reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }

		private static T[] Copy<T>(T[] source)
		{
			return source == null ? new T[0] : (T[])source.Clone();
		}
	}

	public class Renderer : Component
	{
		private Material[] materialArray = new Material[0];

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; }
		public Transform probeAnchor { get; set; }
		public int sortingOrder { get; set; }
		public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

		public Material[] sharedMaterials { get { return (Material[])materialArray.Clone(); } set { materialArray = value == null ? new Material[0] : (Material[])value.Clone(); } }
		/// <summary>
		/// Gives the shared materials themselves. Unity's materials getter instantiates copies for
		/// this renderer, so in this stub a change to one of them reaches every renderer that
		/// shares it.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		public Material sharedMaterial
		{
			get { return materialArray.Length > 0 ? materialArray[0] : null; }
			set { materialArray = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public SkinQuality quality { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh. Unity's mesh getter makes a copy on first access, so in this
		/// stub edits through mesh also change the shared asset.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Collider : Component { }

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component { }
	public class Animation : Behaviour { }
}
