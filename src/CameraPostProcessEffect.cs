/*
 * Draws each rendered camera image through the assigned material, in edit mode as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraPostProcessEffect : MonoBehaviour
{
    public Material PostProcessEffect;
    public Camera Camera;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, PostProcessEffect);
    }
}
