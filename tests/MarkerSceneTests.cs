// Marker scenes, the character that runs where you tap, faces, animations and the
// prefabs that targets load.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test gets a main camera, since OnScreen goes through Camera.main.
/// </summary>
public class MarkerSceneTests : SceneTest
{
    public MarkerSceneTests() => MainCamera();

    /// <summary>
    /// Screen points from the camera have y growing upward, while GUI rects grow downward, which is
    /// why the button-rect test uses 768 - y.
    /// </summary>
    static Vector3 OnScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>
    /// A tap is one 0.1 s frame with a single touch that has just ended at the point.
    /// </summary>
    static void Tap(Vector3 screen) => Host.Frame(0.1f, Host.Touch(screen.x, screen.y, TouchPhase.Ended));

    /// <summary>
    /// This is a model with an Animation component added, for the scripts whose clips the tests
    /// read back.
    /// </summary>
    static GameObject Character(string name, Transform parent = null)
    {
        GameObject character = Model(name, parent);
        character.AddComponent<Animation>();
        return character;
    }

    /// <summary>
    /// Both markers share one scene. A found marker parents and shows it, and a lost one hides and
    /// unparents it, unless another marker found later holds it.
    /// </summary>
    [Fact]
    public void AFoundMarkerTakesTheSceneAndALostOneLetsItGoUnlessAnotherTookIt()
    {
        GameObject markerA = Host.Object("MarkerA"), markerB = Host.Object("MarkerB");
        GameObject scene = Model("Scene");
        var walker = Character("Walker", scene.transform).AddComponent<GoToClick>();
        var filter = scene.transform.GetChild(0).gameObject.AddComponent<FlickeringFilter>();
        filter.targetObject = markerA;
        markerA.AddComponent<MultiMarkerScene>().SceneGameObject = scene;
        markerB.AddComponent<MultiMarkerScene>().SceneGameObject = scene;
        Host.Frame();
        // The scene starts hidden with its filter off, so any change after this comes from the
        // found message.
        ShowOrHideGameObject.hideObject(scene);
        filter.enabled = false;

        Host.Send(markerA, "onMarkerFound");
        Assert.False(ShowOrHideGameObject.isObjectHidden(scene));
        Assert.Same(markerA.transform, scene.transform.parent);
        Assert.True(walker.markerFound);
        Assert.True(filter.enabled);

        Host.Send(markerA, "onMarkerLost");
        Assert.True(ShowOrHideGameObject.isObjectHidden(scene));
        Assert.Null(scene.transform.parent);
        Assert.False(walker.markerFound);

        // B is found after A, so losing A must leave the scene parented to B and visible.
        Host.Send(markerA, "onMarkerFound");
        Host.Send(markerB, "onMarkerFound");
        Host.Send(markerA, "onMarkerLost");
        Assert.Same(markerB.transform, scene.transform.parent);
        Assert.False(ShowOrHideGameObject.isObjectHidden(scene));
    }

    GoToClick Walker(GameObject ground, int speed)
    {
        // The ground is a 10 by 1 by 10 box centred on its object. Lowering the object to y -1
        // puts the box's top face at -0.5, the height the taps aim at.
        Host.Box(ground, Vector3.zero, new Vector3(10, 1, 10));
        ground.transform.position = new Vector3(0, -1, 0);
        GameObject snow = Model("Snow");
        Host.PutPrefab("Snow", snow);
        GameObject character = Character("Caganer");
        var walker = character.AddComponent<GoToClick>();
        walker.speed = speed;
        walker.runSound = Host.AudioClip("Run");
        walker.idleSound = Host.AudioClip("Idle");
        walker.snowFlakesPrefab = snow.transform;
        Host.Frame();
        // The found message is sent only after a frame, once the walker has started, with Snow
        // registered both as a prefab and as the snow prefab.
        Host.Send(character, "onMarkerFound");
        return walker;
    }

    [Fact]
    public void ATapOnTheGroundSendsTheCharacterRunningThereUnderSnow()
    {
        GoToClick walker = Walker(Host.Object("Ground"), 1);
        AudioSource audio = walker.GetComponent<AudioSource>();
        Assert.Equal("idle", Host.Playing(walker.animation));

        // After the tap frame the walker faces +x (yaw 90) and has reached x 1, with the run clip
        // and run sound playing.
        Tap(OnScreen(new Vector3(3, -0.5f, 0)));
        Assert.True(walker.move);
        Assert.Equal("run", Host.Playing(walker.animation));
        Assert.Equal("Run", audio.clip.name);
        Assert.Equal(90, walker.transform.eulerAngles.y, 2);
        Assert.Equal(1, walker.transform.position.x, 3);
        // Comparing the text form checks the snow to one decimal: it appears over the target x 3,
        // at height 48.
        Assert.Equal("(3.0, 48.0, 0.0)", GameObject.Find("Snow(Clone)").transform.position.ToString());

        // Two frames later the walker stands at x 3 and is back to idle, both in animation and
        // sound.
        Host.Frames(2);
        Assert.False(walker.move);
        Assert.Equal(3, walker.transform.position.x, 2);
        Assert.Equal("idle", Host.Playing(walker.animation));
        Assert.Equal("Idle", audio.clip.name);
    }

    [Fact]
    public void AMarkerFoundBeforeStartPlaysTheIdleSoundOnceStarted()
    {
        GameObject character = Character("Caganer");
        var walker = character.AddComponent<GoToClick>();
        walker.idleSound = Host.AudioClip("Idle");

        // The found message arrives before any frame, yet the idle sound must be playing once the
        // first frame has started the walker.
        Host.Send(character, "onMarkerFound");
        Host.Frame();

        AudioSource audio = walker.GetComponent<AudioSource>();
        Assert.Same(walker.idleSound, audio.clip);
        Assert.True(Host.IsPlaying(audio));
    }

    [Fact]
    public void TapsOnTheAppsButtonsOrOnNothingLeaveTheCharacter()
    {
        GoToClick walker = Walker(Host.Object("Ground"), 1);
        Vector3 point = OnScreen(new Vector3(3, -0.5f, 0));
        // This is a 20-pixel rect around the tap point in GUI coordinates (y from the top, 768 -
        // y), marked as the app's button area. A tap inside it must not move the walker.
        GUIManager.setRectCam(new Rect(point.x - 10, 768 - point.y - 10, 20, 20));

        Tap(point);
        // A tap at screen (2, 2) hits nothing, so no snow appears either.
        Tap(new Vector3(2, 2, 0));

        Assert.False(walker.move);
        Assert.Null(GameObject.Find("Snow(Clone)"));
    }

    [Fact]
    public void AHitOnThePlaneTakesTheWallWayUntilArrival()
    {
        GoToClick walker = Walker(Host.Object("Plane"), 1);

        // The ground here differs only in its name, Plane, which sends the walker the wall way: x
        // -1 after the tap frame, then x -2 with wall cleared after one more frame.
        Tap(OnScreen(new Vector3(-2, -0.5f, 0)));
        Assert.True(walker.wall);
        Assert.Equal(-1, walker.transform.position.x, 3);

        Host.Frame();
        Assert.False(walker.wall);
        Assert.Equal(-2, walker.transform.position.x, 3);
    }

    [Fact]
    public void TheCharacterStopsWithTheMarkerAndGoesBackToItsOrigin()
    {
        // World sits at (5, 0, 5) with Stage as its child, and the character is placed under Stage
        // at (1, 2, 3).
        GameObject world = Host.Object("World"), stage = Host.Object("Stage", world.transform);
        world.transform.position = new Vector3(5, 0, 5);
        GameObject character = Character("Caganer", stage.transform);
        var walker = character.AddComponent<GoToClick>();
        character.transform.position = new Vector3(1, 2, 3);
        Host.Frame();

        Host.Send(character, "onMarkerLost");
        Assert.Null(Host.Playing(walker.animation));
        Assert.False(Host.IsPlaying(walker.GetComponent<AudioSource>()));

        // The origin takes x and z from World and keeps the character's height 2, giving (5, 2, 5)
        // with local yaw 180.
        walker.MoveToOrigin();
        Assert.True(character.transform.position == new Vector3(5, 2, 5));
        Assert.Equal(180, character.transform.localEulerAngles.y, 3);
    }

    [Fact]
    public void TheDroppingShowsOnlyAboveItsBandWhileTheCharacterStandsVisible()
    {
        GameObject character = Character("Caganer");
        var walker = character.AddComponent<GoToClick>();
        GameObject dropping = Model("Shit", character.transform);
        dropping.AddComponent<ShitController>();
        Host.Frame();

        // Each call moves the dropping to local height y and runs a frame. It shows at 6 and at 0
        // only while the walker stands still with its renderer on.
        void At(float y) { dropping.transform.localPosition = new Vector3(0, y, 0); Host.Frame(); }
        At(6);
        Assert.True(dropping.renderer.enabled);
        At(0);
        Assert.True(dropping.renderer.enabled);
        walker.move = true;
        At(6);
        Assert.False(dropping.renderer.enabled);
        walker.move = false;
        character.renderer.enabled = false;
        At(6);
        Assert.False(dropping.renderer.enabled);
        character.renderer.enabled = true;
        // Once the dropping has been at -3, returning to 0 no longer shows it, unlike at the
        // start.
        At(-3);
        Assert.False(dropping.renderer.enabled);
        At(0);
        Assert.False(dropping.renderer.enabled);
    }

    [Fact]
    public void FacesComeFromAnImageFileTheDefaultAndTheEasterEgg()
    {
        GameObject holder = Host.Object("Target");
        GameObject character = Character("Caganer_Run", holder.transform);
        Renderer face = Host.Renderer(Host.Object("Object001", character.transform), Host.Material("body"), Host.Material("face"));
        var changeFace = character.AddComponent<ChangeFace>();
        changeFace.defaultFace = Host.Texture(64, 64, "default");
        var egg = character.AddComponent<EasterEgg>();
        egg.audioEaster = new[] { Host.AudioClip("hello"), Host.AudioClip("bye") };
        egg.textureTeam = new[] { Host.Texture(8, 8, "ann"), Host.Texture(8, 8, "bob") };
        holder.AddComponent<ResetFacePatch>().caganerGobj = holder;
        string image = Path.Combine(Data, "face.png");
        // Only a PNG header is written. The stub's WWW reads the size from bytes 16 to 23, and the
        // face check below expects 37 by 21.
        File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 37, 0, 0, 0, 21, 8, 0, 0, 0, 0 });
        Host.Frame();

        Host.Send(character, "setFaceTexture", image);
        Host.Frame();
        // The loaded face goes on the second material of Object001, checked after a frame.
        Assert.Equal((37, 21), (face.materials[1].mainTexture.width, face.materials[1].mainTexture.height));

        // onBuildNewTarget on the holder restores the default face at once, with no frame between.
        Host.Send(holder, "onBuildNewTarget");
        Assert.Same(changeFace.defaultFace, face.materials[1].mainTexture);

        // Each round is eight 0.6 s frames, 4.8 s in all, of two touches 200 pixels apart. Each
        // round plays the next clip and team texture, wrapping after two.
        string[] played = Enumerable.Range(0, 3).Select(_ =>
        {
            for (int i = 0; i < 8; i++)
                Host.Frame(0.6f, Host.Touch(400, 400, TouchPhase.Moved), Host.Touch(600, 400, TouchPhase.Moved));
            return character.GetComponent<AudioSource>().clip.name + "/" + face.materials[1].mainTexture.name;
        }).ToArray();
        Assert.Equal(new[] { "hello/ann", "bye/bob", "hello/ann" }, played);
    }

    [Fact]
    public void EachTapOnTheObjectPlaysTheNextClip()
    {
        GameObject toy = Character("Toy");
        Host.Box(toy, Vector3.zero, new Vector3(2, 2, 2));
        toy.AddComponent<AnimateOnTouch>().allAnimations = new[] { Host.AnimationClip("jump"), Host.AnimationClip("spin") };
        Vector3 point = OnScreen(Vector3.zero);

        // Mouse clicks on the 2 by 2 by 2 box at the origin play the clips in turn, wrapping after
        // the second.
        string[] played = Enumerable.Range(0, 3).Select(_ => { Host.MouseDown(point); Host.Frame(); return Host.Playing(toy.GetComponent<Animation>()); }).ToArray();
        Assert.Equal(new[] { "jump", "spin", "jump" }, played);

        // On Android a tap plays the next clip instead, which after jump, spin, jump is spin.
        Host.Platform = RuntimePlatform.Android;
        Tap(point);
        Assert.Equal("spin", Host.Playing(toy.GetComponent<Animation>()));
    }

    [Fact]
    public void TheLoopPlaysAtOnceOrWhenThePlayButtonIsTapped()
    {
        GameObject film = Character("Film");
        var skin = Host.Object("Skin", film.transform).AddComponent<SkinnedMeshRenderer>();
        var player = film.AddComponent<LoopAnimationPlayer>();
        player.startingAnimation = Host.AnimationClip("intro");
        player.loopingAnimation = Host.AnimationClip("loop");
        GameObject button = Model("Play");
        Host.Box(button, Vector3.zero, new Vector3(1, 1, 1));
        button.transform.position = new Vector3(3, 0, 0);
        player.PlayButtonObject = button;
        player.StartPlayingAutomaticallyAfterMarkerFound = false;

        // With automatic start off, the skin stays hidden and nothing plays until the button is
        // tapped.
        Host.Frame();
        Assert.False(skin.enabled);
        Assert.Null(Host.Playing(film.GetComponent<Animation>()));

        // The tap turns the skin on and plays intro with loop queued after it. GameObject.Find
        // then giving null shows the button was destroyed or made inactive.
        Tap(OnScreen(button.transform.position));
        Assert.True(skin.enabled);
        Assert.Equal("intro", Host.Playing(film.GetComponent<Animation>()));
        Assert.Equal(new[] { "loop" }, Host.Queued(film.GetComponent<Animation>()));
        Assert.Null(GameObject.Find("Play"));
    }

    [Fact]
    public void PlayingAutomaticallyStartsTheLoopAtOnce()
    {
        // Automatic start is left at its default here, which must queue the loop within the first
        // frame.
        GameObject film = Character("Film");
        film.AddComponent<LoopAnimationPlayer>().loopingAnimation = Host.AnimationClip("loop");

        Host.Frame();

        Assert.Equal(new[] { "loop" }, Host.Queued(film.GetComponent<Animation>()));
    }

    [Fact]
    public void ObjectsShowInTurnAfterTheDelayAndAllHideAtTheEnd()
    {
        GameObject first = Model("First"), second = Model("Second");
        var show = Host.Object("Show").AddComponent<DalrirexScript>();
        show.ListOfObjects = new[] { first, second };
        show.DelayInSeconds = 2;
        show.SecondsPerObject = new[] { 3f, 4f };
        show.ObjectWillRotate = new[] { false, true };
        show.RotationSpeed = 90;
        bool[] Visible() => new[] { !ShowOrHideGameObject.isObjectHidden(first), !ShowOrHideGameObject.isObjectHidden(second) };

        // Four half-second frames reach 2 s, the delay, with nothing shown yet. At 3 s the first
        // object shows, at 3.5 s the second.
        Host.Frames(4, 0.5f);
        Assert.Equal(new[] { false, false }, Visible());
        Host.Frames(2, 0.5f);
        Assert.Equal(new[] { true, false }, Visible());
        Host.Frame(0.5f);
        Assert.Equal(new[] { false, true }, Visible());
        // The second object turns at 90 degrees per second, so one 0.5 s frame gives 45 degrees
        // about x.
        Assert.Equal(45, second.transform.eulerAngles.x, 3);
        // By 7.5 s both objects are hidden.
        Host.Frames(8, 0.5f);
        Assert.Equal(new[] { false, false }, Visible());
    }

    [Fact]
    public void EachTargetShownLoadsItsOwnPrefabInPlaceOfThePrevious()
    {
        GameObject manager = Host.Object("Manager");
        GameObject[] targets = { Host.Object("T1"), Host.Object("T2"), Host.Object("T3") };
        var prefabs = manager.AddComponent<PrefabInTargetManager>();
        prefabs.ImageTargetArray = targets;
        prefabs.PrefabsNames = new[] { "Chair", "Table", "Ghost" };
        Host.PutPrefab("Chair", Model("Chair"));
        Host.PutPrefab("Table", Model("Table"));
        foreach (GameObject target in targets) target.AddComponent<_T_PrefabInTargetActivator>().PrefabInTargetManager = manager;

        // Showing a target loads the prefab at that target's index as its child.
        ShowOrHideGameObject.showObject(targets[0]);
        GameObject chair = GameObject.Find("Chair(Clone)");
        Assert.Same(targets[0].transform, chair.transform.parent);

        ShowOrHideGameObject.showObject(targets[1]);
        GameObject table = GameObject.Find("Table(Clone)");
        // The previous copy must be destroyed, checked with Unity's == against null for destroyed
        // objects.
        Assert.True(chair == null);
        Assert.Same(targets[1].transform, table.transform.parent);
        // Showing the same target again keeps the existing copy instead of loading a new one.
        ShowOrHideGameObject.showObject(targets[1]);
        Assert.Same(table, GameObject.Find("Table(Clone)"));

        // Ghost has no prefab, so the previous copy is still removed, nothing is added, and the
        // null prefab is logged.
        ShowOrHideGameObject.showObject(targets[2]);
        Assert.True(table == null);
        Assert.Equal(0, targets[2].transform.GetChildCount());
        Assert.Contains(Host.Logs, l => l.Message.Contains("<Prefab is null>] -> Ghost"));
    }

    [Fact]
    public void ThePrefabLoaderPutsASmallCopyUnderItsParentAndTakesItAway()
    {
        GameObject parent = Host.Object("Stage");
        Host.PutPrefab("Snowman", Model("Snowman"));
        var loader = Host.Object("Loader").AddComponent<PrefabLoader>();
        loader.PrefabName = "Snowman";
        loader.parentTransform = parent.transform;

        loader.enableScript();
        GameObject copy = parent.transform.GetChild(0).gameObject;
        Assert.Equal("Snowman(Clone)", copy.name);
        // The copy is expected to be named after the prefab with Unity's (Clone) suffix and scaled
        // down to this fixed value.
        Assert.Equal(0.004048583f, copy.transform.localScale.x);

        // Disabling the loader destroys its copy.
        loader.disableScript();
        Assert.True(copy == null);
    }

    [Fact]
    public void HidingAndShowingATreeSwitchesItsRenderersCollidersAndScripts()
    {
        GameObject root = Model("Root");
        var selector = root.AddComponent<_T_ModelSelector>();
        var dropping = root.AddComponent<ShitController>();
        GameObject child = Host.Object("Child", root.transform);
        var skin = child.AddComponent<SkinnedMeshRenderer>();
        var box = Host.Box(child, Vector3.zero, Vector3.zero);
        var mesh = child.AddComponent<MeshCollider>();

        // Hiding switches off the mesh and skinned renderers, the box and mesh colliders, and both
        // scripts on the tree, and showing turns all six back on.
        ShowOrHideGameObject.hideObject(root);
        Assert.True(ShowOrHideGameObject.isObjectHidden(root));
        Assert.Equal(new[] { false, false, false, false, false, false },
            new[] { root.renderer.enabled, skin.enabled, box.enabled, mesh.enabled, selector.enabled, dropping.enabled });

        ShowOrHideGameObject.showObject(root);
        Assert.False(ShowOrHideGameObject.isObjectHidden(root));
        Assert.Equal(new[] { true, true, true, true, true, true },
            new[] { root.renderer.enabled, skin.enabled, box.enabled, mesh.enabled, selector.enabled, dropping.enabled });
        // Exactly one openLampsList call is expected across the hide and the show.
        Assert.Single(Host.JavaCalls, c => c.Method == "openLampsList");
    }
}
