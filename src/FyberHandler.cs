using Ads;
using ElvaRen.Framework;

/// <summary>
/// Credits the coins the offer wall owes the player.
/// </summary>
public class FyberHandler : MonoSingleton<FyberHandler>
{
	public void CheckFyberCoinsFromOffers()
	{
		int coins = OfferWall.TakeOwedCoins();
		if (coins > 0) IdentityHandler.Vault.Credit("Offer wall", (uint)coins);
	}
}
