// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Nothing is drawn: each
// control is recorded with its screen rectangle (after window, area and scroll view offsets) for
// the host to read, and a button answers true when the host clicked inside it this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public GUIStyle() { }
    }

    public sealed class GUISkin : Object
    {
        internal GUISkin() { }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public enum ScaleMode
    {
        StretchToFill
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        static Vector2 offset;
        internal static Vector2? click;

        public static GUISkin skin { get; set; }
        public static Matrix4x4 matrix { get; set; }

        internal static void BeginFrame()
        {
            Host.Gui.Clear();
            offsets.Clear();
            offset = new Vector2(0, 0);
            GUILayout.areas.Clear();
        }

        internal static void Push(float x, float y)
        {
            offsets.Push(offset);
            offset = new Vector2(offset.x + x, offset.y + y);
        }

        internal static void Pop() => offset = offsets.Pop();

        internal static Rect Record(string kind, Rect rect, Texture texture, string text)
        {
            var onScreen = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            Host.Gui.Add(new Host.Drawn(kind, onScreen, texture, text));
            return onScreen;
        }

        // The first button under the click takes it, as the one that uses the event in Unity.
        internal static bool Pressed(Rect onScreen)
        {
            if (click is Vector2 point && onScreen.Contains(point))
            {
                click = null;
                return true;
            }
            return false;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Record("Window", clientRect, null, text);
            Push(clientRect.x, clientRect.y);
            try { func(id); }
            finally { Pop(); }
            return clientRect;
        }

        // The position stays within the content: on each axis from 0 to the content's size less the view's.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            scrollPosition = new Vector2(Within(scrollPosition.x, viewRect.width - position.width), Within(scrollPosition.y, viewRect.height - position.height));
            Record("ScrollView", position, null, null);
            Push(position.x - scrollPosition.x, position.y - scrollPosition.y);
            return scrollPosition;
        }

        static float Within(float position, float overflow) => System.Math.Clamp(position, 0, System.Math.Max(0, overflow));

        public static void EndScrollView() => Pop();

        public static bool Button(Rect position, Texture image) => Button(position, image, null);

        public static bool Button(Rect position, Texture image, GUIStyle style) => Pressed(Record("Button", position, image, null));

        public static void Box(Rect position, Texture image, GUIStyle style) => Record("Box", position, image, null);

        public static void DrawTexture(Rect position, Texture image) => Record("DrawTexture", position, image, null);

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) =>
            Record("DrawTexture", position, image, null);
    }

    // Layout areas stack their buttons top to bottom, each as wide as the area.
    public static class GUILayout
    {
        const float ButtonHeight = 21, Spacing = 4;
        internal static readonly Stack<(float width, float y)> areas = new Stack<(float, float)>();

        public static void BeginArea(Rect screenRect)
        {
            GUI.Push(screenRect.x, screenRect.y);
            areas.Push((screenRect.width, 0));
        }

        public static void EndArea()
        {
            areas.Pop();
            GUI.Pop();
        }

        public static void BeginVertical(params GUILayoutOption[] options) { }

        public static void EndVertical() { }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            (float width, float y) = areas.Pop();
            areas.Push((width, y + ButtonHeight + Spacing));
            return GUI.Pressed(GUI.Record("Button", new Rect(0, y, width, ButtonHeight), null, text));
        }
    }

    public static class GUIUtility
    {
        // Turns GUI.matrix in Unity; with nothing drawn there is nothing to turn.
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }
}
