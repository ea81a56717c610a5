/*
 * Maps the juice amount onto a high-pass cutoff target, then eases the filter toward that target
 * each frame while the juicer is enabled.
 */
using UnityEngine;

public class AudioJuicer : BaseJuicer
{
    [Header("Audio Settings")]
    public AudioHighPassFilter HighPass;
    public float MinHighPass;
    public float MaxHighPass;
    public float LerpTimeScale;

    private float _targetFreq;

    public override void ApplyAmount(float amount)
    {
        base.ApplyAmount(amount);

        if (!_enabled)
        {
            return;
        }

        // Linear map from amount to frequency. With MinHighPass 200 and MaxHighPass 2000, an
        // amount of 0.5 gives 1100.
        _targetFreq = (amount * (MaxHighPass - MinHighPass)) + MinHighPass;
    }

    public override void Reset()
    {
        base.Reset();

        ApplyAmount(0);
    }

    private void Update()
    {
        if (!_enabled)
        {
            return;
        }

        // Moves part of the remaining gap each frame, scaled by frame time and LerpTimeScale.
        HighPass.cutoffFrequency = Mathf.Lerp(HighPass.cutoffFrequency, _targetFreq, Time.deltaTime * LerpTimeScale);
    }
}
