/*
 * Drives a touch-scrolled horizontal menu attached to a model: it paints the listed renderers with
 * a chosen material or shows one of several alternative parts, and reports button names to
 * HorizontalMenuPlugin. Start loads the menu textures, creates the object whose position the slide
 * animation moves, saves part scales and shows part 0. Each frame Update runs updateScrollWindow,
 * which applies the button recorded by DoScrollWindow in the last GUI pass and turns touches into
 * scrolling, inertia or a show/hide toggle. scrollPosition, windowRect and buttonFromMenuSelected
 * are shared between the Update side and the GUI drawing side.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class HorizontalMenu : BaseGameObjectScript
{
  /// <summary>
  /// Seeds SHOWING_MENU_GUI in the constructor and decides whether
  /// configureHorizontalMenuWindowRect places the whole window on screen or only its tab.
  /// </summary>
  private bool GUI_STARTS_SHOWN = true;
  
  /// <summary>
  /// Flipped by toggleShowingMenu; updateMenuOrientation uses it to add the hidden offset.
  /// </summary>
  private bool SHOWING_MENU_GUI;
  
  /// <summary>
  /// True means the buttons are materials and a tap paints; false means they are parts and a tap
  /// swaps the visible part.
  /// </summary>
  private bool IS_MATERIALS_MENU = true;
  
  /// <summary>
  /// While false, getDeviceOrientation reports LandscapeLeft whatever the device says, and OnGUI
  /// draws without rotation.
  /// </summary>
  private bool REORIENTATION_ENABLED;
  
  /// <summary>
  /// Read once when the component is built; layout and touch code use these copies, while
  /// updateMenuOrientation reads Screen directly.
  /// </summary>
  private int SCREEN_WIDTH = Screen.width;
  
  private int SCREEN_HEIGHT = Screen.height;
  
  private GUIStyle noneStyle = new GUIStyle();
  
  /// <summary>
  /// Index i here must match materialsList[i], because a tap on button row i paints
  /// materialsList[i]; the 2x array is used instead on retina devices and needs the same length.
  /// </summary>
  public Texture2D[] materialsButtonsTextures;
  
  public Texture2D[] materialsButtons2xTextures;
  
  public Material[] materialsList;
  
  /// <summary>
  /// Every renderer in this list gets the same material.
  /// </summary>
  public Renderer[] partsToBePainted;
  
  /// <summary>
  /// Index i here must match partsToBeChanged[i], since a tap on row i shows that part.
  /// </summary>
  public Texture2D[] partsButtonsTextures;
  
  public Texture2D[] partsButtons2xTextures;
  
  public GameObject[] partsToBeChanged;
  
  /// <summary>
  /// Empty root object with no parent, so its local position equals its world position; iTween
  /// moves it and windowRect copies its x and y.
  /// </summary>
  private GameObject windowAnimatable;
  
  private float windowPosY;
  
  /// <summary>
  /// Full screen width and the height of menuLeftTexture.
  /// </summary>
  private Rect scrollSize;
  
  /// <summary>
  /// Drawing rectangle of the menu window, also used to hit-test touches in GUI coordinates.
  /// </summary>
  private Rect windowRect;
  
  /// <summary>
  /// Target rectangle of the last slide, registered with GUIStateManager as "menu_frame" when the
  /// menu is shown.
  /// </summary>
  private Rect currentMenuRect;
  
  private Rect scrollWindow;
  
  private float tabHeight;
  
  private float scrollStartingY;
  
  /// <summary>
  /// Doubled on retina iPads, e.g. 224 becomes 448; other devices use iPhoneLeftMargin, which keeps
  /// its default of 0.
  /// </summary>
  private int iPadLeftMargin = 224;
  
  private int iPhoneLeftMargin;
  
  private GUIDeviceImages guiDeviceImages;
  
  private Texture2D menuBackgroundTexture;
  
  private Texture2D menuLeftTexture;
  
  private Texture2D menuRightTexture;
  
  private Texture2D menuFrameTexture;
  
  private Texture2D materialsSwitchTexture;
  
  private Texture2D partsSwitchTexture;
  
  private Texture2D noPartsSwitchTexture;
  
  private Texture2D menuTabTexture;
  
  private Rect buttonSize;
  
  public GUISkin optionsSkin;
  
  /// <summary>
  /// Pixels per second set when a swipe ends; updateScrollWindow decays it to zero over
  /// inertiaDuration seconds.
  /// </summary>
  private float scrollVelocity;
  
  private float timeTouchPhaseEnded;
  
  private float previousDelta;
  
  private float inertiaDuration = 0.5f;
  
  private Vector2 scrollPosition;
  
  private int numRows;
  
  private Vector2 rowSize;
  
  /// <summary>
  /// Insets of the scroll view on non-iPad devices: with a 960 wide screen the view is 960 - 163 -
  /// 32 = 765 wide.
  /// </summary>
  private int leftListMargin = 163;
  
  private int rightListMargin = 32;
  
  private float marginBetweenButtons;
  
  /// <summary>
  /// -1 means no pending tap; any other value is a row index waiting to be applied.
  /// </summary>
  private int buttonFromMenuSelected = -1;
  
  private float animDuration = 1f;
  
  /// <summary>
  /// size, pos, rect, pivot and angle are computed in updateMenuOrientation and consumed by
  /// rotateGUIMatrix.
  /// </summary>
  private Vector2 size;
  
  private Vector2 pos = new Vector2(0, 0);
  
  private Rect rect;
  
  private Vector2 pivot;
  
  private float angle;
  
  private DeviceOrientation lastOrientation = DeviceOrientation.LandscapeLeft;
  
  /// <summary>
  /// Scales saved at Start, indexed like partsToBeChanged, so a part hidden at scale zero can get
  /// its real size back.
  /// </summary>
  private Vector3[] changeablePartsSizes;
  
  public HorizontalMenu()
  {
    SHOWING_MENU_GUI = GUI_STARTS_SHOWN;
  }
  
  /// <summary>
  /// GetComponentInChildren also searches this object itself; a Renderer must exist there, as its
  /// enabled flag is read without a check. A visible model refreshes the plugin's buttons, a hidden
  /// one disables the script again.
  /// </summary>
  public override void afterEnableScript()
  {
    Transform transform = gameObject.transform;
    Renderer renderer = (Renderer)transform.GetComponentInChildren(typeof(Renderer));
    Debug.Log("HorizMenu AFTER ENABLE - is renderer enabled? " + renderer.enabled + "[ " + renderer + " ]");
    if (renderer.enabled)
      updateTabsMenu();
    else
      disableScript();
  }
  
  public override void beforeDisableScript()
  {
    HorizontalMenuPlugin.hideButtonsMenuForGameObject(gameObject);
  }
  
  /// <summary>
  /// Texture names are the button identifiers sent to the plugin; an empty list sends a null array
  /// with count 0. Both lists are configured before the refresh, so the plugin rebuilds from the
  /// complete set.
  /// </summary>
  private void updateTabsMenu()
  {
    string[] materialNames = null;
    string[] partNames = null;
    int materialsCount = materialsButtonsTextures.Length;
    int i;
    if (materialsCount > 0)
    {
      materialNames = new string[materialsCount];
      for (i = 0; i < materialsCount; ++i)
        materialNames[i] = materialsButtonsTextures[i].name;
    }
    int partsCount = partsButtonsTextures.Length;
    if (partsCount > 0)
    {
      partNames = new string[partsCount];
      for (int j = 0; j < partsButtonsTextures.Length; ++j)
        partNames[j] = partsButtonsTextures[j].name;
    }
    HorizontalMenuPlugin.configWithMaterialsButtons(materialNames, materialsCount);
    HorizontalMenuPlugin.configWithPartsButtons(partNames, partsCount);
    HorizontalMenuPlugin.refreshButtonsMenuForGameObject(gameObject);
  }
  
  /// <summary>
  /// Passes the combined button and tab string through unchanged.
  /// </summary>
  public virtual void buttonTouchedInTab(string buttonIndexAndTabIndex)
  {
    HorizontalMenuPlugin.buttonTouchedInTab(buttonIndexAndTabIndex);
  }
  
  public virtual bool iPad()
  {
    return DeviceInspectorPlugin.isIpad();
  }
  
  public virtual bool isTablet()
  {
    return DeviceInspectorPlugin.isAndroidTablet();
  }
  
  /// <summary>
  /// The index is unboxed with (int), so it must hold a boxed int; a boxed long or other type
  /// throws InvalidCastException.
  /// </summary>
  public virtual Texture2D getMaterialsButtonsTexturesAtIndex(object index)
  {
    return (!DeviceInspectorPlugin.isRetinaDevice()) ? materialsButtonsTextures[(int)index] : materialsButtons2xTextures[(int)index];
  }
  
  public virtual Texture2D getPartsButtonsTextures(object index)
  {
    return (!DeviceInspectorPlugin.isRetinaDevice()) ? partsButtonsTextures[(int)index] : partsButtons2xTextures[(int)index];
  }
  
  public virtual bool hasPartsToBeChanged()
  {
    return partsToBeChanged.Length > 0;
  }
  
  /// <summary>
  /// Needs loadGUITextures first. Example: tab 40 high, menuLeftTexture 120 high, screen 768 high
  /// gives a window 160 high at y = 608 when shown, or y = 728 when only the tab shows. The rect is
  /// registered with GUIStateManager only in the shown case.
  /// </summary>
  public virtual void configureHorizontalMenuWindowRect()
  {
    scrollSize = new Rect(0, 0, SCREEN_WIDTH, menuLeftTexture.height);
    tabHeight = menuTabTexture.height;
    float windowHeight = tabHeight + scrollSize.height;
    if (GUI_STARTS_SHOWN)
      windowPosY = SCREEN_HEIGHT - windowHeight;
    else
      windowPosY = SCREEN_HEIGHT - tabHeight;
    int leftMargin = iPhoneLeftMargin;
    if (iPad())
    {
      leftMargin = iPadLeftMargin;
      if (DeviceInspectorPlugin.isRetinaDevice())
        leftMargin *= 2;
    }
    windowRect = new Rect(leftMargin, windowPosY, scrollSize.width, windowHeight);
    scrollStartingY = tabHeight;
    if (GUI_STARTS_SHOWN)
    {
      GUIStateManager guiStateManager = getGUIStateManager();
      guiStateManager.addGUIRect(windowRect, "menu_frame");
    }
  }
  
  /// <summary>
  /// windowRect is synced from the animated object before GUI.Window, so the window is drawn where
  /// the tween currently is; noneStyle gives it no frame or title.
  /// </summary>
  public virtual void addMenu()
  {
    GUI.skin = optionsSkin;
    updateWindowRectAnimated();
    GUI.Window(1, windowRect, windowId => DoMenuWindow(), string.Empty, noneStyle);
  }
  
  /// <summary>
  /// IMGUI draws in call order, so the background goes under the buttons, the left, right and frame
  /// images cover their edges, and the switch and tab sit on top. Button sizes come first because
  /// the scroll layout reads them.
  /// </summary>
  public virtual void DoMenuWindow()
  {
    configureButtonsSize();
    setupBackgroundImage();
    addScrollableButtons();
    setupFrontImage();
    addSwitchButton();
    addTabButton();
  }
  
  public virtual void configureButtonsSize()
  {
    // Material button 0 sets the size for every button, parts included, so at least one material
    // texture is required. Example: width 100 gives a 50 pixel gap between buttons.
    Texture2D firstButtonTexture = getMaterialsButtonsTexturesAtIndex(0);
    buttonSize = new Rect(0, 0, firstButtonTexture.width, firstButtonTexture.height);
    marginBetweenButtons = buttonSize.width / 2f;
  }
  
  public virtual void setupBackgroundImage()
  {
    // Drawn just below the tab at its native size.
    Rect imageRect = new Rect(0, scrollStartingY, menuBackgroundTexture.width, menuBackgroundTexture.height);
    GUI.Box(imageRect, menuBackgroundTexture, noneStyle);
  }
  
  public virtual void setupFrontImage()
  {
    // The three images sit side by side: left at x 0, frame at the left image's width, right after
    // both; with left 163 and frame 600 wide, the right image starts at 763.
    setupFrontLeftImage();
    setupFrontRightImage();
    setupFrontFrameImage();
  }
  
  public virtual void setupFrontFrameImage()
  {
    Rect imageRect = new Rect(menuLeftTexture.width, scrollStartingY, menuFrameTexture.width, menuFrameTexture.height);
    GUI.Box(imageRect, menuFrameTexture, noneStyle);
  }
  
  public virtual void setupFrontLeftImage()
  {
    Rect imageRect = new Rect(0, scrollStartingY, menuLeftTexture.width, menuLeftTexture.height);
    GUI.Box(imageRect, menuLeftTexture, noneStyle);
  }
  
  public virtual void setupFrontRightImage()
  {
    Rect imageRect = new Rect(menuLeftTexture.width + menuFrameTexture.width, scrollStartingY, menuRightTexture.width, menuRightTexture.height);
    GUI.Box(imageRect, menuRightTexture, noneStyle);
  }
  
  public virtual void toggleMaterialsOrPartsButtons()
  {
    IS_MATERIALS_MENU = !IS_MATERIALS_MENU;
  }
  
  /// <summary>
  /// The texture reflects the current mode, or a fixed one when there are no parts; without parts a
  /// click does nothing. Coordinates are fixed per device: iPad (12, 53), retina iPad (24, 106),
  /// others (22, 110).
  /// </summary>
  public virtual void addSwitchButton()
  {
    Texture2D switchTexture = null;
    if (hasPartsToBeChanged())
    {
      if (IS_MATERIALS_MENU)
        switchTexture = materialsSwitchTexture;
      else
        switchTexture = partsSwitchTexture;
    }
    else
    {
      switchTexture = noPartsSwitchTexture;
    }
    int buttonX = 22;
    int buttonY = 110;
    if (iPad())
    {
      if (DeviceInspectorPlugin.isRetinaDevice())
      {
        buttonX = 24;
        buttonY = 106;
      }
      else
      {
        buttonX = 12;
        buttonY = 53;
      }
    }
    if (GUI.Button(new Rect(buttonX, buttonY, switchTexture.width, switchTexture.height), switchTexture, noneStyle))
    {
      if (hasPartsToBeChanged())
      {
        Debug.Log("Switch clicked");
        toggleMaterialsOrPartsButtons();
      }
    }
  }
  
  /// <summary>
  /// On iPad the tab is centered within a 320 wide menu, 640 on retina; elsewhere within the
  /// window, e.g. a 960 wide window and 200 wide tab give x = 380.
  /// </summary>
  public virtual void addTabButton()
  {
    float tabX;
    if (iPad())
    {
      int menuWidth = !DeviceInspectorPlugin.isRetinaDevice() ? 320 : 640;
      tabX = menuWidth / 2f - menuTabTexture.width / 2f;
    }
    else
    {
      tabX = windowRect.width / 2f - menuTabTexture.width / 2f;
    }
    int tabY = 0;
    Rect tabRect = new Rect(tabX, tabY, menuTabTexture.width, menuTabTexture.height);
    if (GUI.Button(tabRect, menuTabTexture, noneStyle))
    {
      Debug.Log("Tab clicked");
      toggleShowingMenu();
    }
  }
  
  public virtual void paintWithMaterial(Material material)
  {
    Renderer[] renderers = partsToBePainted;
    for (int i = 0; i < renderers.Length; ++i)
    {
      Renderer part = renderers[i];
      part.material = material;
    }
  }
  
  /// <summary>
  /// The index must be within materialsList or the array access throws.
  /// </summary>
  public virtual void paintWithMaterialAtIndex(int materialIndex)
  {
    Material mat = materialsList[materialIndex];
    paintWithMaterial(mat);
  }
  
  /// <summary>
  /// Row count comes from the button list of the active mode, so switching modes changes how many
  /// buttons the next pass draws.
  /// </summary>
  public virtual void addScrollableButtons()
  {
    if (IS_MATERIALS_MENU)
      numRows = materialsButtonsTextures.Length;
    else
      numRows = partsButtonsTextures.Length;
    rowSize.x = buttonSize.width;
    rowSize.y = buttonSize.height;
    DoScrollWindow();
  }
  
  public virtual void DoScrollWindow()
  {
    // On iPad the view covers the frame image; elsewhere it spans the screen between the two list
    // margins. Both are 100 pixels taller than the images, 200 on retina iPads.
    Vector2 viewSize;
    Rect viewRect;
    float scale;
    if (iPad())
    {
      scale = 1f;
      if (DeviceInspectorPlugin.isRetinaDevice())
        scale = 2f;
      viewSize = new Vector2(menuFrameTexture.width, (int)(menuLeftTexture.height + 100 * scale));
      viewRect = new Rect(menuLeftTexture.width, 0, (int)viewSize.x, (int)viewSize.y);
    }
    else
    {
      viewSize = new Vector2((int)scrollSize.width - leftListMargin - rightListMargin, (int)(scrollSize.height + 100));
      viewRect = new Rect(leftListMargin, 0, (int)viewSize.x, (int)viewSize.y);
    }
    // Content holds n buttons and n + 1 gaps: 5 buttons 100 wide with 50 gaps make 500 + 300 =
    // 800, which scrolls only if wider than the view.
    Rect contentRect = new Rect(0, 0, rowSize.x * numRows + marginBetweenButtons * (numRows + 1), rowSize.y);
    // Both scroll bars are hidden; scrollPosition is also moved by the touch code in
    // updateScrollWindow.
    scrollPosition = GUI.BeginScrollView(viewRect, scrollPosition, contentRect, false, false);
    float buttonY;
    // Vertical offset of the buttons inside the view: 53 on iPad, 106 on retina iPad, 110
    // elsewhere.
    if (iPad())
    {
      buttonY = 53;
      if (DeviceInspectorPlugin.isRetinaDevice())
        buttonY *= 2;
    }
    else
    {
      buttonY = 110;
    }
    // The first button starts one gap in, and each next one moves by width plus gap: with 100 and
    // 50 the x values are 50, 200, 350.
    Rect buttonRect = new Rect(marginBetweenButtons, buttonY, rowSize.x, rowSize.y);
    for (int row = 0; row < numRows; ++row)
    {
      bool buttonPressed = false;
      if (IS_MATERIALS_MENU)
        buttonPressed = GUI.Button(buttonRect, getMaterialsButtonsTexturesAtIndex(row));
      else
        buttonPressed = GUI.Button(buttonRect, getPartsButtonsTextures(row));
      if (buttonPressed)
      {
        Debug.Log("Player clicked on row " + row);
        // The choice is only recorded here; painting or part swapping happens in the next
        // updateScrollWindow, since Update has already seen the finger lift in this frame.
        buttonFromMenuSelected = row;
      }
      buttonRect.x = buttonRect.x + (rowSize.x + marginBetweenButtons);
    }
    GUI.EndScrollView();
  }
  
  /// <summary>
  /// Applies the tap recorded in the last GUI pass before touches are read, then clears it so it
  /// runs once. In materials mode the index must also be valid in materialsList.
  /// </summary>
  public virtual void updateScrollWindow()
  {
    bool hasSelection = buttonFromMenuSelected > -1;
    if (hasSelection)
    {
      Debug.Log("Player selected row " + buttonFromMenuSelected);
      if (IS_MATERIALS_MENU)
        paintWithMaterial(materialsList[buttonFromMenuSelected]);
      else
        changeToPart(buttonFromMenuSelected);
      buttonFromMenuSelected = -1;
    }
    // With no finger or several fingers, only inertia scrolling runs.
    bool notSingleTouch = Input.touchCount != 1;
    if (notSingleTouch)
    {
      bool isScrolling = scrollVelocity != 0;
      if (isScrolling)
      {
        // progress starts at 0 and goes up as time passes; Lerp clamps it, so the velocity reaches
        // 0 after inertiaDuration, when progress reaches 1.
        float progress = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
        float currentVelocity = Mathf.Lerp(scrollVelocity, 0, progress);
        // Inertia moves scrollPosition.x, as dragging does.
        scrollPosition.x = scrollPosition.x + currentVelocity * Time.deltaTime;
        bool inertiaFinished = !(progress < 1);
        if (inertiaFinished)
          scrollVelocity = 0;
      }
    }
    else
    {
      // Touch positions have y from the bottom while GUI rects have y from the top, so y is
      // flipped: on a 768 high screen a touch at y 100 becomes 668.
      Touch touch = Input.touches[0];
      Vector2 touchPoint = new Vector2(touch.position.x, SCREEN_HEIGHT - touch.position.y);
      bool insideFrame = windowRect.Contains(touchPoint);
      Debug.Log("Touched inside scroll frame: " + insideFrame + ", touch = " + touchPoint + ", wRect = " + windowRect);
      if (insideFrame)
      {
        // A new touch stops any inertia still running.
        if (touch.phase == TouchPhase.Began)
        {
          previousDelta = 0;
          scrollVelocity = 0;
        }
        else
        {
          if (touch.phase == TouchPhase.Canceled)
          {
            previousDelta = 0;
          }
          else
          {
            // In LandscapeLeft a drag to the left has a negative delta.x, which raises
            // scrollPosition.x and brings later buttons into view. The other branches are reached
            // only when reorientation is enabled; orientations such as FaceUp leave the position
            // unchanged.
            if (touch.phase == TouchPhase.Moved)
            {
              DeviceOrientation orientation = getDeviceOrientation();
              if (orientation == DeviceOrientation.LandscapeLeft)
              {
                previousDelta = touch.deltaPosition.x;
                scrollPosition.x = scrollPosition.x - touch.deltaPosition.x;
              }
              else
              {
                if (orientation == DeviceOrientation.LandscapeRight)
                {
                  previousDelta = touch.deltaPosition.x;
                  scrollPosition.x = scrollPosition.x + touch.deltaPosition.x;
                }
                else
                {
                  if (orientation == DeviceOrientation.Portrait)
                  {
                    previousDelta = touch.deltaPosition.y;
                    scrollPosition.x = scrollPosition.x + touch.deltaPosition.y;
                  }
                  else
                  {
                    if (orientation == DeviceOrientation.PortraitUpsideDown)
                    {
                      previousDelta = touch.deltaPosition.y;
                      scrollPosition.x = scrollPosition.x - touch.deltaPosition.y;
                    }
                  }
                }
              }
            }
            else
            {
              // Only a y movement of at least 10 pixels in the last frame sets a velocity: 20
              // pixels over 0.02 s gives 1000 pixels per second. A Stationary phase matches no
              // branch and changes nothing.
              if (touch.phase == TouchPhase.Ended)
              {
                bool isSwipe = !(Mathf.Abs(touch.deltaPosition.y) < 10);
                if (isSwipe)
                  scrollVelocity = touch.deltaPosition.y / touch.deltaTime;
                timeTouchPhaseEnded = Time.time;
              }
            }
          }
        }
      }
      else
      {
        // A touch outside the window toggles the menu only if GUIStateManager allows it and the
        // raycast hits a collider.
        GUIStateManager guiStateManager = getGUIStateManager();
        bool canBeGUITouch = guiStateManager.canBeGUITouch();
        bool shouldToggle = canBeGUITouch && detectCollision(touch);
        if (shouldToggle)
        {
          Debug.Log("TOGGLE!");
          toggleShowingMenu();
        }
      }
    }
  }
  
  /// <summary>
  /// A mouse button press takes priority over the touch; a touch counts only in its Began phase, so
  /// a held finger toggles once. The ray from the main camera reaches 100 units and accepts any
  /// collider.
  /// </summary>
  public virtual bool detectCollision(Touch touch)
  {
    Vector3? screenPoint = null;
    RaycastHit hit;
    Ray ray;
    bool collided = false;
    if (Input.GetMouseButtonDown(0))
    {
      Debug.Log("Pressed left click.");
      screenPoint = Input.mousePosition;
    }
    else
    {
      Debug.Log("Screen touched");
      if (touch.phase == TouchPhase.Began)
      {
        screenPoint = (Vector3)touch.position;
      }
    }
    if (screenPoint != null)
    {
      ray = Camera.main.ScreenPointToRay((Vector3)screenPoint);
      collided = Physics.Raycast(ray, out hit, 100);
      Debug.Log("Collision = " + collided);
      if (collided)
      {
        Debug.Log("THIS IS " + hit.transform.gameObject);
      }
    }
    return collided;
  }
  
  /// <summary>
  /// Slide first, then register: slideUpMenu computes the currentMenuRect that is registered, so
  /// touches over the target area are claimed by the menu.
  /// </summary>
  public virtual void toggleShowingMenu()
  {
    GUIStateManager guiStateManager = getGUIStateManager();
    SHOWING_MENU_GUI = !SHOWING_MENU_GUI;
    Debug.Log("SHOWING_MENU_GUI: " + SHOWING_MENU_GUI);
    if (SHOWING_MENU_GUI)
    {
      slideUpMenu();
      guiStateManager.addGUIRect(currentMenuRect, "menu_frame");
    }
    else
    {
      slideDownMenu();
      guiStateManager.removeGUIRect("menu_frame");
    }
  }
  
  public virtual GUIStateManager getGUIStateManager()
  {
    return (GUIStateManager)GetComponent(typeof(GUIStateManager));
  }
  
  /// <summary>
  /// Keeps windowRect's x and moves only y. Landscape targets screen height minus window height,
  /// e.g. 768 - 160 = 608; portrait targets 0.
  /// </summary>
  public virtual void slideUpMenu()
  {
    Debug.Log("slideUp animation");
    currentMenuRect = windowRect;
    DeviceOrientation orientation = getDeviceOrientation();
    if (orientation == DeviceOrientation.LandscapeLeft)
      currentMenuRect.y = SCREEN_HEIGHT - windowRect.height;
    else
    {
      if (orientation == DeviceOrientation.LandscapeRight)
        currentMenuRect.y = SCREEN_HEIGHT - windowRect.height;
      else
      {
        if (orientation == DeviceOrientation.Portrait)
          currentMenuRect.y = 0;
        else
        {
          if (orientation == DeviceOrientation.PortraitUpsideDown)
            currentMenuRect.y = 0;
        }
      }
    }
    iTween.MoveTo(windowAnimatable, new Vector3(currentMenuRect.x, currentMenuRect.y, 0), animDuration);
  }
  
  /// <summary>
  /// Landscape leaves only the tab on screen, e.g. 768 - 40 = 728; portrait targets 0.
  /// </summary>
  public virtual void slideDownMenu()
  {
    Debug.Log("slideDown animation");
    currentMenuRect = windowRect;
    DeviceOrientation orientation = getDeviceOrientation();
    if (orientation == DeviceOrientation.LandscapeLeft)
      currentMenuRect.y = SCREEN_HEIGHT - tabHeight;
    else
    {
      if (orientation == DeviceOrientation.LandscapeRight)
        currentMenuRect.y = SCREEN_HEIGHT - tabHeight;
      else
      {
        if (orientation == DeviceOrientation.Portrait)
          currentMenuRect.y = 0;
        else
        {
          if (orientation == DeviceOrientation.PortraitUpsideDown)
            currentMenuRect.y = 0;
        }
      }
    }
    iTween.MoveTo(windowAnimatable, new Vector3(currentMenuRect.x, currentMenuRect.y, 0), animDuration);
  }
  
  public virtual void updateWindowRectAnimated()
  {
    Vector3 animatedPosition = windowAnimatable.transform.localPosition;
    windowRect.x = animatedPosition.x;
    windowRect.y = animatedPosition.y;
  }
  
  /// <summary>
  /// Must run before any slide or window drawing. The starting position is windowRect's current x
  /// and y; the Vector2 converts to a Vector3 with z 0.
  /// </summary>
  public virtual void initWindowAnimatableObject()
  {
    windowAnimatable = new GameObject();
    windowAnimatable.transform.localPosition = new Vector2(windowRect.x, windowRect.y);
  }
  
  /// <summary>
  /// Requires a GUIDeviceImages component on the main camera; every other layout method reads the
  /// textures set here.
  /// </summary>
  public virtual void loadGUITextures()
  {
    Camera mainCamera = Camera.mainCamera;
    guiDeviceImages = (GUIDeviceImages)mainCamera.GetComponent(typeof(GUIDeviceImages));
    menuLeftTexture = guiDeviceImages.getMenuLeftTexture();
    menuRightTexture = guiDeviceImages.getMenuRightTexture();
    menuFrameTexture = guiDeviceImages.getMenuFrameTexture();
    materialsSwitchTexture = guiDeviceImages.getMenuMaterialsSwitchTexture();
    partsSwitchTexture = guiDeviceImages.getMenuPartsSwitchTexture();
    noPartsSwitchTexture = guiDeviceImages.getMenuNoPartsSwitchTexture();
    menuTabTexture = guiDeviceImages.getMenuTabTexture();
    menuBackgroundTexture = guiDeviceImages.getMenuBackgroundTexture();
  }
  
  public virtual void createGUI()
  {
  }
  
  public virtual DeviceOrientation getDeviceOrientation()
  {
    DeviceOrientation orientation;
    if (REORIENTATION_ENABLED)
      orientation = Input.deviceOrientation;
    else
      orientation = DeviceOrientation.LandscapeLeft;
    return orientation;
  }
  
  /// <summary>
  /// lastOrientation is updated on every call, so a change is reported once; with reorientation
  /// disabled both sides are LandscapeLeft and the result is false.
  /// </summary>
  public virtual bool orientationDidChange()
  {
    Debug.Log("CURRENT MENU RECT Y: " + currentMenuRect.y);
    bool changed = lastOrientation != getDeviceOrientation();
    lastOrientation = getDeviceOrientation();
    return changed;
  }
  
  /// <summary>
  /// Unlisted orientations fall back to 0, the same as LandscapeLeft.
  /// </summary>
  public virtual float getAngleForOrientation(DeviceOrientation orientation)
  {
    float orientationAngle;
    if (orientation == DeviceOrientation.LandscapeLeft)
      orientationAngle = 0;
    else
    {
      if (orientation == DeviceOrientation.LandscapeRight)
        orientationAngle = 180;
      else
      {
        if (orientation == DeviceOrientation.Portrait)
          orientationAngle = 90;
        else
        {
          if (orientation == DeviceOrientation.PortraitUpsideDown)
            orientationAngle = -90;
          else
            orientationAngle = 0;
        }
      }
    }
    return orientationAngle;
  }
  
  public virtual void updateMenuOrientation()
  {
    // orientationDidChange runs first, so Unknown is stored as the last orientation even though no
    // update follows; returning to the previous orientation then counts as a change.
    bool needsUpdate = orientationDidChange() && getDeviceOrientation() != DeviceOrientation.Unknown;
    if (needsUpdate)
    {
      size.x = scrollSize.width;
      size.y = scrollSize.height;
      float hiddenOffset = size.y;
      if (SHOWING_MENU_GUI)
        hiddenOffset = 0;
      angle = getAngleForOrientation(getDeviceOrientation());
      // Example with a 1024 by 768 screen and a 1024 by 160 menu: shown at angle 0 gives (0, 608);
      // at -90 gives x = 1024 - 80 - 512 = 432 and y = (768 - 160) / 2 = 304.
      pos = new Vector2(0, Screen.height - size.y + hiddenOffset);
      if (angle == -90)
      {
        pos.x = Screen.width - size.y / 2 - size.x / 2 + hiddenOffset;
        pos.y = (Screen.height - size.y) / 2;
      }
      else
      {
        if (angle == 90)
        {
          pos.x = -size.x / 2 + size.y / 2 - hiddenOffset;
          pos.y = (Screen.height - size.y) / 2;
        }
        else
        {
          if (angle == 180)
          {
            pos.y = 0 - hiddenOffset;
          }
        }
      }
      // The z value is kept, and windowRect is synced at once so pivot is the center of the new
      // rectangle.
      float depth = windowAnimatable.transform.localPosition.z;
      windowAnimatable.transform.localPosition = new Vector3(pos.x, pos.y, depth);
      Vector3 animatedPosition = windowAnimatable.transform.localPosition;
      windowRect.x = animatedPosition.x;
      windowRect.y = animatedPosition.y;
      rect = windowRect;
      pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
    }
  }
  
  /// <summary>
  /// Returns the matrix as it was before the rotation; the caller must pass it to restoreGUIMatrix
  /// or later GUI calls stay rotated.
  /// </summary>
  public virtual Matrix4x4 rotateGUIMatrix()
  {
    Matrix4x4 matrixBackup = GUI.matrix;
    GUIUtility.RotateAroundPivot(angle, pivot);
    return matrixBackup;
  }
  
  public virtual void restoreGUIMatrix(Matrix4x4 matrixBackup)
  {
    GUI.matrix = matrixBackup;
  }
  
  public virtual void drawGUIWithDeviceOrientation()
  {
    // The orientation is updated before rotating, so the pivot and angle used belong to this
    // frame.
    updateMenuOrientation();
    Matrix4x4 matrixBackup = rotateGUIMatrix();
    createGUI();
    restoreGUIMatrix(matrixBackup);
  }
  
  /// <summary>
  /// Must run before anything hides a part, otherwise a zero scale would be saved.
  /// </summary>
  public virtual void saveChangeablePartsSizes()
  {
    changeablePartsSizes = new Vector3[partsToBeChanged.Length];
    for (int i = 0; i < partsToBeChanged.Length; ++i)
    {
      Vector3 partScale = partsToBeChanged[i].transform.localScale;
      changeablePartsSizes[i] = partScale;
    }
  }
  
  /// <summary>
  /// Part 0 is the default; with no parts nothing changes.
  /// </summary>
  public virtual void showOnlyDefaultParts()
  {
    if (partsToBeChanged.Length > 0)
      changeToPart(0);
  }
  
  /// <summary>
  /// An index outside the array hides every part.
  /// </summary>
  public virtual void changeToPart(int index)
  {
    GameObject[] parts = partsToBeChanged;
    // The selected part gets its saved scale and every other part is scaled to zero, so it is
    // hidden but stays active.
    for (int i = 0; i < parts.Length; ++i)
    {
      GameObject part = parts[i];
      if (i == index)
        showPart(part, index);
      else
        hidePart(part);
    }
  }
  
  public virtual void hidePart(GameObject part)
  {
    part.transform.localScale = Vector3.zero;
  }
  
  public virtual void showPart(GameObject part, int index)
  {
    // Needs saveChangeablePartsSizes to have run, as the scale comes from the saved array by
    // index.
    part.transform.localScale = changeablePartsSizes[index];
  }
  
  public virtual void OnGUI()
  {
    // GUIManager's static gate and this object's GUIStateManager must both allow drawing.
    if (GUIManager.canShowAllGUI())
    {
      GUIStateManager guiStateManager = getGUIStateManager();
      if (guiStateManager.isEnabled())
      {
        if (REORIENTATION_ENABLED)
          drawGUIWithDeviceOrientation();
        else
          createGUI();
      }
    }
  }
  
  public virtual void Update()
  {
    GUIStateManager guiStateManager = getGUIStateManager();
    if (guiStateManager.isEnabled())
      updateScrollWindow();
  }
  
  /// <summary>
  /// Scales are saved before showOnlyDefaultParts zeroes the other parts, and the textures and
  /// animated object exist before any drawing or sliding.
  /// </summary>
  public virtual void Start()
  {
    loadGUITextures();
    initWindowAnimatableObject();
    saveChangeablePartsSizes();
    showOnlyDefaultParts();
    updateTabsMenu();
  }
}
