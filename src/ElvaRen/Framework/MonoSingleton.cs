using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// A component with one live instance: the one in the scene, else one made on first use on a
    /// game object named after the type.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) Create();
                return instance;
            }
        }

        /// <summary>
        /// True while an instance exists; asking does not make one.
        /// </summary>
        public static bool IsLoaded
        {
            get { return instance != null; }
        }

        public static void Create()
        {
            if (instance == null) new GameObject(typeof(T).Name).AddComponent<T>();
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
