using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps one instance per loaded prefab name, plus one separate auxiliary instance, and broadcasts
/// a message on this GameObject after each successful load.
/// </summary>
[System.Serializable]
public class PrefabsManager : MonoBehaviour {

  // Use this script to load prefabs and do things besides that

  // Loaded prefabs hashtable
  private Hashtable loadedPrefabs;
  private Hashtable isLoadedPrefab;

  //Auxiliary prefab instance
  private GameObject loadedPrefabAux;

  private int count;


  // Constructor
  public PrefabsManager() : base() {

    // Both tables are keyed by the prefab name as passed to loadPrefab, not by the full Resources
    // path.
    loadedPrefabs = new Hashtable();
    isLoadedPrefab = new Hashtable();
  }


  private void addPrefab(string prefabName, GameObject prefabInstance) {

    count++;

    Debug.Log("PrefabsManager - [Adding Prefab] -> " + prefabName + ", " + prefabInstance);
    loadedPrefabs[prefabName] = prefabInstance;
    isLoadedPrefab[prefabName] = true;

    // Called only for its log line; the result is discarded.
    isLoaded(prefabName);
  }


  private void removePrefab(string prefabName) {

    GameObject prefab = (GameObject) loadedPrefabs[prefabName];
    // The key is kept with a null value rather than removed, so isLoaded still finds an entry and
    // returns false afterwards.
    loadedPrefabs[prefabName] = null;

    isLoadedPrefab[prefabName] = false;

    Debug.Log("PrefabsManager - [Removing Prefab] -> " + prefabName + ", object -> " + prefab);
    UnityEngine.Object.Destroy(prefab);
    prefab = null;

    // Clean up
    Resources.UnloadUnusedAssets();
  }


  // If the folder's name is the empty string, the prefab is in the Resources folder 
  private string completeName(string pathInsideResources, string prefabName) {
    return pathInsideResources != string.Empty ? pathInsideResources + "/" + prefabName : prefabName;
  }


  public virtual bool isLoaded(string prefabName) {

    Debug.Log("PrefabsManager - [Is Loaded Prefab?] -> " + prefabName + " -> " + isLoadedPrefab[prefabName]);
    // A name never passed to loadPrefab has no entry, and is not loaded.
    return isLoadedPrefab[prefabName] != null && (bool) isLoadedPrefab[prefabName];
  }


  public virtual void loadPrefab(string pathInsideResources, string prefabName) {

    Debug.Log("PrefabsManager - [Loading Prefab] -> " + prefabName);

    // Marked false before loading, so a name whose load fails later reads as not loaded instead of
    // throwing in isLoaded.
    isLoadedPrefab[prefabName] = false;

    string prefabCompleteName = completeName(pathInsideResources, prefabName);

    // Resources.Load returns null when nothing exists at the path; an asset of another type makes
    // this cast throw.
    GameObject prefabObj = (GameObject) Resources.Load(prefabCompleteName);
    Debug.Log("PrefabsManager - [Loading Prefab <obj>] -> " + prefabObj);
    Debug.Log("PrefabsManager - [Loading Prefab <yield obj>] -> " + prefabObj);

    // If the prefab has been found
    if (prefabObj != null) {

      Debug.Log("PrefabsManager - [Loading Prefab <instantiate>] -> " + prefabObj);

      // Create the prefab instance
      GameObject prefabInst = (GameObject) Instantiate(prefabObj);
      Debug.Log("PrefabsManager - [Loading Prefab <prefabInst>] -> " + prefabInst);


      // Add them to the hashtable
      addPrefab(prefabName, prefabInst);

      // Send a message to "_T_AllInOne_Prefabs.cs"
      // This is where the messages will be received
      BroadcastMessage("AssetBundlesManagerDidLoad", prefabName, SendMessageOptions.DontRequireReceiver);

      Debug.Log("PrefabsManager - [Loading Prefab - <Prefab loaded>] -> " + prefabName + ", " + prefabInst);

    } else {
      Debug.Log("PrefabsManager - [Loading Prefab - <Prefab is null>] -> " + prefabName);
    }
  }


  public virtual GameObject getPrefab(string prefabName) {

    Debug.Log("PrefabsManager - [Get Prefab] -> " + prefabName + " - " + loadedPrefabs[prefabName]);
    return (GameObject) loadedPrefabs[prefabName];
  }


  public virtual void unloadPrefab(string prefabName) {
    Debug.Log("PrefabsManager - [Unload Prefab] -> " + prefabName);
    removePrefab(prefabName);
  }


  public virtual void printLoadedPrefabs(string[] prefabNames) {

    string log = "Loaded Prefabs:\n";

    for (int i = 0; i < prefabNames.Length; i++) {
      log += loadedPrefabs[prefabNames[i]] + "\n";
    }

    Debug.Log("PrefabsManger - [printLoadedPrefabs <Start>]");
    Debug.Log(log);
    Debug.Log("PrefabsManger - [printLoadedPrefabs <End>]");
  }



  //////// AUXILIAR


  public virtual void loadPrefabAux(string pathInsideResources, string prefabName) {

    Debug.Log("PrefabsManager - [Loading Auxiliar Prefab] -> " + prefabName);

    GameObject prefab = (GameObject) Resources.Load(completeName(pathInsideResources, prefabName));

    // If the prefab has been found
    if (prefab != null) {

      // Destroy the old one (if it has one)
      UnityEngine.Object.Destroy(loadedPrefabAux);
      // Create the prefab instance
      loadedPrefabAux = (GameObject) Instantiate(prefab);

      // Send a message to "_T_AllInOne_Prefabs.cs"
      BroadcastMessage("AssetBundlesManagerDidLoadAux", prefabName, SendMessageOptions.DontRequireReceiver);

      Debug.Log("PrefabsManager - [Loading Auxiliar Prefab - <Prefab loaded>] -> " + prefabName + ", " + loadedPrefabAux);

    } else {
      Debug.Log("PrefabsManager - [Loading Auxiliar Prefab - <Prefab is null>] -> " + prefabName);
    }
  }


  private void removePrefabAux() {

    if (loadedPrefabAux != null) {
      Debug.Log("PrefabsManager - [Remove Prefab Aux], object -> " + loadedPrefabAux);

      UnityEngine.Object.Destroy(loadedPrefabAux);

      // Clean up
      Resources.UnloadUnusedAssets();

      // Cleared so that a repeated unload does nothing.
      loadedPrefabAux = null;
    }
  }


  public virtual GameObject getPrefabAux() {

    Debug.Log("PrefabsManager - [Get Prefab Aux]");
    return loadedPrefabAux;
  }


  public virtual void unloadPrefabAux() {

    Debug.Log("PrefabsManager - [Unload Prefab Aux] ");
    removePrefabAux();
  }

}
