/*
 * Generic MonoBehaviour singleton. The instance is either registered by the component's own Awake
 * or created on first access by making a new GameObject. Awake calls OnCreate and Start calls
 * Begin, so subclasses get set-up hooks in that order.
 */
using UnityEngine;

namespace PrireLio
{
    public abstract class Singleton<T> : MonoBehaviour, ISingleton
        where T : Component, ISingleton
    {
        private static T _instance;

        public abstract void OnCreate();
        public abstract void Begin();
        public abstract void End();

        /// <summary>
        /// Any component of type T whose Awake runs replaces the stored instance.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // AddComponent runs Awake, which sets the instance and calls OnCreate.
                    GameObject obj = new GameObject(typeof(T).ToString());
                    obj.AddComponent<T>();
                    _instance = obj.GetComponent<T>();
                }
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Sets the instance before OnCreate, so code inside OnCreate can already use Instance.
        /// </summary>
        private void Awake()
        {
            Instance = gameObject.GetComponent<T>();
            Instance.OnCreate();
        }

        private void Start()
        {
            Begin();
        }
    }
}
