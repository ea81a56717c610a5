/*
 * Sets the orthographic camera size at startup so the visible width stays fixed whatever the
 * screen's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraAspect : MonoBehaviour
{
    public Camera Self;
    public Transform ActiveGamePos;
    private float _orthoDividend = 36.444454f;

    public MonoBehaviour PostProcessEffect;
    public GameObject[] IPhoneXBars;

    public float IPhoneXCameraSize = 23;
    public float IPhoneXActiveGameY = 17.3f;

    void Start()
    {
        float currentAspect = (float) Screen.width / Screen.height;
        // Size is inversely proportional to aspect. A 16:9 landscape screen gives about 20.5, and
        // a 9:16 portrait screen gives about 64.8.
        float targetOrthoSize = _orthoDividend / currentAspect;
        Debug.Log("Got target ortho: " + targetOrthoSize);
        Self.orthographicSize = targetOrthoSize;
        Self.ResetAspect();
    }
}
