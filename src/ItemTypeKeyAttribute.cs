using System;

/// <summary>
/// Marks a string field that holds the key of an item of the given type.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class ItemTypeKeyAttribute : Attribute
{
	public readonly Type ItemType;

	public ItemTypeKeyAttribute(Type itemType)
	{
		ItemType = itemType;
	}
}
