// Stand-in for the Unity engine's rendering types. Textures keep real pixels and encode real
// PNGs; Camera.Render draws nothing (the renderer is not rebuilt), though cameras still tell which
// renderers they see, and AudioSource plays for the clip's length by the frame clock, with no
// sound device.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Object
    {
        internal Color[] pixels;
        public int width { get; }
        public int height { get; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain arguments are ignored here; pixels are always kept as Color
        /// values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        /// <summary>
        /// Empty in this stub because pixels are read straight from the array, whereas Unity
        /// uploads the changes to the GPU here.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads the active RenderTexture, which stays black since nothing is rendered.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>An 8-bit RGBA PNG, the bottom row last as the format wants.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    foreach (var f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Math.Clamp(f, 0, 1) * 255));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len);
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(len, 0, (int)~crc);
            s.Write(len);
        }

        /// <summary>Reads an 8-bit, non-interlaced grey, RGB or RGBA PNG.</summary>
        internal static Texture2D DecodePNG(byte[] png)
        {
            int Int(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            int w = Int(16), h = Int(20), channels = png[25] switch { 0 => 1, 4 => 2, 2 => 3, _ => 4 };
            var idat = new MemoryStream();
            for (int at = 8; at < png.Length; at += Int(at) + 12)
                if (Encoding.ASCII.GetString(png, at + 4, 4) == "IDAT") idat.Write(png, at + 8, Int(at));
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var data = raw.ToArray();
            int stride = w * channels;
            var prev = new byte[stride];
            var tex = new Texture2D(w, h);
            for (int row = 0; row < h; row++)
            {
                var line = new byte[stride];
                int filter = data[row * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int predictor = filter switch
                    {
                        1 => a, 2 => b, 3 => (a + b) / 2,
                        4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c,
                        _ => 0
                    };
                    line[i] = (byte)(data[row * (stride + 1) + 1 + i] + predictor);
                }
                for (int x = 0; x < w; x++)
                {
                    float V(int k) => line[x * channels + Math.Min(k, channels - 1)] / 255f;
                    tex.pixels[(h - 1 - row) * w + x] = channels < 3
                        ? new Color(V(0), V(0), V(0), channels == 2 ? V(1) : 1)
                        : new Color(V(0), V(1), V(2), channels == 4 ? V(3) : 1);
                }
                prev = line;
            }
            return tex;
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The size and depth are ignored in this stub, whereas Unity allocates a texture of that
        /// size.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored in this stub, unlike Unity; Renderer.bounds always treats
        /// the bottom-left corner as the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Font : Object
    {
        [SerializeField] Material m_Material;
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material { get => m_Material; set => m_Material = value; }

        /// <summary>
        /// The sprite at 100 pixels a unit from its bottom-left corner, the pivot every Sprite.Create
        /// here gives; a point for a renderer with no sprite.
        /// </summary>
        internal Bounds bounds
        {
            get
            {
                var rect = (this as SpriteRenderer)?.sprite?.rect ?? default;
                var scale = transform.lossyScale;
                var size = new Vector3(rect.width / 100 * scale.x, rect.height / 100 * scale.y, 0);
                return new Bounds(transform.position + size / 2, size);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;
        public string text { get => m_Text; set => m_Text = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Font font { get => m_Font; set => m_Font = value; }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        /// <summary>Shows nothing: the renderer is not rebuilt.</summary>
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5;
        [SerializeField] int m_CullingMask = -1;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>Draws nothing: the renderer is not rebuilt.</summary>
        public void Render() { }

        /// <summary>Renderers stand on the world's layers; layer 5 is the UI's.</summary>
        internal bool DrawsWorld => (cullingMask & ~(1 << 5)) != 0;

        /// <summary>Whether the view, position ± orthographicSize × aspect by ± orthographicSize, overlaps the bounds.</summary>
        internal bool Sees(Bounds b)
        {
            var p = transform.position;
            var half = HalfView;
            return b.max.x >= p.x - half.x && b.min.x <= p.x + half.x && b.max.y >= p.y - half.y && b.min.y <= p.y + half.y;
        }

        /// <summary>Half the orthographic view: orthographicSize × aspect by orthographicSize.</summary>
        Vector2 HalfView => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        /// <summary>For an orthographic camera looking along z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            var half = HalfView;
            return new Vector3((d.x / half.x + 1) / 2 * Screen.width, (d.y / half.y + 1) / 2 * Screen.height, d.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        /// <summary>The length from a PCM WAV header: data bytes over bytes a second.</summary>
        internal static AudioClip FromWav(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28), at = 12, dataSize = 0;
            while (at + 8 <= wav.Length)
            {
                int size = BitConverter.ToInt32(wav, at + 4);
                if (Encoding.ASCII.GetString(wav, at, 4) == "data") { dataSize = size; break; }
                at += 8 + size;
            }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        float startTime;
        bool playing;
        [SerializeField] AudioClip m_Clip;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        /// <summary>
        /// Only stored in this stub: nothing starts playback on Awake, whereas Unity plays the clip
        /// then.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// Pitch does not change how long playback lasts in this stub, whereas in Unity it changes
        /// playback speed and so the time until the clip ends.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;
    }
}
