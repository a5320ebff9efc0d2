/*
 * Shows a full-screen loading image with a progress bar that counts loaded elements. Callers raise
 * the total through addElementsToTotal, addOneElemToTotal or AssetBundleWillLoad and report each
 * finished element through oneElementDidLoad or AssetBundleDidLoad. While loading is not finished,
 * Update recomputes the progress fraction, and once loaded equals total it starts a coroutine that
 * waits WaitingSecondsAfterFinishedLoading seconds and disables the script. restartLoadingView
 * re-enables it and zeroes the counters for a new round.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingView : BaseGameObjectScript {
	
	public Texture2D backgroundImageIpad;
	public Texture2D backgroundImage2xIpad;
	public Texture2D backgroundImage;
	public Texture2D backgroundImage2x;
	public float WaitingSecondsAfterFinishedLoading = 3;
	public bool ShowProgressBar = true;
	public Texture2D progressBarEmpty; //presets the texture to show for the progress bar background
	public Texture2D progressBarFull;   //presets the texture to show when progress advances, covers the bar Empty
	public Texture2D progressBarEmpty2x;
	public Texture2D progressBarFull2x;
	
	private Texture2D barEmptyImg;
	private Texture2D barFullImg;
	private Texture2D backgroundImg;
	
	private float progress = 0;
	private int totalNumOfElems = 0;
	private int loadedElems = 0;
	Vector2 barSize = new Vector2(0.0f, 0.0f);
	
	private bool allItemsWereLoaded = false;
	/// <summary>
	/// Doubled once in Start on retina devices, from 40 to 80.
	/// </summary>
	private float BAR_BOTTOM_MARGIN = 40;
	
	virtual public void Start(){
		setupLoadingViewImages();
		setupBarBottomMarginForRetina();		
	}
	
	virtual public void OnGUI(){
		GUI.DrawTexture(new Rect(0, 0, backgroundImg.width, backgroundImg.height), backgroundImg);
		
		if (ShowProgressBar){
			Vector2 barEmptyPos = new Vector2(barEmptyImg.width, barEmptyImg.height);
			
			
			// Centers the bar horizontally, so a 1024 wide background and a 400 wide bar give x
			// 312.
			float xPos = (backgroundImg.width/2f) - (barEmptyPos.x/2f);
			// Places the bar's bottom edge the margin above the image bottom, so 768 - 40 - 30
			// gives y 698.
			float yPos = backgroundImg.height - BAR_BOTTOM_MARGIN - barEmptyPos.y;
			
			Vector2 barEmptyImgPos = new Vector2(xPos, yPos);
			
			GUI.DrawTexture(new Rect(barEmptyImgPos.x, barEmptyImgPos.y, barEmptyPos.x, barEmptyPos.y), barEmptyImg); //draw the background of the bar
			// The fill is inset 2 pixels left and 3 top and shrinks by 5 in width and 6 in height;
			// its width follows the clamped progress, so 0.5 on a 400 wide bar gives 197.5.
			GUI.DrawTexture(new Rect(barEmptyImgPos.x+2, barEmptyImgPos.y+3, (barEmptyPos.x-5)*Mathf.Clamp01(progress), barEmptyPos.y-6), barFullImg); //draw the bar itself
		}
	}
	
	virtual public void Update(){
		if (!allItemsWereLoaded){
			updateProgress();
			// Progress is updated before the status check, so the frame that completes loading
			// already shows the full bar.
			updateRunningStatus();
		}
	}

	virtual public void addElementsToTotal(int newElemsToLoad){
		totalNumOfElems += newElemsToLoad;
	}
		
	virtual public void addOneElemToTotal(){
		totalNumOfElems++;
	}
	
	virtual public void oneElementDidLoad(){
		loadedElems++;
	}
	
	/// <summary>
	/// Counters are zeroed together so the old round's equality cannot end the new one at once.
	/// </summary>
	virtual public void restartLoadingView(){
		enableScript();
		progress = 0;
		totalNumOfElems = 0;
		loadedElems = 0;
		allItemsWereLoaded = false;
	}
	
	void updateRunningStatus(){
		// With no elements registered, 0 equals 0, so the first Update already starts the
		// finishing coroutine.
		if (!allItemsWereLoaded)
			if (totalNumOfElems == loadedElems)
				StartCoroutine(allElementsWereLoaded());
	}
	
	void updateProgress(){
		if (totalNumOfElems > 0)
			progress = loadedElems * (100.0f/(totalNumOfElems * 100.0f));
	}
	

	IEnumerator allElementsWereLoaded(){
		//let us to process the last file
		allItemsWereLoaded = true;

		yield return new WaitForSeconds(WaitingSecondsAfterFinishedLoading);
		disableScript();
	}
	
	virtual public void AssetBundleWillLoad(){
		Debug.Log("AssetBundleWillLoad is called");
		addOneElemToTotal();
	}
	
	virtual public void AssetBundleDidLoad(){
		Debug.Log("AssetBundleDidLoad is called");
		oneElementDidLoad();
	}
	
	void setupLoadingViewImages(){
		if (DeviceInspectorPlugin.isRetinaDevice()){
			if (DeviceInspectorPlugin.isIpad() || DeviceInspectorPlugin.isAndroidTablet())
				backgroundImg = backgroundImage2xIpad;
			else	
				backgroundImg = backgroundImage2x;
			barEmptyImg = progressBarEmpty2x;
			barFullImg = progressBarFull2x;
		}
		else{
			if (DeviceInspectorPlugin.isIpad() || DeviceInspectorPlugin.isAndroidTablet())
				backgroundImg = backgroundImageIpad;
			else	
				backgroundImg = backgroundImage;
			barEmptyImg = progressBarEmpty;
			barFullImg = progressBarFull;	
		}
	}
	
	void setupBarBottomMarginForRetina(){
		if (DeviceInspectorPlugin.isRetinaDevice())
			BAR_BOTTOM_MARGIN *= 2;
	}
}
