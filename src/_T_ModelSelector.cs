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
		object lamps = null;
		_T_AllInOne_Prefabs _T_AllInOne_Prefabs = GetComponent<_T_AllInOne_Prefabs>();
		
		// Without the prefab component, null is passed on to the native list.
		if (_T_AllInOne_Prefabs != null)
			lamps = _T_AllInOne_Prefabs.getListOfPrefabsNames();
		
		showLampsListWindow( (string[]) lamps);
	}
	
	private bool showLampsListWindow(string[] lamps){
		string result = null;
		// The thread is attached to the JVM before making Java calls; the Java result is never
		// used.
		UnityEngine.AndroidJNI.AttachCurrentThread(); 
		AndroidJavaClass jc = new AndroidJavaClass("com.qualetro.ar.Cyvovel.CyvovelMain");
		result = jc.CallStatic<string>("openLampsList", lamps, name);
		return true;
	}
	
	private bool hideLampsListWindow(){
		return true;
	}
}
