// Stand-in for Unity's rendering types (renderers, materials, shaders, textures, sprites, cameras,
// canvases, GL): they hold the values the game sets and draw nothing. Camera maps points with a
// plain orthographic projection. Written from the game's callers.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Blend and cull enums list Unity's values for material settings. Property names are numbered
    /// through Shader.PropertyToID, and Material uses those numbers as keys for its floats and
    /// texture offsets. Renderer copies its shared material the first time material is read.
    /// </summary>
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }

    public enum CullMode
    {
        Off = 0,
        Front = 1,
        Back = 2
    }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>
        /// Any name gives a new Shader carrying that name, a different object on each call; Unity's
        /// gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector2> _textureOffsets = new Dictionary<int, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            _floats = new Dictionary<int, float>(source._floats);
            _textureOffsets = new Dictionary<int, Vector2>(source._textureOffsets);
        }

        public void SetFloat(string name, float value) { _floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }
        public void SetInt(string name, int value) { _floats[Shader.PropertyToID(name)] = value; }

        /// <summary>
        /// Always true and prepares nothing to draw with; Unity's gives false when the pass cannot
        /// be used.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }

        public void SetTextureOffset(string name, Vector2 value) { _textureOffsets[Shader.PropertyToID(name)] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return _textureOffsets.TryGetValue(Shader.PropertyToID(name), out value) ? value : Vector2.zero;
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();

        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }
        public void SetColor(int nameID, Color value) { _colors[nameID] = value; }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        // Not carried to a clone: a clone makes its own copy when it first reads material.
        [System.NonSerialized] Material _material;
        MaterialPropertyBlock _propertyBlock;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int sortingOrder;

        public Material sharedMaterial;

        // Like Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = _material;
                }
                return _material;
            }
            set
            {
                _material = value;
                sharedMaterial = value;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _propertyBlock = properties;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, _positions, System.Math.Min(positions.Length, _positions.Length));
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        // A group that ignores its parents: the groups above it no longer decide its interactability.
        public bool ignoreParentGroups;
    }

    public class Camera : Behaviour
    {
        // The simulated screen is 1080 pixels high; its width follows the aspect.
        const float PixelHeight = 1080;

        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        // The enabled camera whose GameObject is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        /// <summary>
        /// Ignores the camera's rotation and any perspective, unlike Unity, which maps through the
        /// camera's real view and projection; with size 5 and aspect 16:9, a point 5 units above
        /// the eye gives viewport y 5/10 + 0.5 = 1.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = 2 * orthographicSize;
            return new Vector3((position.x - eye.x) / (height * aspect) + 0.5f, (position.y - eye.y) / height + 0.5f, position.z - eye.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * PixelHeight * aspect, viewport.y * PixelHeight, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = 2 * orthographicSize;
            float x = (position.x / (PixelHeight * aspect) - 0.5f) * height * aspect;
            float y = (position.y / PixelHeight - 0.5f) * height;
            return new Vector3(eye.x + x, eye.y + y, eye.z + position.z);
        }
    }

    // Immediate-mode drawing: nothing is drawn.
    public static class GL
    {
        public const int LINES = 1;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
