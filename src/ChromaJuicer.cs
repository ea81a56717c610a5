/*
 * Drives the chromatic aberration strength on a material from the juice amount, mapped between a
 * minimum and a maximum.
 */
using UnityEngine;

public class ChromaJuicer : BaseJuicer
{
    [Header("Aberration Settings")]
    public Material Chroma;
    public float MinChroma;
    public float MaxChroma;

    public override void ApplyAmount(float amount)
    {
        base.ApplyAmount(amount);

        if (!_enabled)
        {
            return;
        }

        // Amount 0 gives MinChroma and amount 1 gives MaxChroma, set on the material itself.
        float chroma = (amount * (MaxChroma - MinChroma)) + MinChroma;
        Chroma.SetFloat("_AberrationScaleMultiplier", chroma);
    }

    public override void Reset()
    {
        base.Reset();

        ApplyAmount(0);
    }
}
