/*
 * Enabling the script collects prefab names from a _T_AllInOne_Prefabs component on the same
 * object and passes them, with this object's name, to the static Java method openLampsList through
 * Android JNI.
 */
using UnityEngine;

[System.Serializable]
public class _T_ModelSelector : BaseGameObjectScript{
	
	override public void afterEnableScript(){
		showModelSelector();
	}
	
	override public void afterDisableScript(){
		hideLampsListWindow();
	}
	
	void showModelSelector(){
		// Stays null when the object has no _T_AllInOne_Prefabs component, and null is then passed
		// on as the list.
		string[] lamps = null;
		_T_AllInOne_Prefabs prefabsViewer = GetComponent<_T_AllInOne_Prefabs>();
		
		if (prefabsViewer != null)
			lamps = prefabsViewer.getListOfPrefabsNames();
		
		showLampsListWindow(lamps);
	}
	
	private bool showLampsListWindow(string[] lamps){
		// The calling thread is attached to the Java VM before any Java class is used.
		UnityEngine.AndroidJNI.AttachCurrentThread(); 
		AndroidJavaClass jc = new AndroidJavaClass("com.qualetro.ar.Cyvovel.CyvovelMain");
		jc.CallStatic<string>("openLampsList", lamps, name);
		return true;
	}
	
	private bool hideLampsListWindow(){
		return true;
	}
}
