/*
 * Each frame it checks for exactly two fingers on screen. After they are held for waitTime
 * seconds, it plays the next clip from audioEaster and puts the matching textureTeam image on the
 * face, cycling through both arrays with one shared index.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class EasterEgg : BaseGameObjectScript {

    public bool start = false;
    public float startTime = 0f;
    public int waitTime = 4;
    public AudioClip[] audioEaster;
    public Texture2D[] textureTeam;
    
    public int ind = 0;

	private AudioSource audioSource;

    public EasterEgg() {}
    
    public virtual void Start() {
        // The AudioSource is created here, so detectTouches must not fire before Start.
        audioSource = (AudioSource) this.gameObject.AddComponent("AudioSource");
    }

	private static bool easterEggModeEnabled() {
        return false;
    }
    
    public virtual void detectTouches() {
        if (Input.touchCount == 2) {
            
            // The first two-finger frame only starts the timer. Frames inside the waiting window
            // do nothing.
            if (!start) {
                start = true;
                startTime = Time.time;
            } else if (Time.time - startTime < waitTime) {
 
            } else {
				// The index wraps using textureTeam's length, and the same index reads
				// audioEaster, so audioEaster needs at least as many clips.
				if (ind == textureTeam.Length) {
					ind = 0;
				}
                Debug.Log("Easter egg -> HELLO!");
				easterEggModeEnabled();
				audioSource.Stop();
				audioSource.clip = audioEaster[ind];
				audioSource.Play();
                setFaceTexture(textureTeam[ind]);  
				// Clearing start means that keeping both fingers down restarts the timer, so the
				// next item triggers after another waitTime seconds.
				start = false;
				ind++;
            }
        } else {
            // Any finger count other than two cancels the pending trigger.
            start = false;
        }
    }

    void setFaceTexture(Texture2D texture) {
        if (texture != null) {
            transform.FindChild("Object001").renderer.materials[1].mainTexture = texture;
        }
    }
    
    public virtual void Update() {
        this.detectTouches();
    }
}
