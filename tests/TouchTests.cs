// Turning, moving and zooming an object by touch.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the touch controls of one target object at the origin, which shares a GUIStateManager with
/// them. RotateOneObject turns the object, or orbits it around a pivot, when a finger drags
/// sideways. Inc_Rotation_UpDown also turns on sideways drags, and moves a controller along z on
/// vertical drags when two limit planes allow it. PinchZoom scales the object in fixed steps while
/// two fingers spread or close. The GUIStateManager holds the isRotating and isZooming flags and
/// the GUI rectangles, which decide whether a touch belongs to the GUI.
/// </summary>
public class TouchTests : SceneTest
{
    readonly GameObject target;
    readonly GUIStateManager state;

    // The object at the origin shows at the screen's centre (512, 384); the screen is at 132 dpi,
    // so the dpi correction of the rotation is 264 / 132 = 2. Portrait turns 0.15 degrees a pixel.
    public TouchTests()
    {
        MainCamera();
        target = Model("Target");
        state = target.AddComponent<GUIStateManager>();
    }

    /// <summary>
    /// A Began frame then a Moved frame, 0.1 s each, with the move carrying (dx, dy) as its delta.
    /// </summary>
    static void Drag(float x, float y, float dx, float dy)
    {
        Host.Frame(0.1f, Host.Touch(x, y, TouchPhase.Began));
        Host.Frame(0.1f, Host.Touch(x + dx, y + dy, TouchPhase.Moved, dx, dy));
    }

    [Fact]
    public void ADragTurnsTheObjectOneWayOrTheOtherByItsSideOfTheObject()
    {
        target.AddComponent<RotateOneObject>();

        // x = 450 is left of the centre (512), so 20 px turns by -20 * 0.15 * 2 = -6 degrees, read
        // back as 354.
        Drag(450, 500, 20, 0);
        Assert.True(state.isRotating);
        Assert.Equal(360 - 20 * 0.15f * 2, target.transform.eulerAngles.y, 3);

        Host.Frame(0.1f, Host.Touch(470, 500, TouchPhase.Ended));
        Assert.False(state.isRotating);

        // Right of centre the same drag turns +6; two drags from 354 give 366, read as 6.
        Drag(600, 500, 20, 0);
        Drag(600, 500, 20, 0);
        Assert.Equal(2 * 20 * 0.15f * 2 - 6, target.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void WithAPointToTurnAroundTheObjectOrbitsIt()
    {
        var rotate = target.AddComponent<RotateOneObject>();
        rotate.rotateAroundOptionalObject = Host.Object("Pivot").transform;
        rotate.rotateAroundOptionalObject.position = new Vector3(5, 0, 0);

        Drag(600, 500, 20, 0);

        // With a pivot, the drag turns 3 degrees, half the 6 of a plain turn: the object at the
        // origin, 5 units from the pivot, ends at (5 - 5 cos 3°, 0, 5 sin 3°).
        float radians = 3 * MathF.PI / 180;
        Assert.True(target.transform.position == new Vector3(5 - 5 * MathF.Cos(radians), 0, 5 * MathF.Sin(radians)));
    }

    [Fact]
    public void ADragOnAGUIRectangleTurnsNothing()
    {
        target.AddComponent<RotateOneObject>();
        // The rectangle covers the top 300 GUI pixels, which are touch y 468 to 768, so y = 500
        // falls on it.
        state.addGUIRect(new Rect(0, 0, 1024, 300), "bar");

        Drag(450, 500, 20, 0);

        Assert.Equal(0, target.transform.eulerAngles.y);
        Assert.False(state.isRotating);
    }

    [Fact]
    public void SideDragsTurnAndVerticalDragsMoveTheControllerWithinItsLimits()
    {
        var upDown = target.AddComponent<Inc_Rotation_UpDown>();
        upDown.controller = Host.Object("Controller").transform;
        upDown.downLimitPlane = Host.Object("Down").transform;
        upDown.upLimitPlane = Host.Object("Up").transform;
        upDown.downLimitPlane.position = new Vector3(0, -5, 0);
        upDown.upLimitPlane.position = new Vector3(0, 5, 0);

        Drag(450, 500, 20, 0);
        // Without the dpi factor the 20 px drag turns 20 * 0.15 = 3 degrees, giving 357.
        Assert.Equal(357, target.transform.eulerAngles.y, 3);
        // The Ended touch's 10 px delta still turns another 1.5 degrees, to 355.5.
        Host.Frame(0.1f, Host.Touch(470, 500, TouchPhase.Ended, 10));
        Assert.Equal(355.5f, target.transform.eulerAngles.y, 3);

        // A 20 px vertical drag moves the controller 10 units to z = -10, and a -20 drag brings it
        // back to 0.
        Drag(450, 500, 0, 20);
        Assert.True(upDown.controller.position == new Vector3(0, 0, -10));
        Drag(450, 500, 0, -20);
        Assert.True(upDown.controller.position == Vector3.zero);

        // With the down plane above the controller, downward moves are refused and upward ones
        // still go to z = 10.
        upDown.downLimitPlane.position = new Vector3(0, 1, 0);
        Drag(450, 500, 0, 20);
        Assert.True(upDown.controller.position == Vector3.zero);
        Drag(450, 500, 0, -20);
        Assert.True(upDown.controller.position == new Vector3(0, 0, 10));

        upDown.downLimitPlane.position = new Vector3(0, -5, 0);
        // The up plane now sits below the controller and blocks the move to z = 20; after the turn
        // to upside-down portrait, a +20 drag still moves it back to 0.
        upDown.upLimitPlane.position = new Vector3(0, -1, 0);
        Drag(450, 500, 0, -20);
        Assert.True(upDown.controller.position == new Vector3(0, 0, 10));
        Host.Orientation = DeviceOrientation.PortraitUpsideDown;
        Drag(450, 500, 0, 20);
        Assert.True(upDown.controller.position == Vector3.zero);
    }

    [Fact]
    public void WithoutTheLimitPlanesTheControllerStays()
    {
        var upDown = target.AddComponent<Inc_Rotation_UpDown>();
        upDown.controller = Host.Object("Controller").transform;

        Drag(450, 500, 0, 20);

        // With no limit planes assigned, a vertical drag leaves the controller where it was.
        Assert.True(upDown.controller.position == Vector3.zero);
    }

    static void Pinch(int frames, float step)
    {
        // The first frame places both fingers 224 px apart; each later frame spreads them by step
        // on each side, or closes them when step is negative.
        Host.Frame(0.1f, Host.Touch(400, 384, TouchPhase.Moved), Host.Touch(624, 384, TouchPhase.Moved));
        for (int i = 1; i <= frames; i++)
            Host.Frame(0.1f, Host.Touch(400 - i * step, 384, TouchPhase.Moved, -step), Host.Touch(624 + i * step, 384, TouchPhase.Moved, step));
    }

    [Fact]
    public void APinchZoomsByStepsWithinHalfAndTwiceTheStartScale()
    {
        target.AddComponent<PinchZoom>();

        Pinch(1, 5);
        // One spread frame gives one zoom step of 4%.
        Assert.Equal(1.04f, target.transform.localScale.x, 4);
        Assert.True(state.isZooming);

        Pinch(30, 5);
        // 1.04^17 ≈ 1.948 and an 18th step would give 2.026, so the scale stops below twice its
        // start.
        Assert.Equal(MathF.Pow(1.04f, 17), target.transform.localScale.x, 3);

        Pinch(40, -2);
        // 0.96^33 brings 1.948 to about 0.507, and a 34th step would fall below 0.5, so shrinking
        // stops there.
        Assert.Equal(MathF.Pow(1.04f, 17) * MathF.Pow(0.96f, 33), target.transform.localScale.x, 3);
        Assert.True(target.transform.localScale.x > 0.5f);

        Host.Frame(0.1f, Host.Touch(400, 384, TouchPhase.Ended), Host.Touch(624, 384, TouchPhase.Ended));
        Assert.False(state.isZooming);
    }

    [Fact]
    public void UnderAParentThatForbidsZoomNothingChanges()
    {
        // The host names layer 8 "NoPinchZoomAllowed", and the target's parent is put on that
        // layer.
        Host.Layers["NoPinchZoomAllowed"] = 8;
        GameObject parent = Host.Object("Parent");
        parent.layer = 8;
        target.transform.parent = parent.transform;
        target.AddComponent<PinchZoom>();

        Pinch(5, 5);

        Assert.Equal(1, target.transform.localScale.x);
        Assert.False(state.isZooming);
    }

    [Fact]
    public void GUIRectanglesCatchTouchesUntilRemovedAndRotationOrZoomBlocksGUITouches()
    {
        state.addGUIRect(new Rect(0, 0, 100, 50), "top");
        // GUI rectangles use a top-left origin, so touch y 758 is GUI y 10 inside the rectangle,
        // while touch y 10 is far below it.
        Assert.True(state.touchOnGUI(Host.Touch(10, 768 - 10, TouchPhase.Began)));
        Assert.False(state.touchOnGUI(Host.Touch(10, 10, TouchPhase.Began)));
        state.removeGUIRect("top");
        Assert.False(state.touchOnGUI(Host.Touch(10, 768 - 10, TouchPhase.Began)));

        // A touch can count as GUI only while neither the rotating nor the zooming flag is set.
        Assert.True(state.canBeGUITouch());
        state.isRotating = true;
        Assert.False(state.canBeGUITouch());
        state.isRotating = false;
        state.isZooming = true;
        Assert.False(state.canBeGUITouch());
    }
}
