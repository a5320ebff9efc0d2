/*
 * Static bridge from screenshot steps to the Android side, with every method returning true.
 * willStartScreenshot calls an instance method on the Java class's static currentActivity.
 * didFinishTakingScreenshot calls a static method on the same class. saveImageWithNameToRoll does
 * no work. getScreenshotSavingDirectoryPath returns Application.persistentDataPath with a trailing
 * slash, which Screenshot joins with its file name.
 */
using UnityEngine;

public class ScreenshotPlugin : MonoBehaviour {

	//needs plugin..
	public static bool saveImageWithNameToRoll( string imgName ){
		
        return true;
	}				
	
	public static bool loadScreenshotView(){
        AndroidJavaClass jc = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("openLoadingShareImage");
        return true;
	}
	
	public static bool didFinishTakingScreenshotImage( string imgName ){
		// Attaches the calling thread to the JVM before the JNI call. imgName is not passed to the
		// Java side, and the returned string is unused.
		AndroidJNI.AttachCurrentThread();
        AndroidJavaClass jc = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
        string pluginMessage = jc.CallStatic<string>( "openShareImage" );
		
        return true;
	}
	
	public static string getScreenshotSavingDirectoryPath(){
		return Application.persistentDataPath+"/";
	}
	
	public static bool saveScreenshotToRoll( string imgName ){
		
		saveImageWithNameToRoll( imgName );
		
        return true;
	}
	
	public static bool willStartScreenshot(){
		
		loadScreenshotView();
		return true;
	}
	
	
	public static bool didFinishTakingScreenshot( string imgName ){
		didFinishTakingScreenshotImage( imgName );
		
		return true;
	}
	
	
	public virtual void Main () {}
}
