/*
 * Counts Duration seconds of fixed-timestep time after each enable, then invokes DoAfterFrame once
 * and deactivates its GameObject; re-enabling restarts the count.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoAfterFrames : MonoBehaviour
{
    public float Duration;

    public UnityEvent DoAfterFrame;

    private float _elapsed;

    private void OnEnable()
    {
        _elapsed = 0;
    }

    private void FixedUpdate()
    {
        _elapsed += Time.fixedDeltaTime;
        if (_elapsed >= Duration)
        {
            DoAfterFrame.Invoke();
            gameObject.SetActive(false);
        }
    }
}
