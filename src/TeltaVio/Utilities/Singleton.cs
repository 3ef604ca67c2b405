/*
 * Gives each MonoBehaviour subclass one shared instance, found among loaded objects or, failing
 * that, created on a new GameObject.
 */
using UnityEngine;

namespace TeltaVio.Utilities
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sInstance;

        protected Singleton() {}

        public static T Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = (T)FindObjectOfType(typeof(T));

                    if (sInstance == null)
                    {
                        var singleton = new GameObject(typeof(T).Name);
                        sInstance = singleton.AddComponent<T>();
                        // Only a created instance survives scene loads; an instance found in a
                        // scene is left to that scene.
                        DontDestroyOnLoad(singleton);
                    }
                }

                return sInstance;
            }
        }
    }
}
