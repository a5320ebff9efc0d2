// The model viewer from prefabs.
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the prefab viewer. It reads a list of model names from a StreamingAssets file and loads
/// prefabs of those names from a Resources folder. It keeps clones for a window of neighbouring
/// models and shows one clone at a time. Next, Previous and goToElement move through the list,
/// destroying clones that fall out of the window. A second component swaps the shown model for
/// bigger or smaller prefabs listed in a ".multisize" file. The component for the lamp list hands
/// the names to a Java call. One test reads the list from inside the Android archive instead.
/// </summary>
public class PrefabViewerTests : SceneTest
{
    readonly GameObject viewer;
    readonly _T_AllInOne_Prefabs allInOne;

    public PrefabViewerTests()
    {
        MainCamera();
        viewer = Host.Object("Viewer");
        allInOne = viewer.AddComponent<_T_AllInOne_Prefabs>();
        allInOne.PathToPrefabs = "Lamps";
        allInOne.AllInOneConfigFile = "lamps.allinone";
    }

    // Prefabs m1..mN under Resources/Lamps, listed in StreamingAssets/lamps.allinone.
    void ListPrefabs(int count, string folder = "Lamps")
    {
        // The names are m1 to mN; the list file has one per line, in order.
        string[] names = Enumerable.Range(1, count).Select(i => "m" + i).ToArray();
        Write("StreamingAssets/lamps.allinone", string.Join("\n", names));
        // An empty folder puts the prefab at the Resources root, so the name has no leading slash.
        foreach (string name in names) Host.PutPrefab(folder == "" ? name : folder + "/" + name, Model(name));
    }

    // A size menu reading StreamingAssets/Lamps.multisize, each line a model and its bigger sizes,
    // with the bigger sizes' prefabs under Resources/Lamps.
    _T_MultiSize Sizes(string lines)
    {
        var sizes = viewer.AddComponent<_T_MultiSize>();
        sizes.ConfigFilePath = "Lamps";
        Write("StreamingAssets/Lamps.multisize", lines);
        // Each line is "model;bigger;...": Skip(1) drops the model itself, so only the bigger
        // sizes get prefabs, and an empty line gives none.
        foreach (string name in lines.Split('\n').SelectMany(line => line.Split(';').Skip(1)))
            Host.PutPrefab("Lamps/" + name, Model(name));
        return sizes;
    }

    [Fact]
    public void TheFirstModelOfTheListShowsAndTheOthersAreHidden()
    {
        ListPrefabs(5);
        // The file is rewritten with CRLF endings and a trailing newline, and the asserts check it
        // still yields exactly five names.
        Write("StreamingAssets/lamps.allinone", "m1\r\nm2\r\nm3\r\nm4\r\nm5\r\n");
        TrackerHidesThenShows(viewer);

        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
        Assert.Equal(5, allInOne.getListOfPrefabsNames().Length);
        // m3 has a clone that exists but is hidden, while m4 was never instantiated because it
        // lies outside the starting window.
        Assert.True(ShowOrHideGameObject.isObjectHidden(GameObject.Find("m3(Clone)")));
        Assert.Null(GameObject.Find("m4(Clone)"));
    }

    [Fact]
    public void NextAndPreviousCrossTheWindowBorders()
    {
        ListPrefabs(5);
        allInOne.customWindow = 3;
        TrackerHidesThenShows(viewer);

        // With a window of 3, the third Next steps past the window's border to m4, and m1's clone
        // is destroyed.
        Next();
        Next();
        Next();
        Assert.Equal(new[] { "m4(Clone)" }, Shown(viewer));
        Assert.Null(GameObject.Find("m1(Clone)"));

        Previous();
        Previous();
        Assert.Equal(new[] { "m2(Clone)" }, Shown(viewer));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(3, 2)]
    public void AWindowOfOneOrLongerThanTheListStillMovesBothWays(int window, int models)
    {
        // The cases cover a window of one over three models and a window of three over only two
        // models.
        ListPrefabs(models);
        allInOne.customWindow = window;
        TrackerHidesThenShows(viewer);

        for (int i = 1; i < models; i++) Next();
        Assert.Equal(new[] { $"m{models}(Clone)" }, Shown(viewer));
        for (int i = 1; i < models; i++) Previous();
        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
        // goToElement takes a model name; the 30 frames let the slide to the last model finish.
        allInOne.goToElement("m" + models);
        Host.Frames(30);
        Assert.Equal(new[] { $"m{models}(Clone)" }, Shown(viewer));
        Assert.Empty(Host.Errors);
    }

    // The prefabs in a folder of Resources, or at its root.
    [Theory]
    [InlineData("Lamps")]
    [InlineData("")]
    public void GoingToAModelInAnotherWindowSlidesACopyOfTheCurrentOut(string folder)
    {
        allInOne.PathToPrefabs = folder;
        ListPrefabs(5, folder);
        TrackerHidesThenShows(viewer);

        allInOne.goToElement("m5");
        Host.Frame();
        // One frame after the jump, a clone named like the outgoing model still exists while it
        // slides out.
        GameObject outgoing = GameObject.Find("m1(Clone)");
        Assert.NotNull(outgoing);
        Host.Frames(30);

        Assert.Equal(new[] { "m5(Clone)" }, Shown(viewer));
        // Assert.True with == is used because Unity's == reports a destroyed object as null, while
        // Assert.Null checks the reference itself.
        Assert.True(outgoing == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnUnknownNameGoesToTheFirstModel()
    {
        ListPrefabs(9);
        allInOne.customWindow = 4;
        TrackerHidesThenShows(viewer);
        Host.Send(viewer, "goToElement", "m7");
        Host.Frames(30);

        // A name missing from the list sends the viewer back to m1, even from m7 in another
        // window.
        Host.Send(viewer, "goToElement", "Mug_Oak");
        Host.Frames(30);

        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void GoingToTheModelShownKeepsItsSizes()
    {
        Sizes("m1;m1_big");
        ListPrefabs(2);
        TrackerHidesThenShows(viewer);
        Host.Send(viewer, "loadBiggerSize");

        // Going to the model already shown keeps its current size, so the next loadSmallerSize
        // returns to the m1 default.
        Host.Send(viewer, "goToElement", "m1");
        Host.Send(viewer, "loadSmallerSize");

        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void TheLampListGetsThePrefabNamesOnEnable()
    {
        viewer.AddComponent<_T_ModelSelector>();
        ListPrefabs(5);
        TrackerHidesThenShows(viewer);

        // The Java call passes the plain names, without "(Clone)", and the name of the object that
        // holds the viewer.
        Host.JavaCall call = Assert.Single(Host.JavaCalls, c => c.Method == "openLampsList");
        Assert.Equal(new[] { "m1", "m2", "m3", "m4", "m5" }, (string[])call.Args[0]);
        Assert.Equal("Viewer", call.Args[1]);
    }

    [Fact]
    public void ASizeWithNoPrefabShowsNothingUntilTheDefaultComesBack()
    {
        // Sizes("") adds the component with no size prefabs; the file is then replaced with a size
        // whose prefab is never created.
        Sizes("");
        Write("StreamingAssets/Lamps.multisize", "m1;m1_gone");
        ListPrefabs(2);
        TrackerHidesThenShows(viewer);

        Host.Send(viewer, "loadBiggerSize");
        // Loading the missing m1_gone shows nothing rather than keeping m1.
        Assert.Empty(Shown(viewer));

        Host.Send(viewer, "loadSmallerSize");
        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void BiggerAndSmallerSizesSwapTheDefaultModel()
    {
        // The trailing newline adds an empty line, and Sizes skips it because it has no bigger
        // sizes.
        var sizes = Sizes("m1;m1_big;m1_huge\n");
        ListPrefabs(2);
        TrackerHidesThenShows(viewer);

        Host.Send(viewer, "loadBiggerSize");
        Host.Send(viewer, "loadBiggerSize");
        Assert.Equal(new[] { "m1_huge(Clone)" }, Shown(viewer));
        // The bigger clone is parented to the viewer and replaces m1_big, which is destroyed.
        Assert.Equal(viewer.transform, GameObject.Find("m1_huge(Clone)").transform.parent);
        Assert.Null(GameObject.Find("m1_big(Clone)"));

        Host.Send(viewer, "loadSmallerSize");
        Host.Send(viewer, "loadSmallerSize");
        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));

        Next();
        // hasSizesForPrefabName takes the clone name: m1 has a line in the file, m2 has none.
        Assert.False(sizes.hasSizesForPrefabName("m2(Clone)"));
        Assert.True(sizes.hasSizesForPrefabName("m1(Clone)"));
    }

    [Fact]
    public void AHidingSlideResetsToTheDefaultSize()
    {
        Sizes("m1;m1_big");
        ListPrefabs(2);
        TrackerHidesThenShows(viewer);
        Host.Send(viewer, "loadBiggerSize");

        // Moving on from a bigger size destroys that clone, and the next model shows at its
        // default.
        Next();

        Assert.Null(GameObject.Find("m1_big(Clone)"));
        Assert.Equal(new[] { "m2(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void ASwipeToAnotherModelBringsItsSizes()
    {
        Sizes("m1;m1_big\nm2;m2_big");
        ListPrefabs(2);
        TrackerHidesThenShows(viewer);

        Next();
        Host.Send(viewer, "loadBiggerSize");

        Assert.Equal(new[] { "m2_big(Clone)" }, Shown(viewer));
    }

    [Fact]
    public void OnAndroidTheListIsReadFromTheAppArchive()
    {
        Host.Platform = RuntimePlatform.Android;
        // The list is written into an "assets/" entry of a zip at DataPath, the archive the viewer
        // reads on Android.
        string apk = Path.Combine(Data, "app.apk");
        using (ZipArchive archive = ZipFile.Open(apk, ZipArchiveMode.Create))
        using (var writer = new StreamWriter(archive.CreateEntry("assets/lamps.allinone").Open()))
            writer.Write("m1\nm2");
        Host.DataPath = apk;
        foreach (string name in new[] { "m1", "m2" }) Host.PutPrefab("Lamps/" + name, Model(name));
        TrackerHidesThenShows(viewer);

        Assert.Equal(new[] { "m1(Clone)" }, Shown(viewer));
        Next();
        Assert.Equal(new[] { "m2(Clone)" }, Shown(viewer));
    }
}
