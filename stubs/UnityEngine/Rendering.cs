// Stand-in for the Unity engine (UnityEngine): rendering (Camera with plain perspective math, Renderer kinds, Material, Shader, Texture, Mesh, Light, Graphics, Gizmos): nothing is drawn, the state the scripts set is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// This is always the screen's width over its height, and there is no setter. Unity also
        /// lets a script set a camera's aspect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public float pixelWidth => Screen.width;
        public float pixelHeight => Screen.height;
        // The enabled camera tagged MainCamera.
        public static Camera main => (Camera)Engine.FindObjects(typeof(Camera), false, false).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
        public static Camera mainCamera => main;

        // Camera space: x right, y up, z forward (the distance from the camera).
        Vector3 ViewPoint(Vector3 screen)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tan * aspect * screen.z, ny * tan * screen.z, screen.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewPoint(position);
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx, sy;
            if (orthographic) { sx = v.x / (orthographicSize * aspect); sy = v.y / orthographicSize; }
            else
            {
                float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
                sx = v.x / (tan * aspect * z); sy = v.y / (tan * z);
            }
            return new Vector3((sx + 1f) * 0.5f * Screen.width, (sy + 1f) * 0.5f * Screen.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { Vector3 s = WorldToScreenPoint(position); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader with that name. Unity's Shader.Find returns null when no
        /// such shader exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; properties = new Dictionary<string, object>(source.properties); }
        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
        /// <summary>
        /// True only for names set through a Set method on this material or copied from its source
        /// material. Unity answers from the shader's declared properties, so a _Color that was
        /// never set still counts there.
        /// </summary>
        public bool HasProperty(string propertyName) => properties.ContainsKey(propertyName);
        public Color GetColor(string propertyName) => properties.TryGetValue(propertyName, out var v) && v is Color c ? c : default;
        public void SetColor(string propertyName, Color color) => properties[propertyName] = color;
        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetVector(string propertyName, Vector4 vector) => properties[propertyName] = vector;
        public void SetTexture(string propertyName, Texture texture) => properties[propertyName] = texture;
        public Vector2 GetTextureOffset(string propertyName) => properties.TryGetValue(propertyName + "_Offset", out var v) && v is Vector2 o ? o : Vector2.zero;
        public void SetTextureOffset(string propertyName, Vector2 offset) => properties[propertyName + "_Offset"] = offset;
        public Vector2 GetTextureScale(string propertyName) => properties.TryGetValue(propertyName + "_Scale", out var v) && v is Vector2 o ? o : Vector2.one;
        public void SetTextureScale(string propertyName, Vector2 scale) => properties[propertyName + "_Scale"] = scale;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public void Apply() { }
        // Reads the size from PNG or JPEG data; the pixels themselves are not decoded.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                pixels = new Color[width * height];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8];
                        pixels = new Color[width * height];
                        return true;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            return false;
        }
    }

    public class RenderTexture : Texture { }

    public class Mesh : Object
    {
        int[][] subMeshes = { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get => subMeshes.SelectMany(t => t).ToArray(); set => subMeshes = new[] { value }; }
        public int subMeshCount { get => subMeshes.Length; set => Array.Resize(ref subMeshes, Math.Max(1, value)); }
        public int[] GetTriangles(int submesh) => subMeshes[submesh] ?? new int[0];
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
    }

    public class MeshFilter : Component
    {
        Mesh own;
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (own == null && sharedMesh != null) sharedMesh = own = (Mesh)Instantiate(sharedMesh); return sharedMesh; }
            set { sharedMesh = own = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        // The first read gives this renderer its own copies of its materials, as the engine does.
        public Material material { get => materials.FirstOrDefault(); set => sharedMaterial = value; }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                if (shared.Length == 0) { shared = new[] { new Material((Shader)null) }; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class LineRenderer : Renderer
    {
        // A new line has two points, as in the engine.
        Vector3[] positions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        // Widths and colors only change how the line is drawn, and nothing is drawn.
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
