/// <summary>
/// Named groups of item categories.
/// </summary>
public enum ItemCategoryMask
{
	Gear = ItemCategory.Body | ItemCategory.Eye | ItemCategory.Tentacle | ItemCategory.Trail
}
