using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a mesh into pieces whose triangles are joined through shared edges; each piece is
/// recentred on its average vertex position.
/// </summary>
public sealed class MeshElementGroup
{
	//////////////////////
	// Public Variables //
	//////////////////////
	public meshElement_t[] meshElements;

	///////////////////////
	// Private Variables //
	///////////////////////
	private struct triangle_t
	{
		public int tri0;
		public int tri1;
		public int tri2;

		/// <summary>
		/// Indices into _triangleList of the triangles that share at least two corner indices with
		/// this one.
		/// </summary>
		public List< int >  links;
		public bool         isGrouped;

	}   // END of triangle_t

	/// <summary>
	/// Grows with each constructor call and is never cleared, so one instance should be built per
	/// mesh.
	/// </summary>
	private List< triangle_t >  _triangleList = new List< triangle_t >(0);

	// Equal routine used to rank the triangle
	private readonly System.Func< triangle_t, int, int > _equals = (tri0, tri1) => ((tri1 == tri0.tri0 | tri1 == tri0.tri1 | tri1 == tri0.tri2) ? 1 : 0);




	////////////////////
	// Public Methods //
	////////////////////
	///  <summary>
	///  Group connected Triangle of the source mesh.
	///  </summary>
	public MeshElementGroup (Mesh sourceMesh)
	{
		int i;

		for (i = 0; i < sourceMesh.triangles.Length; i += 3)
		{
			int tri0 = sourceMesh.triangles[ i + 0 ];
			int tri1 = sourceMesh.triangles[ i + 1 ];
			int tri2 = sourceMesh.triangles[ i + 2 ];
			_triangleList.Add(
				new triangle_t {
					tri0 = tri0,    tri1 = tri1,    tri2 = tri2,
					links = new List< int >(0),
					isGrouped = false
				}
			);
		}

		// Compares every pair, so the cost grows with the square of the triangle count.
		for (i = 0; i < _triangleList.Count; i++)
		{
			// The struct is copied, but links is a reference type, so adding to it updates the
			// list entry.
			triangle_t reference = _triangleList[i];
			for (int j = 0; j < _triangleList.Count; j++)
			{
				if (j == i) continue;

				triangle_t target = _triangleList[j];
				int count = (_equals(reference, target.tri0) + _equals(reference, target.tri1) + _equals(reference, target.tri2));
				// Two shared indices mean a shared edge; triangles touching only at one vertex
				// stay in separate pieces.
				if (count > 1)
					reference.links.Add(j);
			}
		}

		var triangleGroups = new List< List< int > >(0);
		// Seeds each group from the first triangle not yet grouped, so a triangle that shares no
		// edge becomes an element of its own.
		while (true)
		{
			int         ic = 0;
			bool        detected = false;
			List< int > group = new List< int >(0);
			for (i = 0; i < _triangleList.Count && detected == false; i++)
			{
				if (_triangleList[i].isGrouped)
					continue;
				ic = i;
				detected = true;
			}

			if (detected == false) break;

			TraverseLinks_r(group, ic);
			triangleGroups.Add(group);
		}   // END of while

		meshElements = new meshElement_t[ triangleGroups.Count ];
		for (i = 0; i < triangleGroups.Count; i++)
		{
			List< int > v = triangleGroups[i];
			int[] subTriangles = new int[ triangleGroups[i].Count * 3 ];
			for (int j = 0; j < triangleGroups[i].Count; j++)
			{
				triangle_t tri = _triangleList[ v[j] ];
				subTriangles[ j * 3 + 0 ] = tri.tri0;
				subTriangles[ j * 3 + 1 ] = tri.tri1;
				subTriangles[ j * 3 + 2 ] = tri.tri2;
			}

			// Indices here still refer to the source mesh; ExtractPartial remaps them into a
			// compact vertex range.
			Mesh subMesh = MeshUtilities.ExtractPartial(sourceMesh, subTriangles);
			Vector3 AVP = MeshUtilities.AverageVertexPosition(subMesh);
			// Shifts the piece so its average vertex sits at the origin, for example vertices at
			// (2,0,0) and (4,0,0) become (-1,0,0) and (1,0,0) with position (3,0,0).
			MeshUtilities.OffsetVertices(ref subMesh, -AVP);
			meshElement_t me = new meshElement_t();
				me.position = AVP;
				me.mesh = subMesh;
			meshElements[i] = me;
		}
	}



	/////////////////////
	// Private Methods //
	/////////////////////
	private void TraverseLinks_r (ICollection< int > group, int i)
	{
		// Links wait on a stack instead of the call stack, so a piece of any size walks in constant
		// stack depth; pushed last to first, they are taken in the order a recursive walk would.
		var pending = new Stack< int >();
		pending.Push(i);
		while (pending.Count > 0)
		{
			i = pending.Pop();
			if (_triangleList[i].isGrouped)
				continue;

			group.Add(i);
			// The struct is read, changed and written back, because changing the copy alone would
			// not mark the list entry.
			triangle_t tri = _triangleList[i];
				tri.isGrouped = true;
			_triangleList[i] = tri;

			for (int j = tri.links.Count - 1; j >= 0; j--)
			{
				int ii = tri.links[j];
				if (_triangleList[ii].isGrouped)
					continue;

				pending.Push(ii);
			}
		}
	}

}	// END of Class MeshElementGroup
