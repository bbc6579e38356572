// Stand-in for Unity's engine (UnityEngine), which cannot run here: cameras, and rendering that keeps data only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mesh, renderer, material, texture, text and camera classes that only hold data; nothing here
    /// draws anything.
    /// </summary>
    public enum FilterMode { Point, Bilinear }
    public enum TextureFormat { RGBA32 }
    public enum ScaleMode { StretchToFill }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];

        // Unity copies the arrays that it is given and that it hands out
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }

        public Bounds bounds
        {
            get
            {
                if (_vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = _vertices[0], max = _vertices[0];
                foreach (Vector3 v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
                return new Bounds((min + max) / 2, max - min);
            }
        }

        public void Clear() { _vertices = new Vector3[0]; _triangles = new int[0]; _uv = new Vector2[0]; _colors = new Color[0]; }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh _mesh;
        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
        /// <summary>
        /// Reading mesh returns the same mesh as sharedMesh in this stub, whereas Unity gives the
        /// filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get { return _mesh; } set { _mesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material _material;
        bool _instanced;

        // As in Unity, reading material gives this renderer its own copy of the material that it was given
        public Material material
        {
            get
            {
                if (!_instanced && _material != null) _material = new Material(_material);
                _instanced = true;
                return _material;
            }
            set { _material = value; _instanced = false; }
        }
        public Material sharedMaterial { get { return _material; } }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public abstract class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public abstract int width { get; }
        public abstract int height { get; }
    }

    public class Texture2D : Texture
    {
        int _width, _height;
        Color[] _pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipmap arguments are ignored here; pixels are always stored as Colors
        /// with no mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        void Resize(int width, int height) { _width = width; _height = height; _pixels = new Color[width * height]; }

        public override int width { get { return _width; } }
        public override int height { get { return _height; } }
        /// <summary>
        /// Coordinates outside the texture index the flat array directly here, so they spill into
        /// another row or throw, whereas Unity clamps or repeats them by the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return _pixels[y * _width + x]; }
        public void SetPixel(int x, int y, Color color) { _pixels[y * _width + x] = color; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // Packs the textures in rows (at most 2048 wide) into this one, sized to powers of two; gives their UV rectangles
        public Rect[] PackTextures(Texture2D[] textures, int padding)
        {
            int[] px = new int[textures.Length], py = new int[textures.Length];
            int x = 0, y = 0, row = 0, w = 1, h = 1;
            for (int i = 0; i < textures.Length; i++)
            {
                if (x > 0 && x + textures[i].width > 2048) { x = 0; y += row + padding; row = 0; }
                px[i] = x; py[i] = y;
                x += textures[i].width + padding;
                row = Math.Max(row, textures[i].height);
                w = Math.Max(w, px[i] + textures[i].width);
                h = Math.Max(h, y + textures[i].height);
            }
            Resize(PowerOfTwo(w), PowerOfTwo(h));
            Rect[] rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                for (int ty = 0; ty < textures[i].height; ty++)
                    for (int tx = 0; tx < textures[i].width; tx++)
                        SetPixel(px[i] + tx, py[i] + ty, textures[i].GetPixel(tx, ty));
                rects[i] = new Rect((float)px[i] / _width, (float)py[i] / _height, (float)textures[i].width / _width, (float)textures[i].height / _height);
            }
            return rects;
        }

        static int PowerOfTwo(int n) { int p = 1; while (p < n) p *= 2; return p; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Camera : Component
    {
        public bool isOrthoGraphic;
        public float orthographicSize = 5, fov = 60, nearClipPlane = 0.3f;

        public static Camera main { get { return Runtime.Active<Camera>().Find(c => c.tag == "MainCamera"); } }
        public static Camera mainCamera { get { return main; } }
        public static Camera[] allCameras { get { return Runtime.Active<Camera>().ToArray(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = isOrthoGraphic ? orthographicSize : p.z * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
            float w = h * Screen.width / Screen.height;
            return transform.position + transform.rotation * new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (isOrthoGraphic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            // The perspective ray starts at the camera's position here, whereas Unity starts it on
            // the near clip plane.
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
        }
    }
}
