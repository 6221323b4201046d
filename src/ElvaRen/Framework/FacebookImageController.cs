using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// Shows a friend's profile picture on a UI texture.
    /// </summary>
    public class FacebookImageController : MonoBehaviour
    {
    }
}
