/*
 * Shows and hides a UI panel with a DOTween animation, either fading a CanvasGroup's alpha or
 * sliding the RectTransform's width between zero and TargetX. At most one tween is tracked at a
 * time. Each Show or Hide kills the running one first, so reversing mid-animation continues from
 * the current value.
 */
using DG.Tweening;
using UnityEngine;

public class ShowableScreen : MonoBehaviour
{
    public enum ShowStyle
    {
        SlideIn,
        FadeIn
    }

    public ShowStyle Style;
    public float TargetX;
    public CanvasGroup Canvas;
    public RectTransform Rect;
    public float EaseTime;
    public Ease EaseType;

    /// <summary>
    /// Shown changes at the start of Show or Hide, not when the animation ends.
    /// </summary>
    public bool Shown { get; private set; } = false;

    private Tween _currentTween;

    public virtual void Show(bool instant = false)
    {
        Shown = true;

        if (_currentTween != null)
        {
            _currentTween.Kill();
            _currentTween = null;
        }

        switch (Style)
        {                        
            case ShowStyle.FadeIn:
                // The object is activated before the fade so it is visible while alpha rises.
                gameObject.SetActive(true);
                _currentTween = DOTween.To(() => Canvas.alpha, a => Canvas.alpha = a, 1, instant ? 0 : EaseTime).SetEase(EaseType).OnComplete(() => _currentTween = null);
                break;
            case ShowStyle.SlideIn:
                _currentTween = DOTween.To(() => Rect.sizeDelta.x, w => Rect.sizeDelta = new Vector2(w, Rect.sizeDelta.y), TargetX, instant ? 0 : EaseTime).SetEase(EaseType).OnComplete(() => _currentTween = null);
                break;
        }
    }

    /// <summary>
    /// Only the FadeIn path deactivates the object and calls doOnFinish. There is no instant option
    /// here, so hiding always takes EaseTime.
    /// </summary>
    public virtual void Hide(System.Action doOnFinish = null)
    {
        Shown = false;

        if (_currentTween != null)
        {
            _currentTween.Kill();
            _currentTween = null;
        }

        switch (Style)
        {   
            case ShowStyle.FadeIn:
                _currentTween = DOTween.To(() => Canvas.alpha, a => Canvas.alpha = a, 0, EaseTime).SetEase(EaseType).OnComplete(() => { gameObject.SetActive(false); doOnFinish?.Invoke(); _currentTween = null; });
                break;
            case ShowStyle.SlideIn:
                _currentTween = DOTween.To(() => Rect.sizeDelta.x, w => Rect.sizeDelta = new Vector2(w, Rect.sizeDelta.y), 0, EaseTime).SetEase(EaseType).OnComplete(() => _currentTween = null);
                break;
        }
    }

    public virtual void Hide()
    {
        Hide(null);
    }
}
