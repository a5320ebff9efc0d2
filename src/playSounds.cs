/*
 * Plays one of two clips through a single AudioSource that Start adds to this object. Start also
 * stores this component in static fields, so the static play methods use the most recently started
 * instance. Each play method stops the current sound before playing its own.
 */
using UnityEngine;

public class playSounds : BaseGameObjectScript {

  public AudioClip audioBtn;
  public AudioClip audioCamera;

  private static playSounds SoundPlayerInstance;
  private static AudioSource audioSource;

  public virtual void Start () {
    SoundPlayerInstance = this;
    audioSource = this.gameObject.AddComponent<AudioSource>();
  }
  
  public static void playBtnSound() {
    audioSource.Stop();
    audioSource.clip = SoundPlayerInstance.audioBtn;
    audioSource.Play();
  }
  
  public static void playCameraSound() {
    audioSource.Stop();
    audioSource.clip = SoundPlayerInstance.audioCamera;
    audioSource.Play();
  }

  public virtual void playSoundForButtonTouch(){
    playBtnSound();
  }
  
  public virtual void playSoundForCamera(){
    playCameraSound();
  }
}
