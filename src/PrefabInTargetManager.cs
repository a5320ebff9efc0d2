/*
 * Keeps at most one prefab instance alive, attached to the image target most recently enabled.
 * Targets map to prefab names by index through the parallel arrays ImageTargetArray and
 * PrefabsNames. enableImageTarget destroys the previous instance and unloads unused assets. It
 * then loads the matching prefab from Resources and parents it under the target.
 */
using UnityEngine;
using System.Reflection;

public class PrefabInTargetManager : MonoBehaviour {
	
	public GameObject[] ImageTargetArray;
	
	public string[] PrefabsNames;
	
	private bool DLOG_ON = true;
	
	private GameObject CurrentImageTarget = null;
	private GameObject CurrentPrefabInstance = null;

	public virtual void enableImageTarget( GameObject itarget ) 
	{

		// Ignores null and the target already current, so repeated calls for one target don't
		// reload its prefab.
		if( CurrentImageTarget!=itarget && itarget!=null ){
			removeCurrentPrefab();
			loadPrefabForImageTarget(itarget);
		}
	}
	
	private string getPrefabNameForImageTarget(GameObject itarget)
	{
		// Returns null when itarget isn't in ImageTargetArray. If a target appears more than once,
		// the last matching index wins.
		string name = null;
		for( int i=0;i<ImageTargetArray.Length;i++ ){
			if( itarget == ImageTargetArray[i] ){
				name = PrefabsNames[i];
			}
		}
		return name;
	}
	
	public virtual void Start()
	{
		// Only logs a mismatch and does not disable the component. Lookups with unequal lengths
		// can still index PrefabsNames out of range.
		if( ImageTargetArray==null || PrefabsNames==null || ImageTargetArray.Length != PrefabsNames.Length ){
			Debug.LogError( "PrefabInTargetManager script is misconfigured, review it" );
		}
	}
	
	private void removeCurrentPrefab()
	{
		CurrentImageTarget = null;
		Destroy( CurrentPrefabInstance );
		CurrentPrefabInstance = null;
		// Runs after the instance is destroyed, so the assets it alone used can be released.
		Resources.UnloadUnusedAssets();
	}
	
	private GameObject instantiatePrefab( string prefabName ){
		
		string path1 = prefabName;
		
		GameObject go = (GameObject)Resources.Load( path1 );
		GameObject prefabInstance = null;
		DLog.l( "[Loading Prefab at "+path1+" <obj>] -> "+go, MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		if( go != null ){
			prefabInstance = (GameObject)Instantiate( go );
			DLog.l( "[Loading Prefab <prefabInst>] -> "+prefabInstance, MethodInfo.GetCurrentMethod(), DLOG_ON );
		}
		else{
			DLog.l( "[Loading Prefab - <Prefab is null>] -> "+prefabName, MethodInfo.GetCurrentMethod(), DLOG_ON );
		}
		
		return prefabInstance;
	}
	
	private void loadPrefabForImageTarget(GameObject itarget){
		
		string prefabName = getPrefabNameForImageTarget(itarget);
		
		CurrentPrefabInstance = instantiatePrefab(prefabName);
		
		DLog.l( "-------------------------------------- "+CurrentPrefabInstance+" .... "+itarget,  MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		
		// If the prefab failed to load, CurrentImageTarget is still set below. Enabling that same
		// target again then does nothing.
		if( CurrentPrefabInstance != null ){
			CurrentPrefabInstance.transform.parent = itarget.transform;
		}
		CurrentImageTarget = itarget;
		
	}
	

}
