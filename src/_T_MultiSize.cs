/*
 * Lets one object be swapped through a list of size variants read from a text file. The first
 * setupSizesForGameObject call loads ConfigFilePath plus ".multisize" from the platform config
 * folder into SizesOf, keyed by the first field of each semicolon-separated line. Once setup has
 * picked the current list, loadBiggerSize and loadSmallerSize step CurrentSizeIndex and call
 * showAndHidePrefabsWithNames. That method destroys the previous child instance. It then either
 * instantiates the new variant under this object while hiding the default clone, or, at index 0,
 * shows the default again.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class _T_MultiSize : BaseGameObjectScript
{
	/// <summary>
	/// Used both to build the config file name and as the Resources path for loading the variant
	/// prefabs.
	/// </summary>
	public string ConfigFilePath = "Path inside Resources folder. 'This path'.multisize must be the configuration file name";
	
	private string ConfigFileName;
	
	private readonly string SEPARATOR = ";";

	/**
		Multi-dimensional Array
	*/
	private Hashtable SizesOf;
	
	/// <summary>
	/// Holds the whole split line, so index 0 is the default object's name and higher indexes are
	/// the bigger variants.
	/// </summary>
	private string[] CurrentSizesShown;// The sizes of the current multi-size object
	
	private int CurrentSizeIndex = 0;
	
	private GameObject SizedGameObjectShown;// The instance of the current gameObject shown
	
	private string GameObjectNameForCurrentMultiSize;// The name of the gameObject that is being set up
	
	private void fillListOfSizes(){
		ConfigFileName = ConfigFilePath + ".multisize";
		
		// On Android the method returns before SizesOf is created. SizesOf stays null, no object
		// has sizes, and every setup call tries this load again.
		if (Application.platform == RuntimePlatform.Android) {
			return;
		}
		
		string goFilePath = FileUtils.getDirectoryPathForConfigFiles() + ConfigFileName;
		
		string[] goLines = FileUtils.getLinesOfTextForFile(goFilePath, FileUtils.TakeFileAs.StringWithPath);
		SizesOf = new Hashtable();
		
		foreach (string goLine in goLines)
		{
			// nombre de la estructura+prefabKey > nombre de los escalados > ;
			if (goLine.Contains(SEPARATOR)) {
				addRawPrefabsNamesToSizes(goLine);
			}
		}
	}
	
	private void addRawPrefabsNamesToSizes(string rawPrefabsNames)
	{
		// For example, "Tree;TreeBig;TreeHuge" becomes three entries keyed by "Tree". A trailing
		// separator adds an empty last entry, and a repeated name replaces the earlier line.
		string[] prefabsInSize = rawPrefabsNames.Split(SEPARATOR[0]);
		bool containsElements = prefabsInSize.Length > 1;
		// A line needs at least one separator and a non-empty first field.
		if (containsElements && prefabsInSize[0] != null && prefabsInSize[0] != String.Empty) {
			string gameObjectName = prefabsInSize[0];
			SizesOf[gameObjectName] = prefabsInSize;
		}
	}
	
	public virtual object getSizesForPrefabName(string prefabName) {
		// Strips "(Clone)" so that the name of an instantiated copy finds its prefab's entry.
		prefabName = prefabName.Replace("(Clone)", String.Empty);
		if (SizesOf == null) {
			return null;
		}
		return SizesOf[prefabName];
	}
	
	
	
	public virtual bool hasSizesForPrefabName(string prefabName) {
		string[] goSizes = (string[]) getSizesForPrefabName(prefabName);
		
		return goSizes != null;
	}
	
	
	
	private bool currentSizeHasAnyBigger() {
		bool anyBigger = false;
		if (CurrentSizesShown != null) {
			// With three sizes, indexes 0 and 1 have a bigger one and index 2 does not.
			anyBigger = CurrentSizesShown.Length-1 > CurrentSizeIndex;
		}
		return anyBigger;
	}
	
	private bool currentSizeHasAnySmaller() {
		bool anySmaller = false;
		if (CurrentSizesShown != null) {
			anySmaller = CurrentSizeIndex > 0;
		}
		return anySmaller;
	}
	
	/**
	*	Hide current sizes, and None is loaded
	*/
	public override void beforeDisableScript() {
		hideSizesForGameObjectName(String.Empty);
	}
	
	
	/**
	 * 	Las Sizes abiertas NO CAMBIAN, ese listado queda en un hashtable para siempre
	 */
	public virtual void setupSizesForGameObject(string gameObjectName) {
		if (SizesOf == null) { // Esta parte sólo ocurre la primera vez que se ejecuta un multisize
			fillListOfSizes();
		}
		
		//if GameObject has multisize, then show multisizes. The multisize already was saved in fillListOfSizes
		if (hasSizesForPrefabName(gameObjectName)){
			// The same object keeps its current index, while a different object starts again at
			// the default size.
			if(isSettingSizesForTheSameObject(gameObjectName) == false) {
				CurrentSizesShown = (string[]) getSizesForPrefabName(gameObjectName);
				CurrentSizeIndex = 0;
			}
			setupSizes(CurrentSizesShown, CurrentSizesShown.Length, this.gameObject.name);
		} else {
			hideSizesForGameObjectName(gameObjectName);
			CurrentSizesShown = null;
		}
		GameObjectNameForCurrentMultiSize = gameObjectName;
	}
	
	private bool isSettingSizesForTheSameObject(string newObjectName) {
		// The field is null before the first setup, so the first call always counts as a new
		// object.
		bool isTheSameObject = GameObjectNameForCurrentMultiSize != null;
		if (isTheSameObject) {
			isTheSameObject = newObjectName == GameObjectNameForCurrentMultiSize;
		}
		return isTheSameObject;
	}
	
	public virtual void loadBiggerSize() {
		if (currentSizeHasAnyBigger())
		{
			string toHidePrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			CurrentSizeIndex++;
			
			string toShowPrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			showAndHidePrefabsWithNames(toShowPrefabName, toHidePrefabName);
		}
	}
	
	public virtual void loadSmallerSize() {
		if (currentSizeHasAnySmaller())
		{
			string toHidePrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			CurrentSizeIndex--;
			
			string toShowPrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			showAndHidePrefabsWithNames(toShowPrefabName, toHidePrefabName);
		}
	}
	
	public virtual void showAndHidePrefabsWithNames(string toShowPrefabName, string toHidePrefabName)
	{
		if (SizedGameObjectShown != null) {
			Destroy(SizedGameObjectShown);
		}
		
		// Index 0 is the default object already in the scene, so only bigger sizes are
		// instantiated.
		if (CurrentSizeIndex > 0){
			// Clears the cached prefab of the size being left, and asks Resources to unload unused
			// assets.
			PrefabsUtils.removePrefab(toHidePrefabName);
			// The new variant is parented to this object and keeps the prefab's local position,
			// scale and rotation.
			SizedGameObjectShown = PrefabsUtils.newInstanceOfPrefabAsChildOfObject(ConfigFilePath, toShowPrefabName, this.gameObject);
			hideDefaultSizeObject();
		} else {
			showDefaultSizeObject();
		}
	}
	
	private void hideDefaultSizeObject() {
		// Finds the default by its instance name, for example "Tree(Clone)", anywhere in the
		// scene. If several objects share that name, Find returns just one of them.
		string goName = CurrentSizesShown[0] + "(Clone)";
		GameObject objectToHide = GameObject.Find(goName);
		ShowOrHideGameObject.hideObject(objectToHide);
	}
	
	private void showDefaultSizeObject() {
		string goName = CurrentSizesShown[0] + "(Clone)";
		GameObject objectToShow = GameObject.Find(goName);
		ShowOrHideGameObject.showObject(objectToShow);
	}
	
	private void resetCurrentMultiSize() {
		// Jumps straight back to index 0 from any bigger size, which destroys the shown variant
		// and shows the default again.
		if (currentSizeHasAnySmaller()){
			string toHidePrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			CurrentSizeIndex = 0;
			
			string toShowPrefabName = CurrentSizesShown[CurrentSizeIndex];
			
			showAndHidePrefabsWithNames(toShowPrefabName, toHidePrefabName);
		}
	}
	
	
	
	/// <summary>
	/// Returns the object to its default size when a hiding animation begins.
	/// </summary>
	public virtual void hiddingAnimationDidStart() {
		resetCurrentMultiSize();
	}
	
	private static bool setupSizes(string[] sizesArray, int arrayLength, string multiSizeInGameObjectName) {
		return false;
	}
	
	private static bool hideSizesForGameObjectName(string gameObjectName) {
		return false;
	}
}
