/*
 * Picks icon textures by screen resolution. A screen counts as retina unless either dimension
 * equals 480 or 1024. It counts as an iPhone unless either dimension equals 1024 or 2048. All menu
 * and arrow getters return infoIcon.
 */
using UnityEngine;

[System.Serializable]
public class GUIDeviceImages : MonoBehaviour {

	public Texture2D infoIcon;
	public Texture2D cameraIcon;
	public Texture2D spinnerIcon;

	public Texture2D info2xIcon;
	public Texture2D camera2xIcon;
	public Texture2D spinner2xIcon;

	readonly int IPAD_HEIGHT_RES = 1024;
	readonly int IPAD_RETINA_HEIGHT = 2048;
	readonly int IPHONE_HEIGHT_RES = 480;
	readonly int IPHONE_RETINA_HEIGHT_RES = 960;
	
	public virtual bool isRETINA() {
		bool ret = true;
		// Examples: 768x1024 gives false, 640x960 gives true, and any resolution not listed, such
		// as 1080x1920, counts as retina.
		if (Screen.width == IPHONE_HEIGHT_RES || Screen.height == IPHONE_HEIGHT_RES) {
			ret = false;
		} else if (Screen.width == IPAD_HEIGHT_RES || Screen.height == IPAD_HEIGHT_RES){
			ret = false;
		}
		return ret;
	}
	
	public virtual bool isIPHONE() {
		bool ret = true;
		// Examples: 1536x2048 gives false and 640x960 gives true. Any other resolution is treated
		// as an iPhone.
		if (Screen.width == IPAD_HEIGHT_RES || Screen.height == IPAD_HEIGHT_RES){
			ret = false;
		} else if (Screen.width == IPAD_RETINA_HEIGHT || Screen.height == IPAD_RETINA_HEIGHT){
			ret = false;
		}
		Debug.Log("IS IPHONE? "+ret);
		return ret;
	}

	public virtual Texture2D getMenuBackgroundTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuLeftTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuRightTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuFrameTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuTabTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuMaterialsSwitchTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuPartsSwitchTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuNoPartsSwitchTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getMenuOtherPartsSwitchTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getLeftArrowTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getRightArrowTexture() {
		return infoIcon;
	}
	
	public virtual Texture2D getInfoIconTexture() {
		return isRETINA() ? info2xIcon : infoIcon;		
	}
	
	/// <summary>
	/// The share menu reuses whichever info icon the resolution selects.
	/// </summary>
	public virtual Texture2D getShareMenuIconTexture() {
		return getInfoIconTexture();
	}

	public virtual Texture2D getCameraIconTexture() {
		// The double-size camera icon is used only for retina iPhone sizes. For example, a
		// 1536x2048 screen is retina but not an iPhone, so it gets cameraIcon.
		return isRETINA() ? isIPHONE() ? camera2xIcon : cameraIcon : cameraIcon;
	}

	public virtual Texture2D getSpinnerIconTexture() {
		return isRETINA() ? spinner2xIcon : spinnerIcon;
	}
}
