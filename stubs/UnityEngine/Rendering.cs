// Stand-in for the engine's rendering (UnityEngine): a camera's Render clears its target (a
// render texture, else the screen) to its background colour; textures hold real pixels; PNG and
// JPG go through StbImageWriteSharp; Resources.Load<Sprite> reads PNG files with StbImageSharp.
// Nothing is drawn beyond the clear, as no renderer is rebuilt here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }

    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;

        public void Render() => (targetTexture ?? Screen.buffer).Fill(backgroundColor);
    }

    public class Texture : Object
    {
        internal Color[] pixels;
        public int width { get; protected set; }
        public int height { get; protected set; }

        internal void Init(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        internal void Fill(Color c) => Array.Fill(pixels, c);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { Init(width, height); }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and format is kept but never used, so every texture holds float RGBA
        /// pixels, unlike Unity, which allocates mip levels and stores pixels in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Init(width, height);
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        /// <summary>The pixels live on the CPU side here, so there is nothing to upload.</summary>
        public void Apply() { }

        /// <summary>Copies from the active render texture, else from the screen.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active ?? Screen.buffer;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx < from.width && sy < from.height) SetPixel(destX + x, destY + y, from.pixels[sy * from.width + sx]);
                }
        }

        byte[] Bytes(int channels)
        {
            var data = new byte[width * height * channels];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // Texture rows run from the bottom; image files from the top.
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * channels;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b;
                    if (channels == 4) data[i + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(Bytes(4), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(Bytes(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
            return ms.ToArray();
        }

        internal static Texture2D FromFile(string path)
        {
            using var stream = File.OpenRead(path);
            var img = ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var tex = new Texture2D(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int i = ((img.Height - 1 - y) * img.Width + x) * 4;
                    tex.pixels[y * img.Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return tex;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }

    public static class Resources
    {
        /// <summary>Reads path.png from the Resources folder under Application.dataPath.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".png");
            // Any type other than Sprite gives null here, and only PNG files are looked for,
            // unlike Unity, which loads other asset types from Resources too.
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return null;
            Texture2D tex = Texture2D.FromFile(file);
            tex.name = Path.GetFileName(path);
            Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return (T)(Object)s;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a shader in this stub, cached per name, whereas Unity's Shader.Find
            // returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        internal override Object CloneAsset() => new Material(this);

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.clear;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        /// <summary>The first read gives this renderer its own copies, named "(Instance)", as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public Bounds bounds { get; private set; }

        internal override Object CloneAsset() => new Mesh { vertices = verts, name = name };

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) / 2f, max - min);
        }

        /// <summary>Without triangles every vertex keeps a zero normal.</summary>
        public void RecalculateNormals() => normals = new Vector3[verts.Length];
    }

    public static class Screen
    {
        internal static RenderTexture buffer;
        public static int width => buffer.width;
        public static int height => buffer.height;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; }

        internal static void Reset()
        {
            SetResolution(1920, 1080, false);
            orientation = ScreenOrientation.AutoRotation;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            buffer = new RenderTexture(width, height, 24);
            fullScreen = fullscreen;
        }
    }

    public static class ScreenCapture
    {
        static readonly List<string> pending = new List<string>();

        /// <summary>Writes the screen as a PNG at the end of the frame, as the engine does.</summary>
        public static void CaptureScreenshot(string filename, int superSize) => pending.Add(filename);

        internal static void EndOfFrame()
        {
            foreach (var file in pending)
            {
                var tex = new Texture2D(Screen.width, Screen.height);
                RenderTexture prev = RenderTexture.active;
                RenderTexture.active = null;
                tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                RenderTexture.active = prev;
                File.WriteAllBytes(file, tex.EncodeToPNG());
            }
            pending.Clear();
        }
    }

    /// <summary>Editor-only drawing; the player draws no gizmos.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum TextAlignment { Left, Center }
    public enum TextAnchor { UpperLeft, MiddleCenter }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public TextAlignment alignment;
        public TextAnchor anchor;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }
}
