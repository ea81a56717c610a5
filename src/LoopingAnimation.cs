/*
 * Moves the object back and forth from its starting world position by MoveAmount, shaped by Curve,
 * with each leg lasting Duration seconds of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopingAnimation : MonoBehaviour
{
    public AnimationCurve Curve;

    public float Duration;

    public Vector3 MoveAmount;

    private Transform _self;
    private Vector3 _anchoredPosition;

    private bool _returning;

    private float _elapsedTime;

    private void Awake()
    {
        _self = GetComponent<Transform>();

        _anchoredPosition = _self.position;
    }

    private void OnEnable()
    {
        // Re-enabling snaps back to the position captured in Awake and starts the outward leg.
        _self.position = _anchoredPosition;
        _returning = false;
        _elapsedTime = 0;
    }

    private void Update()
    {
        _elapsedTime += Time.unscaledDeltaTime;

        var curoutput = Curve.Evaluate(_elapsedTime / Duration);

        if (!_returning)
        {
            var val = MoveAmount * curoutput + _anchoredPosition;
            _self.position = val;

            if (_elapsedTime >= Duration)
            {
                _elapsedTime = 0;
                _returning = true;
            }
        }
        else
        {
            // The return leg mirrors the outward one. With a linear 0-to-1 curve and MoveAmount
            // (0,1,0), a quarter of the way in is 0.25 up going out and 0.75 up coming back.
            var val = _anchoredPosition + MoveAmount - MoveAmount * curoutput;
            _self.position = val;

            if (_elapsedTime >= Duration)
            {
                _elapsedTime = 0;
                _returning = false;
            }
        }
    }
}
