/*
 * Scrolls the renderer's main texture horizontally at a constant speed by shifting its offset over
 * time.
 */
using UnityEngine;
#pragma warning disable

public class Background : MonoBehaviour
{
    private Renderer _backingRenderer;
    /// <summary>
    /// Fetched lazily on first use and cached.
    /// </summary>
    private Renderer _renderer
    {
        get
        {
            if (_backingRenderer == null)
            {
                _backingRenderer = GetComponent<Renderer>();
            }
            return _backingRenderer;
        }
    }

    public float speed = 0.1f;

    void Update()
    {
        // Wraps into 0 to 1, so the offset stays small however long the game runs.
        float offset = Mathf.Repeat(Time.time * speed, 1);
        Vector2 textureOffset = new Vector2(offset, 0);
        _renderer.sharedMaterial.SetTextureOffset("_MainTex", textureOffset);
    }
}
