// Stand-in for the game engine's UI and events: texts, images, buttons, canvas groups, rect sizes
// and UnityEvent. Nothing is drawn; the host reads the texts and presses the buttons.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Image : Component
    {
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }

        /// <summary>
        /// A copy whose listeners on the original's components call the clone's instead.
        /// </summary>
        internal UnityEvent Remap(Dictionary<object, object> map)
        {
            var copy = new UnityEvent();
            copy._listeners.AddRange(_listeners.Select(l => l.Target != null && map.TryGetValue(l.Target, out var target)
                ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, l.Method) : l));
            return copy;
        }
    }
}
