using UnityEngine;

[System.Serializable]
public class Inc_Rotation_UpDown : BaseGameObjectScript{
	/// <summary>
	/// Degrees of rotation per pixel of summed touch delta; a 20-pixel drag gives 2 degrees.
	/// </summary>
	readonly float TOUCH_TO_ROTATION_LANDSCAPE = 0.1f;
	readonly float TOUCH_TO_ROTATION_PORTRAIT = 0.15f;
	
	/// <summary>
	/// Remembered so FaceUp and FaceDown readings keep using the last real orientation for quadrant
	/// and direction mapping.
	/// </summary>
	DeviceOrientation lastOrientation = DeviceOrientation.Portrait;
	
	public bool rotateAroundX;
	public bool rotateAroundY = true;
	public bool rotateAroundZ;
	public bool invertRotationDirection;
	public Transform controller;
	public Transform downLimitPlane;
	public Transform upLimitPlane;
	
	public bool movingRightLeft = true;
	public bool movingUpDown;
	public int globalMoveX;
	public int globalMoveY;
	
	//we are not detecting device movement: we are detecting touch gestures to change object rotation
	virtual public void detectTouchEvents () {

		//If one touch on screen
		if (Input.touchCount == 1) {

			//store the touch
			Touch touch = Input.touches[0];
			
			//check if we have touched some GUI
			GUIStateManager guiManager = (GUIStateManager) GetComponent(typeof(GUIStateManager));
			// Touches over GUI are consumed by the GUI and never rotate or move the model; a
			// missing GUIStateManager component fails here.
			if (guiManager.touchOnGUI(touch))
				return;
			
			bool end= false;

			//touch just began -> return
			if (touch.phase == TouchPhase.Began)
				return;

			//touch moved -> se aplica el movimiento
			if(touch.phase == TouchPhase.Moved){
				//we are not at the end of the movement
				end = false;
					moveAction(gameObject, touch, end);
			}
			
			
			//touch ended -> se termina la rotacion
			else if(touch.phase == TouchPhase.Ended){
				//we reached the end of movement
				end = true;
					moveAction(gameObject, touch, end);
			}
			

			
		}
		
	}

	
	virtual public void moveAction(GameObject obj, Touch touch, bool end){
		//check which device orientation is being used
		DeviceOrientation deviceOrientation = Input.deviceOrientation;
		
		//Single value representing touch deltas (x, y)
		float xYdelta = Mathf.Abs(touch.deltaPosition.y) + Mathf.Abs(touch.deltaPosition.x);
		
		float touchToRotation = TOUCH_TO_ROTATION_LANDSCAPE;
		//depending on device orientation, the TouchToRotation value will have different values
		if (deviceOrientation == DeviceOrientation.LandscapeLeft){
			lastOrientation = deviceOrientation;
			touchToRotation = TOUCH_TO_ROTATION_LANDSCAPE;
		}
		else if (deviceOrientation == DeviceOrientation.LandscapeRight){
			lastOrientation = deviceOrientation;
			touchToRotation = TOUCH_TO_ROTATION_LANDSCAPE;
		}
		else if (deviceOrientation == DeviceOrientation.Portrait){
			lastOrientation = deviceOrientation;
			touchToRotation = TOUCH_TO_ROTATION_PORTRAIT;
		}
		else if (deviceOrientation == DeviceOrientation.PortraitUpsideDown){
			lastOrientation = deviceOrientation;
			touchToRotation = TOUCH_TO_ROTATION_PORTRAIT;
		}
		else{ //FaceUp or FaceDown
			deviceOrientation = lastOrientation;
		}
		
		// Speed uses the factor of the orientation set above; face up or down keeps the landscape one.
		float incRotation = xYdelta*touchToRotation; //speed
		if (invertRotationDirection)
			incRotation = -incRotation;
		
		//Velocidad de Rotacion eje x
		float velocidadRotacionX = (rotateAroundX) ? incRotation : 0;
		//Velocidad de Rotacion eje y
		float velocidadRotacionY = (rotateAroundY) ? incRotation : 0;
		//Velocidad de Rotacion eje z
		float velocidadRotacionZ = (rotateAroundZ) ? incRotation : 0;


		TouchDirection touchDirection;

		// On Ended the stored move values are reused instead of reading the final delta, so the
		// last direction persists; they are cleared once used.
		if (end) {
			touchDirection = getTouchDirection();
			resetMoveIndicators();
		} else
			touchDirection = detectMoveDirection(touch);

		Quadrant quadrant = detectQuadrantTouched(touch);
		ActionToDo actionToDo = getRotation_UpAndDown(touchDirection, quadrant);



		// Right and left rotate by equal and opposite amounts; the flags steer the hysteresis in
		// getTouchDirection.
		if (actionToDo == ActionToDo.MoveRight){
				obj.transform.Rotate(-velocidadRotacionX,-velocidadRotacionY,-velocidadRotacionZ);
				movingRightLeft = true;
				movingUpDown = false;
		}
		else if (actionToDo == ActionToDo.MoveLeft){
				obj.transform.Rotate(velocidadRotacionX,velocidadRotacionY,velocidadRotacionZ);
				movingRightLeft = true;
				movingUpDown = false;
		}




		//limit the y movement
		bool checkUpLimit = false, checkDownLimit=false;
		// Up and down movement happens only when the controller and both limit planes are
		// assigned.
		if (controller != null && downLimitPlane != null && upLimitPlane != null) {
			
			
			// At or below the down plane only moving down is blocked; at or above the up plane only
			// moving up.
			if (controller.transform.position.y <= downLimitPlane.transform.position.y){
				checkDownLimit = true;
				checkUpLimit = false;
			}
			else if (controller.transform.position.y >= upLimitPlane.transform.position.y){
				checkDownLimit = false;
				checkUpLimit = true;
			}
			else{
				checkUpLimit = false;
				checkDownLimit = false;
			}


			if (actionToDo == ActionToDo.MoveUp){
				if (!checkUpLimit){
					// Each qualifying frame moves the controller 10 units along its local forward
					// axis.
					controller.transform.Translate(Vector3.forward* 10);
					movingUpDown = true;
					movingRightLeft = false;
				}
			}
			else if (actionToDo == ActionToDo.MoveDown){
				if (!checkDownLimit){
					controller.transform.Translate(Vector3.back* 10);
					movingUpDown = true;
					movingRightLeft = false;
				}
			}
		}		
	}
	
	virtual public TouchDirection detectMoveDirection(Touch touch){
		float deltaMoveX;
		float deltaMoveY;
		
		// In landscape the axes are swapped and x negated so screen deltas map to the same swipe
		// directions as in portrait.
		if (OrientationUtils.isLandscape()){
			deltaMoveX = -touch.deltaPosition.y;
			deltaMoveY = touch.deltaPosition.x;
		}
		else{  //portrait
		    deltaMoveX = touch.deltaPosition.x;
		    deltaMoveY = touch.deltaPosition.y;
		}
		
		
		// Deltas are truncated to int, so sub-pixel motion becomes 0.
		globalMoveX = (int)deltaMoveX;
		globalMoveY = (int)deltaMoveY;

		return getTouchDirection();
	}
	
	virtual public TouchDirection getTouchDirection(){

		//check if left/right or top/bottom
		bool isLeftRight = Mathf.Abs(globalMoveX) > Mathf.Abs(globalMoveY);
		
		//check if left/right, top/bottom is specified for a minimum number of steps
		
		int deltaMove = Mathf.Abs(globalMoveX)-Mathf.Abs(globalMoveY);
		
		// Hysteresis: while rotating, a near-diagonal drag (difference under 5, e.g. x=8, y=11)
		// stays horizontal; while moving vertically, it stays vertical.
		if (movingRightLeft && !isLeftRight)
		{

			if (System.Math.Abs(deltaMove) < 5)
				isLeftRight = true;
		}
		else if (movingUpDown)
		{
			if (isLeftRight && System.Math.Abs(deltaMove) < 5)
				isLeftRight = false;
		}
		
		if (isLeftRight)
		{
			//swippe left right
			
			//store if swipe is right or left
			bool isSwippeRight = (globalMoveX > 0);
			
			if (isSwippeRight)
				return TouchDirection.LeftToRight;
			else
				return TouchDirection.RightToLeft;
		}
		else
		{
			//swippe top bottom or bottom top
			//store if swipe is right or left
			bool isSwippeTop = (globalMoveY > 0);
			
			// Positive y is reported as TopToBottom.
			if (isSwippeTop)
				return TouchDirection.TopToBottom;
			else
				return TouchDirection.BottomToTop;
		}
	}
	
	virtual public Quadrant detectQuadrantTouched(Touch touch){
		
		//where is the model located?
		float modelCenterX = Camera.main.WorldToScreenPoint(transform.position).x;
		float modelCenterY = Camera.main.WorldToScreenPoint(transform.position).y;
		
		bool rightSide = false, topSide = false;
		
		// Quadrant tests depend on lastOrientation; for any other value both flags stay false and
		// BottomRight is returned.
		if (lastOrientation == DeviceOrientation.LandscapeLeft){
			rightSide = (touch.position.x >= modelCenterX);
			topSide = (touch.position.y >= modelCenterY);
		}
		else if (lastOrientation == DeviceOrientation.LandscapeRight){
			rightSide = (touch.position.x <= modelCenterX);
			topSide = (touch.position.y <= modelCenterY);
		}
		else if (lastOrientation == DeviceOrientation.Portrait){
			rightSide = (touch.position.y >= modelCenterY);
			topSide = (touch.position.x <= modelCenterX);
		}
		else if (lastOrientation == DeviceOrientation.PortraitUpsideDown){
			rightSide = (touch.position.y <= modelCenterY);
			topSide = (touch.position.x >= modelCenterX);
		}
		
		// rightSide maps to the Left quadrants and vice versa, keeping the naming used by
		// getRotation_UpAndDown.
		if (rightSide)
		{
			if (topSide)
				return Quadrant.TopLeft;
			else
				return Quadrant.BottomLeft;
		}
		else
		{
			if (topSide)
				return Quadrant.TopRight;
			else
				return Quadrant.BottomRight;
		}
	}
	
	virtual public void resetMoveIndicators(){
		globalMoveX = 0;
		globalMoveY = 0;
	}
	
	virtual public ActionToDo getRotation_UpAndDown(TouchDirection touchDirection, Quadrant quadrant)
	{
		ActionToDo toDo = default(ActionToDo);
		
		if (quadrant == Quadrant.TopLeft)
		{
			if (touchDirection == TouchDirection.LeftToRight)
				toDo = ActionToDo.MoveRight;
			else if (touchDirection == TouchDirection.RightToLeft)
				toDo = ActionToDo.MoveLeft;
			else if (touchDirection == TouchDirection.TopToBottom)
				toDo = ActionToDo.MoveDown;
			else if (touchDirection == TouchDirection.BottomToTop)
				toDo = ActionToDo.MoveUp;
		}
		else if (quadrant == Quadrant.TopRight)
		{
			if (touchDirection == TouchDirection.LeftToRight)
				toDo = ActionToDo.MoveRight;
			else if (touchDirection == TouchDirection.RightToLeft)
				toDo = ActionToDo.MoveLeft;
			else if (touchDirection == TouchDirection.TopToBottom)
				toDo = ActionToDo.MoveDown;
			else if (touchDirection == TouchDirection.BottomToTop)
				toDo = ActionToDo.MoveUp;
		}
		else if (quadrant == Quadrant.BottomLeft)
		{
			if (touchDirection == TouchDirection.LeftToRight)
				toDo = ActionToDo.MoveLeft;
			else if (touchDirection == TouchDirection.RightToLeft)
				toDo = ActionToDo.MoveRight;
			else if (touchDirection == TouchDirection.TopToBottom)
				toDo = ActionToDo.MoveDown;
			else if (touchDirection == TouchDirection.BottomToTop)
				toDo = ActionToDo.MoveUp;
		}
		else if (quadrant == Quadrant.BottomRight)
		{
			if (touchDirection == TouchDirection.LeftToRight)
				toDo = ActionToDo.MoveLeft;
			else if (touchDirection == TouchDirection.RightToLeft)
				toDo = ActionToDo.MoveRight;
			else if (touchDirection == TouchDirection.TopToBottom)
				toDo = ActionToDo.MoveDown;
			else if (touchDirection == TouchDirection.BottomToTop)
				toDo = ActionToDo.MoveUp;
		}

		// These orientations swap right and left; MoveUp and MoveDown stay as they are.
		if (lastOrientation == DeviceOrientation.PortraitUpsideDown){
			toDo = (toDo == ActionToDo.MoveRight)? ActionToDo.MoveLeft : (toDo == ActionToDo.MoveLeft)? ActionToDo.MoveRight : toDo;
		}

		else if (lastOrientation == DeviceOrientation.LandscapeRight){
			toDo = (toDo == ActionToDo.MoveRight)? ActionToDo.MoveLeft : (toDo == ActionToDo.MoveLeft)? ActionToDo.MoveRight : toDo;
		}
		
		return toDo;
	}
	
	public virtual void Update(){
		detectTouchEvents ();	
	}
}
