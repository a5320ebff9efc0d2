/*
 * Shows a set of models one at a time and lets the user move between them with a two-finger swipe
 * or on-screen arrow buttons. CustomStart builds, once, an AllInOneAnimations component and an
 * AllInOneWindow from a config file. Several methods forward to that window and expect it to
 * exist. Each Update, while two touches are down and no animation runs, per-finger deltas are
 * summed. Moving touches drag the current model, and on release the sums choose next, previous or
 * snapping back. AssetBundlesManagerDidLoad relays bundle-load notices to the window.
 */
using UnityEngine;
using System;

[Serializable]
public class _T_AllInOne : BaseGameObjectScript {

	// Variables in the inspector
	public bool DragObjectFollowingWallDirection; 
	/// <summary>
	/// Joined with ConfigFileExtension to form the config name, so "Models" becomes
	/// "Models.allinone".
	/// </summary>
	public string PathToPrefabs = "Folder name inside Resources";
	/// <summary>
	/// Read only once, in initAllInOneWindow, so later changes have no effect.
	/// </summary>
	public float ScaleAllModelsBy = 1f; 
	public bool AllowTouchDragging = true;
	
	// Variables without showing in the inspector ( CS )
	private float dragFactor = 1f;
	/// <summary>
	/// Set once the window is built, so repeated CustomStart calls build nothing more.
	/// </summary>
	private bool windowAlreadyInitialized;
	private AllInOneWindow allInOneWindow;
	private AllInOneAnimations allInOneAnimations;
	
	// ************** For Touch gesture ***************
	private readonly int GESTURE_THRESHOLD = 200;
	private DeviceOrientation lastOrientation = DeviceOrientation.Portrait; 	
	/// <summary>
	/// These are swipe sums in whole pixels since the last release, taken along x in portrait and y
	/// in landscape. They are cleared after each DragEnded.
	/// </summary>
	private int accumDeltaFirstTouch = 0;
	private int accumDeltaSecondTouch = 0;
	// ************* for animation *************
	private Vector3 originPos;
	private readonly float ANIMATION_SPEED = 3f;
	//  ************************** LEFT/RIGHT ARROWS ***************************
	private GUIStyle noneStyle = new GUIStyle();
	// ************************* CONFIG FILES *******************************
	private string ConfigFileExtension = ".allinone";
	private Vector3 [] objectsStartingPosition;
		
	/// <summary>
	/// Reached by BroadcastMessage, so this component must sit on the manager's GameObject or one
	/// of its children.
	/// </summary>
	public virtual void AssetBundlesManagerDidLoad (string bundleName)
	{
		Debug.Log("Called AssetBundlesManagerDidLoad from AllInOne");
		allInOneWindow.assetBundleFinishedLoading(bundleName);
	}
	
	public virtual bool hasNext()
	{
		return allInOneWindow.hasNext();
	}

	public virtual bool hasPrevious()
	{
		return allInOneWindow.hasPrevious();
	}
	
	public virtual void showCurrentObject()
	{	
		Debug.Log("showCurrentObject in _T_AllInOne is called");
		// The window is null until CustomStart has run.
		if(allInOneWindow != null)
				allInOneWindow.showCurrentObject();
	}
	
	public virtual void hideCurrentObject()
	{
		Debug.Log("hideCurrentObject in _T_AllInOne is called");
		if(allInOneWindow != null)
		allInOneWindow.hideCurrentObject();
	}
	
	public virtual void showObjectWhenButton (int index)
	{
		Debug.Log("showObjectWhenButton -> " + index);
		
		// Selecting the model already shown does nothing.
		if(allInOneWindow.getIndexObjectShown() != index)
		{
			Debug.Log("showObjectWhenButton is entering");
			allInOneWindow.updateCurrentElementIndex(index);
		}
	}
	
	public virtual int getTotalNumOfModels()
	{
		// Returns -1 while the window is not built yet.
		int model = -1;
		if(allInOneWindow != null)
			model = allInOneWindow.getTotalNumOfModels();
		
		return model;
	}
	
	public virtual string[] getAllModelsNames()
	{
		string[] arr = null;
		if(allInOneWindow != null)
			arr = allInOneWindow.getAllModelsNames();
		
		return arr;
	}

	public virtual void CustomStart()
	{		
		if(!windowAlreadyInitialized)
			initAllInOneWindow();
	}
	
	/// <summary>
	/// Left empty because initialization waits for CustomStart rather than Unity's Start.
	/// </summary>
	public virtual void Start(){}
	
	public virtual void Update()
	{	
		if(AllowTouchDragging)
					detectTouchEvents();
	}
	
	public virtual void DragEnded()
	{		
		bool isGesture = false;
		// The next gesture is checked before the previous one. If neither threshold is crossed, or
		// the window declines to move and returns false, the model goes back to its starting
		// position.
		if(isNextObjectGesture())
			isGesture =  allInOneWindow.nextWindowElement();
		else if (isPreviousObjectGesture())
			isGesture =  allInOneWindow.prevWindowElement();

		if (!isGesture)
			allInOneWindow.sendCurrentObjectToInitialPosition();
	}
	
	public virtual void Drag()
	{
		var current = allInOneWindow.getCurrentObject();
		var transformCurrent  = current.transform;
		Ray dragRay;
		// Only the first finger's movement drives the drag.
		Touch touch = Input.GetTouch(0);
		
		dragRay = Camera.main.ScreenPointToRay(touch.position);
		// The plane lies one unit along this object's up axis and faces down. The raycast only
		// gates the move, and its hit distance is unused.
		Vector3 planePoint = transform.position + transform.up;
		Vector3 planeNormal = -transform.up;
		Plane plane = new Plane(planeNormal, planePoint);
		float dragHit;
	
		if (plane.Raycast (dragRay, out dragHit)) 
		{		
			// Portrait
			if(OrientationUtils.isPortraitDefault())
			{
				// Wall mode moves the model along world x only. Otherwise it moves along the
				// camera's right vector. With dragFactor 1 in portrait, a delta.x of 12 moves it
				// 12 units. The other orientations flip the sign or read y instead.
				if(DragObjectFollowingWallDirection)
					transformCurrent.position = new Vector3(transformCurrent.position.x + touch.deltaPosition.x * dragFactor, transformCurrent.position.y, transformCurrent.position.z); 
				else
					transformCurrent.position += touch.deltaPosition.x * dragFactor * allInOneAnimations.getCameraRightVector(); 
			}
			else if (OrientationUtils.isPortraitUpsideDown())
			{
				if(DragObjectFollowingWallDirection)
					transformCurrent.position = new Vector3(transformCurrent.position.x - touch.deltaPosition.x * dragFactor, transformCurrent.position.y, transformCurrent.position.z); 
				else
					transformCurrent.position -= touch.deltaPosition.x * dragFactor * allInOneAnimations.getCameraRightVector(); 
			}
			// Landscape
			else if(OrientationUtils.isLandscapeLeft())
			{
				if(DragObjectFollowingWallDirection)
						transformCurrent.position = new Vector3(transformCurrent.position.x - touch.deltaPosition.y * dragFactor, transformCurrent.position.y, transformCurrent.position.z); 
				else
					transformCurrent.position -= touch.deltaPosition.y * dragFactor * allInOneAnimations.getCameraRightVector(); 
			}
			else if (OrientationUtils.isLandscapeRight())
			{
				if(DragObjectFollowingWallDirection)
					transformCurrent.position = new Vector3(transformCurrent.position.x + touch.deltaPosition.y * dragFactor, transformCurrent.position.y, transformCurrent.position.z); 
				else
					transformCurrent.position += touch.deltaPosition.y * dragFactor * allInOneAnimations.getCameraRightVector(); 
			}				
		}
	}
	
	private void initAllInOneWindow()
	{
		// The component is added to this GameObject, so it lives as long as this object.
		allInOneAnimations = (AllInOneAnimations)gameObject.AddComponent(typeof(AllInOneAnimations));
		allInOneAnimations.setAnimationFollowingWallDirection(DragObjectFollowingWallDirection);
		
		string configFileName = PathToPrefabs + ConfigFileExtension;
		allInOneWindow = new AllInOneWindow();
		allInOneWindow.initWindowWithConfigAndGameObjectAndScale(configFileName, gameObject, ScaleAllModelsBy);
		allInOneWindow.setAllInOneAnimations(allInOneAnimations);
		windowAlreadyInitialized = true;
	}
	
	public override void afterEnableScript()
	{
		showCurrentObject();
	}
	
	public override void afterDisableScript()
	{
		// Builds the window on disable if it was not built yet.
		CustomStart();
	}
	
	public virtual bool isNextObjectGesture ()
	{
		bool gesture = false;
		// In a positive orientation, next needs both sums below -200. For example, -230 and -210
		// qualify, but -230 and -150 do not. Otherwise the signs are reversed.
		if (OrientationUtils.isPositiveOrientation()) 
		    gesture = (accumDeltaFirstTouch < -GESTURE_THRESHOLD && accumDeltaSecondTouch < -GESTURE_THRESHOLD);
		else 
			gesture = (accumDeltaFirstTouch >  GESTURE_THRESHOLD && accumDeltaSecondTouch > GESTURE_THRESHOLD);
		
		return gesture;
	}
	
	public virtual bool isPreviousObjectGesture()
	{
		bool gesture = false;
		// This mirrors isNextObjectGesture. Both fingers must pass the threshold, and one alone
		// never counts.
		if (OrientationUtils.isPositiveOrientation()) 
		   gesture =  (accumDeltaFirstTouch > GESTURE_THRESHOLD && accumDeltaSecondTouch > GESTURE_THRESHOLD);
		else 
			gesture =  (accumDeltaFirstTouch < -GESTURE_THRESHOLD && accumDeltaSecondTouch < -GESTURE_THRESHOLD);

		return gesture;
	}
	
	public virtual void updateLastOrientation()
	{
		DeviceOrientation orientation = Input.deviceOrientation;
		if (orientation == DeviceOrientation.LandscapeLeft)
				lastOrientation = orientation;
		else if (orientation == DeviceOrientation.LandscapeRight)
				lastOrientation = orientation;
		else if (orientation == DeviceOrientation.Portrait)
				lastOrientation = orientation;
		else if (orientation == DeviceOrientation.PortraitUpsideDown)
				lastOrientation = orientation;
		else	
			orientation = lastOrientation;
	}
	
	public virtual void detectTouchEvents()
	{	
		// While an animation runs, touches are ignored and the sums stay frozen.
		if(Input.touchCount == 2 && !allInOneAnimations.isRunning())
		{	
			updateLastOrientation(); // We need this to detect gestures when orientation is different than portrait

			Touch firstTouch = Input.touches[0];
			Touch secondTouch = Input.touches[1];
			
			// Landscape reads y deltas because the screen's horizontal axis maps to the device's
			// y.
			if(OrientationUtils.isLandscape())
			{
				// The cast truncates each step toward zero, so 10 plus 3.7 stores 13.
				accumDeltaFirstTouch = (int)(accumDeltaFirstTouch + firstTouch.deltaPosition.y);
				accumDeltaSecondTouch = (int)(accumDeltaSecondTouch + secondTouch.deltaPosition.y);
			}
			else
			{
				accumDeltaFirstTouch = (int)(accumDeltaFirstTouch + firstTouch.deltaPosition.x);
				accumDeltaSecondTouch = (int)(accumDeltaSecondTouch + secondTouch.deltaPosition.x);
			}
			
			if (firstTouch.phase == TouchPhase.Began && secondTouch.phase == TouchPhase.Began) 
			{
				
			}
			else if (firstTouch.phase == TouchPhase.Moved && secondTouch.phase == TouchPhase.Moved) 
			{
				Drag();
			}
			else if (firstTouch.phase == TouchPhase.Ended || secondTouch.phase == TouchPhase.Ended || firstTouch.phase == TouchPhase.Canceled || secondTouch.phase == TouchPhase.Canceled) 
			{
				DragEnded();
                accumDeltaFirstTouch = 0;
				accumDeltaSecondTouch = 0;
			}
		}
		if(allInOneAnimations.isRunning())
			Debug.Log("I'm running an animation, please wait!");
	}
	// ************************** RIGHT BUTTON (width/height) **************************
	public virtual void drawRightAndLeftArrows()
	{			
		// The arrow textures come from the GUIDeviceImages component on the main camera.
		GUIDeviceImages guiDImages = (GUIDeviceImages)Camera.mainCamera.GetComponent(typeof(GUIDeviceImages));
		var left = guiDImages.getLeftArrowTexture();
		var right = guiDImages.getRightArrowTexture();	
		
		if(hasPrevious())
		{
				int xPos = 0;
				// This centres the arrow vertically. On a 768-pixel screen with a 64-pixel arrow,
				// yPos is 352.
				int yPos = Screen.height / 2 - left.height / 2;
				int widthB = left.width;
				int heightB =  left.height;
	               
	            // The button still draws during an animation, but clicks are ignored then.
	            if (GUI.Button(new Rect(xPos, yPos, widthB, heightB), left, noneStyle) && !allInOneAnimations.isRunning())
	                allInOneWindow.prevWindowElement();
		}
		if(hasNext())
		{
				// This places the arrow flush against the right screen edge.
				int xPos = Screen.width - right.width;
				int yPos = Screen.height / 2 - right.height / 2;
				int widthB = right.width;
				int heightB =  right.height;
	               
	            if (GUI.Button(new Rect(xPos, yPos, widthB, heightB), right, noneStyle) && !allInOneAnimations.isRunning())
	                allInOneWindow.nextWindowElement();
		}
	}
	// ************************* this is responsible of the right and left buttons (width/height) ***********
	public virtual void OnGUI()
	{
		// The arrows draw only while GUIManager allows the GUI to show.
		if(GUIManager.canShowAllGUI())
			drawRightAndLeftArrows();
	}
}
