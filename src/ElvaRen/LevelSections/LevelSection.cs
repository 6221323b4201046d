using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.LevelSections
{
    /// <summary>
    /// A piece of a level, with its difficulty and the places an egg, hammer or revive token can
    /// lie.
    /// </summary>
    public class LevelSection : MonoBehaviour
    {
        /// <summary>
        /// The section the player is in.
        /// </summary>
        public static LevelSection CurrentSection;

        public float difficulty;
        public List<EggAndHammerPickupPosition> eggAndHammerPositions = new List<EggAndHammerPickupPosition>();
    }
}
