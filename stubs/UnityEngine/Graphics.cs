// Stand-in for the Unity engine's graphics and assets (Texture, Texture2D, Material, Renderer,
// MeshRenderer, Font, TextMesh, TextAsset, AssetBundle, Color, Color32, Vector2, Vector3, Rect,
// Bounds): the engine is not rebuilt here. Textures keep their pixels in memory; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        private static int _lastNativeId;
        private readonly int _nativeId = ++_lastNativeId;

        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }

        public virtual int GetNativeTextureID()
        {
            // Counts up from 1 for each texture made in this process, where Unity returns the
            // graphics driver's handle.
            return _nativeId;
        }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels = new Color[0];
        private IntPtr _externalTexture;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Rows from the bottom, left to right; made anew, blank, when the size has changed.
        /// </summary>
        private Color[] Pixels
        {
            get
            {
                if (_pixels.Length != width * height)
                    _pixels = new Color[width * height];
                return _pixels;
            }
        }

        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
        {
            var texture = new Texture2D(width, height, format, mipmap);
            texture._externalTexture = nativeTex;
            return texture;
        }

        public void UpdateExternalTexture(IntPtr nativeTex)
        {
            _externalTexture = nativeTex;
        }

        public override int GetNativeTextureID()
        {
            return _externalTexture != IntPtr.Zero ? (int)_externalTexture : base.GetNativeTextureID();
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates outside the texture throw here or land on another row, where Unity
            // clamps or repeats them by the wrap mode.
            return Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            Pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, width, height, 0);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            // The miplevel argument is ignored: the block always comes from the full-size pixels,
            // where Unity reads that mip level.
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(Pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        public Color32[] GetPixels32()
        {
            return Pixels.Select(color => (Color32)color).ToArray();
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
        {
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, Pixels, (y + row) * width + x, blockWidth);
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            SetPixels(colors.Select(color => (Color)color).ToArray());
        }

        /// <summary>
        /// No graphics card here: the pixels are already where reads find them.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// The pixels stay as they are; the format says what the engine would have made of them.
        /// </summary>
        public void Compress(bool highQuality)
        {
            format = TextureFormat.DXT5;
        }

        /// <summary>
        /// Takes the width and height from a PNG's header; the pixels start blank.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            var signature = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only a PNG is read; JPEG data, which Unity also decodes, gives false here.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature))
                return false;
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            return true;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }

    public sealed class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        /// <summary>
        /// Made on first read when none was set, as the engine does.
        /// </summary>
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Font : Object
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public float offsetZ { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float tabSize { get; set; } = 4f;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool richText { get; set; } = true;
        public Font font { get; set; }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }

        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(text); }
        }
    }

    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _assets;

        /// <summary>
        /// Host part: a bundle as downloaded, its assets by name.
        /// </summary>
        public AssetBundle(Dictionary<string, Object> assets)
        {
            _assets = assets;
        }

        public bool Contains(string name)
        {
            return _assets.ContainsKey(name);
        }

        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            return _assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset) ? asset : null;
        }

        public Object[] LoadAllAssets()
        {
            return _assets.Values.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in _assets.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            _assets.Clear();
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMax
        {
            get { return y + height; }
        }
    }

    /// <summary>
    /// Empty, unlike Unity's, which holds a center and extents, so a renderer's bounds here carry
    /// nothing.
    /// </summary>
    public struct Bounds
    {
    }

    /// <summary>
    /// Only four members, numbered from 0, so a cast to int gives other numbers than Unity's.
    /// </summary>
    public enum TextureFormat
    {
        ARGB32,
        RGBA32,
        BGRA32,
        DXT5
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    /// <summary>
    /// Three of Unity's nine anchors; MiddleCenter and LowerRight get other numbers here than in
    /// Unity.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter,
        LowerRight
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic
    }
}
