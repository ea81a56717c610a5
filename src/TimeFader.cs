/*
 * Eases Time.timeScale between normal speed and paused through one shared TweenWrapper, which
 * kills any fade still running.
 */
using PrireLio;
using DG.Tweening;
using UnityEngine;

public class TimeFader : Singleton<TimeFader>
{
    public static float FadeDuration = 0.1f;
    public static Ease EaseType = Ease.OutExpo;
    private TweenWrapper _tween = new TweenWrapper(FadeDuration, EaseType);

    public void FadeToPause(bool instant = false, System.Action onFinish = null)
    {
        // The tween stops at 0.02, and the callback sets 0 after onFinish runs; the tween runs on
        // scaled time, so reaching 0 during the tween would halt it.
        _tween.DoTween(DOTween.To(() => Time.timeScale, s => Time.timeScale = s, 0.02f, instant ? 0 : _tween.Duration), () => { onFinish?.Invoke(); Time.timeScale = 0.0f;  });
    }

    public void FadeToNormal(bool instant = false, System.Action onFinish = null)
    {
        // Starting from 0.02 instead of a paused 0 lets the scaled-time tween advance at all.
        Time.timeScale = 0.02f;
        _tween.DoTween(DOTween.To(() => Time.timeScale, s => Time.timeScale = s, 1.0f, instant ? 0 : _tween.Duration), () => { onFinish?.Invoke(); Time.timeScale = 1.0f; });
    }

    public override void Begin()
    {
    }

    public override void End()
    {
    }

    public override void OnCreate()
    {
    }
}
