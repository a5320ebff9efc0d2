using UnityEngine;

[System.Serializable]
public class LoopAnimationPlayer : BaseGameObjectScript{
	public AnimationClip startingAnimation;
	public AnimationClip loopingAnimation;
	public bool StartPlayingAutomaticallyAfterMarkerFound = true;
	public GameObject PlayButtonObject = null;
	bool animationAlreadyStarted = false;
	//needed for iPhone5 -> the skinned mesh won't disappear by itself, we need to disable the skinned mesh manually
	public SkinnedMeshRenderer SkinnedMesh; 
	
	virtual public void hidePlayButton(){
		if (PlayButtonObject != null)
			PlayButtonObject.SetActiveRecursively(false);
	}
	
	virtual public void playFullAnimation(){

		showAnimationGameObjects();
		
		Animation anim = (Animation) GetComponent(typeof(Animation));

		// The looping clip is queued behind the starting one, so it plays after it finishes;
		// without a start clip it plays immediately.
		if (startingAnimation != null)
			anim.Play(startingAnimation.name);
		
		if (loopingAnimation != null){
			Debug.Log("Looping animation: "+loopingAnimation);
			anim.PlayQueued(loopingAnimation.name);
		}


		
		//avoid having to press the Play button to start the video
		animationAlreadyStarted = true;
		
		Debug.Log("Video started -> " + gameObject);
	}
	
	virtual public void stopAllAnimations(){
		Animation anim = (Animation) GetComponent(typeof(Animation));
		anim.Stop();
	}
	
	//check what object was touched
	virtual public bool detectTargetObjectTouched(){
		bool isTheObjectTouched = false;
		
		// Without a PlayButtonObject nothing can be touched; only an ended touch whose ray hits
		// the button collider counts.
		if (PlayButtonObject != null && PlayButtonObject.renderer.enabled){
			//check each touch
			foreach (Touch touch in Input.touches){
				if (touch.phase == TouchPhase.Ended){
					//Get a ray from the touch position
					Ray ray = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit;
					//Was an object hit?
					if (Physics.Raycast(ray, out hit))
						//Is this the GameObject we're attached to?
						if (hit.collider.gameObject == PlayButtonObject){
							isTheObjectTouched = true;
							break;
						}
				}
				
				
				Debug.Log("Was touched: "+isTheObjectTouched);
			}
		}
		
		return isTheObjectTouched;
	}
	
	public virtual void Start(){
		Debug.Log("Skinned Mesh is: "+SkinnedMesh);

		// Animation meshes stay hidden until playback starts.
		hideAnimationGameObjects();

		if (StartPlayingAutomaticallyAfterMarkerFound){
			hidePlayButton();
			playFullAnimation();
		}
		else if (PlayButtonObject == null)
			Debug.LogWarning("PlayButtonObject has not been assigned on Unity Inspector, so the animation will never start because we cannot touch the play button!");
	}
	
	//we check in each frame if the target object was touched
	public virtual void Update(){
		if (!StartPlayingAutomaticallyAfterMarkerFound)
			if (!animationAlreadyStarted)
				if (detectTargetObjectTouched()){
					hidePlayButton();
					playFullAnimation();
				}
	}
	
	//starts the script again
	public virtual void restartScript(){
		// Already-started animations are left visible on restart.
		if (!animationAlreadyStarted)
			hideAnimationGameObjects();
	}
	
	virtual public void showAnimationGameObjects(){
		//the skinned mesh will be shown again only if it is assigned in Unity Inspector
		if (SkinnedMesh != null)
			SkinnedMesh.enabled = true;

		//force all animation gameobject children to show
		enableRendererInObject(true);
	}
	
	//needs to be called by each script that acts over the gameobject that shows the animation
	virtual public void hideAnimationGameObjects(){
		//force all animation gameobject children to hide
		enableRendererInObject(false);
	}
	
	virtual public void enableRendererInObject(bool skinIsEnabled){
		//force all animation gameobject children to show or hide
		Component[] componentsChildren = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		// Toggles every skinned renderer under this object, including SkinnedMesh if it is a
		// child.
		foreach (SkinnedMeshRenderer componentChild in componentsChildren)
			componentChild.enabled = skinIsEnabled;
	}
}
