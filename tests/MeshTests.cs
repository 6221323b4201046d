/*
 * Drives the mesh utilities end to end on tiny hand-built geometry. Quads, Renderer and Skinned
 * build unit quads, parented renderers and a one-bone skinned quad. Each test feeds these to
 * splitting, skinning, baking, static batching or the vanity handler, then checks exact vertex
 * positions, names and hierarchy. Expected numbers follow from the unit quad's corners: a quad at
 * offset x spans x to x+1 and its centre is x+0.5. The batching tests find their results by child
 * order under the level object. The skinning test puts QualitySettings back to FourBones before it
 * goes on.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;

public class MeshTests : GameTest
{
	/// <summary>
	/// Unit quads in the xy plane, facing +z, one per x offset; extra adds a lone triangle at x = 20.
	/// </summary>
	private static Mesh Quads(bool extra, params float[] xs)
	{
		var vertices = new List<Vector3>();
		var triangles = new List<int>();
		foreach (float x in xs)
		{
			// b is the index of this quad's first vertex, so the second quad's triangles become
			// 4,5,6 and 4,6,7.
			int b = vertices.Count;
			vertices.AddRange(new[] { new Vector3(x, 0, 0), new Vector3(x + 1, 0, 0), new Vector3(x + 1, 1, 0), new Vector3(x, 1, 0) });
			// Both triangles turn counterclockwise seen from +z; for example (x,0)→(x+1,0)→(x+1,1)
			// has a cross product with positive z, which the batching tests' winding checks rely
			// on.
			triangles.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
		}
		if (extra)
		{
			// The lone triangle shares no vertex with any quad, so splitting sees it as its own
			// piece. Its vertex mean is (21,1,0), while its bounds centre would be (21.5,1.5,0).
			vertices.AddRange(new[] { new Vector3(20, 0, 0), new Vector3(23, 0, 0), new Vector3(20, 3, 0) });
			triangles.AddRange(new[] { vertices.Count - 3, vertices.Count - 2, vertices.Count - 1 });
		}
		// uv is filled with zeros, one per vertex, so the mesh has a uv channel.
		Mesh mesh = new Mesh { vertices = vertices.ToArray(), uv = new Vector2[vertices.Count], triangles = triangles.ToArray() };
		mesh.RecalculateNormals();
		return mesh;
	}

	private static MeshRenderer Renderer(Transform parent, Mesh mesh, Material material, Vector3 position)
	{
		GameObject go = new GameObject("part");
		// The parent is set before the position, and position is world space, so the object lands
		// on the given point whatever the parent's own transform.
		go.transform.parent = parent;
		go.transform.position = position;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = material;
		return renderer;
	}

	/// <summary>
	/// Builds a one-quad skinned renderer named body under a fresh lemmy object, with zero tangents
	/// and an identity bind pose. Every vertex is weighted fully to bone index 0, since boneIndex0
	/// defaults to 0. With Bone1 quality, a baked corner is the bone's world transform applied to
	/// that corner.
	/// </summary>
	private static SkinnedMeshRenderer Skinned(Transform bone)
	{
		Mesh mesh = Quads(false, 0);
		mesh.tangents = new Vector4[4];
		mesh.boneWeights = Enumerable.Repeat(new BoneWeight { weight0 = 1f }, 4).ToArray();
		mesh.bindposes = new[] { Matrix4x4.identity };
		SkinnedMeshRenderer skinned = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
		skinned.transform.parent = new GameObject("lemmy").transform;
		skinned.sharedMesh = mesh;
		skinned.bones = new[] { bone };
		skinned.quality = SkinQuality.Bone1;
		return skinned;
	}

	[Fact]
	public void MeshesSplitIntoTheirEdgeConnectedPieces_EachCentredOnItself()
	{
		// Quads 0 and 5 share no vertices, so with the lone triangle the mesh yields three pieces.
		// Each piece's position is the mean of its vertices, not its bounds centre.
		meshElement_t[] elements = new MeshElementGroup(Quads(true, 0, 5)).meshElements;
		Assert.Equal(new[] { new Vector3(0.5f, 0.5f, 0), new Vector3(5.5f, 0.5f, 0), new Vector3(21, 1, 0) }, elements.Select(e => e.position));
		Assert.Equal(new[] { 4, 4, 3 }, elements.Select(e => e.mesh.vertexCount));
		// Each piece's mesh is shifted by its position, so the first quad's corner (0,0,0) becomes
		// (-0.5,-0.5,0).
		Assert.Equal(new Vector3(-0.5f, -0.5f, 0), elements[0].mesh.vertices[0]);

		// A long strip is one piece, walked without a call per triangle (here on a small stack).
		Mesh strip = new Mesh { vertices = Enumerable.Range(0, 3002).Select(i => new Vector3(i / 2, i % 2, 0)).ToArray(), triangles = Enumerable.Range(0, 3000).SelectMany(i => new[] { i, i + 1, i + 2 }).ToArray() };
		// The strip above puts vertex i at (i/2, i%2) with integer division, so triangle
		// (i,i+1,i+2) shares two vertices with the next; all 3002 vertices form one connected
		// piece.
		strip.RecalculateNormals();
		meshElement_t[] strips = null;
		// The split runs on a thread with a 256 KB stack; Join waits for it so strips is assigned
		// before it is read.
		var walk = new System.Threading.Thread(() => strips = new MeshElementGroup(strip).meshElements, 256 * 1024);
		walk.Start();
		walk.Join();
		Assert.Equal(3002, strips.Single().mesh.vertexCount);

		Transform scaled = new GameObject().transform;
		scaled.localScale = new Vector3(2, 2, 2);
		// The result of this first call is discarded; the next call returning exactly two pieces
		// shows that nothing from it carries over.
		MeshUtilities.SplitIntoSubmeshes(scaled, Quads(false, 0, 5, 10));
		SubMesh[] pieces = MeshUtilities.SplitIntoSubmeshes(scaled, Quads(true, 0));
		// With scale 2, positions and vertices double: centres (0.5,0.5) and (21,1) become local
		// positions (1,1,0) and (42,2,0), and the first corner becomes (-1,-1,0).
		Assert.Equal(new[] { new Vector3(1, 1, 0), new Vector3(42, 2, 0) }, pieces.Select(p => p.localPosition));
		Assert.Equal(new Vector3(-1, -1, 0), pieces[0].mesh.vertices[0]);
	}

	[Fact]
	public void ASkinnedMeshIsPosedByItsBones()
	{
		Transform bone = new GameObject("bone").transform;
		bone.position = new Vector3(0, 2, 0);
		SkinnedMeshRenderer skinned = Skinned(bone);
		// With an identity bind pose the bone simply moves the corner: corner 2 at (1,1,0) plus
		// the bone's (0,2,0) gives (1,3,0).
		Mesh posed = MeshTools.BakeSkinnedMesh(skinned);
		Assert.Equal(new Vector3(1, 3, 0), posed.vertices[2]);

		Transform second = new GameObject("second").transform;
		second.position = new Vector3(4, 0, 0);
		skinned.bones = new[] { bone, second };
		skinned.sharedMesh.bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity };
		// Each vertex is now split 0.5/0.5 between the bone at (0,2,0) and the second bone at
		// (4,0,0).
		skinned.sharedMesh.boneWeights = Enumerable.Repeat(new BoneWeight { weight0 = 0.5f, boneIndex1 = 1, weight1 = 0.5f }, 4).ToArray();
		// Under Bone1 a single bone is used at full weight, so corner (0,0,0) follows the first
		// bone all the way to (0,2,0), not halfway.
		Assert.Equal(new Vector3(0, 2, 0), MeshTools.BakeSkinnedMesh(skinned).vertices[0]);
		skinned.quality = SkinQuality.Auto;
		// Auto blends both bones: 0.5·(0,2,0) + 0.5·(4,0,0) = (2,1,0).
		Assert.Equal(new Vector3(2, 1, 0), MeshTools.BakeSkinnedMesh(skinned).vertices[0]);
		// Auto follows the global QualitySettings.blendWeights, so OneBone brings back the
		// single-bone result. FourBones is restored next, and the later (2,1,0) check depends on
		// that.
		QualitySettings.blendWeights = BlendWeights.OneBone;
		Assert.Equal(new Vector3(0, 2, 0), MeshTools.BakeSkinnedMesh(skinned).vertices[0]);
		QualitySettings.blendWeights = BlendWeights.FourBones;

		// An empty tangent array still bakes positions, and the baked mesh has no tangents either.
		skinned.sharedMesh.tangents = new Vector4[0];
		Mesh untangented = MeshTools.BakeSkinnedMesh(skinned);
		Assert.Equal(new Vector3(2, 1, 0), untangented.vertices[0]);
		Assert.Empty(untangented.tangents);
	}

	[Fact]
	public void SkinnedMeshesAreBakedIntoStaticPieces_AndResetUndoesIt()
	{
		Transform bone = new GameObject("bone").transform;
		bone.position = new Vector3(0, 2, 0);
		SkinnedMeshRenderer skinned = Skinned(bone);
		// The renderer's parent moves to z = 3, yet the baked piece below stays at z = 0, because
		// the bone's world pose decides the position.
		skinned.transform.parent.position = new Vector3(0, 0, 3);
		SkinnedMeshBaker baker = Make<SkinnedMeshBaker>();
		// Baking twice still leaves a single mesh filter under the baker, so each bake replaces
		// the previous one.
		baker.Bake();
		baker.Bake();
		Transform baked = baker.transform.GetChild(0);
		Assert.Equal("bakedParent", baked.name);
		// The piece sits at the baked quad's centre: corner mean (0.5,0.5,0) plus the bone's
		// (0,2,0).
		Assert.Equal(new Vector3(0.5f, 2.5f, 0), baked.GetChild(0).position);
		Assert.False(skinned.enabled);
		Assert.Single(MeshUtilities.GetChildMeshFilters(baker.transform));

		// Reset re-enables the source renderer and removes every child the bake made.
		baker.Reset();
		Assert.True(skinned.enabled);
		Assert.Equal(0, baker.transform.childCount);

		// Detached from its parent, the renderer bakes to the same spot, since only the bone's
		// pose counts.
		skinned.transform.parent = null;
		baker.Bake();
		Assert.Equal(new Vector3(0.5f, 2.5f, 0), baker.transform.GetChild(0).GetChild(0).position);

		// A renderer with its own scale 2 (bind pose scaled alike) bakes at its posed size, scaled once.
		Transform tailBone = new GameObject("tailBone").transform;
		SkinnedMeshRenderer tail = Skinned(tailBone);
		tail.transform.localScale = new Vector3(2, 2, 2);
		tail.transform.parent.position = new Vector3(0, -10, 0);
		// tailBone ends up at world (0,-9,0): the parent's (0,-10,0) plus local (0,1,0).
		tailBone.parent = tail.transform.parent;
		tailBone.localPosition = new Vector3(0, 1, 0);
		// The bind pose scales by 2, so the corners span 0..2. Added to the bone's (0,-9,0), they
		// give the asserted corners from (0,-9,0) to (2,-7,0).
		tail.sharedMesh.bindposes = new[] { Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(2, 2, 2)) };
		baker.Bake();
		// Child 1 is the tail's piece, because child 0 is still the body baked earlier. Adding
		// vertices straight to the piece's position treats the piece as unrotated and unscaled.
		Transform piece = baker.transform.GetChild(0).GetChild(1);
		Assert.Equal(new[] { new Vector3(0, -9, 0), new Vector3(2, -9, 0), new Vector3(2, -7, 0), new Vector3(0, -7, 0) }, piece.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => piece.position + v));
	}

	[Fact]
	public void SkinnedRenderersBecomeMeshFiltersWithColliders()
	{
		SkinnedMeshRenderer skinned = Skinned(new GameObject("bone").transform);
		skinned.transform.localScale = new Vector3(2, 2, 2);
		Assert.Single(MeshUtilities.GetChildSkinnedMeshRenderers(skinned.transform.parent));
		// Converting sets the source object inactive and returns a new object named after it with
		// (Baked) appended. The new object holds the baked mesh in both its filter and a
		// MeshCollider. Its local scale is one even though the source was scaled by 2.
		MeshFilter filter = MeshUtilities.InstantiateAllSkinnedMeshRenderersAsMeshFilters(new[] { skinned })[0];
		Assert.Equal("body(Baked)", filter.name);
		Assert.Same(filter.sharedMesh, filter.GetComponent<MeshCollider>().sharedMesh);
		Assert.Null(filter.GetComponent<SkinnedMeshRenderer>());
		Assert.False(skinned.gameObject.activeSelf);
		Assert.Equal(Vector3.one, filter.transform.localScale);
		Assert.Equal(2f, MeshUtilities.GlobalScale(skinned.transform)[0, 0]);
		// GlobalScale multiplies scales up the hierarchy: renderer 2 times parent 3 gives 6, and a
		// child with unit scale gets the same 6.
		skinned.transform.parent.localScale = new Vector3(3, 3, 3);
		Transform tip = new GameObject("tip").transform;
		tip.parent = skinned.transform;
		tip.localScale = Vector3.one;
		Assert.Equal(new[] { 6f, 6f }, new[] { MeshUtilities.GlobalScale(skinned.transform)[0, 0], MeshUtilities.GlobalScale(tip)[0, 0] });
		Assert.Equal(4, MeshUtilities.Copy(filter.sharedMesh).vertexCount);

		SkinnedMeshRenderer boxed = Skinned(new GameObject("bone").transform);
		// A renderer that already has a collider gets no MeshCollider on its baked copy.
		boxed.gameObject.AddComponent<Collider>();
		MeshFilter boxedFilter = MeshUtilities.InstantiateAllSkinnedMeshRenderersAsMeshFilters(new[] { boxed })[0];
		Assert.Null(boxedFilter.GetComponent<SkinnedMeshRenderer>());
		Assert.Null(boxedFilter.GetComponent<MeshCollider>());
	}

	[Fact]
	public void StaticBatchingMergesRenderersThatShareAMaterial_AndRemovesThem()
	{
		GameObject level = new GameObject("level");
		Material stone = new Material { name = "Stone" };
		// The two plain Stone renderers are the ones to merge: one at x 0 and one at x 3, mirrored
		// on x.
		Renderer(level.transform, Quads(false, 0), stone, Vector3.zero);
		Renderer(level.transform, Quads(false, 0), stone, new Vector3(3, 0, 0)).transform.localScale = new Vector3(-1, 1, 1);
		MeshRenderer animated = Renderer(level.transform, Quads(false, 0), stone, new Vector3(6, 0, 0));
		animated.gameObject.AddComponent<Animation>();
		Material unbatched = new Material { name = "Unbatched", color = new Color(1, 0, 0, 1) };
		unbatched.SetOverrideTag("Batch", "false");
		// The Animation renderer and this one, whose material carries Batch=false, must stay as
		// they are.
		MeshRenderer kept = Renderer(level.transform, Quads(false, 0), unbatched, new Vector3(9, 0, 0));

		// The empty sector list means nothing is split by region.
		StaticBatching.CombineMeshes(level, new List<Bounds>(), false, true, false, true);

		Transform holder = level.transform.GetChild(level.transform.childCount - 1);
		Assert.Equal("_Static_SOLID_Stone", holder.name);
		// Four renderers plus the holder would make five children. Three means the two merged
		// Stone renderers were removed, leaving the animated one, the kept one and the holder.
		Assert.Equal(3, level.transform.childCount);
		Assert.True(animated != null && animated.enabled);
		Assert.True(kept != null && kept.GetComponent<MeshFilter>() != null);
		Mesh merged = holder.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
		// Four triangles are the two merged quads.
		Assert.Equal(4, merged.triangles.Length / 3);
		Vector3[] v = merged.vertices;
		int[] t = merged.triangles;
		for (int i = 0; i < t.Length; i += 3)
			Assert.True(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z > 0);
		// The mirrored quad spans 3−1 to 3, that is 2..3, so together with 0..1 the merged x range
		// is 0 to 3.
		Assert.Equal(new[] { 0f, 3f }, new[] { v.Min(p => p.x), v.Max(p => p.x) });
	}

	[Fact]
	public void SectorsSplitAMergedMesh_AndTagsStripAttributes()
	{
		GameObject level = new GameObject("level");
		Material glass = new Material { name = "Glass" };
		// The assertions below show BatchStrip's listed channels dropped from the built mesh and
		// BatchFlag's keyword enabled on its material.
		glass.SetOverrideTag("BatchStrip", "normal,uv");
		glass.SetOverrideTag("BatchFlag", "STATIC_BATCHED");
		Renderer(level.transform, Quads(false, -3, 2), glass, Vector3.zero);
		Renderer(level.transform, Quads(false, 0), glass, new Vector3(30, 0, 0));
		// The sectors cover x −10..0, 0..10 and 45..55. Quad −3..−2 falls in the first, quad 2..3
		// in the second, and the renderer at x 30 in none.
		var sectors = new List<Bounds> { new Bounds(new Vector3(-5, 0, 0), new Vector3(10, 10, 10)), new Bounds(new Vector3(5, 0, 0), new Vector3(10, 10, 10)), new Bounds(new Vector3(50, 0, 0), new Vector3(10, 10, 10)) };

		StaticBatching.CombineMeshes(level, sectors, false, false, true, true);

		Transform holder = level.transform.GetChild(0);
		// Each filled sector gets a MeshBuilder_SectionN_0 child and the empty third sector gets
		// none. Geometry outside every sector goes to MeshBuilder_0.
		Assert.Equal(new[] { "MeshBuilder_Section0_0", "MeshBuilder_Section1_0", "MeshBuilder_0" }, Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).name));
		Mesh left = holder.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
		Assert.Empty(left.normals);
		Assert.Empty(left.uv);
		Assert.NotEmpty(left.colors);
		Material built = holder.GetChild(0).GetComponent<Renderer>().sharedMaterial;
		// The keyword is set on a new material, and the shared glass material stays untouched.
		Assert.True(built != glass && built.IsKeywordEnabled("STATIC_BATCHED"));
		Assert.False(glass.IsKeywordEnabled("STATIC_BATCHED"));
	}

	[Fact]
	public void AScaledSkinnedRendererIsBatchedAtItsSize()
	{
		Transform bone = new GameObject("bone").transform;
		SkinnedMeshRenderer flag = Skinned(bone);
		flag.transform.position = new Vector3(30, 1, 0);
		flag.transform.localScale = new Vector3(2, 2, 2);
		// The bone is a child of the flag at zero offset with unit local scale, so its world
		// transform has position (30,1,0) and scale 2.
		bone.parent = flag.transform;
		bone.localPosition = Vector3.zero;
		bone.localScale = Vector3.one;
		flag.sharedMaterial = new Material { name = "Cloth" };
		GameObject level = flag.transform.parent.gameObject;

		StaticBatching.CombineMeshes(level, new List<Bounds>(), false, false, false, true);

		Bounds bounds = level.transform.GetChild(level.transform.childCount - 1).GetChild(0).GetComponent<MeshFilter>().sharedMesh.bounds;
		// The baked quad is the 0..1 corner span scaled by 2 and moved to (30,1,0), which gives
		// bounds (30,1,0) to (32,3,0).
		Assert.Equal(new[] { new Vector3(30, 1, 0), new Vector3(32, 3, 0) }, new[] { bounds.min, bounds.max });
	}

	[Fact]
	public void BatchedPartsTurnTheirTangents_AndAHalfTurnKeepsItsWinding()
	{
		GameObject level = new GameObject("level");
		Material stone = new Material { name = "Stone" };
		Mesh wall = Quads(false, 0);
		wall.tangents = Enumerable.Repeat(new Vector4(1, 0, 0, 1), 4).ToArray();
		// The quaternion is a quarter turn about y, which takes the tangent (1,0,0) to (0,0,-1);
		// w, the handedness, stays 1.
		Renderer(level.transform, wall, stone, Vector3.zero).transform.rotation = new Quaternion(0, 0.70710678f, 0, 0.70710678f);
		// Scale (-1,-1,1) flips two axes, which is a half turn about z, so unlike a single mirror
		// it must not reverse the triangles.
		Renderer(level.transform, Quads(false, 0), stone, new Vector3(5, 0, 0)).transform.localScale = new Vector3(-1, -1, 1);

		StaticBatching.CombineMeshes(level, new List<Bounds>(), false, false, false, true);

		Mesh merged = level.transform.GetChild(level.transform.childCount - 1).GetChild(0).GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(0, 0, -1), merged.tangents[0]);
		Assert.Equal(1f, merged.tangents[0].w);
		Vector3[] v = merged.vertices, n = merged.normals;
		int[] t = merged.triangles;
		for (int i = 0; i < t.Length; i += 3)
			Assert.True(Vector3.Dot(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]), n[t[i]]) > 0);
	}

	[Fact]
	public void EquippedGearIsShownThroughItsVanityEffects()
	{
		// The vanity choices are set before the handler exists, so the first frame sees them.
		Save.activeVanityItems[VanityType.Eye] = "EyeLvl1";
		Save.activeVanityItems[VanityType.Tentacle] = "TentacleSpiked";
		Renderer eyes = new GameObject("eyes").AddComponent<MeshRenderer>();
		LemmyVanityItemsHandler handler = Make<LemmyVanityItemsHandler>(h =>
		{
			h.eyeRenderer = eyes;
			h.tentacleRoot = new GameObject("tentacles").transform;
			h.tentacleRoot.position = new Vector3(3, 0, 0);
			h.trailRoot = new GameObject("trail").transform;
		});
		Engine.RunFrames(1);

		Assert.True(Item<ItemTypeGear>("EyeLvl1").IsShown() && Item<ItemTypeGear>("EyeLvl1").IsEquipped());
		Assert.False(Item<ItemTypeGear>("EyeLvl2").IsShown());
		Assert.Equal("EyeGlow", eyes.sharedMaterial.name);
		Assert.Equal("TentacleSpiked(Clone)", handler.tentacleRoot.GetChild(0).name);
		// The tentacle clone is placed at the tentacle root's (3,0,0).
		Assert.Equal(new Vector3(3, 0, 0), handler.tentacleRoot.GetChild(0).position);
		// No trail was chosen here, so the default trail prefab is cloned.
		Assert.Equal("TrailDefault(Clone)", handler.trailRoot.GetChild(0).name);
		Assert.Equal("BodyDefault", handler.ShownAccessory.Key);
		Assert.Equal(2, PrefabReferenceKeeper.Instance.Kept.Count);
	}
}
