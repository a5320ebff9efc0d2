/*
 * Each frame, when this object reports a touch, plays the next clip from allAnimations on its
 * Animation component. After the last clip it starts again from the first, and an empty array
 * plays nothing.
 */
using UnityEngine;

[System.Serializable]
public class AnimateOnTouch : BaseGameObjectScript {

  public AnimationClip[] allAnimations;

  private int nextAnimationIndex = 0;


  public virtual AnimationClip getNextAnimation() {
    AnimationClip anim = null;
    if (allAnimations.Length != 0) {
      // The modulo wraps the index: with 3 clips, a stored index of 3 maps back to clip 0.
      int animationIndex = nextAnimationIndex % allAnimations.Length;
      anim = allAnimations[animationIndex];
      nextAnimationIndex = animationIndex + 1;
    }
    return anim;
  }


  public virtual void playNextAnimation() {

    AnimationClip clip = getNextAnimation();
    if (clip != null) {
      Animation anim = (Animation) GetComponent(typeof(Animation));
      anim.Play(clip.name);
    }
  }


  public virtual void Update() {

    if (gameObjectWasTouched())
      playNextAnimation();
  }
}
