/*
 * Fades a CanvasGroup's alpha up to 1 or down to 0. Each tween is handed to TweenWrapper together
 * with an optional completion callback.
 */
using UnityEngine;
using System;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFader : MonoBehaviour
{
    private CanvasGroup _canvas;
    private TweenWrapper _tween = new TweenWrapper();

    void Awake()
    {
       _canvas = gameObject.GetComponent<CanvasGroup>();
    }

	public void FadeIn(bool instant = false, Action onFinish = null)
    {
        // An instant fade uses duration 0. Otherwise the fade length comes from TweenWrapper's
        // Duration.
        _tween.DoTween(DOTween.To(() => _canvas.alpha, a => _canvas.alpha = a, 1, instant ? 0 : _tween.Duration), onFinish);
    }

    public void FadeOut(bool instant = false, Action onFinish = null)
    {
        _tween.DoTween(DOTween.To(() => _canvas.alpha, a => _canvas.alpha = a, 0, instant ? 0 : _tween.Duration), onFinish);
    }
}
