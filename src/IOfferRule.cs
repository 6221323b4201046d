/// <summary>
/// A rule the pit-stop shop picks its offers by.
/// </summary>
public interface IOfferRule
{
}
