using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A material with the shadow casting of the renderer that uses it. Two batches are the same when
/// their material is, and, while doShadows is set, their shadow casting too.
/// </summary>
public class MaterialBatch
{
	public static bool doShadows;

	public Material material;
	public bool castShadows;

	public MaterialBatch(Material material, bool castShadows)
	{
		this.material = material;
		this.castShadows = castShadows;
	}

	public override bool Equals(object other)
	{
		MaterialBatch batch = other as MaterialBatch;
		return batch != null && batch.material == material && (!doShadows || batch.castShadows == castShadows);
	}

	public override int GetHashCode()
	{
		return material == null ? 0 : material.GetHashCode();
	}

	public static bool ListContains(List<MaterialBatch> list, MaterialBatch batch)
	{
		return list.Contains(batch);
	}
}
