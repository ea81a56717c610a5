/*
 * Animates a row of dots on the Text component on the same object, rebuilding the string every
 * UpdateInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotTextAnimator : MonoBehaviour
{
    private Text _text;

    public float UpdateInterval = 0.75f;

    public int MaxDotCount = 3;

    int state = 0;
    float elapsed;

    private void Awake()
    {
        _text = GetComponent<Text>();
        _text.text = string.Empty;
    }

    void Update()
    {
        // Uses unscaled time, so the dots keep animating while time is paused or slowed.
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= UpdateInterval)
        {
            // State cycles from 0 to MaxDotCount-1, so with MaxDotCount 3 the text goes ".", "..",
            // "" and never shows three dots.
            state++;
            if (state >= MaxDotCount)
                state = 0;

            elapsed = 0;
            _text.text = string.Empty;
            for (int c = 0; c < state; c++)
            {
                _text.text += ".";
            }
        }
    }
}
