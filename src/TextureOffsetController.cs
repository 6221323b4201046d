using UnityEngine;

/// <summary>
/// Moves a material's texture over time; such renderers are not batched.
/// </summary>
public class TextureOffsetController : MonoBehaviour
{
}
