// The host's part of a scene: the camera with its GUI and the prefab model viewer, built in code
// as a Unity scene would hold them. The tracker hides the viewer (tracking lost at start), then
// shows it; a two-finger swipe and a click on the left arrow follow, and after each step the
// model shown is printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        string data = Path.Combine(Path.GetTempPath(), "viewer-example");
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
        File.WriteAllText(Path.Combine(data, "StreamingAssets", "lamps.allinone"), "Lamp_A\nLamp_B\nLamp_C");
        Host.DataPath = data;
        Host.PersistentDataPath = data;

        GameObject camera = Host.Object("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, 0);
        camera.transform.eulerAngles = new Vector3(90, 0, 0);
        var images = camera.AddComponent<GUIDeviceImages>();
        images.infoIcon = images.info2xIcon = Host.Texture(64, 64, "info");
        images.cameraIcon = images.camera2xIcon = Host.Texture(64, 64, "camera");
        images.spinnerIcon = images.spinner2xIcon = Host.Texture(64, 64, "spinner");
        camera.AddComponent<AppGUI>();
        camera.AddComponent<Screenshot>();

        foreach (string name in new[] { "Lamp_A", "Lamp_B", "Lamp_C" })
        {
            GameObject prefab = Host.Object(name);
            Host.Renderer(prefab);
            Host.PutPrefab("Lamps/" + name, prefab);
        }
        GameObject viewer = Host.Object("Viewer");
        var allInOne = viewer.AddComponent<_T_AllInOne_Prefabs>();
        allInOne.PathToPrefabs = "Lamps";
        allInOne.AllInOneConfigFile = "lamps.allinone";

        ShowOrHideGameObject.hideObject(viewer);
        Host.Frame();
        ShowOrHideGameObject.showObject(viewer);
        Host.Frame();
        Print("marker found", viewer);

        Host.Frame(0.1f, Host.Touch(600, 420, TouchPhase.Began), Host.Touch(600, 340, TouchPhase.Began));
        Host.Frame(0.1f, Host.Touch(590, 420, TouchPhase.Moved, -10), Host.Touch(590, 340, TouchPhase.Moved, -10));
        Host.Frame(0.1f, Host.Touch(350, 420, TouchPhase.Ended, -240), Host.Touch(350, 340, TouchPhase.Ended, -240));
        Host.Frames(30);
        Print("two-finger swipe to the left", viewer);

        Host.Click(Host.Gui.First(d => d.Kind == "Button" && d.Rect.x <= 0));
        Host.Frames(30);
        Print("left arrow clicked", viewer);
    }

    static void Print(string step, GameObject viewer)
    {
        var shown = viewer.transform.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => r.name);
        Console.WriteLine($"{step}: model shown {string.Join(", ", shown)}");
    }
}
