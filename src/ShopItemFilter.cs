/// <summary>
/// An item filter a shop rule set carries.
/// </summary>
public abstract class ShopItemFilter : ItemFilter
{
}
