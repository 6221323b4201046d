using UnityEngine;

/// <summary>
/// An icon in a UI atlas.
/// </summary>
public class AtlasIcon : ScriptableObject
{
}
