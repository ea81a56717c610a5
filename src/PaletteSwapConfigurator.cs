/*
 * Gives a renderer a randomized palette through its material. All configured StartColors go to the
 * shader, and one setting is picked at random, with its end color a random blend between that
 * setting's two end colors.
 */
using UnityEngine;

public class PaletteSwapConfigurator : MonoBehaviour
{
    public Renderer Renderer;
    
    [System.Serializable]
    public class ColorSetting
    {
        public Color StartColor;
        public Color EndColorBegin;
        public Color EndColorEnd;
    }

    public ColorSetting[] ColorSettings;

    public float Tolerance;

    private static System.Random _rand = new System.Random();

    private void Awake()
    {
        // The component is disabled at once; only ApplyPalette, which Enemy.Initialize calls, does
        // the work.
        enabled = false;
    }

    public void ApplyPalette()
    {
        Material mat;

        if (Renderer != null)
        {
            // Reading material gives this renderer its own material instance, so palettes set here
            // do not carry over to other renderers.
            mat = Renderer.material;
        }
        else
        {
            mat = GetComponent<SpriteRenderer>().material;
        }

        int index = _rand.Next(ColorSettings.Length);

        var swapList = new Vector4[ColorSettings.Length];
        for (int a = 0; a < ColorSettings.Length; a++)
        {
            swapList[a] = ColorSettings[a].StartColor;
        }

        var choice = ColorSettings[index];

        var r = (float)_rand.NextDouble();
        var endColor = Color.Lerp(choice.EndColorBegin, choice.EndColorEnd, r);

        mat.SetInt("_Count", ColorSettings.Length);
        mat.SetFloat("_Tolerance", Tolerance);
        mat.SetColor("_EndColor", endColor);
        mat.SetVectorArray("_StartColor", swapList);
    }
}
