// Replacement for the maker's SoulEngine framework (not available here): the MonoBehaviour singleton, found or created on first use.
using UnityEngine;

namespace SoulEngine
{
    public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
