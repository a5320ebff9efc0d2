/*
 * Static entry points call into an Android Java class. showInfo calls openInfoApp on the current
 * activity object, and showShareMenu calls a static openInfoApp on the class. Both return true
 * whatever the Java side does.
 */
using UnityEngine;

[System.Serializable]
public class GUIPlugin : MonoBehaviour {
	public GUIPlugin() {	}
	
	public static bool showInfo () {
		AndroidJavaClass jc = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

		jo.Call("openInfoApp");
		
		return true;
	}
	
	public static bool showShareMenu () {
		// Attaches the calling thread to the Java VM before making JNI calls from it.
		AndroidJNI.AttachCurrentThread();
		
		AndroidJavaClass jc = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
		string result = jc.CallStatic<string>("openInfoApp");
		
		return true;
	}
	
	public static bool showInfoWindow() {
		return showInfo();
	}
	
	public static bool showShareMenuWindow() {
		return showShareMenu();
	}
}
