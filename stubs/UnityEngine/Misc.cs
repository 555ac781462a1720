// Stand-in for the game engine (UnityEngine): cameras, sound, particles, textures, the editor's
// gizmos, web requests and the Android bridge. There is no renderer, speaker or phone here:
// the screen reads blank, sounds are only recorded, gizmos draw nothing and Android calls are logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>An orthographic camera: screen points map onto its view across its rect.</summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;

        public static Camera main => Engine.Live(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = ((p.x / Screen.width - rect.x) / rect.width) * 2 - 1, ny = ((p.y / Screen.height - rect.y) / rect.height) * 2 - 1;
            return transform.position + transform.right * (nx * orthographicSize * Aspect) + transform.up * (ny * orthographicSize) + transform.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float nx = Vector3.Dot(d, transform.right) / (orthographicSize * Aspect), ny = Vector3.Dot(d, transform.up) / orthographicSize;
            return new Vector3(((nx + 1) / 2 * rect.width + rect.x) * Screen.width, ((ny + 1) / 2 * rect.height + rect.y) * Screen.height, Vector3.Dot(d, transform.forward));
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Records what it plays: there is no speaker.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public int oneShots { get; private set; }
        /// <summary>
        /// Play only raises isPlaying, and it stays true until Stop, whereas Unity plays the clip
        /// and clears isPlaying once a clip that does not loop has ended.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            lastOneShot = oneShot;
            oneShots++;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1;
        /// <summary>
        /// Clear, Play and Stop do nothing here, unlike Unity, where they start, stop and remove
        /// particles.
        /// </summary>
        public void Clear() { }
        public void Play() { }
        public void Stop() { }
    }

    public class MeshRenderer : Component { }

    public class MeshFilter : Component { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // The screen is blank: there is no renderer.
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels, 0, pixels.Length);
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>A web request over HttpClient, which follows the HTTP_PROXY setting.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<WWW> inFlight = new List<WWW>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        string body = "", failure;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            foreach (var h in headers ?? new Dictionary<string, string>())
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(request);
            inFlight.Add(this);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public bool isDone => task.IsCompleted;
        public string text => isDone ? body : "";
        public string error => isDone ? failure : null;

        public void Dispose()
        {
            cancel.Cancel();
            inFlight.Remove(this);
        }

        // While a request is in flight, a frame lasts its real 1/60 s, so game time keeps pace with the network.
        internal static void Pace()
        {
            inFlight.RemoveAll(w => w.isDone);
            if (inFlight.Count > 0) Task.WaitAny(inFlight.Select(w => w.task).ToArray(), 16);
        }
    }

    /// <summary>Form data: url-encoded fields, or multipart once binary data is added.</summary>
    public class WWWForm
    {
        /// <summary>
        /// The boundary is one fixed string here, whereas Unity makes a random boundary for each
        /// form.
        /// </summary>
        const string Boundary = "----formboundary7d2a";
        readonly List<(string name, byte[] contents, string fileName, string mimeType)> parts = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => parts.Add((fieldName, Encoding.UTF8.GetBytes(value), null, null));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = "file.dat", string mimeType = "application/octet-stream") =>
            parts.Add((fieldName, contents, fileName, mimeType));

        bool Multipart => parts.Any(p => p.fileName != null);

        public Hashtable headers => new Hashtable
        {
            ["Content-Type"] = Multipart ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", parts.Select(p => Uri.EscapeDataString(p.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(p.contents)))));
                var stream = new MemoryStream();
                foreach (var p in parts)
                {
                    string head = "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\""
                        + (p.fileName == null ? "" : "; filename=\"" + p.fileName + "\"\r\nContent-Type: " + p.mimeType) + "\r\n\r\n";
                    stream.Write(Encoding.UTF8.GetBytes(head));
                    stream.Write(p.contents);
                    stream.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                stream.Write(Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n"));
                return stream.ToArray();
            }
        }
    }

    /// <summary>The Android side is not here: each call is written to the log.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

        public AndroidJavaObject(string className, params object[] args) : this(className, true) => Log("new", args);

        void Log(string member, object[] args) =>
            Debug.Log("android: " + className + "." + member + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j.className : a)) + ")");

        /// <summary>
        /// Any result type other than AndroidJavaObject comes back as its default value (0, false
        /// or null), unlike Unity, which returns the value from the Java side.
        /// </summary>
        static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, true) : default;

        public T GetStatic<T>(string fieldName)
        {
            Log(fieldName, new object[0]);
            return Result<T>(className + "." + fieldName);
        }

        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public void Call(string methodName, params object[] args) => Log(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return Result<T>(className);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
