using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///    Provides an easy to track way to manage tweening code.
///    Pass in a Tween and a Callback where necessary and you'll be fine.
///   Doesn't natively tween anything, call the specific DOTween methods to use.
/// </summary>
public class TweenWrapper
{
    public float Duration;
    public Ease Ease;
    Tween _tween;

    public TweenWrapper(float duration, Ease ease)
    {
        Duration = duration;
        Ease = ease;
    }

    public TweenWrapper() : this(0.4f, Ease.OutExpo) { }

    public void DoTween(Tween tween, Action onFinish = null)
    {   
        // Only one tween is tracked; starting a new one kills the previous one.
        if(_tween != null)
        {
            _tween.Kill();
        }

        // Late update keeps these tweens in step with time scale changes made in the same frame.
        tween.SetEase(Ease).SetUpdate(UpdateType.Late).OnComplete(() => onFinish?.Invoke());
        _tween = tween;
    }
}
