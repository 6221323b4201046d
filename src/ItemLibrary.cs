using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// Every item of the game, loaded from Resources/Items, with the lookups the game needs.
/// </summary>
public class ItemLibrary : MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>
{
	public class Creator : ResourceCreator<ItemLibrary> { }

	public ItemTypePowerResource bezerkResource;
	public ItemTypePowerResource bombResource;
	public ItemTypePowerResource shieldResource;

	[SerializeField] private ItemTypeGear[] _defaultGear = new ItemTypeGear[0];

	private ItemType[] items;

	private IEnumerable<ItemType> All
	{
		get { return items ?? (items = Resources.LoadAll<ItemType>("Items")); }
	}

	public IEnumerable<ItemTypeEgg> Eggs { get { return All.OfType<ItemTypeEgg>(); } }
	public IEnumerable<ItemTypeHammer> Hammers { get { return All.OfType<ItemTypeHammer>(); } }
	public IEnumerable<ItemType> VanityItems { get { return All.OfType<ItemTypeGear>().Cast<ItemType>(); } }
	public ItemType ReviveToken { get { return All.First(i => i.IsCategory(ItemCategory.ReviveToken)); } }

	public static T Item<T>(string key) where T : ItemType
	{
		return Instance.All.OfType<T>().FirstOrDefault(i => i.Key == key || i.BrainCloudKey == key);
	}

	public static IEnumerable<ItemType> Items(ItemCategory category)
	{
		return Instance.All.Where(i => i.IsCategory(category));
	}

	/// <summary>
	/// Items with a price that can be bought now.
	/// </summary>
	public static IEnumerable<ItemType> PurchasableItems()
	{
		return Instance.All.Where(i => i.Price > 0 && i.CanBuy());
	}

	/// <summary>
	/// A random item of the category whose Difficulty lies from minDifficulty up to the section's
	/// difficulty; null when there is none.
	/// </summary>
	public static ItemType GetRandomItemFromDifficulty(ItemCategory category, int minDifficulty, float difficulty)
	{
		List<ItemType> candidates = Items(category).Where(i => i.Difficulty >= minDifficulty && i.Difficulty <= difficulty).ToList();
		return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
	}

	public ItemTypeGear GetDefaultItem(VanityType vanity)
	{
		return _defaultGear.First(g => g.IsCategory((ItemCategory)System.Enum.Parse(typeof(ItemCategory), vanity.ToString())));
	}
}
