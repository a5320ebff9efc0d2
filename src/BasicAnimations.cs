/*
 * A coroutine eases an object's local position toward a target while a shared CurrentAnimation
 * flag reports that it is running, so callers can poll the flag. A null object does nothing and
 * leaves the flag untouched.
 */
using System;
using System.Collections;
using UnityEngine;

[System.SerializableAttribute()]
public class CurrentAnimation {
    public bool isRunning = false;
    
    public CurrentAnimation() {}
}

[System.SerializableAttribute()]
public class BasicAnimations : BaseGameObjectScript {
    public BasicAnimations() {}

    public virtual IEnumerator SmoothMoveTo(GameObject @object, Vector3 endPos, float speed, CurrentAnimation currentAnimation) {
        if (@object != null) {
            float space = Vector3.Distance(@object.transform.localPosition, endPos);
            // The duration follows from distance over speed. For example, a distance of 10 at
            // speed 5 gives 2 seconds, so t grows by deltaTime/2 each frame.
            float seconds = space/speed;

            currentAnimation.isRunning = true;
            float t = 0;
            float maxT = 1f;

            while(t <= maxT) { // time frame
                t += Time.deltaTime/seconds;
                // Each frame lerps from the current position rather than the start, with a
                // smoothstepped t, so the movement decelerates as it nears endPos.
                @object.transform.localPosition = Vector3.Lerp(@object.transform.localPosition, endPos, Mathf.SmoothStep(0, 1, t));
                yield return null;
                // The loop ends early once the target is reached exactly, but this check is
                // skipped when the target is the zero vector.
                if (endPos != Vector3.zero && endPos == @object.transform.localPosition) {
                    t = maxT +1;
                }
            }
            currentAnimation.isRunning = false;
        }
    }
}
