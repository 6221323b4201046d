using System.Collections.Generic;
using ElvaRen.Framework;

/// <summary>
/// The pit stop; keeps the items won since it last showed them, to show as new.
/// </summary>
public class PitStopFlow : MonoSingleton<PitStopFlow>
{
	public readonly List<ItemType> NewItems = new List<ItemType>();

	public void AddNewItem(ItemType item)
	{
		NewItems.Add(item);
	}
}
