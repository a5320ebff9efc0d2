/*
 * Shows one prefab object at a time from the sequence held by AllInOneWindow_Prefabs, and lets the
 * user move to the next or previous one. A two-finger horizontal swipe drags the current object,
 * and on release it switches element if both fingers passed the threshold. Otherwise the object is
 * sent back to where it started, and on-screen arrow buttons give the same navigation. CustomStart
 * must run before touch, drag or GUI code runs, because allInOneWindow and allInOneAnimations are
 * created only in initAllInOneWindow. Load notifications broadcast by PrefabsManager arrive
 * through the AssetBundlesManagerDidLoad methods and are forwarded to the window.
 */
using System;
using UnityEngine;

[System.Serializable]
public class _T_AllInOne_Prefabs : BaseGameObjectScript {

  public bool DragObjectFollowingWallDirection = false;
  public string PathToPrefabs = "Folder name inside Resources or empty if prefabs are in the Resources itself";
  public string AllInOneConfigFile = "filename.allinone inside Streaming Assets";
  public int customWindow = 3;
  public float ScaleAllModelsBy = 1.0f;
  public bool AllowTouchDragging = true;

  private readonly float ANIMATION_SPEED = 3.0f;

  int indexObjectShown;
  Vector3[] objectsStartingPosition;

  /// <summary>
  /// Multiplier for the arrow textures' size and offsets; Start sets it to 0.75 on HDPI Android and
  /// 1 elsewhere.
  /// </summary>
  float imgScaleFactor = 1.0f;

  /// <summary>
  /// Converts touch delta pixels into world movement: at 1.0, a 10-pixel finger move shifts the
  /// object 10 units.
  /// </summary>
  float dragFactor = 1.0f;

  /// <summary>
  /// Keeps CustomStart from adding a second animation component and building a new window.
  /// </summary>
  bool windowAlreadyInitialized = false;

  AllInOneWindow_Prefabs allInOneWindow;
  AllInOneAnimations_Prefabs allInOneAnimations;
  /// <summary>
  /// Minimum accumulated pixel travel that each finger must exceed, in the same direction, for a
  /// swipe to count as next or previous.
  /// </summary>
  readonly int GESTURE_THRESHOLD = 200;

  /// <summary>
  /// Holds the last of the four portrait or landscape readings; face-up, face-down and unknown
  /// readings leave it unchanged.
  /// </summary>
  DeviceOrientation lastOrientation = DeviceOrientation.Portrait;
  /// <summary>
  /// Running sums of the two touches' per-frame deltas along the swipe axis, each truncated to int
  /// before adding; they are cleared when a finger ends or is canceled.
  /// </summary>
  int accumDeltaFirstTouch, accumDeltaSecondTouch;

  Vector3 originPos;

  GUIStyle noneStyle = new GUIStyle();


  /// <summary>
  /// BroadcastMessage reaches only the sender's GameObject and its children, so this runs only if
  /// the component sits there.
  /// </summary>
  public virtual void AssetBundlesManagerDidLoad(string bundleName) {

    Debug.Log("Called AssetBundlesManagerDidLoad from AllInOne");
    allInOneWindow.assetBundleFinishedLoading(bundleName);
  }


  public virtual void AssetBundlesManagerDidLoadAux(string bundleName) {

    Debug.Log("Called AssetBundlesManagerDidLoad from AllInOne");
    allInOneWindow.assetBundleFinishedLoadingAux(bundleName);
  }


  public virtual bool hasNext() {
    return allInOneWindow.hasNext();
  }


  public virtual bool hasPrevious() {
    return allInOneWindow.hasPrev();
  }


  /// <summary>
  /// The null check lets this be called before initialization without failing.
  /// </summary>
  public virtual void showCurrentObject() {
    Debug.Log("showCurrentObject in _T_AllInOne is called");
    if (allInOneWindow != null) {
      allInOneWindow.showCurrentObject();
      updateSizeMenu(allInOneWindow.getCurrentObject().name);
    }
  }


  public virtual void hideCurrentObject() {
    Debug.Log("hideCurrentObject in _T_AllInOne is called");
    if (allInOneWindow != null)
      allInOneWindow.hideCurrentObject();
  }


  public virtual String[] getListOfPrefabsNames() {

    Debug.Log("Name: " + gameObject.name);
    return allInOneWindow.getListOfPrefabsNames();
  }


  public virtual void goToElement(string lamp) {

    Debug.Log("GoToElement is called for lamp " + lamp);
    allInOneWindow.goToElement(lamp);

    updateSizeMenu(allInOneWindow.getCurrentObject().name);
  }


  /// <summary>
  /// Safe to call repeatedly; the window is built only the first time.
  /// </summary>
  public virtual void CustomStart() {

    if (!windowAlreadyInitialized)
      initAllInOneWindow();
  }


  // Use this for initialization
  public virtual void Start() {
    if (DeviceInspectorPlugin.isAndroidHDPI()) {
      imgScaleFactor = 1.0f * 0.75f;
    } else {
      imgScaleFactor = 1.0f;
    }
  }


  // Update is called once per frame
  public virtual void Update() {
    if (AllowTouchDragging)
      detectTouchEvents();
  }


  /// <summary>
  /// Next is tested before previous. If neither gesture matched, or the window reports the change
  /// failed, the dragged object returns to its initial position.
  /// </summary>
  public virtual void DragEnded() {
    bool success = false;
    if (isNextObjectGesture()) {
      success = allInOneWindow.changeWindowElement(allInOneWindow.NEXT);
    } else if (isPreviousObjectGesture()) {
      success = allInOneWindow.changeWindowElement(allInOneWindow.PREV);
    }
    updateSizeMenu(allInOneWindow.getCurrentObject().name);

    if (!success)
      allInOneWindow.sendCurrentObjectToInitialPosition();
  }


  /// <summary>
  /// Moves the current object by the first touch's per-frame delta; the ray's hit on the plane only
  /// decides whether the move happens.
  /// </summary>
  public virtual void Drag() {

    Transform t = allInOneWindow.getCurrentObject().transform;

    Ray ray = new Ray();
    Touch touch = Input.GetTouch(0);
    ray = Camera.main.ScreenPointToRay(touch.position);

    // The plane passes one unit along this transform's up axis, with its normal facing back toward
    // the transform.
    Vector3 wallOriginPoint = transform.position + transform.up;
    Plane wall = new Plane(-transform.up, wallOriginPoint);
    float distanceToWall;
    if (wall.Raycast(ray, out distanceToWall)) {

      // Each orientation picks the screen axis and sign for the move: portrait uses +x, upside
      // down −x, landscape left −y and landscape right +y. For example, in landscape left a
      // 10-pixel move along +y shifts the object −10 units.
      if (OrientationUtils.isPortraitDefault()) {


        // When true, only world x changes; otherwise the object moves along the camera's right
        // vector taken from the animations component.
        if (DragObjectFollowingWallDirection) {

          Vector3 position1 = new Vector3();
          position1 = t.position;
          position1.x = t.position.x + touch.deltaPosition.x * dragFactor;

          t.position = position1;
        } else {

          t.position = t.position + touch.deltaPosition.x * dragFactor * allInOneAnimations.getCameraRightVector();
        }
      } else if (OrientationUtils.isPortraitUpsideDown()) {

        if (DragObjectFollowingWallDirection) {

          Vector3 position1 = new Vector3();
          position1 = t.position;
          position1.x = t.position.x - touch.deltaPosition.x * dragFactor;

          t.position = position1;
        } else {

          t.position = t.position - touch.deltaPosition.x * dragFactor * allInOneAnimations.getCameraRightVector();
        }
      } else if (OrientationUtils.isLandscapeLeft()) {

        if (DragObjectFollowingWallDirection) {

          Vector3 position1 = new Vector3();
          position1 = t.position;
          position1.x = t.position.x - touch.deltaPosition.y * dragFactor;

          t.position = position1;
        } else {

          t.position = t.position - touch.deltaPosition.y * dragFactor * allInOneAnimations.getCameraRightVector();
        }
      } else if (OrientationUtils.isLandscapeRight()) {

        if (DragObjectFollowingWallDirection) {

          Vector3 position1 = new Vector3();
          position1 = t.position;
          position1.x = t.position.x + touch.deltaPosition.y * dragFactor;

          t.position = position1;
        } else {

          t.position = t.position + touch.deltaPosition.y * dragFactor * allInOneAnimations.getCameraRightVector();
        }
      }
    }
  }


  /// <summary>
  /// The animations component is created before the window so it can be handed over after
  /// initializeWindow; the flag is set last.
  /// </summary>
  private void initAllInOneWindow() {

    allInOneAnimations = (AllInOneAnimations_Prefabs) gameObject.AddComponent(typeof(AllInOneAnimations_Prefabs));
    allInOneAnimations.setAnimationFollowingWallDirection(DragObjectFollowingWallDirection);

    allInOneWindow = new AllInOneWindow_Prefabs();

    Debug.Log("_T_AllInOne - [initAllInOneWindow <ini>]");
    allInOneWindow.initializeWindow(PathToPrefabs, AllInOneConfigFile, gameObject, ScaleAllModelsBy, customWindow);
    Debug.Log("_T_AllInOne - [initAllInOneWindow <setAnimations>]");
    allInOneWindow.setAllInOneAnimations(allInOneAnimations);
    Debug.Log("_T_AllInOne - [initAllInOneWindow <ok>]");
    windowAlreadyInitialized = true;
  }


  /// <summary>
  /// On enable, the current object is shown again and the auxiliary prefab is dropped.
  /// </summary>
  public override void afterEnableScript() {
    showCurrentObject();
    allInOneWindow.unloadPrefabAux();
  }


  public override void afterDisableScript() {
    CustomStart();
  }


  /// <summary>
  /// The sign flips with orientation. In a positive orientation, sums of −250 and −210 give next,
  /// while −250 and −150 do not, since both must pass the threshold.
  /// </summary>
  public virtual bool isNextObjectGesture() {

    bool isNextObject = false;
    if (OrientationUtils.isPositiveOrientation()) {
      isNextObject = accumDeltaFirstTouch < -GESTURE_THRESHOLD && accumDeltaSecondTouch < -GESTURE_THRESHOLD;
    } else {
      isNextObject = accumDeltaFirstTouch > GESTURE_THRESHOLD && accumDeltaSecondTouch > GESTURE_THRESHOLD;
    }

    return isNextObject;
  }


  public virtual bool isPreviousObjectGesture() {

    bool isPreviousObject = false;

    if (OrientationUtils.isPositiveOrientation()) {
      isPreviousObject = (accumDeltaFirstTouch > GESTURE_THRESHOLD) && (accumDeltaSecondTouch > GESTURE_THRESHOLD);
    } else {
      isPreviousObject = (accumDeltaFirstTouch < -GESTURE_THRESHOLD) && (accumDeltaSecondTouch < -GESTURE_THRESHOLD);
    }

    return isPreviousObject;
  }


  public virtual void updateLastOrientation() {

    DeviceOrientation newOrientation = Input.deviceOrientation;

    if (newOrientation == DeviceOrientation.LandscapeLeft) {
      lastOrientation = newOrientation;
    } else if (newOrientation == DeviceOrientation.LandscapeRight) {
      lastOrientation = newOrientation;
    } else if (newOrientation == DeviceOrientation.Portrait) {
      lastOrientation = newOrientation;
    } else if (newOrientation == DeviceOrientation.PortraitUpsideDown) {
      lastOrientation = newOrientation;
    } else {
      newOrientation = lastOrientation;
    }
  }

  /// <summary>
  /// Counts frames during which an animation runs; it is used to catch the first idle frame after
  /// an animation ends.
  /// </summary>
  public int count;


  public virtual void detectTouchEvents() {

    // Only exactly two touches are handled, and never during an animation; otherwise the
    // accumulators keep their values.
    if (Input.touchCount == 2 && !allInOneAnimations.isRunning()) {

      updateLastOrientation();

      Touch touchZero = Input.touches[0];
      Touch touchOne = Input.touches[1];

      // Landscape reads y deltas because the screen's horizontal swipe then runs along the touch y
      // axis.
      if (OrientationUtils.isLandscape()) {

        accumDeltaFirstTouch += (int) touchZero.deltaPosition.y;
        accumDeltaSecondTouch += (int) touchOne.deltaPosition.y;
      } else {

        accumDeltaFirstTouch += (int) touchZero.deltaPosition.x;
        accumDeltaSecondTouch += (int) touchOne.deltaPosition.x;
      }

      // Mixed phases, such as one finger Moved and one Stationary, do nothing here but still add
      // to the sums above.
      if ((touchZero.phase == TouchPhase.Began && touchOne.phase == TouchPhase.Began)) {

        // Both touches just started: nothing to do yet
      } else if (touchZero.phase == TouchPhase.Moved && touchOne.phase == TouchPhase.Moved) {
        Drag();
      } else if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended || touchZero.phase == TouchPhase.Canceled || touchOne.phase == TouchPhase.Canceled) {
        DragEnded();


        // Reset only when a finger ends or is canceled; a gesture that never ends keeps
        // accumulating into the next one.
        accumDeltaFirstTouch = accumDeltaSecondTouch = 0;
      }
    }


    // On the first idle frame after one or more animating frames, the auxiliary prefab is unloaded
    // once and the counter is reset.
    bool isAnimating = allInOneAnimations.isRunning();

    if (isAnimating)
      count++;

    if (isAnimating == false && count > 0) {
      count = 0;
      allInOneWindow.unloadPrefabAux();
    }
  }


  /// <summary>
  /// The second offset check overrides the iPhone value on any device where isAndroidTablet is
  /// false. With a 128-pixel texture at scale 1 the offset is 32, so the left arrow sits at x =
  /// −32, partly off-screen.
  /// </summary>
  public virtual void drawRightAndLeftArrows() {

    GUIDeviceImages guiDeviceImages = (GUIDeviceImages) Camera.mainCamera.GetComponent(typeof(GUIDeviceImages));
    Texture2D leftArrowTexture = guiDeviceImages.getLeftArrowTexture();
    Texture2D rightArrowTexture = guiDeviceImages.getRightArrowTexture();

    float offsetButtons = 0;
    if (DeviceInspectorPlugin.isIphone()) {
      offsetButtons = imgScaleFactor * rightArrowTexture.width * 0.3f;
    }

    if (!DeviceInspectorPlugin.isAndroidTablet())
      offsetButtons = imgScaleFactor * rightArrowTexture.width / 4f;


    // Previous Button
    if (hasPrevious()) {
      float left = 0 - offsetButtons;
      // Centers the button vertically: with a height of 1024 and a 128-pixel texture at 0.75, top
      // is 512 − 48 = 464.
      float top = Screen.height / 2 - (imgScaleFactor * leftArrowTexture.height / 2);
      if (GUI.Button(new Rect(left, top, imgScaleFactor * leftArrowTexture.width, imgScaleFactor * leftArrowTexture.height), leftArrowTexture, noneStyle)) {

        // Arrow clicks are ignored while an animation runs, so changes cannot overlap.
        if (!allInOneAnimations.isRunning()) {
          allInOneWindow.changeWindowElement(allInOneWindow.PREV);
          updateSizeMenu(allInOneWindow.getCurrentObject().name);
        }
      }
    }

    // Next Button
    if (hasNext()) {

      float left = Screen.width - imgScaleFactor * rightArrowTexture.width + offsetButtons;
      float top = Screen.height / 2 - (imgScaleFactor * rightArrowTexture.height / 2);
      if (GUI.Button(new Rect(left, top, imgScaleFactor * rightArrowTexture.width, imgScaleFactor * rightArrowTexture.height), rightArrowTexture, noneStyle)) {

        if (!allInOneAnimations.isRunning()) {
          allInOneWindow.changeWindowElement(allInOneWindow.NEXT);
          updateSizeMenu(allInOneWindow.getCurrentObject().name);
        }
      }
    }
  }


  public virtual void OnGUI() {

    if (GUIManager.canShowAllGUI())
      drawRightAndLeftArrows();
  }


  /// <summary>
  /// The size menu is optional; without a _T_MultiSize component only the log runs.
  /// </summary>
  public virtual void updateSizeMenu(string gobjName) {

    _T_MultiSize sizeMenu = (_T_MultiSize) gameObject.GetComponent(typeof(_T_MultiSize));
    if (sizeMenu != null)
      sizeMenu.setupSizesForGameObject(gobjName);

    Debug.Log("_T_AllInOne_Prefabs <updateSizeMenu>: " + gobjName + " [" + sizeMenu + "]");
  }


  /// <summary>
  /// Passes the finished hiding animation's object on to the window.
  /// </summary>
  public virtual void hiddingAnimationDidFinish(GameObject gobj) {

    allInOneWindow.hiddingAnimationDidFinish(gobj);
  }
}
