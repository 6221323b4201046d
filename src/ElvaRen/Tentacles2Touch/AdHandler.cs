/*
 * Shows a rewarded ad. Only when it was watched through does it count the ad in the save game and
 * give the item, and then it reports the outcome.
 */
using System;
using Ads;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// Rewarded ads: an ad watched to the end gives its item.
    /// </summary>
    public class AdHandler : MonoSingleton<AdHandler>
    {
        public void WatchAdForReward(ItemType item, Action<bool> callback)
        {
            RewardedAds.Show(watched =>
            {
                if (watched)
                {
                    SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
                    save.TotalAdsWatched++;
                    save.LastWatchedAd = DateTime.Now;
                    IdentityHandler.Vault.Give(item);
                }
                // Runs whether or not the ad was watched, and after any reward.
                callback(watched);
            });
        }
    }
}
