// Stand-in for the DOTween library: float tweens driven by scaled time from a component the
// library adds to the scene itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        OutExpo,
    }

    /// <summary>
    /// Only Normal and Late exist in this stub; DOTween also has Fixed and Manual update types.
    /// </summary>
    public enum UpdateType
    {
        Normal,
        Late,
    }

    public class Tween
    {
        internal Func<float> Getter;
        internal Action<float> Setter;
        internal float End;
        internal float Duration;
        internal UpdateType Update;
        private Ease _ease;
        private Action _onComplete;
        private bool _begun;
        private float _start;
        private float _elapsed;

        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tween SetUpdate(UpdateType updateType)
        {
            Update = updateType;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public void Kill()
        {
            DOTween.Running.Remove(this);
        }

        /// <summary>
        /// Reads the start value on the first update; a zero duration ends at once.
        /// </summary>
        internal void Advance()
        {
            if (!_begun)
            {
                _start = Getter();
                _begun = true;
            }
            _elapsed += Time.deltaTime;
            if (_elapsed >= Duration)
            {
                Kill();
                Setter(End);
                _onComplete?.Invoke();
                return;
            }
            float t = _elapsed / Duration;
            // Only OutExpo has its own formula here; every other value, Unset included, uses t *
            // (2 - t), the shape of DOTween's default OutQuad, while the library offers many more
            // eases.
            float eased = _ease == Ease.OutExpo ? 1 - (float)Math.Pow(2, -10 * t) : t * (2 - t);
            Setter(_start + (End - _start) * eased);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> Running = new List<Tween>();
        private static GameObject _driver;

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            if (_driver == null)
            {
                _driver = new GameObject("[DOTween]");
                _driver.AddComponent<TweenDriver>();
            }
            var tween = new Tween { Getter = getter, Setter = setter, End = endValue, Duration = duration };
            Running.Add(tween);
            return tween;
        }

        internal static void Advance(UpdateType updateType)
        {
            foreach (var tween in Running.ToArray())
            {
                if (tween.Update == updateType && Running.Contains(tween))
                {
                    tween.Advance();
                }
            }
        }

        internal static void Reset()
        {
            Running.Clear();
            _driver = null;
        }
    }

    internal class TweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Advance(UpdateType.Normal);
        }

        private void LateUpdate()
        {
            DOTween.Advance(UpdateType.Late);
        }
    }
}
