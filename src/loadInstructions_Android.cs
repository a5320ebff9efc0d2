/*
 * On Start, reads the static currentActivity field of a Java class and calls
 * showInstructions(false) on it.
 */
using UnityEngine;

public class loadInstructions_Android : MonoBehaviour {

  public virtual void Start () {
    AndroidJavaClass myObject = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
    AndroidJavaObject theActivity = myObject.GetStatic<AndroidJavaObject>("currentActivity");
    theActivity.Call("showInstructions", false);
  }

  public virtual void Update () {
  }

}
