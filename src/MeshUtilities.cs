using System.Collections.Generic;
using UnityEngine;

public class MeshUtilities
{
	///////////////////////
	// Private Variables //
	///////////////////////
	// Equal routine used to rank the triangle
	private static readonly System.Func< triangle_t, int, int > equals = (tri0, tri1) => ((tri1 == tri0.tri0 | tri1 == tri0.tri1 | tri1 == tri0.tri2) ? 1 : 0);

	private struct triangle_t
	{
		public int tri0;
		public int tri1;
		public int tri2;

		public List< int >  links;
		public bool         isGrouped;
	}   // END of triangle_t

	/// <summary>
	/// Static, so SplitIntoSubmeshes clears it before filling it with the mesh it splits.
	/// </summary>
	private static readonly List< triangle_t >  triangleList = new List< triangle_t >(0);




	////////////////////
	// Public Methods //
	////////////////////
	public static void SkinnedMeshRendererToMesh (SkinnedMeshRenderer sourceSkinnedMeshRenderer, ref Mesh refMesh, bool optimizeResult)
	{
		// Caps how many bone influences are blended, matching the renderer quality or, under Auto,
		// the project blend weight setting.
		int bonesPerVertex = 4;
		switch (sourceSkinnedMeshRenderer.quality)
		{
		case SkinQuality.Auto:
			switch (QualitySettings.blendWeights)
			{
			case BlendWeights.OneBone:
				bonesPerVertex = 1;
				break;

			case BlendWeights.TwoBones:
				bonesPerVertex = 2;
				break;

			case BlendWeights.FourBones:
				bonesPerVertex = 4;
				break;
			}
			break;

		case SkinQuality.Bone1:
			bonesPerVertex = 1;
			break;

		case SkinQuality.Bone2:
			bonesPerVertex = 2;
			break;

		case SkinQuality.Bone4:
			bonesPerVertex = 4;
			break;
		}

		// extracting SKINNED result to a mesh from mesh skin renderer
		Mesh          sharedMesh = sourceSkinnedMeshRenderer.sharedMesh;
		Vector3[]     vertices   = new Vector3[ sharedMesh.vertexCount ];
		Vector3[]     normals    = new Vector3[ sharedMesh.normals .Length ];
		Vector4[]     tangents   = new Vector4[ sharedMesh.tangents.Length ];
		BoneWeight[]  boneWeight = sharedMesh.boneWeights;
		Matrix4x4[]   bindPoses  = sharedMesh.bindposes;
		Transform[]   bones      = sourceSkinnedMeshRenderer.bones;
		// A mesh without normals or tangents (tangents are often missing) gets none back.
		bool          hasNormals  = normals .Length > 0;
		bool          hasTangents = tangents.Length > 0;

		for (int i = 0; i < sharedMesh.vertexCount; i++)
		{
			int bone_0 = boneWeight[i].boneIndex0;
			float wei_0 = boneWeight[i].weight0;
			// Carries the vertex from bind space to the bone's current pose and then into the
			// renderer's local space.
			Matrix4x4 bindPose_0 = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[ bone_0 ].localToWorldMatrix * bindPoses[ bone_0 ];

			// Each bone's transformed position is weighted and summed, for example weights 0.75
			// and 0.25 blend three quarters of one pose with a quarter of the other.
			vertices[i] = bindPose_0.MultiplyPoint3x4(sharedMesh.vertices[i]) * wei_0;
			if (hasNormals) normals [i] = bindPose_0.MultiplyVector(sharedMesh.normals [i]) * wei_0;
			Vector3 tangent = hasTangents ? bindPose_0.MultiplyVector(sharedMesh.tangents[i]) * wei_0 : Vector3.zero;
			float weightSum = wei_0;

			// Weights above the allowed bone count are skipped, and the position is divided by the
			// weights used, so the blend still sums to weight 1.
			if (bonesPerVertex > 1)
			{
				int bone_1 = boneWeight[i].boneIndex1;
				float wei_1 = boneWeight[i].weight1;
				if (wei_1 > 0)
				{
					Matrix4x4 bindPose_1 = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[ bone_1 ].localToWorldMatrix * bindPoses[ bone_1 ];
					vertices[i] += bindPose_1.MultiplyPoint3x4(sharedMesh.vertices[i]) * wei_1;
					if (hasNormals) normals [i] += bindPose_1.MultiplyVector(sharedMesh.normals [i]) * wei_1;
					if (hasTangents) tangent += bindPose_1.MultiplyVector(sharedMesh.tangents[i]) * wei_1;
					weightSum += wei_1;
				}

				if (bonesPerVertex > 2)
				{
					int bone_2 = boneWeight[i].boneIndex2;
					float wei_2 = boneWeight[i].weight2;
					if (wei_2 > 0)
					{
						Matrix4x4 bindPose_2 = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[ bone_2 ].localToWorldMatrix * bindPoses[ bone_2 ];
						vertices[i] += bindPose_2.MultiplyPoint3x4(sharedMesh.vertices[i]) * wei_2;
						if (hasNormals) normals [i] += bindPose_2.MultiplyVector(sharedMesh.normals [i]) * wei_2;
						if (hasTangents) tangent += bindPose_2.MultiplyVector(sharedMesh.tangents[i]) * wei_2;
						weightSum += wei_2;
					}

					int bone_3 = boneWeight[i].boneIndex3;
					float wei_3 = boneWeight[i].weight3;
					if (wei_3 > 0)
					{
						Matrix4x4 bindPose_3 = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[ bone_3 ].localToWorldMatrix * bindPoses[ bone_3 ];
						vertices[i] += bindPose_3.MultiplyPoint3x4(sharedMesh.vertices[i]) * wei_3;
						if (hasNormals) normals [i] += bindPose_3.MultiplyVector(sharedMesh.normals [i]) * wei_3;
						if (hasTangents) tangent += bindPose_3.MultiplyVector(sharedMesh.tangents[i]) * wei_3;
						weightSum += wei_3;
					}
				}
			}

			// Local scale is applied by hand because the result is in the renderer's local space
			// with scale removed by worldToLocalMatrix.
			vertices[i] = Vector3.Scale(sourceSkinnedMeshRenderer.transform.localScale, vertices[i] / weightSum);
			if (hasNormals) normals [i] = Vector3.Normalize(normals [i]);
			tangent.Normalize();
			// Keeps the source tangent's w, which holds the handedness sign, since only the
			// direction is blended.
			if (hasTangents) tangents[i] = new Vector4(tangent.x, tangent.y, tangent.z, sharedMesh.tangents[i].w);
		}

		refMesh.vertices = vertices;
		refMesh.normals  = normals;
		refMesh.tangents = tangents;
		refMesh.colors   = sharedMesh.colors;
		refMesh.uv       = sharedMesh.uv;
		refMesh.uv2      = sharedMesh.uv2;
		refMesh.uv2      = sharedMesh.uv2;
		refMesh.triangles = sharedMesh.triangles;
		refMesh.subMeshCount = sharedMesh.subMeshCount;
		// Per-submesh triangles override the flat list set just above so material slots are kept.
		for (int i = 0; i < sharedMesh.subMeshCount; i++)
		{
			refMesh.SetTriangles(sharedMesh.GetTriangles(i), i);
		}
		refMesh.RecalculateBounds();
		if (optimizeResult) refMesh.Optimize();
	}	// END of SkinnedMeshRendererToMesh()



	private
	static
	Vector3 PackVector3 (Vector3 vec3)
	{
		// Maps each component from -1..1 into 0..1, for example -1 becomes 0 and 1 becomes 1.
		vec3[0] = vec3[0] * 0.5f + 0.5f;
		vec3[1] = vec3[1] * 0.5f + 0.5f;
		vec3[2] = vec3[2] * 0.5f + 0.5f;
		return vec3;
	}	// END of PackVector3()



	private
	static
	Vector3 UnpackVector3 (Vector3 vec3)
	{
		// Inverse of PackVector3, mapping 0..1 back to -1..1.
		vec3[0] = vec3[0] * 2.0f - 1.0f;
		vec3[1] = vec3[1] * 2.0f - 1.0f;
		vec3[2] = vec3[2] * 2.0f - 1.0f;
		return vec3;
	}	// END of UnpackVector3()



	///  <summary>
	///  Generate Local Scale Matrix (No Rotation, No Position).
	///  Local Scale -- Scale relative to its parent.
	///  </summary>
	///  <param name="transform">
	///  The transform used to produce the matrix.
	///  </param>
	///  <returns>
	///  Local Matrix hold scaling factor of transform.
	///  </returns>
	public static Matrix4x4 LocalMatrix (Transform transform)
	{
		var scaleMatrix = Matrix4x4.identity;
		// Translation and rotation are left at identity, so only local scale is held.
		scaleMatrix.SetTRS(Vector3.zero, Quaternion.identity, transform.localScale);
		Debug.Log(">" + transform.localScale, transform);
		return scaleMatrix;
	}	// END of method LocalMatrix()



	///  <summary>
	///  Split the Mesh into submeshes depends on connectivity.
	///  </summary>
	public static SubMesh[] SplitIntoSubmeshes (Transform sourceTransform, Mesh sourceMesh)
	{
		int i;

		triangleList.Clear();
		// Builds one entry per triangle; the index array length must be a multiple of three.
		for (i = 0; i < sourceMesh.triangles.Length; i += 3)
		{
			int tri0 = sourceMesh.triangles[ i + 0 ];
			int tri1 = sourceMesh.triangles[ i + 1 ];
			int tri2 = sourceMesh.triangles[ i + 2 ];
			triangleList.Add(
				new triangle_t {
					tri0 = tri0,    tri1 = tri1,    tri2 = tri2,
					links = new List< int >(0),
					isGrouped = false
				});
		}

		for (i = 0; i < triangleList.Count; i++)
		{
			triangle_t reference = triangleList[i];
			for (int j = 0; j < triangleList.Count; j++)
			{
				if (j == i) continue;

				triangle_t target = triangleList[j];
				int count = (equals(reference, target.tri0) + equals(reference, target.tri1) + equals(reference, target.tri2));
				// Two shared corners mean a shared edge, so pieces are split where they meet at
				// only one vertex.
				if (count > 1)
					reference.links.Add(j);
			}
		}

		var triangleGroups = new List< List< int > >(0);
		while (true)
		{
			int         ic = 0;
			bool        detected = false;
			List< int > group = new List< int >(0);
			for (i = 0; i < triangleList.Count && detected == false; i++)
			{
				if (triangleList[i].isGrouped)
					continue;
				ic = i;
				detected = true;
			}

			if (detected == false) break;

			TraverseLinks_r(group, ic);
			triangleGroups.Add(group);
		}

		var subMeshes = new SubMesh[ triangleGroups.Count ];
		for (i = 0; i < triangleGroups.Count; i++)
		{
			var v = triangleGroups[i];
			int[] subTriangles = new int[ triangleGroups[i].Count * 3 ];
			for (int j = 0; j < triangleGroups[i].Count; j++)
			{
				triangle_t tri = triangleList[ v[j] ];
				subTriangles[ j * 3 + 0 ] = tri.tri0;
				subTriangles[ j * 3 + 1 ] = tri.tri1;
				subTriangles[ j * 3 + 2 ] = tri.tri2;
			}

			var subMesh = ExtractPartial(sourceMesh, subTriangles);
			var scaleMatrix = sourceTransform.localToWorldMatrix;
				// Clearing the translation column keeps rotation and scale but leaves the piece
				// position to localPosition.
				scaleMatrix.SetColumn(3, new Vector4(0, 0, 0, 1));
				RotateAndScale(scaleMatrix, ref subMesh);
			// The average is taken after the transform, so localPosition is in the rotated and
			// scaled frame.
			var AVP = AverageVertexPosition(subMesh);
			OffsetVertices(ref subMesh, -AVP);

			var subObj = new SubMesh {
					localPosition = AVP,
					mesh = subMesh
				};
			subMeshes[i] = subObj;
		}
		return subMeshes;
	}	// END of method SplitIntoSubmeshes()



	private
	static
	void TraverseLinks_r (ICollection< int > group, int i)
	{
		// Links wait on a stack instead of the call stack, so a piece of any size walks in constant
		// stack depth; pushed last to first, they are taken in the order a recursive walk would.
		var pending = new Stack< int >();
		pending.Push(i);
		while (pending.Count > 0)
		{
			i = pending.Pop();
			if (triangleList[i].isGrouped)
				continue;

			group.Add(i);
			triangle_t tri = triangleList[i];
			// Written back because triangle_t is a struct and the list returns copies.
			tri.isGrouped = true;
			triangleList[i] = tri;

			for (int j = tri.links.Count - 1; j >= 0; j--)
			{
				int ii = tri.links[j];
				if (triangleList[ii].isGrouped)
					continue;

				pending.Push(ii);
			}
		}
	}	// END of TraverseLinks_r()



	///  <summary>
	///  Rotate the mesh vertices corresponding to the reference object's position.
	///  </summary>
	public static void RotateAndScale (Matrix4x4 matrix, ref Mesh mesh)
	{
		var vertices = mesh.vertices;
		var normals  = mesh.normals;

		for (int i = 0; i < vertices.Length; i++)
		{
			// MultiplyVector applies scale to normals without the inverse transpose, so
			// non-uniform scale can skew them.
			vertices[i] = matrix.MultiplyPoint(vertices[i]);
			normals [i] = matrix.MultiplyVector(normals[i]);
		}

		mesh.vertices = vertices;
		mesh.normals  = normals;
	}	// END of method RotateAndScale()



	///  <summary>
	///  Extract Partial Mesh from target triangle list.
	///  </summary>
	public static Mesh ExtractPartial (Mesh sourceMesh, int[] triangles)
	{
		List< meshIndex_t >     meshIndexList = new List< meshIndex_t >(0);
		// Linear search per index makes this quadratic in the number of triangle indices.
		for (int i = 0; i < triangles.Length; i++)
		{
			int meshIndex = triangles[i];
			bool isListed = false;
			for (int j = 0; j < meshIndexList.Count; j++)
			{
				if (meshIndexList[j].originalTriangleIndex == meshIndex)
				{
					isListed = true;
					break;
				}
			}
			if (isListed)
				continue;

			// Missing UV channels fall back to zero so every new vertex has a full set of fields.
			var meshIndexObj = new meshIndex_t {
					originalTriangleIndex = meshIndex,
					vertex = sourceMesh.vertices[ meshIndex ],
					normal = sourceMesh.normals [ meshIndex ],
					uv     = sourceMesh.uv.Length > 0  ? sourceMesh.uv [meshIndex] : Vector2.zero,
					uv1    = sourceMesh.uv2.Length > 0 ? sourceMesh.uv2[meshIndex] : Vector2.zero,
					uv2    = sourceMesh.uv2.Length > 0 ? sourceMesh.uv2[meshIndex] : Vector2.zero
				};
			meshIndexList.Add(meshIndexObj);
		}
		// Maps each source index to its position in meshIndexList, giving the new mesh's triangle
		// indices.
		int[] meshIndexTable = new int[ triangles.Length ];
		for (int i = 0; i < meshIndexTable.Length; i++)
		{
			int meshIndex = triangles[i];
			for (int j = 0; j < meshIndexList.Count; j++)
			{
				if (meshIndex != meshIndexList[j].originalTriangleIndex)
					continue;
				meshIndexTable[i] = j;
				break;
			}
		}

		int newVertices = meshIndexList.Count;
		Vector3[] subVertices = new Vector3[ newVertices ];
		Vector3[] subNormals  = new Vector3[ newVertices ];
		Vector2[] subUVs      = new Vector2[ newVertices ];
		Vector2[] subUV1      = new Vector2[ newVertices ];
		Vector2[] subUV2      = new Vector2[ newVertices ];

		for (int i = 0; i < newVertices; i++)
		{
			var     point = meshIndexList[i];
			subVertices[i] = point.vertex;
			subNormals [i] = point.normal;
			subUVs     [i] = point.uv;
			subUV1     [i] = point.uv1;
			subUV2     [i] = point.uv2;
		}

		var mesh = new Mesh {
				vertices = subVertices,
				normals  = subNormals,
				uv       = subUVs,
				uv2      = subUV2,
				triangles = meshIndexTable
			};
		mesh.RecalculateBounds();
		// Normals are rebuilt from the new triangles, replacing the copied normals.
		mesh.RecalculateNormals();
		mesh.name = string.Format("partial of {0}", sourceMesh.name);

		return mesh;
	}	// END of method ExtractPartial()



	///  <summary>
	///  Find average vertex position.
	///  </summary>
	public static Vector3 AverageVertexPosition (Mesh sourceMesh)
	{
		// Reads vertices[0] directly, so an empty mesh throws.
		Vector3     returnVertex = sourceMesh.vertices[0];
		for (int i = 1; i < sourceMesh.vertexCount; i++)
			returnVertex += sourceMesh.vertices[i];
		return returnVertex / sourceMesh.vertexCount;
	}	// END of method AverageVertexPosition()



	///  <summary>
	///  Find center point of the source mesh's bound.
	///  </summary>
	public static Vector3 AveragePositionFromBound (Mesh sourceMesh)
	{
		return sourceMesh.bounds.center;
	}	// END of method AveragePositionFromBound()


	///  <summary>
	///  Return a instanced mesh data of the input mesh.
	///  </summary>
	///  <returns>
	///  A mesh instantiate from the source mesh.
	///  </returns>
	public static Mesh Copy (Mesh sourceMesh)
	{
		// Normals are recalculated below, so the copied normals are replaced.
		var copiedObj = new Mesh {
				vertices = sourceMesh.vertices,
				normals = sourceMesh.normals,
				uv = sourceMesh.uv,
				uv2 = sourceMesh.uv2,
				tangents = sourceMesh.tangents,
				colors = sourceMesh.colors,
				triangles = sourceMesh.triangles
			};

		copiedObj.RecalculateBounds();
		copiedObj.RecalculateNormals();
		copiedObj.name = sourceMesh.name;
		return copiedObj;
	}	// END of method Copy()



	///  <summary>
	///  Offset vertices from origin.
	///  </summary>
	public static void OffsetVertices (ref Mesh sourceMesh, Vector3 offset)
	{
		Vector3[]   localVertices = new Vector3[ sourceMesh.vertexCount ];
		for (int i = 0; i < sourceMesh.vertexCount; i++)
		{
			localVertices[i] = sourceMesh.vertices[i] + offset;
		}
		sourceMesh.vertices = localVertices;
		sourceMesh.RecalculateBounds();
		sourceMesh.RecalculateNormals();
	}	// END of method OffsetVertices()



	///  <summary>
	///  Generate Global Scale Matrix (No Rotation, No Position).
	///  </summary>
	///  <param name="transform">
	///  The transform used to produce the matrix.
	///  </param>
	///  <returns>
	///  Calculated transform's scale matrix.
	///  </returns>
	public static Matrix4x4 GlobalScale (Transform transform)
	{
		// A root transform has no parents to fold in.
		if (transform == transform.root)
			return LocalMatrix(transform);

		var scaleMatrix = LocalMatrix(transform);
		var currentTransform = transform.parent;

		// Multiplies each ancestor's local scale, the root's too, as for a root transform above.
		do {
			scaleMatrix *= LocalMatrix(currentTransform);
			currentTransform = currentTransform.parent;
		} while (currentTransform != null);

		Debug.Log(scaleMatrix);
		return scaleMatrix;
	}   // END of method GlobalScale()



	public static void InstantiateMeshFilterFromSkinnedMeshRenderer (GameObject _gameObject)
	{
		var skinnedMeshRenderer = _gameObject.GetComponent< SkinnedMeshRenderer >();

		var meshRenderer    = _gameObject.AddComponent< MeshRenderer >();
		var meshFilter      = _gameObject.AddComponent< MeshFilter >();

		// The baked mesh gets the same rendering setup as the skinned renderer it replaces.
		meshRenderer.castShadows = skinnedMeshRenderer.castShadows;
		meshRenderer.receiveShadows = skinnedMeshRenderer.receiveShadows;

		meshRenderer.sharedMaterials = skinnedMeshRenderer.sharedMaterials;
		meshRenderer.useLightProbes = skinnedMeshRenderer.useLightProbes;
		if (meshRenderer.useLightProbes == true)
		{
			meshRenderer.probeAnchor = skinnedMeshRenderer.probeAnchor;
		}

		var newMesh = new Mesh();
			newMesh.name = string.Format("Copy of {0}", skinnedMeshRenderer.transform.name);
		SkinnedMeshRendererToMesh(skinnedMeshRenderer, ref newMesh, false);
		meshFilter.mesh = newMesh;

		// An existing collider of another type stops a MeshCollider being added, and is kept as
		// it is.
		if (_gameObject.GetComponent< Collider >() == null)
			_gameObject.AddComponent< MeshCollider >();

		var meshCollider = _gameObject.GetComponent< MeshCollider >();
		if (meshCollider != null)
			meshCollider.sharedMesh = newMesh;

		// Removed only after its pose has been baked into newMesh.
		Object.DestroyImmediate(skinnedMeshRenderer);
	}	// END of method InstantiateMeshFilterFromSkinnedMeshRenderer()



	public static MeshFilter[] InstantiateAllSkinnedMeshRenderersAsMeshFilters (SkinnedMeshRenderer[] skinnedMeshRenderers)
	{
		var returnMFs = new MeshFilter[ skinnedMeshRenderers.Length ];
		for (int i = 0; i < skinnedMeshRenderers.Length; i++)
		{
			GameObject  source = Object.Instantiate(skinnedMeshRenderers[i].gameObject) as GameObject;
			source.transform.parent     = skinnedMeshRenderers[i].transform.parent;
			source.transform.position   = skinnedMeshRenderers[i].transform.position;
			source.transform.rotation   = skinnedMeshRenderers[i].transform.rotation;
			source.name                 = string.Format("{0}(Baked)", skinnedMeshRenderers[i].name);
			source.isStatic = true;
			InstantiateMeshFilterFromSkinnedMeshRenderer(source);
			// Reset after baking because SkinnedMeshRendererToMesh already folded local scale into
			// the vertices.
			source.transform.localScale = Vector3.one;
			returnMFs[i] = source.GetComponent< MeshFilter >();
			// The source is hidden instead of destroyed so it can be shown again later.
			skinnedMeshRenderers[i].GetComponent< Renderer >().enabled = false;
			skinnedMeshRenderers[i].gameObject.SetActive(false);
		}
		return returnMFs;
	}	// END of method InstantiateAllSkinnedMeshRenderersAsMeshFilters()



	public
	static
	MeshFilter[] GetChildMeshFilters (Transform transform)
	{
		var returnList = new List< MeshFilter >(0);
		GetMeshFilter_r(ref returnList, transform);
		var returnArray = new MeshFilter[ returnList.Count ];
		for (int i = 0; i < returnList.Count; i++)
			returnArray[i] = returnList[i];
		return returnArray;
	}	// END of GetChildMeshFilters()



	private
	static
	void GetMeshFilter_r (ref List< MeshFilter > list, Transform transform)
	{
		var obj = transform.GetComponent< MeshFilter >();
		if (obj != null)
			list.Add(obj);

		foreach (Transform child in transform)
			GetMeshFilter_r(ref list, child);
	}	// END of GetMeshFilter_r()



	public
	static
	SkinnedMeshRenderer[] GetChildSkinnedMeshRenderers (Transform transform)
	{
		var returnList = new List< SkinnedMeshRenderer >(0);
		GetSkinnedMeshRenderer_r(ref returnList, transform);
		var returnArray = new SkinnedMeshRenderer[ returnList.Count ];
		for (int i = 0; i < returnList.Count; i++)
			returnArray[i] = returnList[i];
		return returnArray;
	}	// END of GetChildSkinnedMeshRenderers()



	private
	static
	void GetSkinnedMeshRenderer_r (ref List< SkinnedMeshRenderer > list, Transform transform)
	{
		var obj = transform.GetComponent< SkinnedMeshRenderer >();
		if (obj != null)
			list.Add(obj);

		foreach (Transform child in transform)
			GetSkinnedMeshRenderer_r(ref list, child);
	}	// END of GetSkinnedMeshRenderer_r()



	///////////////////////
	// Private Variables //
	///////////////////////
	private struct meshIndex_t
	{
		public int      originalTriangleIndex;
		public Vector3  vertex;
		public Vector3  normal;
		public Vector2  uv;
		public Vector2  uv1;
		public Vector2  uv2;

	}   // END of meshIndex_t
}
