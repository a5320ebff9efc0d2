// The scene chosen for the device, the scene switch and the device classes.
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests : SceneTest
{
    /// <summary>
    /// Only an Android device whose activity reports 10 inches gets the high-quality scene and
    /// antialiasing 2. A 5-inch Android device or the editor gets the low scene and 0, and Java
    /// calls happen only on Android.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, 10.0, "HighQualityScene", 2)]
    [InlineData(RuntimePlatform.Android, 5.0, "LowQualityScene", 0)]
    [InlineData(RuntimePlatform.OSXEditor, 10.0, "LowQualityScene", 0)]
    public void AnAndroidTabletGetsTheHighQualitySceneAndOthersTheLowOne(RuntimePlatform platform, double inches, string scene, int antiAliasing)
    {
        Host.Platform = platform;
        Host.SetScreen(1280, 800, 160);
        Host.JavaAnswers["getScreenSizeInches"] = inches;
        Host.Object("Loader").AddComponent<SceneLoader>();

        Host.Frame();

        Assert.Equal(new[] { scene }, Host.LevelsAsked);
        Assert.Equal(antiAliasing, QualitySettings.antiAliasing);
        Assert.Equal(platform == RuntimePlatform.Android, Host.JavaCalls.Any());
    }

    [Fact]
    public void TheSwitcherLoadsItsSceneWhenEnabled()
    {
        var switcher = Host.Object("Switch").AddComponent<SceneSwitcher>();
        switcher.SceneToLoad = "Christmas";

        switcher.enableScript();

        Assert.Equal(new[] { "Christmas" }, Host.LevelsAsked);
    }

    /// <summary>
    /// With dpi 0 and 100 in class 0 and 160, 240, 326 and 480 in classes 1 to 4, the thresholds
    /// lie between 100 and 160, then between each listed step.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(100, 0)]
    [InlineData(160, 1)]
    [InlineData(240, 2)]
    [InlineData(326, 3)]
    [InlineData(480, 4)]
    public void TheDensityClassFollowsTheDpi(float dpi, int densityClass)
    {
        Host.SetScreen(1024, 768, dpi);

        Assert.Equal(densityClass, DeviceInspectorPlugin.getDeviceResType());
    }

    [Fact]
    public void RetinaAndHDPIAreAndroidRulesFromTheDensity()
    {
        // Off Android neither flag is set at any dpi. On Android, 240 dpi is both retina and HDPI,
        // 326 is retina only, and 160 is not retina.
        Host.SetScreen(1024, 768, 240);
        Assert.False(DeviceInspectorPlugin.isRetinaDevice());
        Assert.False(DeviceInspectorPlugin.isAndroidHDPI());

        Host.Platform = RuntimePlatform.Android;
        Assert.True(DeviceInspectorPlugin.isRetinaDevice());
        Assert.True(DeviceInspectorPlugin.isAndroidHDPI());
        Host.SetScreen(1024, 768, 326);
        Assert.True(DeviceInspectorPlugin.isRetinaDevice());
        Assert.False(DeviceInspectorPlugin.isAndroidHDPI());
        Host.SetScreen(1024, 768, 160);
        Assert.False(DeviceInspectorPlugin.isRetinaDevice());
    }

    /// <summary>
    /// All three screens are at 132 dpi. 1024 by 768 keeps both plain icons, 2048 by 1536 doubles
    /// only the info icon, and 960 by 640 doubles both.
    /// </summary>
    [Theory]
    [InlineData(1024, 768, "info", "camera")]
    [InlineData(2048, 1536, "info2x", "camera")]
    [InlineData(960, 640, "info2x", "camera2x")]
    public void IconsAreDoubledOnRetinaScreensAndTheCameraOnlyOnPhones(int width, int height, string info, string camera)
    {
        Host.SetScreen(width, height, 132);
        GUIDeviceImages images = MainCamera();

        Assert.Equal((info, camera), (images.getInfoIconTexture().name, images.getCameraIconTexture().name));
    }
}
