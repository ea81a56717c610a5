// Stand-in for the game engine's player loop: messages found by name, the frame order with fixed
// steps and coroutines, Instantiate, and the reset the host does between scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class World
    {
        internal static List<GameObject> Objects = new List<GameObject>();

        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<Routine> _routines = new List<Routine>();
        private static int _frame;
        private static float _fixedTime;
        private static bool _endOfFrame;

        private class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public int ResumeFrame;
            public float Until;
            public bool Done;
        }

        /// <summary>
        /// Forgets every object and all engine state, as loading a new scene does.
        /// </summary>
        public static void Reset()
        {
            Objects = new List<GameObject>();
            _routines = new List<Routine>();
            _fixedTime = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Physics2D.Reset();
            DOTween.Reset();
            Advertisement.Reset();
            Application.Reset();
        }

        /// <summary>
        /// Runs one frame of dt real seconds.
        /// </summary>
        public static void Step(float dt)
        {
            _frame++;
            Input.BeginFrame();
            Time.Advance(dt);
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Live && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Send(behaviour, "Start");
                }
            }
            // Unlike Unity's maximumDeltaTime, nothing caps dt here. A 1 s frame at timeScale 1
            // runs 50 fixed steps of 0.02 s, and the remainder carries over to the next frame.
            _fixedTime += Time.deltaTime;
            while (_fixedTime >= Time.fixedDeltaTime)
            {
                _fixedTime -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Broadcast("Update");
            RunRoutines(false);
            Broadcast("LateUpdate");
            var camera = Camera.main;
            if (camera != null)
            {
                SendToObject(camera.gameObject, "OnRenderImage", new RenderTexture(), new RenderTexture());
            }
            RunRoutines(true);
        }

        private static Behaviour[] Behaviours()
        {
            return Objects.ToArray().SelectMany(o => o.Components).OfType<Behaviour>().ToArray();
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.Live && behaviour.Started)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void SendToObject(GameObject target, string message, params object[] args)
        {
            foreach (var behaviour in target.Components.OfType<Behaviour>().ToArray())
            {
                if (behaviour.Live)
                {
                    Send(behaviour, message, args);
                }
            }
        }

        /// <summary>
        /// Calls the message the most derived type declares, private ones and base types included.
        /// </summary>
        private static void Send(Behaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                _messages[key] = method;
            }
            try
            {
                // Any IEnumerator the method returns is dropped unrun, unlike Unity, which runs a
                // Start declared as a coroutine.
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                // The engine logs an exception in a message and goes on with the frame.
                Console.WriteLine("exception: " + e.InnerException);
            }
        }

        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.gameObject.activeInHierarchy && behaviour.Enabled && !behaviour.Live)
            {
                behaviour.Live = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (behaviour.Live)
            {
                behaviour.Live = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var running = new Routine { Owner = owner };
            running.Stack.Push(routine);
            _routines.Add(running);
            Advance(running);
        }

        internal static void StopCoroutines(object owner)
        {
            foreach (var routine in _routines.Where(r => r.Owner == owner || r.Owner.gameObject == owner))
            {
                routine.Done = true;
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            _endOfFrame = endOfFrame;
            foreach (var routine in _routines.ToArray())
            {
                if (!routine.Done && _frame >= routine.ResumeFrame && (routine.Wait is WaitForEndOfFrame) == endOfFrame
                    && (routine.Wait is WaitForSeconds ? Time.time : Time.unscaledTime) >= routine.Until)
                {
                    Advance(routine);
                }
            }
            _routines.RemoveAll(r => r.Done);
            _endOfFrame = false;
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested.
        /// </summary>
        private static void Advance(Routine routine)
        {
            while (routine.Stack.Count > 0 && !routine.Done)
            {
                var top = routine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.WriteLine("exception: " + e);
                    break;
                }
                if (!moved)
                {
                    routine.Stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    routine.Stack.Push(nested);
                }
                else
                {
                    routine.Wait = top.Current;
                    routine.ResumeFrame = routine.Wait is WaitForEndOfFrame && !_endOfFrame ? _frame : _frame + 1;
                    routine.Until = routine.Wait is WaitForSeconds wait ? Time.time + wait.Seconds
                        : routine.Wait is WaitForSecondsRealtime realtime ? Time.unscaledTime + realtime.Seconds : 0;
                    return;
                }
            }
            routine.Done = true;
        }

        /// <summary>
        /// Copies the object's components and their serialized fields; references to the original's
        /// own object and components point at the clone's.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)");
            clone.SetActive(false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            var map = new Dictionary<object, object> { { original, clone }, { original.transform, clone.transform } };
            foreach (var component in original.Components.Skip(1))
            {
                map[component] = clone.Attach(component.GetType());
            }
            foreach (var component in original.Components.Skip(1))
            {
                var copy = (Component)map[component];
                for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)) || type.Assembly == typeof(World).Assembly)
                        {
                            var value = field.GetValue(component);
                            // A value missing from the map is shared, not copied, so a list field
                            // of the clone is the original's own list; Unity copies serialized
                            // lists and arrays. Public fields marked NonSerialized are copied too,
                            // which Unity skips.
                            field.SetValue(copy, value != null && map.TryGetValue(value, out var mapped) ? mapped
                                : value is Events.UnityEvent unityEvent ? unityEvent.Remap(map) : value);
                        }
                    }
                }
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).Enabled = behaviour.Enabled;
                }
            }
            clone.SetActive(original.activeSelf);
            return clone;
        }
    }

    public static class Time
    {
        /// <summary>
        /// During FixedUpdate this still holds the frame's scaled dt, unlike Unity, which returns
        /// fixedDeltaTime there.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Always 0.02, Unity's default; Unity also lets the game set it.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }
        public static float fixedUnscaledDeltaTime
        {
            get { return 0.02f; }
        }
        internal static float unscaledTime { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float Seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public enum KeyCode
    {
        Escape,
    }

    /// <summary>
    /// The host sets the pointer, the button and the keys; presses and releases show on the next
    /// frame only.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool MouseHeld;

        private static bool _wasHeld;
        private static bool _down;
        private static bool _up;
        private static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _downKeys = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key)
        {
            _pressed.Add(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is tracked; any other button always reads false.
            return button == 0 && _down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _downKeys.Contains(key);
        }

        internal static void BeginFrame()
        {
            _down = MouseHeld && !_wasHeld;
            _up = !MouseHeld && _wasHeld;
            _wasHeld = MouseHeld;
            _downKeys = _pressed;
            _pressed = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            mousePosition = new Vector3();
            MouseHeld = _wasHeld = _down = _up = false;
            _pressed.Clear();
            _downKeys.Clear();
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// The folder named by PERSISTENT_DATA_PATH, else one under the user's local data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
                }
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Nothing closes here: the flag is only set for the host to read, where Unity ends the
        /// player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        internal static void Reset()
        {
            QuitRequested = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080, unlike Unity, which reports the real window. This
        /// gives Camera a 16:9 aspect, so an orthographicSize of 5 spans 8.89 units on each side of
        /// the centre.
        /// </summary>
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }
}
