// Stand-in for the Unity engine (UnityEngine): input, screen, time, application, logging,
// resources, WWW and asset bundles, and the Android bridge to the app's Java activity. What the
// device would report is set by the host (see Host.cs); what the code asks of the platform is
// recorded for the host to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended = 3,
        Canceled
    }

    public struct Touch
    {
        internal Vector2 touchPosition, touchDelta;
        internal float touchDeltaTime;
        internal TouchPhase touchPhase;

        public Vector2 position => touchPosition;
        public Vector2 deltaPosition => touchDelta;
        public float deltaTime => touchDeltaTime;
        public TouchPhase phase => touchPhase;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public static class Input
    {
        internal static Touch[] currentTouches = new Touch[0];
        internal static DeviceOrientation orientation;
        internal static Vector3 mouse;
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static DeviceOrientation deviceOrientation => orientation;
        public static int touchCount => currentTouches.Length;
        public static Touch[] touches => currentTouches.ToArray();
        public static Touch GetTouch(int index) => currentTouches[index];
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 can ever report a press in this stub; Unity also reports the right and
        /// middle buttons (1 and 2).
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen
    {
        internal static int screenWidth, screenHeight;
        internal static float screenDpi;

        public static int width => screenWidth;
        public static int height => screenHeight;
        public static float dpi => screenDpi;
    }

    public static class Time
    {
        internal static float now, delta;

        public static float time => now;
        public static float deltaTime => delta;
        /// <summary>
        /// This is fixed at 1/3 and cannot be set here, while Unity lets the game assign its own
        /// limit.
        /// </summary>
        public static float maximumDeltaTime => 1f / 3f;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public sealed class AsyncOperation
    {
        internal AsyncOperation() { }
    }

    public static class Application
    {
        internal static RuntimePlatform runtimePlatform;
        internal static string data = "", persistentData = "";

        public static RuntimePlatform platform => runtimePlatform;
        public static bool isEditor => runtimePlatform == RuntimePlatform.OSXEditor || runtimePlatform == RuntimePlatform.WindowsEditor;
        public static string dataPath => data;
        public static string persistentDataPath => persistentData;

        /// <summary>
        /// The level name is only recorded for the host here; Unity starts loading that level.
        /// </summary>
        public static void LoadLevel(string name) => Host.LevelsAsked.Add(name);

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Host.LevelsAsked.Add(levelName);
            return new AsyncOperation();
        }

        public static void Quit() => Host.QuitAsked = true;

        // No renderer here: the capture is a blank image of the screen's size.
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Png.Blank(Screen.width, Screen.height));
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Write("Log", message);
        public static void LogWarning(object message) => Host.Write("Warning", message);
        public static void LogError(object message) => Host.Write("Error", message);
        internal static void LogException(Exception e) => Host.Write("Exception", e);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;

        public static Object Load(string path, Type systemTypeInstance) =>
            Load(path) is Object asset && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;

        // Nothing is held in memory beyond what the host put here.
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public sealed class AssetBundleRequest
    {
        readonly Object loaded;

        internal AssetBundleRequest(Object asset) { loaded = asset; }

        public Object asset => loaded;
    }

    // A bundle file lists the names of the assets it holds, one a line; the assets themselves are
    // the objects the host registered under those names.
    public sealed class AssetBundle : Object
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        readonly string[] assetNames;
        bool unloaded;

        internal AssetBundle(string[] names) { assetNames = names; }

        public Object Load(string name) =>
            !unloaded && assetNames.Contains(name) && registered.TryGetValue(name, out Object asset) ? asset : null;

        public AssetBundleRequest LoadAsync(string name, Type type) =>
            new AssetBundleRequest(Load(name) is Object asset && type.IsInstanceOfType(asset) ? asset : null);

        public void Unload(bool unloadAllLoadedObjects) => unloaded = true;
    }

    // Reads file:// URLs and jar:file://archive!/entry (an entry of a zip archive, as inside an APK)
    // at once; a missing file gives an error and null results.
    public sealed class WWW : IDisposable
    {
        readonly string url;
        readonly byte[] bytes;
        readonly string failure;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                bytes = Read(url);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                failure = "Couldn't open " + url + ": " + e.Message;
            }
        }

        static byte[] Read(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                string[] parts = url.Substring("jar:file://".Length).Split("!/", 2);
                using ZipArchive archive = ZipFile.OpenRead(Uri.UnescapeDataString(parts[0]));
                ZipArchiveEntry entry = archive.GetEntry(parts[1]) ?? throw new FileNotFoundException("no entry " + parts[1]);
                using var stream = new MemoryStream();
                using (Stream input = entry.Open()) input.CopyTo(stream);
                return stream.ToArray();
            }
            if (url.StartsWith("file://")) return File.ReadAllBytes(Uri.UnescapeDataString(url.Substring("file://".Length)));
            throw new IOException("only file and jar:file URLs are read here");
        }

        public bool isDone => true;
        public string error => failure;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);

        public Texture2D texture => Png.Size(bytes) is (int w, int h) ? new Texture2D(w, h, "") : null;

        public AssetBundle assetBundle =>
            bytes != null && url.EndsWith(".unity3d")
                ? new AssetBundle(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray())
                : null;

        public void Dispose() { }
    }

    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static (int, int)? Size(byte[] data)
        {
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(Signature)) return null;
            return (BigEndian(data, 16), BigEndian(data, 20));
        }

        static int BigEndian(byte[] d, int at) => d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3];

        // An 8-bit grey image, all black.
        internal static byte[] Blank(int width, int height)
        {
            using var output = new MemoryStream();
            output.Write(Signature);
            var header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            Chunk(output, "IHDR", header);
            using (var pixels = new MemoryStream())
            {
                using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                    zlib.Write(new byte[(width + 1) * height]);
                Chunk(output, "IDAT", pixels.ToArray());
            }
            Chunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        static void Put(byte[] d, int at, int value)
        {
            for (int i = 0; i < 4; i++) d[at + i] = (byte)(value >> (24 - 8 * i));
        }

        static void Chunk(Stream output, string type, byte[] data)
        {
            var head = new byte[4];
            Put(head, 0, data.Length);
            output.Write(head);
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            output.Write(typed);
            Put(head, 0, (int)Crc(typed));
            output.Write(head);
        }

        static uint Crc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// This always answers 0 and attaches nothing, whereas Unity attaches the calling thread to
        /// the Java VM.
        /// </summary>
        public static int AttachCurrentThread() => 0;
    }

    // A Java class or object of the app's Android activity: every call is recorded for the host,
    // and answers what the host chose for that method, else the type's default.
    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName) =>
            typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(className + "." + fieldName) : Answer<FieldType>(fieldName);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Host.JavaCalls.Add(new Host.JavaCall(className, methodName, args));
            return Answer<ReturnType>(methodName);
        }

        /// <summary>
        /// The call is only recorded here, with no Java code run, while Unity invokes the method on
        /// the Java object.
        /// </summary>
        public void Call(string methodName, params object[] args) => Host.JavaCalls.Add(new Host.JavaCall(className, methodName, args));

        static T Answer<T>(string name) =>
            Host.JavaAnswers.TryGetValue(name, out object answer) ? (T)Convert.ChangeType(answer, typeof(T)) : default;
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
