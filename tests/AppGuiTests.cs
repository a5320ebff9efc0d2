// The app's buttons, the screenshot, the overlays, sounds and the small helpers.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so every test gets its own main camera with
/// GUIDeviceImages, and AppGUI and Screenshot are added to that same object.
/// </summary>
public class AppGuiTests : SceneTest
{
    /// <summary>
    /// This is the activity class the buttons are expected to reach. Without the share menu, the
    /// expected class name instead ends in .currentActivity, as the stub's GetStatic names a static
    /// object field.
    /// </summary>
    const string Activity = "com.zenrerix.ar.icaganer.iCaganerMain";
    readonly GUIDeviceImages images;
    readonly AppGUI app;
    readonly Screenshot screenshot;

    public AppGuiTests()
    {
        images = MainCamera();
        app = images.gameObject.AddComponent<AppGUI>();
        screenshot = images.gameObject.AddComponent<Screenshot>();
    }

    /// <summary>
    /// This is the path the camera-button test expects the capture to be written to.
    /// </summary>
    string Saved => Path.Combine(Data, "screenshot.png");

    [Fact]
    public void TheShareButtonSitsTopRightAndMakesTheAndroidCall()
    {
        // One frame draws the buttons into Host.Gui, so they can be found and clicked.
        Host.Frame();
        Host.Drawn share = Button(images.infoIcon);
        Assert.Equal(new Rect(1024 - 64, 0, 64, 64), share.Rect);
        // The camera button is 48 pixels square and 23 from the right edge, so x is 1024 - 71 =
        // 953. Its bottom sits at 768 / 1.4, about 548.6, which puts its top near 500.6.
        Assert.Equal(new Rect(1024 - 23 - 48, 768 / 1.4f - 48, 48, 48), Button(images.cameraIcon).Rect);

        // A frame follows the click so the button code can act on it before the recorded Java
        // calls are checked.
        Host.Click(share);
        Host.Frame();

        Assert.Contains(Host.JavaCalls, c => c.Class == Activity && c.Method == "openInfoApp");
    }

    [Fact]
    public void OnAnAndroidPhoneTheShareButtonIsScaledByItsDensity()
    {
        // On Android at 160 dpi the info2x icon is drawn, yet its rect is still 64 square against
        // the right edge of the 1280-wide screen.
        Host.Platform = RuntimePlatform.Android;
        Host.SetScreen(1280, 800, 160);
        Host.Frame();

        Assert.Equal(new Rect(1280 - 64, 0, 64, 64), Button(images.info2xIcon).Rect);
    }

    [Fact]
    public void WithoutTheShareMenuTheInfoButtonCallsTheActivity()
    {
        app.ShowShareMenu = false;
        Host.Frame();

        Host.Click(Button(images.infoIcon));
        Host.Frame();

        Assert.Contains(Host.JavaCalls, c => c.Class == Activity + ".currentActivity" && c.Method == "openInfoApp");
    }

    [Fact]
    public void EscapeAsksToQuit()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Frame();

        Assert.True(Host.QuitAsked);
    }

    [Fact]
    public void TheCameraButtonSavesAScreenshotWithTheGUIHiddenAndShares()
    {
        // A stale file is written first, so the check one frame after the press shows the old
        // capture has been removed before the new one is made.
        File.WriteAllText(Saved, "old");
        Host.Frame();
        Host.Click(Button(images.cameraIcon));

        Host.Frame();
        Assert.False(GUIManager.canShowAllGUI());
        Assert.False(File.Exists(Saved));

        // Three frames later nothing is drawn and the capture exists. A PNG's width and height are
        // big-endian in bytes 16 to 19 and 20 to 23, and for sizes under 65536 the last two bytes
        // suffice: 1024 is 4, 0 and 768 is 3, 0.
        Host.Frames(3);
        Assert.Empty(Host.Gui);
        byte[] png = File.ReadAllBytes(Saved);
        Assert.Equal(1024, png[18] << 8 | png[19]);
        Assert.Equal(768, png[22] << 8 | png[23]);

        // Eight frames on, the GUI is back and the screenshot is idle. The activity must have
        // received exactly the loading call and then the share call, in that order.
        Host.Frames(8);
        Assert.True(GUIManager.canShowAllGUI());
        Assert.False(screenshot.isWorking());
        Assert.Equal(new[] { "openLoadingShareImage", "openShareImage" }, Host.JavaCalls.Select(c => c.Method));
    }

    [Fact]
    public void WithTheGUIKeptTheSpinnerShowsAndASecondPressStartsNothing()
    {
        // With the GUI kept, a spinner takes the camera button's place two frames after the press.
        // Clicking the spinner must start no second capture, so only one loading call may be
        // recorded.
        screenshot.hideGUIWhenTakingScreenshot = false;
        Host.Frame();
        Host.Click(Button(images.cameraIcon));
        Host.Frame();
        Host.Frame();

        Host.Click(Button(images.spinnerIcon));
        Host.Frame();

        Assert.True(GUIManager.canShowAllGUI());
        Assert.Single(Host.JavaCalls, c => c.Method == "openLoadingShareImage");
    }

    [Fact]
    public void PicturesAreDrawnOnlyWhileTheGUIIsHidden()
    {
        GameObject overlay = Host.Object("Overlay");
        var picture = overlay.AddComponent<ScreenshotWithPicture>();
        picture.pictureToOverlayIPhone2x = Host.Texture(300, 200);
        var frame = overlay.AddComponent<AddPictureFrame>();
        frame.PhoneFrame5 = Host.Texture(640, 960);
        Host.Frame();
        // While the GUI shows, neither overlay draws a texture.
        Assert.DoesNotContain(Host.Gui, d => d.Kind == "DrawTexture");

        // With the GUI hidden and bottom-right alignment, the 300 by 200 picture lands at 1024 -
        // 300 = 724 and 768 - 200 = 568. The 640 by 960 frame is stretched over the whole 1024 by
        // 768 screen.
        GUIManager.hideAllGUI();
        picture.topLeftAlign = false;
        picture.bottomRightAlign = true;
        Host.Frame();
        Assert.Equal(new Rect(1024 - 300, 768 - 200, 300, 200), Host.Gui.Single(d => d.Texture == picture.pictureToOverlayIPhone2x).Rect);
        Assert.Equal(new Rect(0, 0, 1024, 768), Host.Gui.Single(d => d.Texture == frame.PhoneFrame5).Rect);

        // With both alignment flags cleared, the picture falls back to a 10-pixel margin at the
        // top left, and a warning is expected in the log.
        picture.bottomRightAlign = false;
        Host.Frame();
        Assert.Equal(new Rect(10, 10, 300, 200), Host.Gui.Single(d => d.Texture == picture.pictureToOverlayIPhone2x).Rect);
        Assert.Contains(Host.Logs, l => l.Kind == "Warning");
    }

    [Fact]
    public void TheLightReferenceShowsUntilTheModelStartsHiding()
    {
        GameObject lamp = Model("Lamp");
        var light = lamp.AddComponent<LightReference>();
        light.reference = Host.Texture(100, 50);
        light.bgReference = Host.Texture(300, 60);
        Host.Frame();
        // Each expected third value is x plus the texture's width (23 + 300 = 323, 63 + 100 =
        // 163), and the heights are those of the textures.
        Assert.Equal(new Rect(23, 0, 323, 60), Host.Gui.Single(d => d.Texture == light.bgReference).Rect);
        Assert.Equal(new Rect(63, 0, 163, 50), Host.Gui.Single(d => d.Texture == light.reference).Rect);

        // Once the hiding message reaches the model, the reference texture is no longer drawn,
        // although the test leaves the background unchecked.
        Host.Send(lamp, "hiddingAnimationDidStart");
        Host.Frame();
        Assert.DoesNotContain(Host.Gui, d => d.Texture == light.reference);
    }

    [Fact]
    public void TheLightReferenceTurnsItselfOffWhenEnabledOnAHiddenModel()
    {
        GameObject lamp = Model("Lamp");
        var light = lamp.AddComponent<LightReference>();
        lamp.renderer.enabled = false;

        // The renderer was switched off before this call, so enabling the script must leave it
        // disabled.
        light.enableScript();

        Assert.False(light.enabled);
    }

    [Fact]
    public void E6_E7_SoundsTheInstructionsCallAndThePoseLog()
    {
        GameObject marker = Host.Object("Marker");
        var sounds = marker.AddComponent<playSounds>();
        sounds.audioBtn = Host.AudioClip("click");
        sounds.audioCamera = Host.AudioClip("shutter");
        marker.AddComponent<loadInstructions_Android>();
        var filter = marker.AddComponent<FlickeringFilter>();
        filter.targetObject = Host.Object("ARCamera");
        filter.targetObject.transform.position = new Vector3(1, 2, 3);
        Host.Frame();

        // These are static calls that set and play the clip of the marker's AudioSource, first the
        // button clip and then the shutter clip.
        playSounds.playBtnSound();
        AudioSource source = marker.GetComponent<AudioSource>();
        Assert.Same(sounds.audioBtn, source.clip);
        Assert.True(Host.IsPlaying(source));
        playSounds.playCameraSound();
        Assert.Same(sounds.audioCamera, source.clip);

        // The only Java call in this setup is showInstructions with a single false argument.
        Host.JavaCall call = Assert.Single(Host.JavaCalls);
        Assert.Equal(("showInstructions", false), (call.Method, (bool)call.Args.Single()));

        // Only the start of the line is matched, so any text after the camera position is allowed.
        Assert.Contains(Host.Logs, l => l.Message.StartsWith("Camera Pos = (1.0, 2.0, 3.0)"));
    }
}
