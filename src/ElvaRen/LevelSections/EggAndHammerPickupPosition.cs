using UnityEngine;

namespace ElvaRen.LevelSections
{
    /// <summary>
    /// A place in a section where a pickup can lie; a forced one always gets its pickup.
    /// </summary>
    public class EggAndHammerPickupPosition : MonoBehaviour
    {
        public bool forceEggHere;
        public bool forceHammerHere;
        public bool forceReviveTokenHere;
    }
}
