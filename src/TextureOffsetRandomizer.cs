using UnityEngine;

/// <summary>
/// Starts a material's texture at a random offset; such renderers are not batched.
/// </summary>
public class TextureOffsetRandomizer : MonoBehaviour
{
}
