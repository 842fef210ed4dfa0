// Stand-in for the game engine: renderers, materials, shaders, textures, sprites and meshes. Nothing
// is drawn: each keeps what is set on it so that it can be read back.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
    }

    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
    }

    public enum AmbientMode
    {
        Skybox = 0,
        Flat = 3,
    }
}

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader() { }

        // No shader code ships: each name stands for one shader that keeps that name.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!shaders.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }

        // Nothing is drawn, so the values and keywords that all shaders share have no reader.
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalFloat(string name, float value) { }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        internal override void ResetAfterCopy()
        {
            properties = new Dictionary<string, object>(properties);
            keywords = new HashSet<string>(keywords);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        T Get<T>(string name, T defaultValue) => properties.TryGetValue(name, out object v) && v is T t ? t : defaultValue;

        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => properties[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        void CopyPropertiesFromMaterial(Material mat)
        {
            properties = new Dictionary<string, object>(mat.properties);
            keywords = new HashSet<string>(mat.keywords);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        internal override void ResetAfterCopy() => pixels = (Color[])pixels.Clone();

        void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[Math.Max(0, newWidth * newHeight)];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>
        /// Has an empty body here, whereas Unity uploads the pixels to the graphics card. With
        /// nothing drawn, reads use the pixels kept in memory, so skipping this call changes
        /// nothing in this stub.
        /// </summary>
        public void Apply() { }

        // Reads a PNG: its size and its pixels (the formats the engine reads beyond PNG are not).
        public bool LoadImage(byte[] data)
        {
            if (!Png.TryDecode(data, out int w, out int h, out Color[] decoded)) return false;
            width = w;
            height = h;
            pixels = decoded;
            return true;
        }

        public byte[] EncodeToPNG() => Png.Encode(width, height, pixels);
    }

    public enum RenderTextureFormat
    {
        Default = 7,
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        /// <summary>
        /// The depth and format arguments are ignored here, whereas Unity uses them to choose the
        /// depth buffer and pixel format. Only the size is kept.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        // Nothing is drawn: the texture needs no memory to be made or freed.
        public bool Create() => true;

        public void Release() { }
    }

    public static class Graphics
    {
        // Nothing is drawn: copying one image into another leaves the destination as it is.
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Sprite : Object
    {
        const float PixelsPerUnit = 100f;

        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / PixelsPerUnit, (rect.height / 2f - pivot.y) / PixelsPerUnit, 0f),
            new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0f));

        // The pivot is given relative to the rectangle and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    /// <summary>
    /// Holds no geometry here, whereas Unity's Mesh stores vertices, triangles and the other mesh
    /// data.
    /// </summary>
    public sealed class Mesh : Object
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

        internal override void ResetAfterCopy()
        {
            shared = (Material[])shared.Clone();
            instanced = false;
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = false;
            }
        }

        // The renderer's own copies of its materials, made on first use as the engine does.
        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        internal override void ResetAfterCopy()
        {
            base.ResetAfterCopy();
            positions = (Vector3[])positions.Clone();
        }

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }
}
