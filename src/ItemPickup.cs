using UnityEngine;

/// <summary>
/// An item lying in the level for the player to pick up.
/// </summary>
public class ItemPickup : MonoBehaviour
{
}
