// Stand-in for UnityEngine's media, rendering and UI holders: plain data, nothing is drawn or heard.
// AudioSource plays for its clip's length (taken from the WAV file), Resources loads from
// StandIn.ResourcesPath, Camera renders a blank image that Texture2D encodes as a real PNG, WWW
// downloads a file:// or http:// URL, and Animator turns a trigger into the animation event that the
// controller asset names, a frame later.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Copies from RenderTexture.active; what a stand-in camera renders is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>Reads the size from a PNG header; other data gives Unity's 8x8 error texture.</summary>
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            width = png ? ReadInt(data, 16) : 8;
            height = png ? ReadInt(data, 20) : 8;
            return png;
        }

        static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

        /// <summary>A real PNG (RGBA, 8 bits) of the texture's size, every pixel blank.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Put(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public void Render() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are dropped, and only the texture is kept; Unity's Sprite keeps both
        /// as its rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, where Unity's Shader.Find returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(Shader shader) { name = shader.name; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }
    }

    public static class RenderSettings { public static Material skybox; }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public class TextMesh : Component { public string text; }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing here, where Unity starts or stops emitting particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        /// <summary>The length of a WAV file: data bytes over bytes per second.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28), data = 0;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                {
                    data = BitConverter.ToInt32(wav, i + 4);
                    break;
                }
            return new AudioClip { name = name, length = (float)data / byteRate };
        }
    }

    /// <summary>isPlaying holds for the clip's length in unscaled time after Play or PlayOneShot.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float endTime = -1f;

        /// <summary>The stand-in's own: the clip last started by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying { get { return Time.unscaledTime < endTime; } }
        public void Play() { Start(clip); }
        public void PlayOneShot(AudioClip shot) { Start(shot); }

        void Start(AudioClip c)
        {
            if (c == null) return;
            lastPlayed = c;
            endTime = Math.Max(endTime, Time.unscaledTime + c.length);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Loads at once: AudioClip from path.wav under StandIn.ResourcesPath.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest { progress = 1f, isDone = true };
            string file = Path.Combine(StandIn.ResourcesPath, path + ".wav");
            // Any other asset type, or a missing file, leaves asset null; Unity's LoadAsync also
            // loads the other asset types it finds under Resources.
            if (typeof(T) == typeof(AudioClip) && File.Exists(file))
                request.asset = AudioClip.FromWav(Path.GetFileName(path), File.ReadAllBytes(file));
            return request;
        }
    }

    /// <summary>Downloads at once in the background; a file:// answer has no headers, as in Unity.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static HttpClient http = new HttpClient();
        readonly Task task;
        byte[] data;

        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) { task = Task.Run(() => Download(url)); }

        async Task Download(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                using (HttpResponseMessage response = await http.GetAsync(uri))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                }
            }
            catch (Exception e)
            {
                // A failure is only logged here, and data stays null; Unity's WWW reports a
                // failure through its error property, which this stub does not have.
                Debug.Log("WWW: " + url + ": " + e.Message);
            }
        }

        public override bool keepWaiting { get { return !task.IsCompleted; } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public void Dispose() { }
    }

    /// <summary>SetTrigger leads, a frame later, to the animation event the controller names.</summary>
    public class Animator : Behaviour
    {
        /// <summary>The stand-in's own: the controller asset's data, which trigger calls which function.</summary>
        [Serializable]
        public class TriggerEvent
        {
            public string trigger;
            public string function;
        }
        public TriggerEvent[] triggerEvents;

        static List<KeyValuePair<Animator, string>> fired = new List<KeyValuePair<Animator, string>>();
        static int firedFrame;

        /// <summary>
        /// The value is ignored here; Unity's Animator stores the parameter so that the
        /// controller's transitions can read it.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { fired.Add(new KeyValuePair<Animator, string>(this, name)); }

        internal static void Step()
        {
            var due = fired.GetRange(0, firedFrame);
            fired.RemoveRange(0, firedFrame);
            firedFrame = fired.Count;
            foreach (var pair in due)
            {
                Animator a = pair.Key;
                if (a == null || !a.isActiveAndEnabled) continue;
                foreach (TriggerEvent e in a.triggerEvents)
                    if (e.trigger == pair.Value) StandIn.Send(a.gameObject, e.function);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field, so any value is kept; Unity's fillAmount clamps what is set to
        /// the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text;
    }

    public class Scrollbar : Behaviour
    {
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}
