// The model viewer from asset bundles.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test has a main camera with GUIDeviceImages and a Viewer carrying _T_AllInOne. That
/// component reads the list named after PathToPrefabs and scales loaded models by 2.
/// </summary>
public class BundleViewerTests : SceneTest
{
    readonly GUIDeviceImages images;
    readonly GameObject viewer;
    readonly _T_AllInOne allInOne;

    public BundleViewerTests()
    {
        images = MainCamera();
        viewer = Host.Object("Viewer");
        allInOne = viewer.AddComponent<_T_AllInOne>();
        allInOne.PathToPrefabs = "Lamps";
        allInOne.ScaleAllModelsBy = 2;
    }

    // Three bundles b0..b2 listed in StreamingAssets, each holding a model of that name.
    void ListBundles(params string[] missing) => ListBundlesIn("StreamingAssets", "b0\nb1\nb2", missing);

    void ListBundlesIn(string folder, string list, params string[] missing)
    {
        Write($"{folder}/Lamps.allinone", list);
        foreach (string name in new[] { "b0", "b1", "b2" })
        {
            if (!missing.Contains(name)) Write($"{folder}/AssetBundles/{name}.unity3d", name);
            Host.PutBundleAsset(name, Model(name));
        }
    }

    /// <summary>
    /// Instantiated copies carry Unity's (Clone) suffix, so they are looked up by bundle name plus
    /// that suffix.
    /// </summary>
    GameObject Loaded(string name) => GameObject.Find(name + "(Clone)");

    [Fact]
    public void TheFirstBundleShowsUnderTheViewerScaledAndTheNextWaitsHidden()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);

        Assert.Equal(new[] { "b0(Clone)" }, Shown(viewer));
        Assert.Equal(viewer.transform, Loaded("b0").transform.parent);
        Assert.Equal(new Vector3(2, 2, 2), Loaded("b0").transform.localScale);
        Assert.True(ShowOrHideGameObject.isObjectHidden(Loaded("b1")));
        // The first model must be instantiated synchronously before the next bundle's file is
        // asked for, so its log line must precede the first line naming /b1.unity3d.
        int At(string text) => Host.Logs.FindIndex(l => l.Message.Contains(text));
        Assert.True(At("Sync Instantiated! [b0]") < At("/b1.unity3d"));
    }

    [Fact]
    public void OffTheEditorsBundlesComeFromRawAndCRLFLinesNameJustTheBundles()
    {
        // Off the editor the list and bundles come from Raw. The CRLF list with a trailing line
        // break must still count exactly three models.
        Host.Platform = RuntimePlatform.Android;
        ListBundlesIn("Raw", "b0\r\nb1\r\nb2\r\n");
        TrackerHidesThenShows(viewer);

        Assert.Equal(new[] { "b0(Clone)" }, Shown(viewer));
        Assert.Equal(3, allInOne.getTotalNumOfModels());
    }

    [Fact]
    public void AMissingBundleIsLoggedAndNothingShowsInItsPlace()
    {
        // Only b0's file is left out, so its sync load logs a null bundle and nothing is shown,
        // while b1 still loads behind it.
        ListBundles("b0");
        TrackerHidesThenShows(viewer);

        Assert.Contains(Host.Logs, l => l.Message == "AssetBundle (sync loading) is null: b0");
        Assert.Empty(Shown(viewer));
        Assert.NotNull(Loaded("b1"));
    }

    [Fact]
    public void SwipesPastTheThresholdMoveOnAndUnloadWhatLeavesTheWindow()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        GameObject first = Loaded("b0");

        // Each Next steps one model on. Unity objects compare equal to null once destroyed, which
        // is why == and != are used here instead of Assert.Null: b0 survives one step and is
        // unloaded after two.
        Next();
        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
        Assert.True(first != null);

        Next();
        Assert.Equal(new[] { "b2(Clone)" }, Shown(viewer));
        Assert.True(first == null);

        Previous();
        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void TheModelFollowsTheFingersAndAShortSwipeSlidesItBack()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        Vector3 start = Loaded("b0").transform.position;

        // Two touches 80 pixels apart begin together. When both move 10 pixels left, the model's x
        // must follow by 10, to three decimals.
        Host.Frame(0.1f, Host.Touch(600, 420, TouchPhase.Began), Host.Touch(600, 340, TouchPhase.Began));
        Host.Frame(0.1f, Host.Touch(590, 420, TouchPhase.Moved, -10), Host.Touch(590, 340, TouchPhase.Moved, -10));
        Assert.Equal(start.x - 10, Loaded("b0").transform.position.x, 3);

        // The swipe ends at a total of 100 pixels, short of the 250 used elsewhere, so b0 stays in
        // front and slides back exactly to its start.
        Host.Frame(0.1f, Host.Touch(500, 420, TouchPhase.Ended, -90), Host.Touch(500, 340, TouchPhase.Ended, -90));
        Host.Frames(40);
        Assert.Equal(new[] { "b0(Clone)" }, Shown(viewer));
        Assert.True(Loaded("b0").transform.position == start);
    }

    [Fact]
    public void InUpsideDownPortraitTheSwipeSignFlips()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        // In upside-down portrait a swipe of +250 moves on to b1, where the other tests need -250
        // for that.
        Host.Orientation = DeviceOrientation.PortraitUpsideDown;

        Swipe(250);
        Host.Frames(30);

        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void ASecondSwipeDuringTheSlideIsIgnored()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);

        // The second swipe lands while the first slide is still running, so only one step is
        // taken.
        Swipe(-250);
        Swipe(-250);
        Host.Frames(40);

        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void ArrowsMoveBothWaysAndAreAbsentAtTheEnds()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        // On the first model only one arrow texture is drawn, at the right edge, 1024 - 64 = 960.
        // Both arrows share that texture, so they are told apart by position and draw order.
        Texture arrow = images.getRightArrowTexture();
        Assert.Single(Host.Gui, d => d.Texture == arrow);
        Assert.Equal(1024 - 64, Button(arrow).Rect.x);

        Host.Click(Button(arrow));
        Host.Frames(30);
        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
        Assert.Equal(2, Host.Gui.Count(d => d.Texture == arrow));

        // With both arrows showing, the one drawn last is the right arrow.
        Host.Click(Host.Gui.Last(d => d.Texture == arrow));
        Host.Frames(30);
        Assert.Equal(new[] { "b2(Clone)" }, Shown(viewer));
        // At the last model only the left arrow remains, at x 0, and clicking it goes back one.
        Assert.Equal(0, Button(arrow).Rect.x);
        Assert.Single(Host.Gui, d => d.Texture == arrow);

        Host.Click(Button(arrow));
        Host.Frames(30);
        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void AnArrowClickDuringTheSlideIsIgnored()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        Texture arrow = images.getRightArrowTexture();
        // A second click three frames into the slide is dropped, so the slide ends on b1 rather
        // than b2.
        Host.Click(Button(arrow));
        Host.Frames(3);

        Host.Click(Host.Gui.Last(d => d.Texture == arrow));
        Host.Frames(30);

        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void AJumpGoesToTheModelAskedAfterSwipes()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        Next();
        Next();

        // The jump to index 0 needs only two frames after two swipes.
        allInOne.showObjectWhenButton(0);
        Host.Frames(2);

        Assert.Equal(new[] { "b0(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void AnArrowClickRightAfterAJumpWaitsForItsLoads()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);
        Texture arrow = images.getRightArrowTexture();
        Host.Drawn right = Button(arrow);

        // After the jump to b1, the click at once must raise no error and leave b1 in front. A
        // later click still moves on to b2.
        allInOne.showObjectWhenButton(1);
        Host.Click(right);
        Host.Frames(30);
        Assert.Empty(Host.Errors);
        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));

        Host.Click(Host.Gui.Last(d => d.Texture == arrow));
        Host.Frames(30);
        Assert.Equal(new[] { "b2(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void AJumpDuringABackgroundLoadLeavesThatModelHidden()
    {
        ListBundles();
        TrackerHidesThenShows(viewer);

        // The jump comes while the swipe's next model is still loading, yet only b0 may end up
        // shown, with no error.
        Swipe(-250);
        allInOne.showObjectWhenButton(0);
        Host.Frames(30);

        Assert.Empty(Host.Errors);
        Assert.Equal(new[] { "b0(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void TheLampButtonsJumpToTheirModel()
    {
        viewer.AddComponent<GUIModelSelector>();
        ListBundles();
        TrackerHidesThenShows(viewer);
        // GUIModelSelector draws one text button per model, Lamp 0 to Lamp 2, in order.
        Assert.Equal(new[] { "Lamp 0", "Lamp 1", "Lamp 2" }, Host.Gui.Where(d => d.Text != null).Select(d => d.Text));

        Host.Click(Button("Lamp 2"));
        Host.Frames(3);

        Assert.Equal(new[] { "b2(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void TheNativeModelMenuJumpsToTheModelTouched()
    {
        viewer.AddComponent<_T_ModelSelectorMenu>();
        ListBundles();
        TrackerHidesThenShows(viewer);

        // modelTouched is sent by name with the index 1, and two frames must bring b1 to the
        // front.
        Host.Send(viewer, "modelTouched", 1);
        Host.Frames(2);

        Assert.Equal(new[] { "b1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void TheLoadingViewCountsTheBundlesAndHidesAfterTheWait()
    {
        var loading = Camera.main.gameObject.AddComponent<LoadingView>();
        loading.backgroundImage = Host.Texture(1024, 768);
        loading.progressBarEmpty = Host.Texture(200, 20);
        loading.progressBarFull = Host.Texture(200, 20);
        ListBundles();
        ShowOrHideGameObject.hideObject(viewer);

        // The viewer stays hidden while the loading view runs. Within three frames two will-load
        // and two did-load messages are logged, and the full bar is drawn 195 wide, 5 short of the
        // 200-pixel bar textures.
        Host.Frames(3);
        Assert.Equal(2, Host.Logs.Count(l => l.Message == "AssetBundleWillLoad is called"));
        Assert.Equal(2, Host.Logs.Count(l => l.Message == "AssetBundleDidLoad is called"));
        Assert.Equal(200 - 5, Host.Gui.Last(d => d.Texture == loading.progressBarFull).Rect.width);

        // The view is still enabled 31 frames in and switched off by frame 34.
        Host.Frames(28);
        Assert.True(loading.enabled);
        Host.Frames(3);
        Assert.False(loading.enabled);
    }
}
