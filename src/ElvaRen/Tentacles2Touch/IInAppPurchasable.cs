using ElvaRen.Messages;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// An offer bought with real money through the store; InAppData is what the store says of it.
    /// </summary>
    public interface IInAppPurchasable : IOffer
    {
        ProductData InAppData { get; set; }
    }
}
