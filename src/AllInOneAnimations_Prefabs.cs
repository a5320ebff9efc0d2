using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllInOneAnimations_Prefabs : BasicAnimations
{
	
	private bool DragObjectFollowingWallDirection;
	
	private readonly float ANIMATION_SPEED = 3f;
	
	private CurrentAnimation currentAnimation = new CurrentAnimation();
		
		private float HIDING_DISPLACEMENT = 6f;
		
		
		public virtual bool isRunning()
		{
			return currentAnimation.isRunning;
		}
		
		
		public virtual void showNextObjectAndHideCurrent(GameObjectAndStartingPosition nextObj, GameObjectAndStartingPosition currObj)
		{
			// Both coroutines start together and share currentAnimation, so isRunning reflects
			// whichever one last updated it.
			hideObjectOnLeft(currObj);
			showObjectFromRight(nextObj);
		}
		
		public virtual void showPreviousObjectAndHideCurrent(GameObjectAndStartingPosition prevObj, GameObjectAndStartingPosition currObj)
		{
			hideObjectOnRight(currObj);
			showObjectFromLeft(prevObj);
		}
		
		public virtual void setAnimationFollowingWallDirection(bool followingWall)
		{
			DragObjectFollowingWallDirection = followingWall;
		}
		
		public virtual void sendCurrentObjectToInitialPosition (GameObjectAndStartingPosition gobj) 
		{
			Debug.Log("To initial");
			// The coroutine runs on after this call returns, so the second log prints before the
			// move completes.
			StartCoroutine( SmoothMoveTo (gobj.getGameObject(), gobj.getStartingPosition(), ANIMATION_SPEED, currentAnimation));
			Debug.Log("finished to initial");
		}
		
		
		//======================================
		//========= HIDING OBJECT FUNCTIONS ====
		//======================================
		
		private void hideObjectOnLeft(GameObjectAndStartingPosition gobj)
		{
			Vector3 displacementVector = new Vector3(-HIDING_DISPLACEMENT, 0, 0);
			
			// When not following the wall, the slide follows the screen's horizontal axis for the
			// current device orientation.
			if(!DragObjectFollowingWallDirection) //If the Current Object Does not Follow the wall direction, we need to move it in the direction of the screen (up <-> down)
				displacementVector = -HIDING_DISPLACEMENT * getCameraRightVector();
			
			StartCoroutine( hideObjectWithDisplacementVector(gobj, displacementVector));
		}
		
		private void hideObjectOnRight(GameObjectAndStartingPosition gobj)
		{
			Vector3 displacementVector = new Vector3(HIDING_DISPLACEMENT, 0, 0);
			
			if(!DragObjectFollowingWallDirection) //If the Current Object Does not Follow the wall direction, we need to move it in the direction of the screen (up <-> down)
				displacementVector = HIDING_DISPLACEMENT * getCameraRightVector();
			
			StartCoroutine( hideObjectWithDisplacementVector(gobj, displacementVector));
		}
		
		//Makes the Displacement and then Hide it 
		private IEnumerator hideObjectWithDisplacementVector(GameObjectAndStartingPosition gobj, Vector3 displacementVector)
		{
			BroadcastMessage("hiddingAnimationDidStart",null,SendMessageOptions.DontRequireReceiver);
				//Move the Object towards Displacement Vector
				Vector3 leftPos = gobj.getStartingPosition() + displacementVector;
				// Waits for the slide to end before hiding the object and restoring its start
				// position, so it is stored in place for the next show.
				yield return StartCoroutine (SmoothMoveTo (gobj.getGameObject(), leftPos, ANIMATION_SPEED, currentAnimation) );
				
				//Hide The Object
				ShowOrHideGameObject.hideObject(gobj.getGameObject());
				//Reset Object position to StartPosition
				gobj.getGameObject().transform.localPosition = gobj.getStartingPosition();
			// Passes the hidden object so a receiver can tell whether it was the aux copy.
			BroadcastMessage("hiddingAnimationDidFinish",gobj.getGameObject(),SendMessageOptions.DontRequireReceiver);
		}
		
		//======================================
		//========= SHOW OBJECT FUNCTIONS ======
		//======================================
		
		private void showObjectFromLeft(GameObjectAndStartingPosition gobj)
		{
			Vector3 displacementVector = new Vector3(-HIDING_DISPLACEMENT, 0, 0);
			
			if(!DragObjectFollowingWallDirection) //If the Current Object Does not Follow the wall direction, we need to move it in the direction of the screen (up <-> down)
				displacementVector = -HIDING_DISPLACEMENT * getCameraRightVector();
			
			showObjectFromDisplacementVector(gobj, displacementVector);
		}
		
		private void showObjectFromRight(GameObjectAndStartingPosition gobj)
		{
			Vector3 displacementVector = new Vector3(HIDING_DISPLACEMENT, 0, 0);
			
			if(!DragObjectFollowingWallDirection) //If the Current Object Does not Follow the wall direction, we need to move it in the direction of the screen (up <-> down)
				displacementVector = HIDING_DISPLACEMENT * getCameraRightVector();
			
			showObjectFromDisplacementVector(gobj, displacementVector);
		}
		
		private void showObjectFromDisplacementVector(GameObjectAndStartingPosition gobj, Vector3 displacementVector)
		{
			// Placed HIDING_DISPLACEMENT units off to the side, then slid back to its start, for
			// example 6 units to the right when showing the next model.
			Vector3 initialPos = gobj.getStartingPosition() + displacementVector;
		
			//Set the position from where the object is going to appear
			gobj.getGameObject().transform.localPosition = initialPos;
			
			//Show the object in the screen before it moves to the initial position
			ShowOrHideGameObject.showObject(gobj.getGameObject());
			
			//Move Object to the Initial Position
			sendCurrentObjectToInitialPosition(gobj);
		}
		
		
		//==========================
		//===== OTHER UTILS
		//==========================
		
		public virtual Vector3 getCameraRightVector()
		{			
			// Maps the device orientation to the camera axis that appears horizontal on screen. In
			// landscape, the camera's up axis is what points right on screen.
			if(OrientationUtils.isLandscapeRight())
				return Camera.mainCamera.transform.up;
			
			if(OrientationUtils.isLandscapeLeft())
				return -Camera.mainCamera.transform.up;

			if(OrientationUtils.isPortraitDefault())
				return Camera.mainCamera.transform.right;
			
			if(OrientationUtils.isPortraitUpsideDown())
				return -Camera.mainCamera.transform.right;
			
			// In an unmatched orientation the displacement becomes zero, so the objects are shown
			// and hidden without moving.
			return Vector3.zero;
			
		}
	}
