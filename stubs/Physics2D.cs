// Stand-in for the game engine's 2D physics: box colliders, the endless-ray query and trigger
// enter, checked after each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// Covers position + offset ± size / 2.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box ignores the transform's scale and rotation, both of which Unity applies to a
        /// BoxCollider2D.
        /// </summary>
        internal float[] Min
        {
            get { return new[] { transform.position.x + offset.x - size.x / 2, transform.position.y + offset.y - size.y / 2 }; }
        }

        internal float[] Max
        {
            get { return new[] { transform.position.x + offset.x + size.x / 2, transform.position.y + offset.y + size.y / 2 }; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        private static HashSet<(BoxCollider2D, BoxCollider2D)> _touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// Every collider the endless ray meets, one that holds the origin included.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var start = new[] { origin.x, origin.y };
            var step = new[] { direction.x, direction.y };
            // Hits come back in the order the colliders were found, not sorted by distance as
            // Unity sorts them.
            return Colliders().Where(c =>
            {
                var min = c.Min;
                var max = c.Max;
                float near = 0;
                float far = float.PositiveInfinity;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (step[axis] == 0)
                    {
                        if (start[axis] < min[axis] || start[axis] > max[axis])
                        {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (min[axis] - start[axis]) / step[axis];
                    float t2 = (max[axis] - start[axis]) / step[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                return near <= far;
            }).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        private static BoxCollider2D[] Colliders()
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
        }

        /// <summary>
        /// Sends OnTriggerEnter2D to both objects of each pair, one a trigger, that starts to overlap.
        /// </summary>
        internal static void Step()
        {
            var colliders = Colliders();
            var min = colliders.Select(c => c.Min).ToArray();
            var max = colliders.Select(c => c.Max).ToArray();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // No Rigidbody2D is needed here, unlike Unity, which sends trigger messages
                    // only when at least one of the two objects has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && min[i][0] < max[j][0] && min[j][0] < max[i][0] && min[i][1] < max[j][1] && min[j][1] < max[i][1])
                    {
                        touching.Add((a, b));
                    }
                }
            }
            var entered = touching.Where(pair => !_touching.Contains(pair)).ToArray();
            _touching = touching;
            foreach (var (a, b) in entered)
            {
                World.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                World.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static void Reset()
        {
            _touching.Clear();
        }
    }
}
