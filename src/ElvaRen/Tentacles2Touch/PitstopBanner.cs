/*
 * Fills the banner's labels with the current sprint tier's numbered name and plain name each time
 * it is enabled.
 */
using ElvaRen.Framework;


using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class PitstopBanner : MonoBehaviour
    {
        public UILabel SleepCycleLabel;
        public UILabel TierNameLabel;

        private void OnEnable()
        {
            // Before the session loads, the labels keep their old text.
            if (!SessionHandler.IsLoaded)
            {
                return;
            }

            SprintTier tier = SprintTier.CurrentTier;
            SleepCycleLabel.text = tier.TierNameAndNumber;
            TierNameLabel.text = tier.Name;
        }
    }
}
