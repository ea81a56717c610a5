// Stand-in for the game engine's renderer: an orthographic camera, renderers and materials that
// keep the values set on them, a blank screen, and PNG encoding handed to StbImageWriteSharp.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active camera.
        /// </summary>
        public static Camera main
        {
            // The camera's tag and enabled state are not checked, unlike Unity, which returns the
            // first enabled camera tagged MainCamera.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); }
        }

        /// <summary>
        /// The camera's rotation is ignored, unlike Unity, which applies it. With the fixed 1920 by
        /// 1080 screen and a size of 5, screen x 1920 maps to centre.x + 8.89.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(centre.x + (position.x / Screen.width * 2 - 1) * halfWidth,
                centre.y + (position.y / Screen.height * 2 - 1) * orthographicSize, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var centre = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(((position.x - centre.x) / halfWidth + 1) / 2 * Screen.width,
                ((position.y - centre.y) / orthographicSize + 1) / 2 * Screen.height, position.z - centre.z);
        }

        /// <summary>
        /// Nothing needs doing: the aspect is always read from the fixed Screen size in the two
        /// conversions above.
        /// </summary>
        public void ResetAspect()
        {
        }
    }

    public class Material
    {
        private readonly Dictionary<string, object> _values;

        public Material()
        {
            _values = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            _values = source == null ? new Dictionary<string, object>() : new Dictionary<string, object>(source._values);
        }

        public float GetFloat(string name)
        {
            return _values.TryGetValue(name, out var value) ? (float)value : 0;
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public void SetInt(string name, int value)
        {
            _values[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            _values[name] = values;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _values[name + "_Offset"] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        private bool _ownsMaterial;

        /// <summary>
        /// A copy of the shared material, made for this renderer on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    _ownsMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public int positionCount
        {
            get { return _positions.Count; }
            set
            {
                while (_positions.Count < value)
                {
                    _positions.Add(new Vector3());
                }
                _positions.RemoveRange(value, _positions.Count - value);
            }
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }
    }

    public class RenderTexture
    {
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is drawn.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture destination, Material material)
        {
        }
    }

    public enum TextureFormat
    {
        RGB24,
    }

    public class Texture2D : Object
    {
        private readonly int _width;
        private readonly int _height;
        private readonly byte[] _pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            _width = width;
            _height = height;
            _pixels = new byte[width * height * 3];
        }

        /// <summary>
        /// The screen is blank, so the pixels stay black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(_pixels, _width, _height, ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }
    }
}
