// The menus that paint a model and swap its parts.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests two menus on one sofa model, driven through the simulated host. The constructor builds the
/// scene all tests share: a camera, the model with a GUIStateManager and a box, two child renderers
/// to paint, and four child parts. The first three tests use the Unity-GUI menu. It paints the
/// renderers, shows one row of parts at a time, and slides its window between two heights. The last
/// test drives the native menu only through "buttonTouchedInTab" messages. A shown part keeps scale
/// (2, 2, 2) and a hidden one has zero scale, so the tests read visibility from localScale.
/// </summary>
public class MenuTests : SceneTest
{
    readonly GUIDeviceImages images;
    readonly GameObject model;
    readonly GUIStateManager state;
    readonly Renderer seat, back;
    readonly GameObject[] parts;

    public MenuTests()
    {
        images = MainCamera();
        model = Model("Sofa");
        state = model.AddComponent<GUIStateManager>();
        // The 2-unit box at the origin sits at the screen centre, so a touch at (512, 384) hits it
        // and a touch near a corner misses.
        Host.Box(model, Vector3.zero, new Vector3(2, 2, 2));
        seat = Model("Seat", model.transform).renderer;
        back = Model("Back", model.transform).renderer;
        parts = Enumerable.Range(0, 4).Select(i => Host.Object("Part" + i, model.transform)).ToArray();
        // Every part starts at scale 2, so a part left at 2 after the menu starts was shown and a
        // zero scale means it was hidden.
        foreach (GameObject part in parts) part.transform.localScale = new Vector3(2, 2, 2);
    }

    static Vector3 Scale(GameObject part) => part.transform.localScale;

    // A finger lifting at the GUI point (origin top left) of a drawn control.
    static void LiftFingerOn(Host.Drawn control) =>
        Host.Frame(0.1f, Host.Touch(control.Rect.x + 1, 768 - control.Rect.y - 1, TouchPhase.Ended));

    /// <summary>
    /// This is a property evaluated on every access, so after frames pass it returns the window's
    /// current rectangle, not the one from when the test began.
    /// </summary>
    static Host.Drawn Window => Host.Gui.First(d => d.Kind == "Window");

    [Fact]
    public void TheUnityMenuPaintsSwapsPartsAndSlides()
    {
        Material plain = Host.Material("plain"), red = Host.Material("red"), redSeat = Host.Material("redSeat");
        Texture2D[] materialButtons = { Host.Texture(50, 50, "plain"), Host.Texture(50, 50, "red") };
        Texture2D[] partButtons = { Host.Texture(50, 50, "p0"), Host.Texture(50, 50, "p1"), Host.Texture(50, 50, "p2") };
        var menu = model.AddComponent<HorizontalMenuMatrix>();
        menu.materialsButtonsTextures = materialButtons;
        menu.partsButtonsTextures = partButtons;
        menu.partsToBePainted = new[] { seat, back };
        // The red entry gives the seat redSeat and the back null, so the back falls back to red,
        // as the asserts after the tap check.
        menu.materials = new[]
        {
            new MaterialDefaultAndCustom { DefaultMaterial = plain },
            new MaterialDefaultAndCustom { DefaultMaterial = red, CustomMaterials = new[] { redSeat, null } },
        };
        // Row 0 holds two parts, so picking a row can show several parts at once; after the first
        // frame only row 0 is at scale 2.
        menu.partsToBeChanged.Matrix = new[]
        {
            new GameObjectRow { GameObjectArray = new[] { parts[0], parts[1] } },
            new GameObjectRow { GameObjectArray = new[] { parts[2] } },
            new GameObjectRow { GameObjectArray = new[] { parts[3] } },
        };
        Host.Frame();
        Assert.Equal(new Vector3(2, 2, 2), Scale(parts[1]));
        Assert.Equal(Vector3.zero, Scale(parts[2]));
        Assert.Equal(Vector3.zero, Scale(parts[3]));

        // As on a device, the button reports the tap in OnGUI, after Update has seen the lift.
        Host.Click(Button(materialButtons[1]));
        // The button counts only once the lift lands inside the window, and the next frame
        // delivers the tap to OnGUI.
        LiftFingerOn(Window);
        Host.Frame();
        Assert.Same(redSeat, seat.material);
        Assert.Same(red, back.material);

        // The part buttons are drawn only after this info-icon button; two frames let them appear
        // before partButtons[2] is clicked.
        Host.Click(Button(images.infoIcon));
        Host.Frames(2);
        Host.Click(Button(partButtons[2]));
        Host.Frame();
        LiftFingerOn(Window);
        // Button index 2 picks row 2, which is parts[3], and row 0 (parts[0] and parts[1]) goes
        // back to zero scale.
        Assert.Equal(new Vector3(2, 2, 2), Scale(parts[3]));
        Assert.Equal(Vector3.zero, Scale(parts[0]));

        // The touch point is taken once, from the open window's top-left corner converted to
        // bottom-left screen coordinates, and reused after the window slides.
        Touch onMenu = Host.Touch(Window.Rect.x + 1, 768 - Window.Rect.y - 1, TouchPhase.Began);
        Assert.True(state.touchOnGUI(onMenu));
        Host.Click(Host.Gui.Last(d => d.Texture == images.infoIcon && d.Kind == "Button"));
        Host.Frames(12);
        // Twelve frames finish the slide: the window now starts 64 px above the bottom instead of
        // 128, so the stored point is no longer over the GUI.
        Assert.Equal(768 - 64, Window.Rect.y);
        Assert.False(state.touchOnGUI(onMenu));

        Host.Click(Host.Gui.Last(d => d.Texture == images.infoIcon && d.Kind == "Button"));
        Host.Frames(12);
        Assert.Equal(768 - 128, Window.Rect.y);
        Assert.True(state.touchOnGUI(onMenu));
    }

    [Fact]
    public void ATouchOutsideTheMenuTogglesItOnlyWhenItHitsACollider()
    {
        var menu = model.AddComponent<HorizontalMenuMatrix>();
        menu.materialsButtonsTextures = new[] { Host.Texture(50, 50, "plain") };
        menu.partsToBePainted = new[] { seat };
        Host.Frame();

        // (20, 700) is near the top-left corner, off both the menu and the box, so the window
        // stays open at 768 - 128.
        Host.Frame(0.1f, Host.Touch(20, 700, TouchPhase.Began));
        Host.Frames(12);
        Assert.Equal(768 - 128, Window.Rect.y);

        // The screen centre hits the box, and that hit toggles the menu down to 768 - 64.
        Host.Frame(0.1f, Host.Touch(512, 384, TouchPhase.Began));
        Host.Frames(12);
        Assert.Equal(768 - 64, Window.Rect.y);
    }

    [Fact]
    public void ADraggedRowOfButtonsStaysInTheMenuAndStopsAtItsEnd()
    {
        var menu = model.AddComponent<HorizontalMenuMatrix>();
        menu.materialsButtonsTextures = Enumerable.Range(0, 12).Select(i => Host.Texture(50, 50, "m" + i)).ToArray();
        menu.partsToBePainted = new[] { seat };
        Host.Frame();
        // The point is 100 px right of the window's left edge and 50 px below its top, in touch
        // coordinates, so it lands on the row of twelve 50 px buttons.
        float x = Window.Rect.x + 100, y = 768 - Window.Rect.y - 50;
        Host.Drawn[] Row() => Host.Gui.Where(d => menu.materialsButtonsTextures.Contains(d.Texture)).ToArray();
        float start = Row()[0].Rect.x;
        void Drag(params float[] steps)
        {
            Host.Frame(0.1f, Host.Touch(x, y, TouchPhase.Began));
            foreach (float dx in steps) Host.Frame(0.1f, Host.Touch(x, y, TouchPhase.Moved, dx));
            Host.Frame(0.1f, Host.Touch(x, y, TouchPhase.Ended));
            Host.Frames(10);
        }

        // A 50 px drag moves the row exactly 50 px and keeps every button inside the window's
        // height.
        Drag(-50);
        Assert.All(Row(), b => Assert.InRange(b.Rect.y, Window.Rect.y, Window.Rect.y + Window.Rect.height - b.Rect.height));
        Assert.Equal(start - 50, Row()[0].Rect.x);

        // Twenty moves of -100 far exceed the row's length, so the row clamps: its last button
        // ends 25 px inside the scroll view's right edge.
        Drag(Enumerable.Repeat(-100f, 20).ToArray());
        Host.Drawn view = Host.Gui.First(d => d.Kind == "ScrollView"), last = Row()[^1];
        Assert.Equal(view.Rect.x + view.Rect.width - 25, last.Rect.x + last.Rect.width);
    }

    [Fact]
    public void TheNativeMenuPaintsAndSwapsPartsByTabAndButton()
    {
        Material plain = Host.Material("plain"), red = Host.Material("red");
        var menu = model.AddComponent<HorizontalMenu>();
        menu.materialsList = new[] { plain, red };
        menu.partsToBePainted = new[] { seat, back };
        menu.partsToBeChanged = parts.Take(3).ToArray();
        Host.Frame();
        // After the first frame, the menu has registered itself as the plugin's static script.
        Assert.Same(menu, HorizontalMenuPlugin.horizontalMenuSimpleScript);
        Assert.Equal(new Vector3(2, 2, 2), Scale(parts[0]));
        Assert.Equal(Vector3.zero, Scale(parts[1]));

        // The argument is "button:tab": here button 1 of tab 0 (materials) paints both renderers
        // with materialsList[1].
        Host.Send(model, "buttonTouchedInTab", "1:0");
        Assert.Same(red, seat.material);
        Assert.Same(red, back.material);

        // Tab 1 swaps parts: button 2 shows parts[2] and hides parts[0].
        Host.Send(model, "buttonTouchedInTab", "2:1");
        Assert.Equal(new Vector3(2, 2, 2), Scale(parts[2]));
        Assert.Equal(Vector3.zero, Scale(parts[0]));

        // An unknown tab only logs the error; the materials and parts are left as they were.
        Host.Send(model, "buttonTouchedInTab", "0:5");
        Assert.Contains(Host.Logs, l => l.Message == "<buttonTouchedInTab> ERROR! Tab not recognized: 5");
        Assert.Same(red, seat.material);
        Assert.Equal(new Vector3(2, 2, 2), Scale(parts[2]));
    }
}
