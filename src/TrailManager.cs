/*
 * Draws a finger trail with a LineRenderer and fades it out after the touch ends, using three
 * states. TouchStart clears the line and starts drawing, TouchContinue appends points, and
 * TouchEnd starts a fade. Update runs the fade by lowering the material's _Alpha until the state
 * returns to Hidden. All touch calls do nothing while the line is disabled, which is its state
 * after OnCreate.
 */
using PrireLio;
using UnityEngine;

public class TrailManager : Singleton<TrailManager>
{
    enum TouchMode
    {
        Hidden,
        Drawing,
        Fading
    }

    [SerializeField]
    private LineRenderer _line;

    [SerializeField]
    private float _fadeTime;

    [SerializeField]
    private Material _fadeMaterial;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private float _minPointAddDistance;

    private TouchMode _state;

    private float _currentFadeTime;

    public void EnableLine()
    {
        _line.enabled = true;
        SetState(TouchMode.Hidden);
    }

    public void DisableLine()
    {
        _line.enabled = false;
        SetState(TouchMode.Hidden);
    }

    public void TouchStart(Vector2 position)
    {
        if (!_line.enabled) { return; }
        SetState(TouchMode.Drawing);

        AddPoint(position);
    }

    public void TouchContinue(Vector2 position)
    {
        if (!_line.enabled) { return; }

        AddPoint(position);
    }

    public void TouchEnd()
    {
        if (!_line.enabled) { return; }
        SetState(TouchMode.Fading);
    }

    private void AddPoint(Vector2 position)
    {
        if(_line.positionCount > 0)
        {
            // Points closer than _minPointAddDistance to the last one are dropped, so the line
            // does not pile up points when the finger barely moves.
            if((new Vector3(position.x, position.y, 0) - _line.GetPosition(_line.positionCount - 1)).magnitude < _minPointAddDistance)
            {
                return;
            }
        }

        _line.positionCount += 1;
        _line.SetPosition(_line.positionCount - 1, new Vector3(position.x, position.y, 0));
    }

    private void SetState(TouchMode mode)
    {
        // Repeating the current state does nothing, so a second TouchStart while drawing keeps the
        // existing points.
        if(_state == mode) { return; }

        _state = mode;
        switch (_state)
        {
            case TouchMode.Fading:
                _currentFadeTime = 0f;
                break;
            case TouchMode.Drawing:
                _line.positionCount = 0;
                _fadeMaterial.SetFloat("_Alpha", 1f);
                _currentFadeTime = 0f;
                break;
            case TouchMode.Hidden:
                _fadeMaterial.SetFloat("_Alpha", 0f);
                _line.positionCount = 0;
                break;
        }
    }

    private void Update()
    {
        if(_state == TouchMode.Fading)
        {
            _currentFadeTime += Time.deltaTime;
            // Alpha falls linearly: with _fadeTime 0.5, after 0.25 seconds it is 0.5. It can dip
            // below zero on the last frame before Hidden resets it to 0.
            _fadeMaterial.SetFloat("_Alpha", (_fadeTime - _currentFadeTime) / _fadeTime);
            if(_currentFadeTime >= _fadeTime)
            {
                SetState(TouchMode.Hidden);
            }
        }
    }

    public override void Begin()
    {
    }

    public override void End()
    {
    }

    public override void OnCreate()
    {
        DisableLine();
    }
}
