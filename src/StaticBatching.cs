using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// StaticBatching will look at every submesh of every mesh in the scene and batch them up to a few meshes. The process is:
/// 1) Create a list with every renderer in the scene
/// 2) Get the list of materials used by every renderer
/// 3) Create one mesh for every material
/// 4) All original renderers are removed
/// 
/// A few notes:
/// - Vertices that are not shared are added once to each mesh
/// - Materials with the same material and textures are combined into one
/// </summary>
public class StaticBatching
{
	/// <summary>
	/// Components types listed here are not combined when StaticBatching is active
	/// </summary>
	static System.Type[] cannotBatchComponents = new System.Type[] {typeof(TextureOffsetController), typeof(TextureOffsetRandomizer), typeof(Animation), typeof(Rigidbody)};

	/// <summary>
	/// Check if transform is animated with one of the components listed above
	/// </summary>
	public static bool IsAnimated(Transform t)
	{
		// Get the name to know which one we are about to combine
		string name = t.name;

		// Go through all parents;
		while(t != null)
		{
			// Go through all types to test against
			for (int j = 0; j < cannotBatchComponents.Length; j++)
			{
				// Is there a component of that type?
				Component c = t.GetComponent(cannotBatchComponents[j]);
				// Parents are checked as well, so one animated ancestor excludes the whole
				// subtree.
				if(c != null)
				{
					Debug.Log(name + " is unbatchable because of " + cannotBatchComponents[j].ToString());
					return true;
				}

			}
			
			t = t.parent;
		}

		// No components found, this transform can be combined
		return false;
	}
	
	/// <summary>
	/// Returns true if two materials are the same
	/// Will also return TRUE if materials are similar but has not specifically asked for batching (this is marked with a tag)
	/// </summary>
	public static bool IsSameMaterial(MaterialBatch a, MaterialBatch b, bool doShadows)
	{
		// Is the material exactly the same (though not neccesarily of the same color)
		if (MaterialBatch.Equals(a, b)) 
		{
			// But has the artist asked for merging, we are now a go
			return (a.material.GetTag("Batch", true, "true").ToLower() == "true");
		}

		// Different shadow types? Well, this puppy can't be merged
		if(a.castShadows != b.castShadows && doShadows)
		{
			// Only checked for materials that are not exact matches. Exact matches returned
			// earlier, whatever their shadow casting.
			return false;
		}

		// Textures and colors same, feel free to make out then
		if (a.material.shader == b.material.shader && a.material.mainTexture == b.material.mainTexture && a.material.color == b.material.color)
		{
			// Similar materials merge unless the material sets the BatchSimilar tag to something
			// other than "true". A missing tag counts as "true".
			if(a.material.GetTag("BatchSimilar", true, "true").ToLower() != "true")
			{
				return false;
			}

			return true;
		}
		
		// Nope, not the same material, move along
		return false;
	}

	/// <summary>
	/// Removes all transforms that are empty and without behaviours
	/// </summary>
	public static void RemoveEmptyTransforms(Transform t)
	{
		// Check if we have more components
		int componentCount = t.gameObject.GetComponents<Component>().Length;
		// Only objects whose sole component is the Transform are candidates for removal.
		if(componentCount == 1)
		{
			// Check all children
			int n = t.childCount;
			// Children are visited in reverse because DestroyImmediate shrinks the child list
			// during the loop.
			for (int i = n-1; i >= 0; i--) 
			{
				RemoveEmptyTransforms(t.GetChild(i));
			}

			// Is transform empty?
			if(t.childCount == 0 && !t.name.ToLower().Contains("dummy"))
			{
				GameObject.DestroyImmediate(t.gameObject);
			}
		}

	}
	
	/// <summary>
	/// Test an entire object and its children checks the exact number of components that are on there
	/// </summary>
	/// <returns>
	/// <c>true</c> if game object contains exactly the components specified by count; otherwise, <c>false</c>.
	/// </returns>
	public static bool ContainsExactlyComponents(GameObject go, int count)
	{
		// This counts components on the object and all its descendants, including inactive ones.
		// Transforms count too.
		Component[] comps= go.GetComponentsInChildren<Component>(true);
		return comps.Length==count;
	}

	/// <summary>
	/// Replaces eligible renderers under go with one static mesh per material batch, optionally
	/// split by sector. It then destroys the source renderers and empty objects.
	/// </summary>
	public static void CombineMeshes(GameObject go, List<Bounds> sectors, bool skipTransparent, bool doDepthSorting, bool doSlicing, bool doShadows)
	{
		if (go == null)
						return;
		// MaterialBatch reads this static flag, so it must be set before any MaterialBatch is
		// built or compared.
		MaterialBatch.doShadows = doShadows;
		List<Renderer> all = new List<Renderer>(go.GetComponentsInChildren<Renderer>(true));

		// Remove volumetric lights from static meshes
		all.RemoveAll (x => x.sharedMaterial != null && (x.sharedMaterial.shader.name.Contains ("Volume") || x.sharedMaterial.shader.name.Contains ("Godray")));

		// Spare the mesh builder
		all.RemoveAll (x => x.gameObject.name.Contains ("MeshBuilder"));

		// Don't mind the particles as they are not supported at the mo
		all.RemoveAll(x => x is ParticleRenderer);
		// The filters run before work is copied. Later, every renderer left in all is destroyed,
		// even disabled ones that were never merged, but not one in work that no batch took.
		all.RemoveAll(x => x is ParticleSystemRenderer);

		// Remove renderers without material
		all.RemoveAll(x => x.sharedMaterial == null);
		
		// Remove animated renderers
		all.RemoveAll(x => IsAnimated(x.transform));

		// Remove meshes which do not have the Merge tag
		all.RemoveAll(x => x.sharedMaterial.GetTag("Merge", true, "true").ToLower() != "true");
		
		// List containing mesh filters and renderer to extract from
		List<Renderer> work = new List<Renderer>(all);

		// Disabled, inactive or meshless renderers are not merged, but they stay in all and are
		// still destroyed later.
		work.RemoveAll(x => !x.enabled || !x.gameObject.activeInHierarchy || (x is MeshRenderer && (x.GetComponent<MeshFilter>() == null || x.GetComponent<MeshFilter>().sharedMesh == null) || (x is SkinnedMeshRenderer && (x as SkinnedMeshRenderer).sharedMesh == null)));

		// Renderers whose geometry no batch takes (their material's Batch tag is false) are kept
		List<Renderer> unbuilt = new List<Renderer>(work);

		List<MaterialBatch> materials = new List<MaterialBatch>();
		foreach(Renderer r in work)
		{
			// Only accept visible meshes
			if(!r.enabled || !r.gameObject.activeInHierarchy)
				continue;
			
			
			// For all materials of the mesh
			Material[] sharedMaterials = r.sharedMaterials;
			for(int i=0;i<sharedMaterials.Length;i++)
			{
				// Each distinct material batch becomes the host for one pass over all renderers.
				// Matches are added to materials so later loops skip them.
				MaterialBatch mb = new MaterialBatch(sharedMaterials[i], r.castShadows);
				
				// Only do the material once
				if(MaterialBatch.ListContains(materials, mb))
				{
					continue;
				}
				materials.Add(mb);
				
				// Make a new mesh list for this material.
				List<MeshBuilder.Mesh> meshes = new List<MeshBuilder.Mesh>();
				
				// Go through all renderes and find their material
				foreach(Renderer r2 in work)
				{
					Material[] materialsToCheck = r2.sharedMaterials;
					for(int k=0;k<materialsToCheck.Length;k++)
					{
						// Not same material? move along
						Material thisMaterial = materialsToCheck[k];
						MaterialBatch mb2 = new MaterialBatch(thisMaterial, r2.castShadows);
						
						if(!IsSameMaterial(mb, mb2, doShadows))
						{
							continue;
						}
						
						// Add to the list if not in the list
						if(!MaterialBatch.ListContains(materials, mb2))
						{
							materials.Add(mb2);
						}
						
						// Do we have to tile the texture?
						Vector2 scale = new Vector2(materialsToCheck[k].mainTextureScale.x / sharedMaterials[i].mainTextureScale.x, materialsToCheck[k].mainTextureScale.y / sharedMaterials[i].mainTextureScale.y);
						
						// Is the mesh mirrored on any axis?
						Vector3 lossyScale = r2.transform.lossyScale;
						// An odd number of negative axes mirrors the mesh (two are a half turn), and
						// MeshBuilder receives the flag.
						bool negativeScale = (lossyScale.x < 0f) ^ (lossyScale.y < 0f) ^ (lossyScale.z < 0f);
						
						// Grab the local to world matrix
						Matrix4x4 l2wMatrix = r2.transform.localToWorldMatrix;
						Mesh mesh = null;
						
						// Get the mesh data we need
						if(r2 is MeshRenderer) // A mesh renderer - easy! We already have a reference to the mesh filter
						{
							MeshFilter mf = r2.GetComponent<MeshFilter>();
							mesh = mf.sharedMesh;
						}
						else if(r2 is SkinnedMeshRenderer) // It's an animated mesh! Well, I already sanitized the input by bone bake the suckers
						{
							SkinnedMeshRenderer smr = (r2 as SkinnedMeshRenderer);
							mesh = MeshTools.BakeSkinnedMesh(smr);
						}
						
						// Do we have a mesh?
						if(mesh)
						{
							// Find the submesh that equals the material index 
							// note: sometimes materials are shared and the mesh does not have the same amount of submeshes
							if(k >= mesh.subMeshCount)
							{
								// MeshBuilder.Mesh still receives the null mesh here, and the
								// resulting part is still added.
								mesh = null;
							}

							// Material etc is all in order - make a mesh
							MeshBuilder.Mesh meshPart = new MeshBuilder.Mesh(mesh, k, l2wMatrix, negativeScale);

							// Now tile it if that's what we need to do
							foreach(MeshBuilder.Vertex v in meshPart.vertices)
							{
								v.uv = Vector2.Scale(v.uv, scale);
							}
							
							// And add it to our inner mesh builder
							meshes.Add(meshPart);
							unbuilt.Remove(r2);
						}
						
					}
				}
				
				// Is the material transparent - we need to skip depth sorting 
				bool transparent = sharedMaterials[i].renderQueue >= 3000 || sharedMaterials[i].GetTag("Queue", true) == "Transparent";
				bool clipout = sharedMaterials[i].GetTag("Queue", true) == "AlphaTest";
				string batchFlag = sharedMaterials[i].GetTag("BatchFlag", true, string.Empty);
				string batchColor = sharedMaterials[i].GetTag("BatchColorNormal", true, string.Empty);
				string stripData = sharedMaterials[i].GetTag("BatchStrip", true, string.Empty);
				
				// Find the preferred depth sorting direction
				Vector3 hostPref = transparent ? Vector3.back : Vector3.left;
				string prefix = transparent ? "ALPHA_" : "SOLID_";
				
				if(clipout)
				{
					// The cutout setting takes priority over transparent for both the sort
					// direction and the name prefix.
					hostPref = Vector3.forward;
					prefix = "CUTOUT_";
				}
				
				
				// Create the game object where we store the static stuff
				GameObject meshHolder = new GameObject("_Static_" + prefix + "" + sharedMaterials[i].name);
				meshHolder.isStatic = true;
				Transform tr = meshHolder.transform;
				tr.parent = go.transform;
				tr.position = Vector3.zero;
				tr.rotation = Quaternion.identity;
				tr.localScale = Vector3.one;
				
				// Make it 
				MeshBuilder m = new MeshBuilder(tr, sharedMaterials[i]);


				// Do we need to remove any parameters?
				if(batchFlag != string.Empty)
				{
					// The material is copied so the keyword does not change other users of the
					// shared material.
					m.material = (Material)GameObject.Instantiate(sharedMaterials[i]); // Because we don't want to affect others
					m.material.EnableKeyword(batchFlag);
				}	
				
				// See if any attributes should be striped away
				if(stripData != string.Empty)
				{
					// The tag is a comma-separated list such as "normal,uv1". Names are
					// case-insensitive, but spaces around them do not match.
					stripData = stripData.ToUpperInvariant();
					string[] stripPieces = stripData.Split(',');
					for(int sp=0; sp<stripPieces.Length; sp++)
					{
						if(stripPieces[sp] == "NORMAL") m.buildData &= ~MeshBuilder.BuildData.Normals;
						if(stripPieces[sp] == "TANGENT") m.buildData &= ~MeshBuilder.BuildData.Tangents;
						if(stripPieces[sp] == "COLOR") m.buildData &= ~MeshBuilder.BuildData.Colors;
						if(stripPieces[sp] == "UV") m.buildData &= ~MeshBuilder.BuildData.UVs;
						if(stripPieces[sp] == "UV1") m.buildData &= ~MeshBuilder.BuildData.UV1s;
					}
				}	
				
				// Split meshes that intersect several sectors
				if(doSlicing)
				{
					// Iterates backward because split pieces are appended at the end and must not
					// be split again.
					for (int j = meshes.Count-1; j>=0; j--) 
					{
						MeshBuilder.Mesh mesh = meshes[j];
						
						// So how many sectors does this mesh enter
						Bounds b = mesh.bounds;
						
						// Find out if it is contained in multiple sectors
						int cont = 0;
						foreach(Bounds sector in sectors)
						{
							// A mesh that lies fully inside any one sector is never split, even if
							// it also touches others.
							if(sector.Contains(b.min) && sector.Contains(b.max))
							{
								cont = 0;
								break;
							}
							else if(sector.Intersects(b))
							{
								cont++;
							}
							
						}
						
						// It has to be cut
						if(cont > 1)
						{
							meshes.RemoveAt(j);
							
							List<MeshBuilder.Mesh> cuts = m.SplitMesh(mesh, sectors);
							if(transparent)
							{
								foreach(MeshBuilder.Mesh split in cuts)
								{
									split.forceChunk = true;
								}
							}
							
							meshes.AddRange(cuts);
						}
						
						
					}
				}	
				
				// Unify the vertex colors
				if(batchColor != string.Empty && batchColor.Length == 4)
				{
					batchColor = batchColor.ToUpperInvariant();
					
					Matrix4x4 extractor = Matrix4x4.zero;
					Matrix4x4 normalExtractor = Matrix4x4.zero;
					for(int bc=0;bc<4;bc++)
					{
						// Extract old color
						if(batchColor[bc] == 'R') extractor[bc, 0] = 1;
						if(batchColor[bc] == 'G') extractor[bc, 1] = 1;
						if(batchColor[bc] == 'B') extractor[bc, 2] = 1;
						if(batchColor[bc] == 'A') extractor[bc, 3] = 1;
						
						// Extract old normals
						if(batchColor[bc] == 'X') normalExtractor[bc, 0] = 1;
						if(batchColor[bc] == 'Y') normalExtractor[bc, 1] = 1;
						if(batchColor[bc] == 'Z') normalExtractor[bc, 2] = 1;
					}
					
					// Loop through all vertices
					Vector3 normalOffset = new Vector3(0.5f, 0.5f, 0.5f);
					foreach(MeshBuilder.Mesh mesh in meshes)
					{
						foreach(MeshBuilder.Vertex v in mesh.vertices)
						{
							// Extract old color
							Vector4 oldColor = (Vector4)v.color;									
							
							// Normal in "color space"
							Vector3 normalInColor = (v.normal) * 0.5f + normalOffset;
							
							// Set new color
							v.color = new Color
								(
								Vector3.Dot(normalInColor, (Vector3)normalExtractor.GetRow(0)) + Vector4.Dot(oldColor, extractor.GetRow(0)),
								Vector3.Dot(normalInColor, (Vector3)normalExtractor.GetRow(1)) + Vector4.Dot(oldColor, extractor.GetRow(1)),
								Vector3.Dot(normalInColor, (Vector3)normalExtractor.GetRow(2)) + Vector4.Dot(oldColor, extractor.GetRow(2)),
								Vector3.Dot(normalInColor, (Vector3)normalExtractor.GetRow(3)) + Vector4.Dot(oldColor, extractor.GetRow(3))
								);
						}
					}
				}
				
				// Now re-shuffle all the meshes we have to form larger objects depending on the sector size
				if(sectors!=null && sectors.Count > 2)
				{
					int ts = 0;
					foreach(Bounds sector in sectors)
					{
						List<MeshBuilder.Mesh> sectorList = meshes.FindAll(x => x.bounds.Intersects(sector));
						// A mesh goes to the first sector it intersects and is removed from the
						// list, so it never appears in two sections.
						meshes.RemoveAll(x => sectorList.Contains(x));
						
						// How do we sort the combined list that we have to send to the builder?
						if(sectorList.Count > 0)
						{
							m.nameSuffix = "_Section" + ts;
							m.SortFor2DGame(sectorList, transparent);
							
							if(doDepthSorting && !transparent)
							{
								for(int j = sectorList.Count-1; j>=0; j--)
								{
									MeshBuilder.Mesh mesh = sectorList[j];
									sectorList.RemoveAt(j);
									sectorList.AddRange(m.DepthSortMesh(mesh, hostPref, transparent, true));
								}
							}
							
							m.Build(sectorList, false);
						}
						
						ts++;
					}
					// Meshes in no sector are built below, without a section suffix
					m.nameSuffix = string.Empty;
				}
				if(meshes.Count > 0)
				{
					m.SortFor2DGame(meshes, transparent);
					
					if(doDepthSorting && !transparent)
					{
						for(int j = meshes.Count-1; j>=0; j--)
						{
							MeshBuilder.Mesh mesh = meshes[j];
							meshes.RemoveAt(j);
							meshes.AddRange(m.DepthSortMesh(mesh, hostPref, transparent, true));
						}
					}
					
					m.Build(meshes, false);
				}
				
				// First and foremost - make sure the gameobjects are static
				meshHolder.isStatic = true;
				for(int c = 0; c < tr.childCount; c++)
				{
					Transform sub = tr.GetChild(c);
					
					
					// Optimize the index buffers or we'll get in trouble
					MeshFilter mf = sub.GetComponent<MeshFilter>();
					if(mf && mf.sharedMesh)
						mf.sharedMesh.Optimize();
					
					// Set if the render should cast shadows
					sub.GetComponent<Renderer>().castShadows = r.GetComponent<Renderer>().castShadows;
					
					// Mark the batched object as static
					sub.gameObject.isStatic = true;
					
					// Compute the static depth sort order	
					MeshTools.ComputeSortOrder(sub.GetComponent<Renderer>());
				}
			}
		}
		
		// Remove all redundant mesh filters and renderes
		foreach(Renderer r in all)
		{
			if(unbuilt.Contains(r))
				continue;

			// Remove only if we have it 
			MeshFilter mf = r.GetComponent<MeshFilter>();
			if(mf)
			{
				GameObject.DestroyImmediate(mf);
			}
			
			// Now remove the renderer - or the object it is sharing with the combine script
			if(ContainsExactlyComponents(r.gameObject, 2))
			{
				// Two components means only a Transform plus this renderer once the MeshFilter is
				// gone, so the whole object can go.
				GameObject.DestroyImmediate(r.gameObject);
			}
			else
			{
				GameObject.DestroyImmediate(r);
			}
		}
		
		// Remove all empty gameobjects without scripts unless they are named as dummies
		RemoveEmptyTransforms(go.transform);
	}
}
