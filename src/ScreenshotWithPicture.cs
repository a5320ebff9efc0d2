/*
 * Draws one overlay picture in a screen corner during OnGUI, but only while
 * GUIManager.canShowAllGUI() returns false. DeviceInspectorPlugin checks pick the texture. The
 * first alignment flag that is true sets the rectangle, with the flags checked in the order top
 * left, top right, bottom left, bottom right.
 */
using UnityEngine;
using System;


/**

	Creates a DrawTexture with the specified texture for each platform and with the align specified

*/
[System.Serializable]
public class ScreenshotWithPicture : BaseGameObjectScript
{
	public Texture2D pictureToOverlayIpad;
	public Texture2D pictureToOverlayIpad2x;
	public Texture2D pictureToOverlayIPhone2x;
	public Texture2D pictureToOverlayIphone;

	public bool topLeftAlign = true;
  public bool topRightAlign;
  public bool bottomLeftAlign;
  public bool bottomRightAlign;

  private GUIStyle noneStyle = new GUIStyle();

  public virtual void OnGUI (){
   	if (GUIManager.canShowAllGUI() == false){
	   	Texture2D image = getImagePlatformDependent();
	   	Rect buttonRect = getRectForSelectedAlign(image);
	   	GUI.DrawTexture(buttonRect, image, ScaleMode.StretchToFill, true, image.width/image.height);
   	}
  }

   	private Texture2D getImagePlatformDependent(){
   	Texture2D image = null;
   	if (DeviceInspectorPlugin.isIpad()){
   		if (DeviceInspectorPlugin.iPadHigh())
   			image = pictureToOverlayIpad2x;
   		else
   			image = pictureToOverlayIpad;
   	}
   	else{
   		// Any device that is not an iPad gets the 2x iPhone picture.
   		image = pictureToOverlayIPhone2x;
   	}
   	return image;
   }

   	private Rect getRectForSelectedAlign (Texture2D image){
   		Rect rectOffset;
   		if (topLeftAlign == true){
   			// Top left keeps a 10 pixel margin, while the other corners sit flush with the screen
   			// edges. For example, a 200 wide image on a 1024 wide screen starts at x 824.
   			rectOffset = new Rect (10, 10, image.width, image.height);
	   	}
	   	else if (topRightAlign == true){
	   		rectOffset = new Rect (Screen.width - image.width, 0, image.width, image.height);
	   	}
	   	else if (bottomLeftAlign == true){
	   		rectOffset = new Rect (0, Screen.height - image.height, image.width, image.height);
	   	}
	   	else if (bottomRightAlign == true){
	   		rectOffset = new Rect (Screen.width - image.width, Screen.height - image.height, image.width, image.height);
	   	}
	   	else {
	   		// With no flag set, top left is switched on for good and the call repeats once, so the
	   		// warning appears only the first time.
	   		Debug.LogWarning("ERROR! getRectForSelectedAlign -> no align selected, default to topLeftAlign");
	   		topLeftAlign = true;
	   		return getRectForSelectedAlign(image);
	   	}
   		return rectOffset;
   	}
 }
