/*
 * Draws immediate-mode image buttons on screen edges: a share-menu or info button flush with the
 * top-right corner, plus a camera button lower on the right that takes a screenshot.
 * loadGUITextures, called from Start, fetches the icons from a GUIDeviceImages component on the
 * main camera and sets the scale factors. OnGUI then rebuilds each button's rectangle on every GUI
 * pass, hands it to GUIManager, and opens the matching window through GUIPlugin when pressed. The
 * button methods read the textures and factors that loadGUITextures sets, so it has to run first.
 * Escape quits the application.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class AppGUI : BaseGameObjectScript
{

	private int SCREEN_WIDTH = Screen.width;
	private int SCREEN_HEIGHT = Screen.height;
	private int RIGHT_MARGIN = 23;
	private int TOP_MARGIN = 17;

	//gui template type specific code
	private GUIDeviceImages guiDeviceImages;
	
	//status items in menus
	public bool ShowShareMenu = true;
	GUIStyle noneStyle = new GUIStyle();
	
	Texture2D infoIcon;
	Texture2D shareMenuIcon;
	Texture2D cameraIcon;

	Texture2D spinnerIcon;


	/// <summary>
	/// 0.75 only on Android HDPI, otherwise 1; the button methods compare against 0.75 to detect
	/// that case.
	/// </summary>
	float imgScaleFactor=1f;

	
	public void Start()
	{
		loadGUITextures();
	}
	
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
	    {
			Application.Quit();
	    }
	}


	public void addInfoButton()
	{
		float imgWidth 		=  infoIcon.width * imgScaleFactor;
		float imgHeight 	= infoIcon.height * imgScaleFactor;
		float xPos			= Screen.width - imgWidth;
		int   yPos			= 0;
		DLog.l("imgWidth = " + imgWidth + ", imgHeight = " + imgHeight, System.Reflection.MethodInfo.GetCurrentMethod(), DLOG_ON);
		Rect infoRect = new Rect(xPos, yPos, imgWidth, imgHeight);
		GUIManager.setRectInfo(infoRect);
		if (GUI.Button (infoRect, infoIcon, noneStyle))
		{
			GUIPlugin.showInfoWindow();
		}
	}

	public void addShareMenuButton()
	{
		float imgWidth;
		float imgHeight;

		if(DeviceInspectorPlugin.isAndroid())
		{
			// On Android the density-class factor sets the size, e.g. a 128-px icon at MDPI (0.5)
			// with correction 1 becomes 64 px.
			imgWidth 		=  shareMenuIcon.width * newScaleFactor * phoneDeviceScaleCorrection;
			imgHeight 		= shareMenuIcon.height * newScaleFactor * phoneDeviceScaleCorrection;
		}
		else
		{
		

			float scale = (!DeviceInspectorPlugin.isIphone()) ? 1f : 0.5f;
			
			// An imgScaleFactor of 0.75 forces half scale whatever device test chose above.
			if(imgScaleFactor == 0.75f)
				scale = 0.5f;////gui artwork mapping issue from ipad  	
			
			
			imgWidth 		= shareMenuIcon.width * imgScaleFactor * scale;
			imgHeight 		= shareMenuIcon.height * imgScaleFactor * scale;
		}
		
		float xPos			= Screen.width - imgWidth;
		int   yPos			= 0;
	
		
		DLog.l("imgWidth = " + imgWidth + ", imgHeight = " + imgHeight, System.Reflection.MethodInfo.GetCurrentMethod(), DLOG_ON);
		Rect shareRect = new Rect(xPos, yPos, imgWidth, imgHeight);
		GUIManager.setRectShare(shareRect);
		if (GUI.Button (shareRect, shareMenuIcon, noneStyle))
		{
			GUIPlugin.showShareMenuWindow();
		}
		
	}

	

	public void addCameraButton()
	{

		Screenshot ss = (Screenshot)Camera.mainCamera.GetComponent(typeof(Screenshot));

		if(ss)
		{
			float imgWidth 		= cameraIcon.width * imgScaleFactor;
			float imgHeight 	= cameraIcon.height * imgScaleFactor;

			// Bottom edge sits at screen height / 1.4, e.g. 1024 high with a 100-px icon gives
			// yPos 631.4.
			float xPos			= Screen.width - RIGHT_MARGIN - imgWidth;
			float yPos			= Screen.height/1.4f - imgHeight;
			if(DeviceInspectorPlugin.isIphone())
				yPos = 600- imgHeight;

			float scale = (!DeviceInspectorPlugin.isIphone()) ? 1f : 1.13f;

			if(imgScaleFactor == 0.75f)
				scale = 1.13f;////gui artwork mapping issue from ipad  

			// iPads shift the button a further margin left, doubled on retina, e.g. 23 becomes 46.
			float marginOffset = (!DeviceInspectorPlugin.isIpad()) ? 0f : RIGHT_MARGIN;

			if(DeviceInspectorPlugin.isRetinaDevice())
				marginOffset *= 2;

			// scale multiplies only y, so the button moves down by 13% but keeps its size.
			Rect camRect = new Rect(xPos - marginOffset, yPos*scale, imgWidth, imgHeight);
			GUIManager.setRectCam(camRect);

			// While a capture runs the spinner shows and presses start nothing, so this button
			// launches one capture coroutine at a time.
			Texture2D camIcon = (ss.isWorking() != true) ? cameraIcon : spinnerIcon;
			if (GUI.Button (camRect, camIcon, noneStyle))
			{
				Debug.Log ("Camera button touched");
				if(ss.isWorking() != true)
					StartCoroutine(ss.takeScreenshotAndSaveToRoll());
			}
		}
	}

	public void OnGUI()
	{
		if(GUIManager.canShowAllGUI())
		{
			// Share and info buttons take the same top-right spot, so only one is drawn.
			if(ShowShareMenu)
				addShareMenuButton();
			else
				addInfoButton();	
		
				addCameraButton();	
		}
	}





	private bool DLOG_ON;
	public float newScaleFactor;
	public float phoneDeviceScaleCorrection = 1f;

	
	public void loadGUITextures()
	{
		guiDeviceImages = (GUIDeviceImages)Camera.mainCamera.GetComponent(typeof(GUIDeviceImages));
		infoIcon 		= guiDeviceImages.getInfoIconTexture();
		shareMenuIcon 	= guiDeviceImages.getShareMenuIconTexture();
		cameraIcon  	= guiDeviceImages.getCameraIconTexture();
		spinnerIcon     = guiDeviceImages.getSpinnerIconTexture();
		
		newScaleFactor = 1f;
		int device = DeviceInspectorPlugin.getDeviceResType();
		// Unmatched density classes keep the factor of 1.
		if(device == DeviceInspectorPlugin.LDPI)
			newScaleFactor = 0.25f;
		else if(device == DeviceInspectorPlugin.MDPI)
			newScaleFactor = 0.5f;
		else if(device == DeviceInspectorPlugin.HDPI)
			newScaleFactor = 0.75f;
		else if(device == DeviceInspectorPlugin.XHDPI || device == DeviceInspectorPlugin.XXHDPI)
			newScaleFactor = 1.1f;

		if(DeviceInspectorPlugin.isAndroidHDPI())
			imgScaleFactor = 0.75f;	
		else
			imgScaleFactor = 1f;
		
		if(DeviceInspectorPlugin.isRetinaDevice() && DeviceInspectorPlugin.isAndroidTablet())
		{
			// Doubled in place, so each further call doubles the margins again.
			RIGHT_MARGIN *= 2;	
			TOP_MARGIN   *= 2;
		}
	}
}
