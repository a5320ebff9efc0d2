using UnityEngine;
using System.Collections;


public class PrefabsUtils : MonoBehaviour
{

	/// <summary>
	/// Cache of loaded prefabs keyed by prefab name only, so equal names under different paths
	/// share one entry.
	/// </summary>
	private static Hashtable loadedPrefabs = new Hashtable ();



	public static void loadPrefab (string pathInsideResources, string prefabName)
	{
		if (isPrefabLoaded (prefabName) == false) {
			// Nothing is cached when the load fails, so the next call tries again.
			GameObject prefabGO = (GameObject) Resources.Load (pathInsideResources + "/" + prefabName);
			if (prefabGO != null) {
				loadedPrefabs [prefabName] = prefabGO;
			} 
		}
	}

	/**
	*	Si sólo se mostrará a la vez una instancia del prefab se puede usar esta función. TIENE QUE CORRESPONDERSE UN SÓLO FICHERO EN PREFABS CON UN "newInstance".
	*/
	public static void removePrefab(string prefabName){
		// Only clears the cache entry; the key stays, so isPrefabLoaded returns false and the next
		// load reloads.
		loadedPrefabs[prefabName] = null;
		Resources.UnloadUnusedAssets();
	}



	/**
	*	Returns true if the prefab has been loaded with loadPrefab alredy
	*/
	public static bool isPrefabLoaded(string prefabName){
		GameObject prefab = (GameObject) loadedPrefabs[prefabName];
		return prefab != null;
	}



	/**
	*	Returns a loaded GameObject.
	*	It assumes that you have already loaded the prefab using loadPrefab.
	*/
	public static GameObject getPrefab(string prefabName){
		return (GameObject) loadedPrefabs[prefabName];
	}



	/**
	*	Returns a copy of the prefab found at pathInsideResources/prefabName.
	*	This is the most common way to instantiate a prefab. Use like this: PrefabsUtils.newInstanceOfPrefab( "Prefabs/G-P1-money", "G-P1-money" );
	*/
	public static GameObject newInstanceOfPrefab(string pathInsideResources, string prefabName){
		loadPrefab(pathInsideResources, prefabName);
		GameObject theprefab = getPrefab(prefabName);
		
		// If the prefab could not be loaded, theprefab is null and so is the copy.
		return theprefab != null ? (GameObject) Instantiate(theprefab) : null;
	}

	public static GameObject newInstanceOfPrefabAsChildOfObject(string pathInsideResources, string prefabName, GameObject parentObject){
		loadPrefab(pathInsideResources, prefabName);
		GameObject theprefab = getPrefab(prefabName);
		
		GameObject child = null;
		if (theprefab !=null){
			child = (GameObject) Instantiate(theprefab);
			// The prefab's local values are read first and set again after parenting, since
			// changing the parent keeps world values and would alter them.
			Vector3 localPosition = theprefab.transform.localPosition;
			Vector3 localScale = theprefab.transform.localScale;
			Quaternion localRotation = theprefab.transform.localRotation;
			
			child.transform.parent = parentObject.transform;
			
			child.transform.localPosition = localPosition;
			child.transform.localScale = localScale;
			child.transform.localRotation = localRotation;
		}
		return child;
	}

	/// <summary>
	/// Builds the list of names but never outputs it.
	/// </summary>
	public static void printLoadedPrefabs() {
		string strToShow = "Loaded Prefabs:\n";
		foreach (GameObject loadedPrefab in loadedPrefabs.Values) {
			if (loadedPrefab != null) {
				strToShow += loadedPrefab.name + "\n";
			}
		}
	}
}
