/*
 * Holds a single juice level that decays over time and feeds it, scaled to 0 to 1, to every juicer
 * each frame. AddJuice raises the level up to MaxJuice. Update first decays the level, then
 * applies it, optionally adding a repeating pulse curve on top. A latch keeps effects applied
 * while juice decays below the threshold after a strong hit, until it reaches zero.
 */
using UnityEngine;
using System;

public class CameraJuicer : MonoBehaviour
{
    public static CameraJuicer Instance;
    public Action OnJuiceEnded;

    [Header("Juice Settings")]
    public float MaxJuice;
    public float JuiceDegradationRate;
    public float MinApplyThreshold;
    public BaseJuicer[] JuiceRecipients;
    public AnimationCurve JuicePulseCurve;
    public float JuicePulseTime;
    public float JuiceMultiplier;

    private float _juice;
    /// <summary>
    /// Latch that keeps applying juice below MinApplyThreshold until it decays to zero.
    /// </summary>
    private bool _descendingFromApply = false;
    private float _currentJuicePulse = 0;

    JuiceMode _juiceMode = JuiceMode.Smooth;

    public enum JuiceMode
    {
        Pulse,
        Smooth
    }

    void Awake()
    {
        _juice = 0;
        Instance = this;
    }

    /// <summary>
    /// Each call resets the latch. For example, with MaxJuice 10 and threshold 2, adding 3 sets
    /// juice to 3 and latches, so the effect fades smoothly to zero instead of cutting out at 2.
    /// </summary>
    public void AddJuice(float juice, bool forceApply = false)
    {
        _juice += juice;
        _juice = Mathf.Min(_juice, MaxJuice);
        _descendingFromApply = forceApply || _juice > MinApplyThreshold;
    }

    /// <summary>
    /// Pushes zero to every recipient but leaves the latch unchanged.
    /// </summary>
    public void Reset()
    {
        _juice = 0;

        foreach(var juicer in JuiceRecipients)
        {
            juicer.ApplyAmount(0);
        }
    }

    public void SetMode(JuiceMode mode)
    {
        _juiceMode = mode;
    }

    /// <summary>
    /// Decay runs before apply, so any juice added this frame is applied already reduced by one
    /// frame of decay.
    /// </summary>
    void Update()
    {
        DegradeJuice();
        ApplyJuice();
    }

    void DegradeJuice()
    {
        // OnJuiceEnded fires only on the frame juice drops to zero.
        bool wasEmpty = _juice == 0;
        _juice -= Time.deltaTime * JuiceDegradationRate;
        _juice = Mathf.Max(0, _juice);

        if(!wasEmpty && _juice == 0 && OnJuiceEnded != null)
        {
            OnJuiceEnded();
        }
    }

    void ApplyJuice()
    {
        // Below the threshold and not latched, each recipient gets 0 every frame.
        if(_juice < MinApplyThreshold && !_descendingFromApply)
        {
            for (int i = 0; i < JuiceRecipients.Length; i++)
            {
                JuiceRecipients[i].ApplyAmount(0);
            }
            return;
        }

        float applyJuice = _juice / MaxJuice;
        // The pulse timer cycles from 0 to JuicePulseTime, and the curve sample adds applyJuice
        // times curve on top. A curve value of 0.5 turns 0.4 into 0.6.
        if (_juiceMode == JuiceMode.Pulse)
        {
            _currentJuicePulse += Time.deltaTime;
            if (_currentJuicePulse > JuicePulseTime)
            {
                _currentJuicePulse = 0;
            }

            float juicePower = applyJuice * JuicePulseCurve.Evaluate(_currentJuicePulse / JuicePulseTime);
            if (applyJuice > 0)
            {
                applyJuice += juicePower;
            }
        }

        for (int i = 0; i < JuiceRecipients.Length; i++)
        {
            JuiceRecipients[i].ApplyAmount(applyJuice);
        }

        // The latch clears only when the scaled amount reaches exactly zero.
        if (_descendingFromApply && applyJuice == 0)
        {
            _descendingFromApply = false;
        }
    }
}
