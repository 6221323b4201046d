using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// A singleton component kept as a prefab in Resources; its Creator makes the live instance from
    /// that prefab on first use.
    /// </summary>
    public abstract class MonoRSCSingleton<T, TCreator> : MonoBehaviour
        where T : MonoRSCSingleton<T, TCreator>
        where TCreator : ResourceCreator<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new TCreator().Create();
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
