using UnityEngine;

/// <summary>
/// A tentacle of the player character; vanity gear swaps its prefab.
/// </summary>
public class Tentacle : MonoBehaviour
{
}
