// Stand-in for the rewarded-ads and offer-wall services (not rebuilt): no ad is ever filled and no
// offer coins are owed, unless a test's own call says otherwise.
using System;

namespace Ads
{
	public static class RewardedAds
	{
		private static bool filled;

		/// <summary>For tests only: whether an ad is there to be watched to the end.</summary>
		public static void SetFilledForTest(bool isFilled) { filled = isFilled; }

		/// <summary>Calls back true when an ad was watched to the end.</summary>
		public static void Show(Action<bool> finished) { finished(filled); }
	}

	public static class OfferWall
	{
		private static int owed;

		/// <summary>For tests only: coins the offer wall owes the player.</summary>
		public static void SetOwedCoinsForTest(int coins) { owed = coins; }

		/// <summary>Hands over the coins owed; they are owed only once.</summary>
		public static int TakeOwedCoins()
		{
			int coins = owed;
			owed = 0;
			return coins;
		}
	}
}
