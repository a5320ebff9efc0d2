// Host controls of the Unity stand-in: what the engine, the device, the marker tracker and the
// phone's native side do around the project's scripts. Only the host (the example and the tests)
// calls these; the project's code never does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public sealed record Log(string Kind, string Message);
        public sealed record Drawn(string Kind, Rect Rect, Texture Texture, string Text);
        public sealed record JavaCall(string Class, string Method, object[] Args);

        public static readonly List<Log> Logs = new List<Log>();
        public static readonly List<Drawn> Gui = new List<Drawn>();
        public static readonly List<JavaCall> JavaCalls = new List<JavaCall>();
        public static readonly Dictionary<string, object> JavaAnswers = new Dictionary<string, object>();
        public static readonly List<string> LevelsAsked = new List<string>();
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
        public static bool QuitAsked;

        // Everything back to a new, empty scene: a 1024x768 screen at 132 dpi in the Mac editor.
        public static void Reset()
        {
            Scene.Reset();
            Logs.Clear();
            Gui.Clear();
            JavaCalls.Clear();
            JavaAnswers.Clear();
            LevelsAsked.Clear();
            Layers.Clear();
            QuitAsked = false;
            Resources.assets.Clear();
            AssetBundle.registered.Clear();
            Time.now = Time.delta = 0;
            SetScreen(1024, 768, 132);
            Platform = RuntimePlatform.OSXEditor;
            DataPath = PersistentDataPath = "";
            Orientation = DeviceOrientation.Portrait;
            QualitySettings.antiAliasing = 2;
            ClearInput();
        }

        public static RuntimePlatform Platform { set => Application.runtimePlatform = value; }
        public static string DataPath { set => Application.data = value; }
        public static string PersistentDataPath { set => Application.persistentData = value; }
        public static DeviceOrientation Orientation { set => Input.orientation = value; }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.screenWidth = width;
            Screen.screenHeight = height;
            Screen.screenDpi = dpi;
        }

        // One frame of the engine: Start where due, Update, coroutines, then OnGUI. The touches
        // and the click last for this frame only.
        public static void Frame(float deltaTime = 0.1f, params Touch[] touches)
        {
            Time.delta = deltaTime;
            Time.now += deltaTime;
            Input.currentTouches = touches;
            Scene.Frame();
            ClearInput();
        }

        public static void Frames(int count, float deltaTime = 0.1f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        static void ClearInput()
        {
            Input.currentTouches = new Touch[0];
            Input.mouseDown = false;
            Input.keysDown.Clear();
            GUI.click = null;
        }

        public static Touch Touch(float x, float y, TouchPhase phase, float dx = 0, float dy = 0, float deltaTime = 0.1f) =>
            new Touch { touchPosition = new Vector2(x, y), touchDelta = new Vector2(dx, dy), touchPhase = phase, touchDeltaTime = deltaTime };

        // A click at a GUI point (origin top left) for the next frame's buttons.
        public static void Click(float x, float y) => GUI.click = new Vector2(x, y);
        public static void Click(Drawn control) => Click(control.Rect.x + control.Rect.width / 2, control.Rect.y + control.Rect.height / 2);

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        public static void MouseDown(Vector3 position)
        {
            Input.mouse = position;
            Input.mouseDown = true;
        }

        // SendMessage, as the tracker or the native side sends a message to an object.
        public static void Send(GameObject target, string method, object value = null) => Scene.Send(target, method, value, false);

        public static GameObject Object(string name, Transform parent = null)
        {
            var o = new GameObject { name = name };
            if (parent != null) o.transform.parent = parent;
            return o;
        }

        public static Renderer Renderer(GameObject o, params Material[] materials)
        {
            var renderer = o.AddComponent<Renderer>();
            if (materials.Length > 0) renderer.materialArray = materials;
            return renderer;
        }

        public static BoxCollider Box(GameObject o, Vector3 center, Vector3 size)
        {
            var box = o.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return box;
        }

        public static Texture2D Texture(int width, int height, string name = "") => new Texture2D(width, height, name);
        public static Material Material(string name) => new Material { name = name };
        public static AudioClip AudioClip(string name) => new AudioClip { name = name };
        public static AnimationClip AnimationClip(string name) => new AnimationClip { name = name };

        // Prefabs and bundle assets are kept out of the scene: only their copies live there.
        public static void PutPrefab(string path, GameObject prefab) => Resources.assets[path] = AsAsset(prefab);
        public static void PutBundleAsset(string name, GameObject asset) => AssetBundle.registered[name] = AsAsset(asset);

        static GameObject AsAsset(GameObject root)
        {
            foreach (GameObject o in Scene.Tree(root)) o.isAsset = true;
            return root;
        }

        public static bool IsPlaying(AudioSource source) => source.isPlaying;
        public static string Playing(Animation animation) => animation.playing;
        public static IReadOnlyList<string> Queued(Animation animation) => animation.queued;

        public static IEnumerable<string> Errors => Logs.Where(l => l.Kind == "Exception" || l.Kind == "Error").Select(l => l.Message);

        internal static void Write(string kind, object message) => Logs.Add(new Log(kind, message?.ToString() ?? "Null"));
    }
}
