// Stand-in for the Unity engine's assets, files, settings and device info (UnityEngine): Resources, AssetBundle,
// Application, PlayerPrefs, Screen, textures, materials, meshes; not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// A missing asset of any type but TextAsset gives a blank placeholder here, while Unity's
        /// Resources.Load gives null; text is read from the Resources folder beside the executable.
        /// </summary>
        static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset t = TextAsset.FromFile(Path.Combine(AppContext.BaseDirectory, "Resources"), path, false);
                if (t != null || type == typeof(TextAsset)) return t;
            }
            return Placeholder(placeholders, path, type == typeof(Object) ? typeof(GameObject) : type);
        }

        // A blank asset of the asked type, one per (type, name) key.
        internal static Object Placeholder(Dictionary<string, Object> cache, string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            string name = Path.GetFileNameWithoutExtension(path);
            if (type == typeof(GameObject)) o = GameObject.CreatePrefab(name);
            else if (typeof(Component).IsAssignableFrom(type)) o = GameObject.CreatePrefab(name).GetComponent(type);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
            else if (type == typeof(Sprite)) o = new Sprite { texture = new Texture2D(2, 2) };
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            cache[key] = o;
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        // The file whose path equals `path`, else the one whose path without its extension does.
        internal static TextAsset FromFile(string folder, string path, bool ignoreCase)
        {
            string full = Path.Combine(folder, path);
            string file = File.Exists(full) ? full : null;
            string dir = Path.GetDirectoryName(full);
            if (file == null && Directory.Exists(dir))
            {
                string want = Path.GetFileName(full);
                StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                foreach (string f in Directory.GetFiles(dir))
                    if (!f.EndsWith(".meta") && (string.Equals(Path.GetFileNameWithoutExtension(f), want, cmp) || (ignoreCase && string.Equals(Path.GetFileName(f), want, cmp))))
                    { file = f; break; }
            }
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    // An asset bundle is a folder of files here.
    public class AssetBundle : Object
    {
        readonly string folder;
        readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder.TrimEnd('/', '\\')); }

        /// <summary>
        /// Takes a folder instead of a bundle file; a missing folder gives null, as Unity does for
        /// a bundle it cannot load.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) { return Directory.Exists(path) ? new AssetBundle(path) : null; }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        Object LoadAsset(string name, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset t = TextAsset.FromFile(folder, name, true);
                if (t != null || type == typeof(TextAsset)) return t;
            }
            return Resources.Placeholder(placeholders, name, type == typeof(Object) ? typeof(GameObject) : type);
        }
        /// <summary>
        /// The argument is ignored: only the cached placeholders are dropped, and objects already
        /// handed out stay as they are.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { placeholders.Clear(); }
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Portuguese = 28, Romanian = 29, Russian = 30, Spanish = 34, Turkish = 37, Ukrainian = 38,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        /// <summary>
        /// A fixed folder beside the executable, whereas Unity's path depends on the platform.
        /// </summary>
        public static string streamingAssetsPath { get { return AppContext.BaseDirectory + "StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = AppContext.BaseDirectory + "persistent";
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                string n = c.Name;
                if (n.StartsWith("zh"))
                {
                    if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")) return SystemLanguage.ChineseTraditional;
                    return n == "zh" ? SystemLanguage.Chinese : SystemLanguage.ChineseSimplified;
                }
                switch (c.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ro": return SystemLanguage.Romanian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "id": return SystemLanguage.Indonesian;
                    case "tr": return SystemLanguage.Turkish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    // Kept in PlayerPrefs.txt under persistentDataPath; written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Data
        {
            get
            {
                string file = FilePath;
                if (data != null && loadedFrom == file) return data;
                data = new Dictionary<string, string>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) data[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return data;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        /// <summary>
        /// Each SetInt rewrites the whole file at once, where Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults that can be set here; Unity's Screen.width and height are read-only and
        /// report the real display.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always 2048, not the device's memory.
        /// </summary>
        public static int systemMemorySize { get { return 2048; } }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props;
        /// <summary>
        /// The shader is ignored; properties only live in a dictionary.
        /// </summary>
        public Material(Shader shader) { props = new Dictionary<string, object>(); }
        public Material(Material source) { props = new Dictionary<string, object>(source.props); name = source.name; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string prop, float value) { props[prop] = value; }
        public float GetFloat(string prop) { return props.TryGetValue(prop, out object v) && v is float f ? f : 0f; }
        public void SetInt(string prop, int value) { props[prop] = (float)value; }
        public void SetColor(string prop, Color value) { props[prop] = value; }
        public Color GetColor(string prop) { return props.TryGetValue(prop, out object v) && v is Color c ? c : Color.white; }
        public void SetTexture(string prop, Texture value) { props[prop] = value; }

        internal override Object Clone(Transform parent) { return new Material(this); }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, RGBA4444 = 13, BGRA32 = 14 }

    public class Texture : Object
    {
        internal int _w, _h;
        public int width { get { return _w; } }
        public int height { get { return _h; } }
    }

    // Pixels are stored bottom row first, as in Unity.
    public class Texture2D : Texture
    {
        Color32[] px;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            _w = width; _h = height; format = textureFormat;
            px = new Color32[width * height];
            if (!HasAlpha) for (int i = 0; i < px.Length; i++) px[i].a = 255;
        }

        bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565; } }
        Color32 Fix(Color32 c) { if (!HasAlpha) c.a = 255; return c; }

        public void SetPixels(Color[] colors) { for (int i = 0; i < px.Length && i < colors.Length; i++) px[i] = Fix(colors[i]); }
        public Color[] GetPixels() { var r = new Color[px.Length]; for (int i = 0; i < px.Length; i++) r[i] = px[i]; return r; }
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < px.Length && i < colors.Length; i++) px[i] = Fix(colors[i]); }
        public Color32[] GetPixels32() { return (Color32[])px.Clone(); }
        /// <summary>
        /// Empty here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // Nothing is drawn, so the screen shows the main camera's clear colour.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = false)
        {
            // Unity copies from the active render target instead.
            Camera cam = Camera.main;
            Color32 c = Fix(cam != null ? cam.backgroundColor : Color.black);
            int w = (int)source.width, h = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(_h, destY + h); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(_w, destX + w); x++)
                    px[y * _w + x] = c;
        }

        /// <summary>
        /// Always four bytes per pixel in r, g, b, a order whatever the format; Unity returns the
        /// texture's own layout, such as three bytes per pixel for RGB24.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            byte[] b = new byte[px.Length * 4];
            for (int i = 0; i < px.Length; i++) { b[i * 4] = px[i].r; b[i * 4 + 1] = px[i].g; b[i * 4 + 2] = px[i].b; b[i * 4 + 3] = px[i].a; }
            return b;
        }

        // 8-bit RGBA PNG, rows from the top.
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[_h * (1 + _w * 4)];
            int k = 0;
            for (int y = _h - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < _w; x++) { Color32 c = px[y * _w + x]; raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a; }
            }
            var zs = new MemoryStream();
            using (var z = new ZLibStream(zs, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, (uint)_w); BE(ihdr, 4, (uint)_h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", zs.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static uint[] crcTable;
        static void Chunk(Stream s, string type, byte[] data)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int i = 0; i < 8; i++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            byte[] head = new byte[8];
            BE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            byte[] tail = new byte[4];
            BE(tail, 0, crc ^ 0xFFFFFFFFu);
            s.Write(tail, 0, 4);
        }

        internal override Object Clone(Transform parent)
        {
            Texture2D t = (Texture2D)base.Clone(parent);
            t.px = (Color32[])px.Clone();
            return t;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Mesh : Object
    {
        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        /// <summary>
        /// An empty new mesh here; Unity's getter gives a copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get { return _mesh ??= new Mesh(); } set { _mesh = value; } }
    }

    // material and sharedMaterial are the same field here.
    public class Renderer : Component
    {
        Material _material;
        /// <summary>
        /// Unity's getter gives the renderer its own copy; here changes reach every user of the
        /// same material.
        /// </summary>
        public Material material { get { return _material ??= new Material((Shader)null); } set { _material = value; } }
        public Material sharedMaterial { get { return material; } set { _material = value; } }
    }

    public class MeshRenderer : Renderer { }
}
