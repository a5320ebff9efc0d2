/*
 * Rotates this object with a single-finger drag. A Moved touch runs rotateObject, which turns the
 * drag's length into degrees using a factor for the device orientation. The sign comes from two
 * things: the screen quadrant of the touch relative to the object's projected position, and the
 * dominant swipe direction. An orientation flip is applied to that, and a DPI factor scales the
 * result. lastOrientation keeps the last of the four upright orientations seen, so face-up or
 * unknown readings reuse it.
 */
using UnityEngine;

public class RotateOneObject : BaseGameObjectScript
{
	public bool rotateAroundX;
	public bool rotateAroundY = true;
	public bool rotateAroundZ;
	public bool invertRotationDirection;
	
	public Transform rotateAroundOptionalObject;
	
	/// <summary>
	/// Degrees per pixel of drag. Portrait uses the larger factor.
	/// </summary>
	private readonly float TOUCH_TO_ROTATION_LANDSCAPE = 0.1f;
	private readonly float TOUCH_TO_ROTATION_PORTRAIT = 0.15f;
	
	private DeviceOrientation lastOrientation = DeviceOrientation.Portrait; 
	
	
	/// <summary>
	/// Splits the screen at the object's projected screen point. The axes used and their sense
	/// depend on lastOrientation. The quadrant names returned are the keys that
	/// rotationWithQuadrantAndDirection expects.
	/// </summary>
	public virtual Quadrant detectQuadrantTouched( Touch touch )
	{
		float X_ORIGIN = Camera.main.WorldToScreenPoint(transform.position).x;
		float Y_ORIGIN = Camera.main.WorldToScreenPoint(transform.position).y;
		
		bool isRight = false;
		bool isUp = false;
		
		// lastOrientation only ever holds one of these four values, so one branch always sets both
		// flags.
		if( lastOrientation == DeviceOrientation.LandscapeLeft ){
			
			isRight = !(touch.position.x < X_ORIGIN);
			isUp    = !(touch.position.y < Y_ORIGIN);
			
		}
		else if( lastOrientation == DeviceOrientation.LandscapeRight ){
			
			isRight = !(touch.position.x > X_ORIGIN);
			isUp    = !(touch.position.y > Y_ORIGIN);
			
		}
		else if( lastOrientation == DeviceOrientation.Portrait ){
			
			isRight = !(touch.position.y < Y_ORIGIN);
			isUp    = !(touch.position.x > X_ORIGIN);
			
		}	
		else if( lastOrientation == DeviceOrientation.PortraitUpsideDown ){
			
			isRight = !(touch.position.y > Y_ORIGIN);
			isUp    = !(touch.position.x < X_ORIGIN);
			
		}
		
		if(isRight){
			if(isUp){
				return Quadrant.TopLeft;
			}
			else{
				return Quadrant.BottomLeft;
			}
		}
		else{
			if(isUp){
				return Quadrant.TopRight;
			}
			else{
				return Quadrant.BottomRight;
			}		
		}
	}
	
	/// <summary>
	/// In landscape, the axes are swapped and X negated (X = -dy, Y = dx). Ties and a zero delta
	/// fall to the vertical branch. For example, a portrait delta of (3, -5) gives TopToBottom.
	/// </summary>
	public virtual TouchDirection detectTouchDirection( Touch touch )
	{
		float absDeltaX;
		float absDeltaY;
		
		if( OrientationUtils.isLandscape() ){
			absDeltaX = -touch.deltaPosition.y;
			absDeltaY = touch.deltaPosition.x; 
		}
		else{
			absDeltaX = touch.deltaPosition.x;
			absDeltaY = touch.deltaPosition.y;
		}
		
		if(Mathf.Abs(absDeltaX) > Mathf.Abs(absDeltaY)){
			if(absDeltaX > 0){
				return TouchDirection.LeftToRight;
			}
			else{
				return TouchDirection.RightToLeft;
			}
		}
		else{
			if(absDeltaY > 0){
				return TouchDirection.BottomToTop;
			}
			else{
				return TouchDirection.TopToBottom;
			}
		}
	}
	
	/// <summary>
	/// Looks up a direction for each quadrant and swipe pair. The result is then reversed for
	/// PortraitUpsideDown and LandscapeRight. For example, TopLeft with LeftToRight gives Right, or
	/// Left in LandscapeRight.
	/// </summary>
	public virtual RotationDirection  rotationWithQuadrantAndDirection( Quadrant quadrant, TouchDirection touchDirection )
	{
		RotationDirection rotationDirection;
		if( quadrant == Quadrant.TopLeft ){
			if( touchDirection == TouchDirection.LeftToRight ){ rotationDirection = RotationDirection.Right; }
			else if( touchDirection == TouchDirection.RightToLeft ){ rotationDirection = RotationDirection.Left; }
			else if( touchDirection == TouchDirection.TopToBottom ){ rotationDirection = RotationDirection.Left; }
			else { rotationDirection = RotationDirection.Right; }
		}
		else if( quadrant == Quadrant.TopRight )
		{
			if( touchDirection == TouchDirection.LeftToRight ){ rotationDirection = RotationDirection.Right; }
			else if( touchDirection == TouchDirection.RightToLeft ){ rotationDirection = RotationDirection.Left; }
			else if( touchDirection == TouchDirection.TopToBottom ){ rotationDirection = RotationDirection.Right; }
			else { rotationDirection = RotationDirection.Left; }
		}
		else if( quadrant == Quadrant.BottomLeft)
		{
			if( touchDirection == TouchDirection.LeftToRight ){ rotationDirection = RotationDirection.Left; }
			else if( touchDirection == TouchDirection.RightToLeft ){ rotationDirection = RotationDirection.Right; }
			else if( touchDirection == TouchDirection.TopToBottom ){ rotationDirection = RotationDirection.Left; }
			else { rotationDirection = RotationDirection.Right; }
		}
		else
		{
			if( touchDirection == TouchDirection.LeftToRight ){ rotationDirection = RotationDirection.Left; }
			else if( touchDirection == TouchDirection.RightToLeft ){ rotationDirection = RotationDirection.Right; }
			else if( touchDirection == TouchDirection.TopToBottom ){ rotationDirection = RotationDirection.Right; }
			else { rotationDirection = RotationDirection.Left; }
		}
		
		if( lastOrientation == DeviceOrientation.PortraitUpsideDown ){
			if( rotationDirection == RotationDirection.Right ){
				rotationDirection = RotationDirection.Left;
			}
			else{
				rotationDirection = RotationDirection.Right;
			}
		}
		else if( lastOrientation == DeviceOrientation.LandscapeRight ){
			if( rotationDirection == RotationDirection.Right ){
				rotationDirection = RotationDirection.Left;
			}
			else {
				rotationDirection = RotationDirection.Right;
			}
		}
		
		
		return rotationDirection;
	}
	
	//execute the rotation over the object
	public virtual void rotateObject( GameObject obj, Touch touch )
	{
		DeviceOrientation currentOrientation = Input.deviceOrientation;
		
		// Sum of the absolute deltas rather than Euclidean length. For example, a delta of (10,
		// -20) gives 30 pixels, which is 4.5 degrees in portrait at 0.15.
		float touchLength = ( Mathf.Abs(touch.deltaPosition.y) + Mathf.Abs(touch.deltaPosition.x) );
		
		object TOUCH_TO_ROTATION = this.TOUCH_TO_ROTATION_LANDSCAPE;
		
		if(currentOrientation == DeviceOrientation.LandscapeLeft){
			lastOrientation = currentOrientation;
			TOUCH_TO_ROTATION = this.TOUCH_TO_ROTATION_LANDSCAPE;
		}
		else if(currentOrientation == DeviceOrientation.LandscapeRight){
			lastOrientation = currentOrientation;
			TOUCH_TO_ROTATION = this.TOUCH_TO_ROTATION_LANDSCAPE;
		}
		else if(currentOrientation == DeviceOrientation.Portrait){
			lastOrientation = currentOrientation;
			TOUCH_TO_ROTATION = this.TOUCH_TO_ROTATION_PORTRAIT;
		}
		else if(currentOrientation == DeviceOrientation.PortraitUpsideDown){
			lastOrientation = currentOrientation;
			TOUCH_TO_ROTATION = this.TOUCH_TO_ROTATION_PORTRAIT;
		}
		else{
			// Face-up, face-down and unknown orientations keep the landscape factor set above and
			// leave lastOrientation unchanged.
			currentOrientation = lastOrientation;
		}	
		
		// The factor of the orientation set above; face up or down keeps the landscape one.
		float degrees = touchLength * (float)TOUCH_TO_ROTATION;
		if(invertRotationDirection){
			degrees = - degrees;
		}
		
		float degreesX = (!rotateAroundX) ? 0.0f : degrees;
		float degreesY = (!rotateAroundY) ? 0.0f : degrees;
		float degreesZ = (!rotateAroundZ) ? 0.0f : degrees;
		
		Quadrant quadrant = detectQuadrantTouched(touch);
		TouchDirection deviceTouchDir = detectTouchDirection(touch);
		
		RotationDirection rotationDirection = rotationWithQuadrantAndDirection( quadrant, deviceTouchDir );
		
		float dpiCorrection = 1;
		
		int LANDSCAPE_DPI = 264;
		float currentDPI = DeviceInspectorPlugin.getDeviceDPI();
		// Scales relative to 264 DPI, doubled on iPhone. For example, a 132 DPI device gets 2, or
		// 4 on iPhone.
		dpiCorrection = ((float)LANDSCAPE_DPI)/currentDPI;
		if( DeviceInspectorPlugin.isIphone() ){
			dpiCorrection = dpiCorrection * 2;
		}
		
		
		if( rotationDirection == RotationDirection.Left ){
			if( rotateAroundOptionalObject != null ){
				// RotateAround spins about world up by the sum of the enabled axes' degrees, and
				// here dpiCorrection is not applied.
				obj.transform.RotateAround( rotateAroundOptionalObject.position, Vector3.up, degreesY+degreesZ+degreesX );
			}
			else{
				obj.transform.Rotate( degreesX*dpiCorrection, degreesY*dpiCorrection, degreesZ*dpiCorrection);
			}
		}
		else {
			if( rotateAroundOptionalObject != null ){
				obj.transform.RotateAround( rotateAroundOptionalObject.position, Vector3.up, -degreesY-degreesZ-degreesX );
			}
			else{
				obj.transform.Rotate(-degreesX*dpiCorrection, -degreesY*dpiCorrection, -degreesZ*dpiCorrection);	
			}
			
		}
		
		
	}
	
	public virtual void detectTouchEvents()
	{
		// Only single-finger input is handled. Touches that GUIStateManager reports as on the GUI
		// are ignored entirely.
		if( Input.touchCount == 1 ){
			Touch touch = Input.touches[0];
			
			GUIStateManager gUIStateManager = (GUIStateManager)GetComponent( typeof( GUIStateManager ) );
			if( gUIStateManager.touchOnGUI( touch ) ){
				return;
			}
		    
		    if (touch.phase == TouchPhase.Began) {
		    	return;
		    }
		    else if (touch.phase == TouchPhase.Moved) {
		    	
		    	setObjectIsRotating(true);
				rotateObject(gameObject, touch);
		               
		    }
		    else if (touch.phase == TouchPhase.Ended) {
		    	
		    	setObjectIsRotating(false);
		    }
			
		}
	}
	
	public virtual void setObjectIsRotating( bool isRotating )
	{
		GUIStateManager gUIStateManager = (GUIStateManager)GetComponent( typeof( GUIStateManager ) );
		gUIStateManager.isRotating = isRotating;
	}
	
	public virtual void Update ()
	{
		detectTouchEvents();
	}

	public virtual void Main () {}
}
