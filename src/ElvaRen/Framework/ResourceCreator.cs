using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// Makes a singleton from the Resources prefab named after its type.
    /// </summary>
    public class ResourceCreator<T> where T : Component
    {
        public T Create()
        {
            GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
            return ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
        }
    }
}
