// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the engine's activation rules (Awake once, then OnEnable;
// OnDisable on deactivation) through parents. Positions are world positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Components of objects active in the hierarchy only.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().ToArray();
        }

        /// <summary>
        /// Only the object itself is copied, with no objects parented under it, unlike Unity, which
        /// clones the whole hierarchy below the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return World.Clone(original, position, rotation);
        }

        /// <summary>
        /// The game destroys only textures, which hold no native memory here.
        /// </summary>
        public static void Destroy(Object obj)
        {
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            World.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity also accepts a path with slashes that walks down
            // through parents.
            return World.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(required.Type.IsInstanceOfType))
                {
                    AddComponent(required.Type);
                }
            }
            var component = Attach(type);
            if (activeInHierarchy && component is Behaviour behaviour)
            {
                World.Wake(behaviour);
            }
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            var changing = Descendants().Where(o => o.activeInHierarchy != value).ToArray();
            _active = value;
            // Parents first; an Awake may switch an object off again, the rest then stay asleep.
            foreach (var go in changing)
            {
                foreach (var behaviour in go.Components.OfType<Behaviour>().ToArray())
                {
                    if (value && go.activeInHierarchy)
                    {
                        World.Wake(behaviour);
                    }
                    else if (!value)
                    {
                        World.Disable(behaviour);
                    }
                }
                if (!value)
                {
                    World.StopCoroutines(go);
                }
            }
        }

        private IEnumerable<GameObject> Descendants()
        {
            return new[] { this }.Concat(transform.Children.SelectMany(c => c.gameObject.Descendants()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool Enabled = true;
        internal bool Awoken;
        internal bool Live;
        internal bool Started;

        public bool enabled
        {
            get { return Enabled; }
            set
            {
                Enabled = value;
                if (!value)
                {
                    World.Disable(this);
                }
                else if (gameObject.activeInHierarchy && Awoken)
                {
                    World.Wake(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing and starts the routine even on an inactive object; Unity returns a
        /// Coroutine and refuses, with an error, to start one on an inactive object.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            World.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Sends no activation messages: the host parents objects while they are inactive.
        /// </summary>
        public void SetParent(Transform value)
        {
            parent?.Children.Remove(this);
            parent = value;
            value?.Children.Add(this);
        }

        /// <summary>
        /// Only this transform moves: children keep their world positions, unlike Unity, where they
        /// move with the parent. The vector is also not turned by the rotation, as Unity's default
        /// Space.Self turns it.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }
}
