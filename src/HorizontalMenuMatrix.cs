/*
 * A Unity component that draws a horizontal, touch-scrollable menu docked at the bottom of the
 * screen. Each button in the menu either repaints a set of renderers with a chosen material or
 * swaps which row of alternative parts is visible. Start loads the frame textures, computes the
 * window rectangle, creates an empty GameObject whose position iTween animates for the slide-up
 * and slide-down, saves each part's scale and shows part row 0. OnGUI draws the window and only
 * records which button was pressed. Update applies that choice, scrolls the strip from touch drags
 * with inertia, and toggles the menu when a tap outside it hits a collider. When
 * CreateGuiWithUnity is false, the button texture names go to HorizontalMenuPlugin and this class
 * draws nothing.
 */
using UnityEngine;
using System;
using System.Reflection;

[System.Serializable]
public class HorizontalMenuMatrix : BaseGameObjectScript {
	
	/// <summary>
	/// True draws the menu here with OnGUI. False sends the button names to HorizontalMenuPlugin,
	/// which then shows, refreshes and hides the menu itself.
	/// </summary>
	public bool CreateGuiWithUnity = true;

	/// <summary>
	/// At imgScaleFactor 0.75 these phone offsets are multiplied by 1.5, so 55 becomes 82.5 and the
	/// x offset of 12 becomes 18.
	/// </summary>
	private float MENU_BUTTONS_PHONE_POS_Y_OFFSET = 55f;
	private float SWITCH_BUTTONS_PHONE_POS_Y_OFFSET = 55f;
	private float SWITCH_BUTTON_PHONE_POS_X_OFFSET = 12f;

	/// <summary>
	/// Sets the starting vertical position in configureHorizontalMenuWindowRect and whether the
	/// rect is registered with GUIStateManager at start. The constructor copies it into
	/// SHOWING_MENU_GUI.
	/// </summary>
	bool GUI_STARTS_SHOWN = true;

	private bool SHOWING_MENU_GUI;

	/// <summary>
	/// Chooses which button set is drawn and whether a selection paints materials or changes parts.
	/// createGUI forces it to false on every frame when there are no renderers to paint.
	/// </summary>
	private bool IS_MATERIALS_MENU = true;
	/// <summary>
	/// An empty style, so boxes and buttons drawn with it show only their texture.
	/// </summary>
	private GUIStyle noneStyle = new GUIStyle();
	private bool DLOG_ON = false;
	/// <summary>
	/// While false, getDeviceOrientation always reports Portrait and OnGUI skips the rotated
	/// drawing path.
	/// </summary>
	private bool REORIENTATION_ENABLED=false;

	/// <summary>
	/// Paired with materialsButtons2xTextures by index; the 2x texture is used on retina devices,
	/// so both arrays need an entry for every button.
	/// </summary>
	public Texture2D[] materialsButtonsTextures;
	public Texture2D[] materialsButtons2xTextures;
	
	/// <summary>
	/// Button index i picks materials[i]; its custom list is then indexed by each renderer's
	/// position in this array.
	/// </summary>
	public Renderer[] partsToBePainted;
	public MaterialDefaultAndCustom[] materials;
	
	public Texture2D[] partsButtonsTextures;
	public Texture2D[] partsButtons2xTextures;
	/// <summary>
	/// Each row is one selectable part set; button index i shows row i and hides every other row.
	/// </summary>
	public GameObjectMatrix partsToBeChanged;

	/// <summary>
	/// An invisible GameObject that iTween moves; its localPosition is copied into windowRect at
	/// every OnGUI, which is how the slide animation reaches the drawn window.
	/// </summary>
	private GameObject windowAnimatable;
	
	private float windowPosY;
	private Rect scrollSize;
	private Rect windowRect;
	private Rect currentMenuRect;
	
	private Rect scrollWindow;
	
	private float tabHeight;
	private float scrollStartingY;
	
	/// <summary>
	/// On a retina iPad this margin is doubled to 448.
	/// </summary>
	private int iPadLeftMargin = 224;
	private int iPhoneLeftMargin = 0;
	
	private GUIDeviceImages guiDeviceImages;
	//left and right padding textures of scrolling windows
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
	
	private float scrollVelocity;
	
	private float timeTouchPhaseEnded;
	/// <summary>
	/// The inertia velocity falls linearly to zero over this many seconds after the finger lifts.
	/// </summary>
	private float inertiaDuration = 0.5f;
	
	private float previousDelta;
	private Vector2 scrollPosition;
	
	private int numRows;
	private Vector2 rowSize;
	
	private int leftListMargin = 163;
	private int rightListMargin = 32;
	private float marginBetweenButtons;
	/// <summary>
	/// -1 means no pending selection; DoScrollWindow sets it and updateScrollWindow consumes it.
	/// </summary>
	private int buttonFromMenuSelected = -1;
	/// <summary>
	/// Screen position where the current touch began, used on release to measure the drag length.
	/// </summary>
	private Vector2 m_TouchPosition;
	
	private float animDuration = 1f;
	
	/// <summary>
	/// 0.75 on Android HDPI devices, otherwise 1; every texture size and most offsets are
	/// multiplied by it.
	/// </summary>
	private float imgScaleFactor = 1.0f;
	
	private Vector2 size;
	private Vector2 pos = new Vector2(0,0);
	
	private Rect rect;
	private Vector2 pivot;
	private float angle;
	
	private DeviceOrientation lastOrientation = DeviceOrientation.Portrait;

	/// <summary>
	/// The local scale of each part captured at Start; showPart restores these, because hidePart
	/// sets scales to zero.
	/// </summary>
	private Vector3Matrix changeablePartsSizesWheels = new Vector3Matrix();

	public HorizontalMenuMatrix(){
		SHOWING_MENU_GUI = GUI_STARTS_SHOWN;
	}
	
	//------------------------------------------------------------------------------
	public override void afterEnableScript(){
		// GetComponentInChildren also searches this object itself, so the first Renderer found
		// decides whether the menu is refreshed or the script is disabled.
		Transform thisObjTransform = this.gameObject.transform;
		Renderer rendererInChildren = (Renderer) thisObjTransform.GetComponentInChildren (typeof(Renderer));
		bool renderingEnabled = rendererInChildren.enabled;
		// if no rendering on, there is no need to refresh ios menu
		if(renderingEnabled){
			updateTabsMenu();
		}
		else{
			this.disableScript();
		}
	}
	//------------------------------------------------------------------------------
	public override void beforeDisableScript(){
		// Only the plugin-built menu needs hiding; the OnGUI menu simply stops drawing.
		if(!CreateGuiWithUnity) HorizontalMenuPlugin.hideButtonsMenuForGameObject(this.gameObject);
	}
	//------------------------------------------------------------------------------
	private void updateTabsMenu(){
		// A name array stays null when its texture array is empty, and is passed together with a
		// length of 0.
		String[] materialsButtonsStrings = null;
		String[] partsButtonsStrings = null;

		int materialsBtnsLength = materialsButtonsTextures.Length;
		if(materialsBtnsLength > 0){
			materialsButtonsStrings = new String[materialsBtnsLength];
			for(int i=0; i<materialsBtnsLength; i++){
				materialsButtonsStrings[i] = materialsButtonsTextures[i].name;
			}
		}
		
		int partsBtnsLength = partsButtonsTextures.Length;
		if(partsBtnsLength > 0){
			partsButtonsStrings = new String[partsBtnsLength];
			for(int i=0; i<partsButtonsTextures.Length; i++){
				partsButtonsStrings[i] = partsButtonsTextures[i].name;
			}
		}
		
		// The name lists are used only by the plugin path, so the OnGUI path builds them and does
		// nothing with them.
		if(!CreateGuiWithUnity){

			HorizontalMenuPlugin.configWithMaterialsButtons(materialsButtonsStrings,materialsBtnsLength);
			HorizontalMenuPlugin.configWithPartsButtons(partsButtonsStrings, partsBtnsLength);
			HorizontalMenuPlugin.refreshButtonsMenuForGameObject(this.gameObject);
		}
	}
	//-----------------------------------------------------------------------------
	public virtual void buttonTouchedInTab(String buttonIndexAndTabIndex){
		HorizontalMenuPlugin.buttonTouchedInTab(buttonIndexAndTabIndex);
	}
	//-----------------------------------------------------------------------------
	public virtual bool iPad(){
		return DeviceInspectorPlugin.isIpad();
	}
	//-----------------------------------------------------------------------------
	public virtual bool isTablet(){
		return DeviceInspectorPlugin.isAndroidTablet();
	}
	//-----------------------------------------------------------------------------
	public virtual Texture2D getMaterialsButtonsTexturesAtIndex(System.Object index){
		// The boxed index is unboxed to int, so it must be an int. Retina devices get the 2x
		// texture at the same index.
		return (!DeviceInspectorPlugin.isRetinaDevice()) 
			? materialsButtonsTextures[((int)(index))]
			: materialsButtons2xTextures[((int)(index))];
	}
	//-----------------------------------------------------------------------------
	public virtual Texture2D getPartsButtonsTextures(System.Object index){
		return (!DeviceInspectorPlugin.isRetinaDevice()) 
			? partsButtonsTextures[((int)(index))]
				: partsButtons2xTextures[((int)(index))];
	}
	//------------------------------------------------------------------------------
	public virtual bool hasPartsToBeChanged(){
		// Counts part rows, not individual parts.
		return partsToBeChanged.getSize()>0;
	}
	//------------------------------------------------------------------------------
	public virtual bool hasMaterialsToBePainted(){
		return (partsToBePainted.Length>0);
	}
	//------------------------------------------------------------------------------
	public virtual void configureHorizontalMenuWindowRect(){
		// The scroll strip spans the full screen width, and its height is the scaled left texture
		// height. The whole window is the tab plus the strip. For example, with a 40-pixel tab, a
		// 150-pixel strip and a screen 960 high, the window starts at y 770 when shown and at 920
		// when hidden, where only the tab remains on screen.
		scrollSize = new Rect( 0, 0, Screen.width, menuLeftTexture.height*imgScaleFactor);
		
		tabHeight = menuTabTexture.height*imgScaleFactor;
		float scrollHeight = tabHeight + (scrollSize.height);

		if(GUI_STARTS_SHOWN){
			windowPosY = Screen.height-scrollHeight;
		}
		else{
			windowPosY = Screen.height-tabHeight;
		}

		// Off the iPad path, the frame is centred: half the screen width minus half the combined
		// left, right and frame widths. For example, 320 minus (60+60+400)/2 gives 60.
		int xPosOnScreen = iPhoneLeftMargin;
		if(iPad()){
			xPosOnScreen = iPadLeftMargin;
			if(DeviceInspectorPlugin.isRetinaDevice())
				xPosOnScreen*=2;
			Debug.Log("configureHorizontalMenuWindowRect - IPAD LEFTMARGIN "+xPosOnScreen);
		}
		else{
			Debug.Log("configureHorizontalMenuWindowRect - NO IPAD ");
			
			xPosOnScreen = (int) (Screen.width/2f - ((menuLeftTexture.width*imgScaleFactor)+(menuRightTexture.width*imgScaleFactor)+(menuFrameTexture.width*imgScaleFactor))/2);
		}

		windowRect = new Rect(xPosOnScreen,windowPosY,scrollSize.width,scrollHeight);

		// The strip's images are drawn below the tab, which occupies the top tabHeight pixels of
		// the window.
		scrollStartingY = tabHeight;

		// Registering the rect under "menu_frame" lets GUIStateManager know this screen area
		// belongs to the menu; toggleShowingMenu adds and removes the same key later.
		if(GUI_STARTS_SHOWN){
			GUIStateManager gsManager = getGUIStateManager();
			gsManager.addGUIRect(windowRect,"menu_frame");
		}
		
	}
	//------------------------------------------------------------------------------
	public virtual void addMenu(){
		
		GUI.skin = optionsSkin;
		// The window position must be taken from the animated object before the window is drawn,
		// or the slide would not show.
		updateWindowRectAnimated();
		// Window id 1 and an empty style give an undecorated window whose contents come only from
		// DoMenuWindow.
		GUI.Window (1, windowRect, windowId => DoMenuWindow(), "",noneStyle);
	}
	//------------------------------------------------------------------------------
	public virtual void DoMenuWindow(){
		// Drawing order sets the stacking: the background first, then the buttons, then the left,
		// right and frame images over them, with the switch and tab buttons last on top. Button
		// sizes must be known before the strip is laid out.
		configureButtonsSize();
		
		setupBackgroundImage();

		addScrollableButtons();

		setupFrontImage();
		addSwitchButton();
		addTabButton();
	}
	//------------------------------------------------------------------------------
	public virtual void configureButtonsSize(){
		// Every button takes the size of the first texture of the active set, so that set needs at
		// least one texture. The gap between buttons is half the scaled width; a 100-pixel button
		// gives a 50-pixel gap.
		Texture2D firstButtonTexture = null;
		
		if(IS_MATERIALS_MENU){
			firstButtonTexture = getMaterialsButtonsTexturesAtIndex(0);
		}
		else{
			firstButtonTexture = getPartsButtonsTextures(0);
		}
		
		buttonSize = new Rect(0,0,firstButtonTexture.width, firstButtonTexture.height);
		
		marginBetweenButtons = (buttonSize.width*imgScaleFactor) / 2;
	}
	//------------------------------------------------------------------------------
	public virtual void setupBackgroundImage(){
		Rect bgRect=new Rect(0,scrollStartingY,menuBackgroundTexture.width*imgScaleFactor,menuBackgroundTexture.height*imgScaleFactor);
		GUI.Box(bgRect, menuBackgroundTexture, noneStyle );
	}
	//------------------------------------------------------------------------------
	public virtual void setupFrontImage(){
		// The three images sit side by side: left at x 0, the frame after the left width, and the
		// right image after the left and frame widths.
		setupFrontLeftImage ();
		setupFrontRightImage ();
		setupFrontFrameImage ();
	}
	//------------------------------------------------------------------------------
	public virtual void setupFrontFrameImage(){

		Rect frameRect=new Rect((float)menuLeftTexture.width*imgScaleFactor,scrollStartingY,(float)menuFrameTexture.width*imgScaleFactor,(float)menuFrameTexture.height*imgScaleFactor);
		GUI.Box(frameRect, menuFrameTexture , noneStyle );
	}
	//------------------------------------------------------------------------------
	public virtual void setupFrontLeftImage(){
		Rect leftRect=new Rect(0,scrollStartingY,menuLeftTexture.width*imgScaleFactor,menuLeftTexture.height*imgScaleFactor);
		GUI.Box(leftRect, menuLeftTexture , noneStyle );
	}
	//------------------------------------------------------------------------------
	public virtual void setupFrontRightImage(){

		Rect rightRect=new Rect((float)menuLeftTexture.width*imgScaleFactor+(float)menuFrameTexture.width*imgScaleFactor,scrollStartingY,(float)menuRightTexture.width*imgScaleFactor,(float)menuRightTexture.height*imgScaleFactor);
		GUI.Box(rightRect, menuRightTexture , noneStyle );
	}
	//------------------------------------------------------------------------------
	public virtual void toggleMaterialsOrPartsButtons(){
		//switch materials or parts buttons
		IS_MATERIALS_MENU = !IS_MATERIALS_MENU;
	}
	//------------------------------------------------------------------------------
	public virtual void addSwitchButton(){
		Texture2D switchTexture;
		
		// The switch shows the current mode only when both parts and materials exist; otherwise it
		// shows the texture for no parts.
		if(hasPartsToBeChanged() && hasMaterialsToBePainted()){
			if( IS_MATERIALS_MENU ){
				switchTexture = materialsSwitchTexture;
			}else{
				switchTexture = partsSwitchTexture;
			}
		}
		else{
			switchTexture = noPartsSwitchTexture;
		}

		float switchX;
		float switchY;
		// On iPad the switch sits at fixed coordinates of 12 by 57, doubled on retina. Phones use
		// the offset fields, scaled by 1.5 when imgScaleFactor is 0.75.
		if(iPad()){
			if(DeviceInspectorPlugin.isRetinaDevice()){
				switchX = 24f; 
				switchY = 114f;
			}
			else{
				switchX = 12f; 
				switchY = 57f;
			}
		}
		else{
			DLog.l("addSwitchButton NO IPAD", MethodInfo.GetCurrentMethod(), DLOG_ON);
			if(imgScaleFactor == 0.75f){
				switchX = SWITCH_BUTTON_PHONE_POS_X_OFFSET*(imgScaleFactor*2);
				switchY = SWITCH_BUTTONS_PHONE_POS_Y_OFFSET*(imgScaleFactor*2); 

			}
			else{
				switchX = SWITCH_BUTTON_PHONE_POS_X_OFFSET;
				switchY = SWITCH_BUTTONS_PHONE_POS_Y_OFFSET; 

			}


		}
		Rect switchBtnRect = new Rect(switchX, switchY ,switchTexture.width*imgScaleFactor,switchTexture.height*imgScaleFactor);
		
		
		if(GUI.Button(switchBtnRect, switchTexture , noneStyle)){

			// Without parts to change, pressing the switch does nothing.
			if(hasPartsToBeChanged()){
				DLog.l("Switch clicked", MethodInfo.GetCurrentMethod(), DLOG_ON);
				toggleMaterialsOrPartsButtons();
			}
		}
		
		
	}
	//------------------------------------------------------------------------------
	public virtual void addTabButton(){
		// On iPad the tab is centred within a width of 320, or 640 on retina. On other devices its
		// left edge is at half the frame width. It always sits at the top of the window.
		Rect tabRect;
		float xPos;
		if(iPad()){
			int screenWidth;
			if(DeviceInspectorPlugin.isRetinaDevice())
				screenWidth=640;
			else
				screenWidth=320;
			xPos = screenWidth/2f - ((menuTabTexture.width*imgScaleFactor)/2);
		}
		else{
			xPos = ((menuFrameTexture.width*imgScaleFactor)/2);
		}
		int yPos = 0;

		tabRect = new Rect(xPos, yPos, menuTabTexture.width*imgScaleFactor, menuTabTexture.height*imgScaleFactor);
		
		if(GUI.Button(tabRect, menuTabTexture, noneStyle)){
			Debug.Log("Tab clicked");
			toggleShowingMenu();
		}
		
	}
	//------------------------------------------------------------------------------
	public virtual void paintWithMaterialAtIndex(int materialIndex){
		// For each renderer, a non-empty custom list for this material index supplies that
		// renderer's material; otherwise the default is used. A null result logs a warning and
		// leaves the renderer as it was.
		DLog.l("paintWithMaterialAtIndex START", MethodInfo.GetCurrentMethod(), DLOG_ON);
		Material paintingMaterial = null;
		
		//stocke di default
		Material defaultMaterial = getDefaultMaterialAtIndex(materialIndex);
		DLog.l("defaultMaterialsList = "+paintingMaterial, MethodInfo.GetCurrentMethod(), DLOG_ON);
		
		for(int i=0; i<partsToBePainted.Length; i++){
			//materiale costumizzato corrispettivo all'indice nel materil list (nil se non quello per ora)"
			Material customMaterial = getCustomMaterialAtIndex(materialIndex,i);
			DLog.l("customMaterial = "+customMaterial, MethodInfo.GetCurrentMethod(), DLOG_ON);
			
			if(customMaterial != null){
				//if exists a custom material, use it
				paintingMaterial = customMaterial;
			}else{
				//otherwise use the default one
				paintingMaterial = defaultMaterial;
			}
			
			DLog.l("paintingMaterial = "+paintingMaterial, MethodInfo.GetCurrentMethod(), DLOG_ON);
			Renderer partPainted = partsToBePainted[i];
			DLog.l("partPainted = "+partPainted, MethodInfo.GetCurrentMethod(), DLOG_ON);
			if(paintingMaterial != null){
				partPainted.material = paintingMaterial;
			}else{
				Debug.LogWarning("ERROR! trying to paint with a null material, index ["+i+"] is null");
			}
			
			DLog.l("renderer updated with material = "+partPainted.material, MethodInfo.GetCurrentMethod(), DLOG_ON);
		}
		
	}
	//------------------------------------------------------------------------------
	public virtual void addScrollableButtons(){

		// The number of buttons equals the number of textures in the active set.
		if(IS_MATERIALS_MENU){
			numRows = materialsButtonsTextures.Length;
		}
		else{
			numRows = partsButtonsTextures.Length;
		}
		
		rowSize.x = buttonSize.width*imgScaleFactor;
		rowSize.y = buttonSize.height*imgScaleFactor;
		
		DoScrollWindow();
		
	}
	//------------------------------------------------------------------------------
	public virtual void DoScrollWindow(){
		// The viewport is the frame area to the right of the left image. Its height adds 100
		// pixels, or 200 on retina. The content width is n buttons plus n+1 gaps; for example, 4
		// buttons of 100 with 50-pixel gaps give 650, and the strip scrolls when that exceeds the
		// frame width.
		float retinaScaleFactor = 1.0f;
		if(DeviceInspectorPlugin.isRetinaDevice()) retinaScaleFactor = 2.0f;

		Vector2 menuSize;
		Rect menuRect;
		if(iPad()){ 
			menuSize = new Vector2(menuFrameTexture.width*imgScaleFactor,menuLeftTexture.height+(100*retinaScaleFactor));
			menuRect = new Rect(menuLeftTexture.width*imgScaleFactor, 0,menuSize.x,menuSize.y);
		}
		else{
			menuSize = new Vector2(menuFrameTexture.width*imgScaleFactor, (menuLeftTexture.height*imgScaleFactor)+(100*retinaScaleFactor));
			menuRect = new Rect(menuLeftTexture.width*imgScaleFactor,0, menuSize.x, menuSize.y);
		}
		Rect visibileScreen = new Rect(0.0f,0.0f,rowSize.x*numRows+marginBetweenButtons*(numRows+1),rowSize.y);
		
		// Update also changes scrollPosition from touch drags, and the value returned here carries
		// that change into the drawn strip.
		scrollPosition = GUI.BeginScrollView(menuRect, scrollPosition, visibileScreen, false, false);
		
		float btnY;
		// The vertical button offset follows the same device rules as the switch button: 57 on
		// iPad, doubled on retina, and the phone offset scaled by 1.5 at 0.75.
		if(iPad()){
			btnY = 57f;
			DLog.l("IPAD", MethodInfo.GetCurrentMethod(), DLOG_ON);
			if(DeviceInspectorPlugin.isRetinaDevice()){
				btnY*=2f;
				DLog.l("AND RETINA", MethodInfo.GetCurrentMethod(), DLOG_ON);

			}
		}
		else{
			DLog.l("SMARTPHONE", MethodInfo.GetCurrentMethod(), DLOG_ON);
			if(imgScaleFactor==0.75f){
				DLog.l("FACTOR IS 0.75", MethodInfo.GetCurrentMethod(), DLOG_ON);
				btnY = MENU_BUTTONS_PHONE_POS_Y_OFFSET*(imgScaleFactor*2);
			}
			else{
				DLog.l("NO FACTOR APPLIED", MethodInfo.GetCurrentMethod(), DLOG_ON);
				btnY = MENU_BUTTONS_PHONE_POS_Y_OFFSET;
			}
		}
		DLog.l("->>> btnY = "+btnY, MethodInfo.GetCurrentMethod(), DLOG_ON);

		// The first button starts one gap in from the left, and each following button moves right
		// by one button width plus one gap.
		Rect cellRect = new Rect(marginBetweenButtons, btnY, rowSize.x, rowSize.y);
		
		for (int i = 0; i < numRows; ++i) {

			bool clicked = false;

			if (IS_MATERIALS_MENU) {
				clicked = GUI.Button(cellRect,getMaterialsButtonsTexturesAtIndex(i));
			}
			else {
				clicked = GUI.Button(cellRect,getPartsButtonsTextures(i));
			}
			
			
			// Only the index is stored here; the paint or part change runs later, in
			// updateScrollWindow.
			if (clicked) {
				Debug.Log("Player clicked on row "+i);
				buttonFromMenuSelected = i;
			}

			
			cellRect.x = cellRect.x + (rowSize.x + marginBetweenButtons);
			
		}
		
		
		GUI.EndScrollView();
	}
	//------------------------------------------------------------------------------
	public virtual void updateScrollWindow(){
		
		// A button clicked during OnGUI is only recorded, after Update has seen the finger lift in
		// that frame; the paint or part change happens here on the next frame, and the selection
		// is then cleared so it fires once.
		if(buttonFromMenuSelected>-1){
			Debug.Log("Player selected row "+buttonFromMenuSelected);
			if(IS_MATERIALS_MENU){
				paintWithMaterialAtIndex(buttonFromMenuSelected);
			}
			else{
				changeToPart(buttonFromMenuSelected);
			}
			buttonFromMenuSelected = -1;
		}
		
		// With no touch, or more than one, the only scrolling is the remaining inertia.
		if (Input.touchCount != 1) {
			
			if (scrollVelocity != 0) {
				
				// t runs from 0 to 1 over inertiaDuration since the finger lifted, and the speed
				// falls linearly from nine times scrollVelocity. For example, at t 0.25 the speed
				// is 6.75 times scrollVelocity.
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				
				float frameVelocity = Mathf.Lerp(scrollVelocity*9, 0, t);
				
				scrollPosition.x+= frameVelocity * Time.deltaTime;
				
				// The velocity has reached 0 once t reaches 1.
				if (t >= 1) {
					scrollVelocity = 0;
				}
			}
			
		}else{
			
			Touch touch = Input.touches[0];
			
			// Touch positions count y from the bottom of the screen, while GUI rects count from
			// the top, so y is flipped before the test against windowRect.
			Vector2 touchPoint = new Vector2(touch.position.x,Screen.height-touch.position.y);
			
			
			bool touchedInsideWindowRect = windowRect.Contains(touchPoint);
			DLog.l("Touched inside scroll frame: "+touchedInsideWindowRect+", touch = "+touchPoint+", wRect = "+windowRect, MethodInfo.GetCurrentMethod(), DLOG_ON);
			if(touchedInsideWindowRect){
				
				
				if (touch.phase == TouchPhase.Began) {
					
					// Register initial touch position
					m_TouchPosition = touch.position;
					
					// Disable drag tracking
					previousDelta = 0;
					
					// Stop scrolling velocity
					scrollVelocity = 0;
					
					
				} else if (touch.phase == TouchPhase.Canceled) {
					
					previousDelta = 0;
					
				} else if (touch.phase == TouchPhase.Moved) {
					// The drag axis and sign depend on the orientation. With reorientation off
					// this is always Portrait, where the strip moves opposite to the finger's x
					// movement. Other orientations leave the scroll unchanged.
					DeviceOrientation orientation = getDeviceOrientation();
					if(orientation==DeviceOrientation.Portrait){
						// Track finger drag
						previousDelta = touch.deltaPosition.x;
						scrollPosition.x -= touch.deltaPosition.x;
					}
					else{
						if(orientation==DeviceOrientation.PortraitUpsideDown){
							// Track finger drag
							previousDelta = touch.deltaPosition.x;
							scrollPosition.x += touch.deltaPosition.x;
						}
						else{
							if(orientation==DeviceOrientation.LandscapeLeft){
								// Track finger drag
								previousDelta = touch.deltaPosition.y;
								scrollPosition.x += touch.deltaPosition.y;
							}
							else{
								if(orientation==DeviceOrientation.LandscapeRight){
									previousDelta = touch.deltaPosition.y;
									scrollPosition.x -= touch.deltaPosition.y;
								}
							}
						}
					}
					
				} else if (touch.phase == TouchPhase.Ended) {
					
					// m_TouchPosition holds where this touch began, so delta is the drag's length
					// along x, its sign the direction.
					float delta = m_TouchPosition.x - touch.position.x;
					
					// Drags shorter than 10 pixels leave the velocity at the zero set when the
					// touch began, so a tap does not start inertia. For example, a 100-pixel drag
					// with a frame time of 0.02 gives a velocity of 8.
					if ( Mathf.Abs(delta) >= 10) {
						
						scrollVelocity = delta * touch.deltaTime * 4;
						
					}
					
					// This is recorded even for short drags; inertia timing starts from it.
					timeTouchPhaseEnded = Time.time;
				}
			}
			else{
				
				// A touch outside the menu toggles the menu only when GUIStateManager allows GUI
				// touches and the touch hits a collider.
				GUIStateManager gsManager = getGUIStateManager();
				bool GUICanBeTouched = gsManager.canBeGUITouch();
				if(GUICanBeTouched){
					
					bool collided = detectCollision(touch);
					if(collided){
						DLog.l("TOGGLE", System.Reflection.MethodBase.GetCurrentMethod(), DLOG_ON);
						toggleShowingMenu();
						
					}
				}
				
			}
			
			
		}
	}
	//------------------------------------------------------------------------------
	public virtual bool detectCollision(Touch touch){
		// A mouse press takes precedence over the touch. A touch counts only in its Began phase.
		// The ray runs from Camera.main for up to 100 units, and any collider it hits counts.
		Vector3? touchPosition = null;
		RaycastHit hit = new RaycastHit();
		Ray ray = new Ray();
		bool collided = false;
		if(Input.GetMouseButtonDown(0)){
			touchPosition = Input.mousePosition;
		}
		else{
			if (touch.phase == TouchPhase.Began) {
				touchPosition = (Vector3)touch.position;
			}
		}
		
		
		
		if(touchPosition!=null){
			
			ray = Camera.main.ScreenPointToRay(touchPosition.Value);
			collided = (Physics.Raycast (ray, out hit, 100));
			
		}
		return collided;
	}
	//------------------------------------------------------------------------------
	public virtual void toggleShowingMenu(){
		GUIStateManager shellGUIManager = getGUIStateManager();
		// slideUpMenu must run before the rect is registered, because it sets currentMenuRect to
		// the target position.
		SHOWING_MENU_GUI = !SHOWING_MENU_GUI;
		if(SHOWING_MENU_GUI ){
			slideUpMenu();
			shellGUIManager.addGUIRect(currentMenuRect,"menu_frame");
		}
		else{
		
			slideDownMenu();
			shellGUIManager.removeGUIRect("menu_frame");
		}
		
	}
	//------------------------------------------------------------------------------
	public virtual GUIStateManager getGUIStateManager(){
		return (GUIStateManager)GetComponent(typeof(GUIStateManager));
	}
	//------------------------------------------------------------------------------
	public virtual void slideUpMenu(){
		Debug.Log("slideUp animation");
		
		// The target y shows the whole window in portrait orientations and is 0 in landscape ones.
		// Any other orientation keeps the current y. iTween moves the animatable object there over
		// animDuration, and OnGUI follows that position on each frame.
		currentMenuRect = windowRect;
		DeviceOrientation deviceOrientation = getDeviceOrientation();
		if(deviceOrientation==DeviceOrientation.Portrait){
			currentMenuRect.y = Screen.height-windowRect.height;
		}
		else{
			if(deviceOrientation==DeviceOrientation.PortraitUpsideDown){
				currentMenuRect.y = Screen.height-windowRect.height;
			}
			else{
				if(deviceOrientation==DeviceOrientation.LandscapeLeft){
					currentMenuRect.y = 0;
				}
				else{
					if(deviceOrientation==DeviceOrientation.LandscapeRight){
						currentMenuRect.y = 0;
					}
				}
			}
		}
		iTween.MoveTo(windowAnimatable, new Vector3(currentMenuRect.x,currentMenuRect.y,0), animDuration);
	}
	//------------------------------------------------------------------------------
	public virtual void slideDownMenu(){
		Debug.Log("slideDown animation");
		
		currentMenuRect = windowRect;
		DeviceOrientation deviceOrientation = getDeviceOrientation();
		if(deviceOrientation==DeviceOrientation.Portrait){
			// Only the tab stays on screen once the menu has slid down.
			currentMenuRect.y = Screen.height-tabHeight;
		}
		else{
			if(deviceOrientation==DeviceOrientation.PortraitUpsideDown){
				currentMenuRect.y = Screen.height-tabHeight;
			}
			else{
				if(deviceOrientation==DeviceOrientation.LandscapeLeft){
					currentMenuRect.y = 0;
				}
				else{
					if(deviceOrientation==DeviceOrientation.LandscapeRight){
						currentMenuRect.y = 0;
					}
				}
			}
		}
		iTween.MoveTo(windowAnimatable, new Vector3(currentMenuRect.x,currentMenuRect.y,0), animDuration);
	}
	//------------------------------------------------------------------------------
	public virtual void updateWindowRectAnimated(){
		// The object has no parent, so its local position is its world position, and it is used
		// directly as GUI coordinates.
		Vector3 point = windowAnimatable.transform.localPosition;
		windowRect.x = point.x;
		windowRect.y = point.y;
		
	}
	//------------------------------------------------------------------------------
	public virtual void initWindowAnimatableObject(){
		// Needs windowRect to be computed first. The Vector2 becomes a Vector3 with z set to 0.
		windowAnimatable = new GameObject();

		windowAnimatable.transform.localPosition = new Vector2(windowRect.x, windowRect.y);
	}
	//------------------------------------------------------------------------------
	public virtual void loadGUITextures(){
		// The textures come from a GUIDeviceImages component on the main camera and must be loaded
		// before any layout method uses their sizes.
		guiDeviceImages = (GUIDeviceImages) Camera.mainCamera.GetComponent (typeof(GUIDeviceImages));
		
		menuLeftTexture 		= guiDeviceImages.getMenuLeftTexture();
		menuRightTexture 		= guiDeviceImages.getMenuRightTexture();
		menuFrameTexture 		= guiDeviceImages.getMenuFrameTexture();
		materialsSwitchTexture 	= guiDeviceImages.getMenuMaterialsSwitchTexture();
		partsSwitchTexture		= guiDeviceImages.getMenuPartsSwitchTexture();
		noPartsSwitchTexture	= guiDeviceImages.getMenuNoPartsSwitchTexture();
		menuTabTexture 			= guiDeviceImages.getMenuTabTexture();
		menuBackgroundTexture	= guiDeviceImages.getMenuBackgroundTexture();

		
		//generic images for larger devices
		if(DeviceInspectorPlugin.isAndroidHDPI()){
			imgScaleFactor = 0.75f;
		}
		else{
			imgScaleFactor = 1.0f;
		}
	}
	public virtual void createGUI(){
		if(CreateGuiWithUnity){
			// Resets the mode on every frame, so a device with only parts always shows the parts
			// buttons.
			if(!hasMaterialsToBePainted())
				IS_MATERIALS_MENU=false;
			addMenu();
		}
	}
	//orientation
	public virtual DeviceOrientation getDeviceOrientation(){
		// The orientation is boxed and unboxed, so both branches must store a DeviceOrientation.
		System.Object deviceOrientation = null;
		if(REORIENTATION_ENABLED)
			deviceOrientation = Input.deviceOrientation;
		else
			deviceOrientation = DeviceOrientation.Portrait;
		return (DeviceOrientation) deviceOrientation;
	}
	public virtual bool orientationDidChange(){
		// lastOrientation starts as Portrait, so with reorientation off this never reports a
		// change.
		bool orientationChanged = (lastOrientation != getDeviceOrientation());
		lastOrientation = getDeviceOrientation ();
		return orientationChanged;
	}
	/// <summary>
	/// The angles are boxed ints; updateMenuOrientation converts them with Convert.ToSingle.
	/// </summary>
	public virtual System.Object getAngleForOrientation(DeviceOrientation orientation){
		System.Object angleReturn = null;
		if(orientation == DeviceOrientation.Portrait){
			angleReturn = 0;
		}
		else{
			if(orientation == DeviceOrientation.PortraitUpsideDown){
				angleReturn = 180;
			}
			else{
				if(orientation == DeviceOrientation.LandscapeLeft){
					angleReturn = 90;
				}
				else{
					if(orientation == DeviceOrientation.LandscapeRight){
						angleReturn = -90;
					}
					else{
						angleReturn = 0;
					}
				}
			}
		}

		return angleReturn;
	}
	public virtual void updateMenuOrientation(){
		// customOffsetSkin is 0 when the menu is shown and the strip height when it is hidden,
		// which pushes the strip off screen. Rotating the strip by 90 or -90 degrees about its
		// centre turns it vertical, so x is chosen to put its centre half a strip height from the
		// left or right edge. It is also centred vertically.
		if(orientationDidChange() && getDeviceOrientation() != DeviceOrientation.Unknown){
			
			size.x = scrollSize.width;
			size.y = scrollSize.height;
			float customOffsetSkin = size.y;
			if(SHOWING_MENU_GUI) customOffsetSkin = 0;
			angle = Convert.ToSingle(getAngleForOrientation(getDeviceOrientation()));
			pos = new Vector2(0, Screen.height-size.y+customOffsetSkin);
			
			if(angle == -90){
				pos.x = Screen.width -size.y/2 -size.x/2+customOffsetSkin;
				pos.y = (Screen.height-size.y)/2;
			}
			else{
				if(angle == 90){
					pos.x = -size.x/2+size.y/2-customOffsetSkin;
					pos.y = (Screen.height-size.y)/2;
				}
				else{
					if(angle == 180){
						pos.y=0-customOffsetSkin;
					}
				}
			}
			// The animatable object is moved as well, so the next OnGUI reads the same position
			// back.
			float z = windowAnimatable.transform.localPosition.z;
			windowAnimatable.transform.localPosition = new Vector3(pos.x, pos.y, z);

			//get point from animatable
			Vector3 point = windowAnimatable.transform.localPosition;
			//apply to rect
			windowRect.x = point.x;
			windowRect.y = point.y;
			
			rect = windowRect;
			// The pivot is the window centre; rotateGUIMatrix rotates around it.
			pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
		}
	}
	/// <summary>
	/// GUIUtility.RotateAroundPivot changes GUI.matrix. The returned copy must go to
	/// restoreGUIMatrix after drawing, or later GUI calls stay rotated.
	/// </summary>
	public virtual Matrix4x4 rotateGUIMatrix(){
		Matrix4x4 matrixBackup = GUI.matrix;
		GUIUtility.RotateAroundPivot(angle, pivot);
		return matrixBackup;
	}
	public virtual void restoreGUIMatrix(Matrix4x4 matrixBackup){
		GUI.matrix = matrixBackup;
	}
	public virtual void drawGUIWithDeviceOrientation(){
		updateMenuOrientation();
		
		Matrix4x4 matrixBackup = rotateGUIMatrix ();
		
		createGUI();
		
		restoreGUIMatrix(matrixBackup);
		
	}
	/// <summary>
	/// This must run before any part is hidden, since hidden parts have zero scale. The saved grid
	/// has the same row and element layout as partsToBeChanged.
	/// </summary>
	public virtual void saveChangeablePartsSizes(){
		int matrixSize = partsToBeChanged.getSize();
		int sizeArray = 0;
		DLog.l("partsMatrixSize "+matrixSize, MethodInfo.GetCurrentMethod(), DLOG_ON);
		
		changeablePartsSizesWheels.Matrix = new Vector3Row[matrixSize];
		for(int i=0; i<matrixSize; i++){
			sizeArray = partsToBeChanged.getArraySize(i);
			DLog.l("sizeArray "+sizeArray+" -  "+changeablePartsSizesWheels.Matrix[i], MethodInfo.GetCurrentMethod(), DLOG_ON);
			changeablePartsSizesWheels.Matrix[i] = new Vector3Row();
			changeablePartsSizesWheels.Matrix[i].Vector3Array = new Vector3[sizeArray];
			for(int j=0; j<sizeArray; j++){
				DLog.l("parts obj: "+partsToBeChanged.Matrix[i].GameObjectArray[j],MethodInfo.GetCurrentMethod(), DLOG_ON);
				Vector3 currentSize = partsToBeChanged.Matrix[i].GameObjectArray[j].transform.localScale;
				DLog.l("currentSize "+currentSize,MethodInfo.GetCurrentMethod(), DLOG_ON);
				changeablePartsSizesWheels.setElem(currentSize,i,j);
			}
			
		}
		
	}
	public virtual void showOnlyDefaultParts(){
		// Row 0 is treated as the default part set.
		if(partsToBeChanged.getSize()>0)
			changeToPart(0);
	}
	/// <summary>
	/// The selected row gets its saved scales back and all other rows are scaled to zero.
	/// </summary>
	public virtual void changeToPart(int index){

		GameObjectRow gor = partsToBeChanged.Matrix[index];

		for(int i=0; i<partsToBeChanged.getSize(); i++){
			if(i==index){
				showPart(partsToBeChanged.Matrix[i],index);
			}
			else{
				hidePart(partsToBeChanged.Matrix[i]);
			}
		}

	}
	public virtual void hidePart(GameObjectRow vpart){
		GameObject p = null;
		for(int i=0; i<vpart.getSize(); i++){
			p = vpart.GameObjectArray[i];
			// Parts are hidden by zero scale, so they stay active and keep their components
			// running.
			p.transform.localScale = Vector3.zero;
		}
	}
	public virtual void showPart(GameObjectRow vpart, int index){
		int count = 0;
		GameObject p = null;
		for(int i=0; i<vpart.getSize(); i++){
			p = vpart.GameObjectArray[i];
			// The saved scales are read from the row given by index, matching GameObjects by
			// position within the row.
			p.transform.localScale = changeablePartsSizesWheels.Matrix[index].Vector3Array[count];
			
			count++;
		}
	}
	
	private Material getDefaultMaterialAtIndex(int matIndex){
		return materials[matIndex].DefaultMaterial;
	}
	/// <summary>
	/// A non-empty custom list must have an entry for every renderer index passed in, since the
	/// index is used without a bounds check.
	/// </summary>
	private Material getCustomMaterialAtIndex(int matIndex, int customMatIndex){
		Material customMaterialAtIndex = null;
		
		Material[] customMaterialsArray = materials[matIndex].CustomMaterials;
		
		if(customMaterialsArray != null && customMaterialsArray.Length > 0){
			customMaterialAtIndex = customMaterialsArray[customMatIndex];
		}
		
		return customMaterialAtIndex;
	}
	/// <summary>
	/// Drawing happens only when GUIManager allows all GUI and this object's GUIStateManager is
	/// enabled.
	/// </summary>
	public virtual void OnGUI(){
		if(GUIManager.canShowAllGUI()){
			GUIStateManager gsManager = getGUIStateManager();
			bool guiStateEnabled = gsManager.isEnabled();
			if(guiStateEnabled){
				if(REORIENTATION_ENABLED)
					drawGUIWithDeviceOrientation();
				else
					createGUI();
			}
		}
	}
	/// <summary>
	/// Uses the same GUIStateManager gate as OnGUI, so touch handling and pending selections wait
	/// while the GUI is disabled.
	/// </summary>
	public virtual void Update(){
		GUIStateManager gsManager = getGUIStateManager();
		bool guiStateEnabled = gsManager.isEnabled();
		if(guiStateEnabled){
			updateScrollWindow();
		}
		
	}
	/// <summary>
	/// The order matters: textures are needed for the rect, the rect for the animatable object, and
	/// the saved scales before row 0 hides the other parts.
	/// </summary>
	public virtual void Start(){
		loadGUITextures();
		configureHorizontalMenuWindowRect();
		initWindowAnimatableObject();
		saveChangeablePartsSizes();
		showOnlyDefaultParts();
		if(!CreateGuiWithUnity)
			updateTabsMenu();
	}
}
