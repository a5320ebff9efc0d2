/// <summary>
/// Slides objects in and out along a six-unit sideways offset, using movement coroutines from the
/// base class. A next transition sends the current object off to the left and brings the next one
/// in from the right; a previous transition mirrors this. The offset follows either the local x
/// axis or the camera's on-screen right vector for the device orientation, depending on a flag.
/// Every move shares one CurrentAnimation instance, whose running state isRunning exposes to
/// callers.
/// </summary>
[System.Serializable]
public class AllInOneAnimations : BasicAnimations {
    /// <summary>
    /// When true, offsets use the local x axis; when false, they use getCameraRightVector so a
    /// slide matches the screen's left and right.
    /// </summary>
    private bool DragObjectFollowingWallDirection;
    private readonly float ANIMATION_SPEED;
    private CurrentAnimation currentAnimation;
    /// <summary>
    /// Distance from the starting position at which objects are hidden or appear. For example, a
    /// start of (0,0,0) hides to the left at (-6,0,0).
    /// </summary>
    private float HIDING_DISPLACEMENT;
    public AllInOneAnimations() {
        ANIMATION_SPEED = 3f;
        currentAnimation = new CurrentAnimation();
        HIDING_DISPLACEMENT = 6f;
    }
    public virtual void showNextObjectAndHideCurrent(GameObjectAndStartingPosition nextObj, GameObjectAndStartingPosition currObj) {
        hideObjectOnLeft(currObj);
        showObjectFromRight(nextObj);
    }
    public virtual void showPreviousObjectAndHideCurrent(GameObjectAndStartingPosition prevObj, GameObjectAndStartingPosition currObj) {
        hideObjectOnRight(currObj);
        showObjectFromLeft(prevObj);
    }
    public virtual bool isRunning() => currentAnimation.isRunning;
    public virtual void setAnimationFollowingWallDirection(bool followingWall) => DragObjectFollowingWallDirection = followingWall;
    public virtual void sendCurrentObjectToInitialPosition(GameObjectAndStartingPosition gobj) {
        UnityEngine.Debug.Log("To initial");
        // Starts the move back to the stored starting position and returns without waiting for the
        // move to end.
        StartCoroutine_Auto(SmoothMoveTo(gobj.getGameObject(), gobj.getStartingPosition(), ANIMATION_SPEED, currentAnimation));
        UnityEngine.Debug.Log("finished To initial");
    }
    private void hideObjectOnLeft(GameObjectAndStartingPosition gobj) {
        UnityEngine.Vector3 displacement = new UnityEngine.Vector3(-HIDING_DISPLACEMENT, 0, 0);
        // Not following the wall: in portrait default this gives -6 times the camera's right
        // vector, which is off the left edge of the screen.
        if (!DragObjectFollowingWallDirection) displacement = -HIDING_DISPLACEMENT * getCameraRightVector();
        StartCoroutine_Auto(hideObjectWithDisplacementVector(gobj, displacement));
    }
    private void hideObjectOnRight(GameObjectAndStartingPosition gobj) {
        UnityEngine.Vector3 displacement = new UnityEngine.Vector3(HIDING_DISPLACEMENT, 0, 0);
        if (!DragObjectFollowingWallDirection) displacement = HIDING_DISPLACEMENT * getCameraRightVector();
        StartCoroutine_Auto(hideObjectWithDisplacementVector(gobj, displacement));
    }
    /// <summary>
    /// A coroutine that waits until the slide-out move completes, then hides the object.
    /// </summary>
    private System.Collections.IEnumerator hideObjectWithDisplacementVector(GameObjectAndStartingPosition gobj, UnityEngine.Vector3 displacementVector) {
        UnityEngine.Vector3 leftPos = gobj.getStartingPosition() + displacementVector;
        yield return StartCoroutine_Auto(SmoothMoveTo(gobj.getGameObject(), leftPos, ANIMATION_SPEED, currentAnimation));
        ShowOrHideGameObject.hideObject(gobj.getGameObject());
        // Resets the position after hiding, so a later show begins from the stored start rather
        // than from the off-screen spot.
        gobj.getGameObject().transform.localPosition = gobj.getStartingPosition();
    }
    private void showObjectFromLeft(GameObjectAndStartingPosition gobj) {
        UnityEngine.Vector3 displacement = new UnityEngine.Vector3(-HIDING_DISPLACEMENT, 0, 0);
        if (!DragObjectFollowingWallDirection) displacement = -HIDING_DISPLACEMENT * getCameraRightVector();
        showObjectFromDisplacementVector(gobj, displacement);
    }
    private void showObjectFromRight(GameObjectAndStartingPosition gobj) {
        UnityEngine.Vector3 displacement = new UnityEngine.Vector3(HIDING_DISPLACEMENT, 0, 0);
        if (!DragObjectFollowingWallDirection) displacement = HIDING_DISPLACEMENT * getCameraRightVector();
        showObjectFromDisplacementVector(gobj, displacement);
    }
    private void showObjectFromDisplacementVector(GameObjectAndStartingPosition gobj, UnityEngine.Vector3 displacementVector) {
        UnityEngine.Vector3 startPos = gobj.getStartingPosition() + displacementVector;
        // The object is placed at the offset before it is made visible, so it slides in from the
        // side instead of appearing at its start and jumping.
        gobj.getGameObject().transform.localPosition = startPos;
        ShowOrHideGameObject.showObject(gobj.getGameObject());
        sendCurrentObjectToInitialPosition(gobj);
    }
    /// <summary>
    /// Orientation maps to a camera axis: landscape right uses up, landscape left uses minus up,
    /// portrait uses right, and upside down uses minus right. Any other orientation gives zero,
    /// which makes objects hide and show in place without sliding.
    /// </summary>
    public virtual UnityEngine.Vector3 getCameraRightVector() => OrientationUtils.isLandscapeRight() ? UnityEngine.Camera.mainCamera.transform.up : OrientationUtils.isLandscapeLeft() ? -UnityEngine.Camera.mainCamera.transform.up : OrientationUtils.isPortraitDefault() ? UnityEngine.Camera.mainCamera.transform.right : OrientationUtils.isPortraitUpsideDown() ? -UnityEngine.Camera.mainCamera.transform.right : UnityEngine.Vector3.zero;
}
