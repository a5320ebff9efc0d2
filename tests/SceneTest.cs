// What every test's scene starts from: a reset stand-in engine, the app's GUI shown, a data folder
// of its own, and the pieces a scene is built of.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("viewer-test").FullName;

    protected SceneTest()
    {
        Host.Reset();
        Host.DataPath = Data;
        Host.PersistentDataPath = Data;
        GUIManager.showAllGUI();
        GUIManager.setRectCam(new Rect());
        GUIManager.setRectInfo(new Rect());
        GUIManager.setRectShare(new Rect());
    }

    public void Dispose() => Directory.Delete(Data, true);

    protected void Write(string path, string text)
    {
        string full = Path.Combine(Data, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, text);
    }

    // The main camera, ten units above the origin looking down, with blank GUI textures.
    protected static GUIDeviceImages MainCamera()
    {
        GameObject camera = Host.Object("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, 0);
        camera.transform.eulerAngles = new Vector3(90, 0, 0);
        var images = camera.AddComponent<GUIDeviceImages>();
        images.infoIcon = Host.Texture(64, 64, "info");
        images.info2xIcon = Host.Texture(128, 128, "info2x");
        images.cameraIcon = Host.Texture(48, 48, "camera");
        images.camera2xIcon = Host.Texture(96, 96, "camera2x");
        images.spinnerIcon = Host.Texture(40, 40, "spinner");
        images.spinner2xIcon = Host.Texture(80, 80, "spinner2x");
        return images;
    }

    protected static GameObject Model(string name, Transform parent = null)
    {
        GameObject model = Host.Object(name, parent);
        Host.Renderer(model);
        return model;
    }

    protected static string[] Shown(GameObject root) =>
        root.transform.GetComponentsInChildren<Renderer>().Where(r => r.enabled && r.gameObject != root).Select(r => r.name).ToArray();

    // The tracker loses the marker at start, then finds it.
    protected static void TrackerHidesThenShows(GameObject target)
    {
        ShowOrHideGameObject.hideObject(target);
        Host.Frame();
        ShowOrHideGameObject.showObject(target);
        Host.Frame();
    }

    // Two fingers moving sideways by dx pixels in all, the last step as they lift.
    protected static void Swipe(float dx)
    {
        float step = Math.Sign(dx) * 10;
        Host.Frame(0.1f, Host.Touch(600, 420, TouchPhase.Began), Host.Touch(600, 340, TouchPhase.Began));
        Host.Frame(0.1f, Host.Touch(600 + step, 420, TouchPhase.Moved, step), Host.Touch(600 + step, 340, TouchPhase.Moved, step));
        Host.Frame(0.1f, Host.Touch(600 + dx, 420, TouchPhase.Ended, dx - step), Host.Touch(600 + dx, 340, TouchPhase.Ended, dx - step));
    }

    // A swipe to the next (or previous) model in portrait, and the frames its slide takes.
    protected static void Next() => SwipeAndSlide(-250);
    protected static void Previous() => SwipeAndSlide(250);

    static void SwipeAndSlide(float dx)
    {
        Swipe(dx);
        Host.Frames(30);
    }

    protected static Host.Drawn Button(Texture texture) => Host.Gui.FirstOrDefault(d => d.Kind == "Button" && d.Texture == texture);
    protected static Host.Drawn Button(string text) => Host.Gui.FirstOrDefault(d => d.Kind == "Button" && d.Text == text);
}
