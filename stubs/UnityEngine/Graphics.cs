// Stands in for the Unity engine: textures, sprites, materials, shaders and fonts. Nothing is drawn:
// these hold their names, sizes and values and answer empty.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// The format and mipmap arguments are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // A texture of an image file's size (PNG and JPEG headers are read); the pixels are not decoded.
        internal static Texture2D FromImage(string name, byte[] data)
        {
            int w = 2, h = 2;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) break;
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = data[i + 5] << 8 | data[i + 6];
                        w = data[i + 7] << 8 | data[i + 8];
                        break;
                    }
                    i += 2 + (data[i + 2] << 8 | data[i + 3]);
                }
            }
            return new Texture2D(w, h) { name = name };
        }

        /// <summary>
        /// No pixels are stored here; in Unity SetPixel changes the texture's pixel and Apply
        /// uploads the changes.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public sealed class Sprite : Object
    {
        readonly Rect _rect;

        internal Sprite(Rect rect) { _rect = rect; }

        // In world units, at the engine's 100 pixels a unit.
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(_rect.width / 100f, _rect.height / 100f, 0.2f)); } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        // Any shader name is known: the stand-in draws nothing with it.
        public static Shader Find(string name)
        {
            Shader s;
            if (!_shaders.TryGetValue(name ?? string.Empty, out s))
                _shaders[name ?? string.Empty] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id)) _ids[name] = id = _ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, float> _floats = new Dictionary<int, float>();
        Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Matrix4x4> _matrices = new Dictionary<string, Matrix4x4>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = -1;

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float v;
            return _floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public void SetVector(string name, Vector4 vector) { _vectors[name] = vector; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return _vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }

        public void SetMatrix(string name, Matrix4x4 matrix) { _matrices[name] = matrix; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            color = mat.color;
            mainTexture = mat.mainTexture;
            mainTextureOffset = mat.mainTextureOffset;
            mainTextureScale = mat.mainTextureScale;
            renderQueue = mat.renderQueue;
            _floats = new Dictionary<int, float>(mat._floats);
            _vectors = new Dictionary<string, Vector4>(mat._vectors);
            _matrices = new Dictionary<string, Matrix4x4>(mat._matrices);
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy._floats = new Dictionary<int, float>(_floats);
            copy._vectors = new Dictionary<string, Vector4>(_vectors);
            copy._matrices = new Dictionary<string, Matrix4x4>(_matrices);
            return copy;
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public struct CharacterInfo
    {
        public float advance { get; set; }
        public bool flipped { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public Vector2 uvBottomLeft { get; set; }
        public Vector2 uvTopRight { get; set; }
    }

    // A plain font: every character is a box half as wide as the size is high, so that text can be
    // measured and laid out; nothing is drawn.
    public sealed class Font : Object
    {
        // No font texture is ever rebuilt here.
        public static event Action<Font> textureRebuilt { add { } remove { } }

        // A font always has its material (blank here).
        private Material _material;
        public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            // A size of 0, which in Unity means the font's own size, becomes 16 here.
            if (size <= 0) size = 16;
            int advance = (size + 1) / 2;
            info = new CharacterInfo
            {
                advance = advance,
                minX = 0,
                maxX = advance,
                minY = -size / 5,
                maxY = size - size / 5
            };
            // Always true here, so every character is measurable at once; Unity answers false for
            // a character not yet in the font texture.
            return true;
        }

        /// <summary>
        /// Does nothing here, since every character is already answered; in Unity this adds the
        /// characters to the font texture so that GetCharacterInfo can find them.
        /// </summary>
        public void RequestCharactersInTexture(string characters) { }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }
}
