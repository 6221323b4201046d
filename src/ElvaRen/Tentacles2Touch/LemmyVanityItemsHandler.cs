/*
 * On start, looks up the save game's equipped item for each vanity slot, records it as shown and
 * lets the item's vanity effect apply itself. The effect calls back into the Apply methods, which
 * swap the eye material or replace the spawned tentacle or trail copy under its root.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// Dresses the player character in the gear the save game has equipped, applying each item's
    /// vanity effect.
    /// </summary>
    public class LemmyVanityItemsHandler : MonoBehaviour
    {
        public static LemmyVanityItemsHandler Instance { get; private set; }

        public Renderer eyeRenderer;
        public Transform tentacleRoot;
        public Transform trailRoot;

        private GameObject tentacleInstance;
        private GameObject trailInstance;

        public ItemTypeGear ShownAccessory { get; private set; }
        public ItemTypeGear ShownEye { get; private set; }
        public ItemTypeGear ShownTentacle { get; private set; }
        public ItemTypeGear ShownTrail { get; private set; }

        private void Awake()
        {
            // The latest instance to awake replaces any earlier one.
            Instance = this;
        }

        private void Start()
        {
            foreach (VanityType type in System.Enum.GetValues(typeof(VanityType)))
            {
                ShowItem(type, GetEquippedItem(type));
            }
        }

        public ItemTypeGear GetEquippedItem(VanityType type)
        {
            return ItemLibrary.Item<ItemTypeGear>(MonoSingleton<SessionHandler>.Instance.SaveGame.activeVanityItems[type]);
        }

        private void ShowItem(VanityType type, ItemTypeGear gear)
        {
            switch (type)
            {
                case VanityType.Body: ShownAccessory = gear; break;
                case VanityType.Eye: ShownEye = gear; break;
                case VanityType.Tentacle: ShownTentacle = gear; break;
                // Any type other than Body, Eye and Tentacle lands here, so every further
                // VanityType value counts as the trail.
                default: ShownTrail = gear; break;
            }
            // A null gear, or one without an effect, is still recorded as shown, but nothing
            // changes on screen.
            if (gear != null && gear.VanityEffect != null)
            {
                gear.VanityEffect.ApplyEffect(this);
                gear.VanityEffect.KeepReferences();
            }
        }

        public void ApplyEyeEffect(Material material)
        {
            eyeRenderer.sharedMaterial = material;
        }

        public void ApplyTentacleEffect(Tentacle tentacle)
        {
            tentacleInstance = Replace(tentacleInstance, tentacle.gameObject, tentacleRoot);
        }

        public void ApplyTrailEffect(GameObject particleObject)
        {
            trailInstance = Replace(trailInstance, particleObject, trailRoot);
        }

        private static GameObject Replace(GameObject shown, GameObject prefab, Transform root)
        {
            // Destroys the previous copy first, so repeated applies don't stack copies under the
            // same root.
            if (shown != null) Destroy(shown);
            GameObject copy = (GameObject)Instantiate(prefab);
            // Parenting and then zeroing the local position and rotation pins the copy to the
            // root's origin and orientation.
            copy.transform.parent = root;
            copy.transform.localPosition = Vector3.zero;
            copy.transform.localRotation = Quaternion.identity;
            return copy;
        }
    }
}
