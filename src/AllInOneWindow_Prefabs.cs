using System;
using System.IO;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllInOneWindow_Prefabs
{
	public readonly int NEXT = 1, PREV = -1;
	
	private bool windowInitialized = false;
	
	private String[] listOfPrefabsNames;
	private String[] windowOfLoadedPrefabs;
	
	private PrefabsManager prefabsManager;
	
	private bool prefabIsLoading; //Indicates if there's some load operation happening at the moment
	
	private int indexObjectShown = 0; //Index of the object currently shown in the window
	
	private int indCurrentElemWindow; //The Index of the current object in the Window (from <0 -> WindowSize-1>)
	/// <summary>
	/// Consecutive windows overlap by one element: window k starts at index (k-1)*(WindowSize-1).
	/// With WindowSize 4, window 1 holds 0..3, window 2 holds 3..6, window 3 holds 6..9.
	/// </summary>
	private int indCurrentWindow = 1; //The Index of the current window we are in (Each window has just "WindowSize-1" Objects + 1 from previous. The last is always the first of the future window)
	
	
	//Need to save the original position of all assets
	System.Collections.Hashtable assetsOriginalPosition = new System.Collections.Hashtable();
	
	private AllInOneAnimations_Prefabs allInOneAnimations;
	
	//Params passed to initialize <string markerType>, <string configFilePath>, <GameObject parentGameObject>, <float parentScale>
	private string ConfigurationFileName;
	private GameObject ParentGameObject;
	private float ScaleAllModelsBy;
	
	private int WindowSize;
	
	//Get marker Type: MD,QR or Brick
	private string marker;
	
	//===============================
	//===  INITIALIZATION AND SETUP
	//===============================

	public virtual void setAllInOneAnimations(AllInOneAnimations_Prefabs aioAnimations)
	{
		allInOneAnimations = aioAnimations;
	}
	
	public virtual void initializeWindow(String markerType, String configFileName, GameObject parentGameObj, float parentScale, int parentWindow)
	{
		Debug.Log("AllInOne_Prefabs - [initializeWindow] -> "+configFileName+", "+parentGameObj+", "+parentScale+", "+parentWindow);
		marker = markerType;
		ConfigurationFileName = configFileName;
		ParentGameObject = parentGameObj;
		ScaleAllModelsBy = parentScale;
		WindowSize = parentWindow;
		
		indCurrentElemWindow = 0;
		indCurrentWindow = 1;
		
		indexObjectShown = 0;
		
		fillListOfPrefabsNames(); //Fills structue containing all names of prefabs to be loaded
		
		//If Window has a larger size than the number of prefab names available, then it is going to load all the prefabs available
		if(parentWindow > listOfPrefabsNames.Length)
		{
			// Capping to the list length keeps loadWindowOfPrefabs from indexing past the end of
			// listOfPrefabsNames.
			WindowSize = listOfPrefabsNames.Length; //Window Size is reduced to the number of prefabs available	
		}else if(parentWindow == 1)
		{
			// A window of 1 would make WindowSize-1 zero, which divides goToElement and the window
			// arithmetic by zero.
			WindowSize = 2; //The minimum Window Size has to be 2
		}
		
		windowOfLoadedPrefabs = new String [WindowSize];
		
		prefabsManager = (PrefabsManager) ParentGameObject.AddComponent(typeof(PrefabsManager)); //Create a prefabs Manager to load the prefabs in window
		
		
		// Only the first window is loaded here. Models outside it are loaded on demand when
		// navigation crosses a window border.
		loadWindowOfPrefabs(marker, 0, WindowSize); //Load a new window of data. New Window needs to have at least one elem 
		
		windowInitialized = true;
		
		Debug.Log("AllInOne_Prefabs - [initializeWindow <Window Initialized>]");
	}
		
		
	//Service to return all the prefabs available 
	public virtual String [] getListOfPrefabsNames()
	{
		return listOfPrefabsNames;
	}
		
	
	//Loads all prefabs in window to the structure
	void loadWindowOfPrefabs(String marker, int indToStart, int indToStop)
	{
		Debug.Log("AllInOne_Prefabs - [loadWindowOfPrefabs]: "+marker+", "+indToStart+", "+indToStop);
		
		int counter=0;
		GameObject objLoaded;
		for(int i=indToStart; i<indToStop; ++i)
		{
			prefabsManager.loadPrefab(marker,listOfPrefabsNames[i]); //Load Prefab
			
			objLoaded = prefabsManager.getPrefab(listOfPrefabsNames[i]); //Get Prefab from Prefab Manager
			
			ShowOrHideGameObject.hideObject(objLoaded); //Hide the object (only the current one should be shown)
			
			// counter restarts at 0, so slot 0 always holds the first loaded name regardless of
			// indToStart.
			windowOfLoadedPrefabs[counter] = listOfPrefabsNames [i]; //Save Prefab Name in the windowOflistOfPrefabsNames
			
			counter = counter+1; //Update Counter
		}
	}
	
	//Removes all the prefabs from the Prefab Manager and erase them from the windowOfLoadedPrefabs
	void removeCurrentWindow()
	{
		//Remove all prefabs from Prefab Manager
		int counter;
		// Slots already cleared are skipped, so a short final window does not unload the same name
		// twice.
		for(counter = 0; counter< windowOfLoadedPrefabs.Length; ++counter)
			if(windowOfLoadedPrefabs[counter] != String.Empty)
			{
				prefabsManager.unloadPrefab(windowOfLoadedPrefabs[counter]);
				windowOfLoadedPrefabs[counter] =String.Empty;
			}
	}
		
	void loadWindow(int op) //If op is NEXT or PREV. 
	{
		if(op != NEXT && op != PREV)
		{
			Debug.LogWarning("AllInOneWindow_Prefabs - [loadWindow <Window OP is not set to NEXT_WINDOW or PREV_WINDOW>] op="+op);
		}else if(op == NEXT && hasNextWindow())
		{
			Debug.Log("AllInOne_Prefabs - [loadWindow <NextWindow>] ");
			removeCurrentWindow(); //RemoveAll Assets currently loaded
			
			// Called before indexObjectShown is incremented, so the current element (the last of
			// the old window) becomes slot 0 of the new one.
			int fromWindow = indexObjectShown; //Get the index fo the (indexObjectShown + WindowSize)
			int toWindow = fromWindow + WindowSize;
			
			if(toWindow > listOfPrefabsNames.Length)
				toWindow = listOfPrefabsNames.Length;
			
			loadWindowOfPrefabs(marker,fromWindow,toWindow);
			
			// Slot 0 of the new window is the element just shown, and the caller then increments
			// indexObjectShown, so the next one shown sits in slot 1.
			indCurrentElemWindow = 1;//When displaying next window, start by the second element		
			indCurrentWindow++;
		}else if(op == PREV && hasPrevWindow()) //op == PREV_WINDOW
		{
			Debug.Log("AllInOne_Prefabs - [loadWindow <PrevWindow>]");
			removeCurrentWindow(); //RemoveAll Assets currently loaded
			
			// Stepping back from element 1 of a window, indexObjectShown is still the shared first
			// element of that window, so the previous window ends there. With WindowSize 4 and
			// indexObjectShown 3, this reloads 0..3 and the caller then shows index 2 (window slot
			// 2).
			int toWindow = indexObjectShown + 1; //Because we have previously showed the first element of the next window, we need to add 1
			int fromWindow = indexObjectShown + 1 - WindowSize; //Get the index fo the (indexObjectShown + WindowSize)
			
			loadWindowOfPrefabs(marker,fromWindow,toWindow);
			
			// The caller decrements indexObjectShown after this call, so the new current element
			// is the one before the shared last slot, i.e. WindowSize-2.
			indCurrentElemWindow = WindowSize-2; 
			indCurrentWindow--;
		}
	}
		
		///There are still prefabs to show in the next window
	private bool hasNextWindow()
	{
		// True while the last index of this window, indCurrentWindow*(WindowSize-1), is below the
		// last list index. With 10 names and WindowSize 4, window 3 ends at 9, so there is no
		// window 4.
		return ( indCurrentWindow*(WindowSize-1) < listOfPrefabsNames.Length -1);
	}
	
	///There are still prefabs to show in the prev window	
	private bool hasPrevWindow()
	{
		return ( indCurrentWindow > 1 );
	}
		
	//Changes from one window to the other. !Use this method to change windows (NEXT/PREV)
	//Returns if other windows are available (next or prev)
	public virtual bool changeWindowElement(int op)
	{
		//Save current element
		String currElementName = listOfPrefabsNames[indexObjectShown]; 
		
		// Computed before any move so a call rejected while loading, or before initialization,
		// still reports whether a move in that direction is possible.
		bool otherWindowsAvailable = (op == NEXT) ? hasNext() : hasPrev(); //Save if other windows are available (prev or next)
		
		// While a prefab is loading, or before initialization, the request is ignored and the
		// index does not move.
		if(windowInitialized && !prefabIsLoading)
		{
			if(op != NEXT && op != PREV )
			{
				Debug.LogWarning("AllInOneWindow_Prefabs - [changeWindowElement <OP is not set to NEXT or PREV>] op="+op);
			}else if(op == NEXT && hasNext())
			{				
				String nextElementName = listOfPrefabsNames[indexObjectShown+1];
				
				Debug.Log("AllInOne_Prefabs - [nextWindowElement] -> "+currElementName+" - "+nextElementName);
				
				if(indCurrentElemWindow == WindowSize-1) //We are in the last element in the window, select a new window
				{
					loadWindow(NEXT);
				}else //Otherwise just update indCurrentElemWindow
				{
					indCurrentElemWindow++;
				}
				
				indexObjectShown ++;
				
				doTransition(currElementName,nextElementName,false);
				
				// Recomputed after the move so the caller learns whether it just reached the last
				// element.
				otherWindowsAvailable = hasNext();
			}else if(op == PREV && hasPrev()) //OP == PREV
			{
				String nextElementName = listOfPrefabsNames[indexObjectShown-1];
				
				Debug.Log("AllInOne_Prefabs - [prevWindowElement] -> "+currElementName+" - "+nextElementName);
				
				if(indCurrentElemWindow == 0) //We are in the first element in the window, select a new window
				{			
					loadWindow(PREV);
				}else //Otherwise just update indCurrentElemWindow
				{
					indCurrentElemWindow--;
				}
				
				indexObjectShown --;
				doTransition(currElementName,nextElementName,false);
				
				otherWindowsAvailable = hasPrev();
			}
		}
		
		return otherWindowsAvailable;
	}
	
	
	
		///Transitiate between element1 and elem2
	private void doTransition(String elementName1, String elementName2, bool aux)
	{
		if(allInOneAnimations!= null) //Only execute if Animator is not null
		{
			GameObject gObjForTransition1 = null;
			
			//If aux = true, then one of the objects is to be retrieved from Auxilliar struct
			if(aux)
				gObjForTransition1 = prefabsManager.getPrefabAux(); //Get prefab from prefab manager
			else
				gObjForTransition1 = prefabsManager.getPrefab(elementName1); //Get prefab from prefab manager
			
			
			GameObject gObjForTransition2 = prefabsManager.getPrefab(elementName2); //Get prefab from prefab manager
			
			
			//Fetch the original position of each prefabName
			Debug.Log("************* -------------------> [] "+assetsOriginalPosition.Count);
			// Unboxing throws if the name has no saved position yet, meaning its load callback has
			// not run. Transitions therefore assume both models have finished loading.
			Vector3 initialElementPos1 = (Vector3) assetsOriginalPosition[elementName1]; 
			Vector3 initialElementPos2 = (Vector3) assetsOriginalPosition[elementName2];
			
			//Create Objects to be passed onto the animator
			GameObjectAndStartingPosition currObj = new GameObjectAndStartingPosition(gObjForTransition1,initialElementPos1);
			GameObjectAndStartingPosition nextObj = new GameObjectAndStartingPosition(gObjForTransition2,initialElementPos2);

			//Which element will be the first one
			int firstOption = this.whoIsFirst(elementName1,elementName2);
				
		 
						
			// whoIsFirst returns 1 when the current name comes earlier in the list, 2 when the
			// target does, and -1 when neither is found. Anything but 1 is treated as moving
			// backwards.
			if(firstOption == 1) //Current Option is the first object
			{
				Debug.Log("AllInOneWindow_Prefabs - [doTransition <Current is the first element>]");
				//The Animations Model only supports to move the Objects to the Right (show to hide and hide to show)
				allInOneAnimations.showNextObjectAndHideCurrent(nextObj,currObj);
			
			}else //Other Object is the first
			{
				Debug.Log("AllInOneWindow_Prefabs - [doTransition <Other object is the first element>]");
				//The Animations Model only supports to move the Objects to the Right (show to hide and hide to show)
				allInOneAnimations.showPreviousObjectAndHideCurrent(nextObj,currObj);
			}
			
		}else{
			Debug.LogWarning("ERROR in AllInOneWindow.js -> doTransition: allInOneAnimations is null");
		}
	}
		
		///Which option comes first in the list of prefab names (elem1 or elem2)
		private int whoIsFirst(String elem1, String elem2)
		{
			int whoIsFirstind = -1;
			
			for(int i=0; i<listOfPrefabsNames.Length; ++i)
			{
				if(listOfPrefabsNames[i] == elem1)
				{
					whoIsFirstind=1;
					break;				
				}else if(listOfPrefabsNames[i] == elem2)
				{
					whoIsFirstind=2;
					break;
				}
			}
			
			return whoIsFirstind;
		}
	
		///Go to a specific option thumbnail randomly
	public virtual void goToElement(String elementName)
    {
		//Save current element
		String currElementName = listOfPrefabsNames[indexObjectShown]; 
			
		int posElement = getElementPositionByName(elementName);
		elementName = listOfPrefabsNames[posElement];
		
		
		Debug.Log("AllInOneWindow_Prefabs - [goToElement <current,elementName,pos>] "
			+currElementName+" - "+elementName+" - "+posElement);
		
		bool auxLoadNeeded =false;
		
		//Only goes to a new element if it is different from the current one
		if(elementName != currElementName)
		{
			// Maps a list index to its window using the one-element overlap. With WindowSize 4,
			// index 3 gives window 2, slot 0, not window 1, slot 3. Both hold the same name, so
			// either choice shows the same model.
			int posInWindow = posElement % (WindowSize-1);
			
			int windowLoaded = (posElement/(WindowSize-1))+1;
			
			Debug.Log("AllInOneWindow_Prefabs - [goToElement <posInWindow,window>] "
				+posInWindow+" - "+windowLoaded);
			
			// Changing windows unloads the current element's prefab. A separate aux copy is loaded
			// so the outgoing model can still slide away.
			auxLoadNeeded = windowLoaded != indCurrentWindow;
			
			if(auxLoadNeeded) //We need to load another window and put it in auxiliar in case
			{
				//If this was called, it will lead to loss of Object in Prefab Manager, so we need to add it the Auxiliar Struct in Prefab Manager
				loadWindowByNum(windowLoaded);
				// After loadWindowByNum, the prefab for currElementName may no longer be loaded.
				// doTransition then takes the outgoing object from the aux slot instead of by
				// name.
				prefabsManager.loadPrefabAux(marker,currElementName); //Load the current element in case we need it for animation
			}
			
			
			indCurrentElemWindow = posInWindow;
			indexObjectShown = posElement;
			
			doTransition(currElementName,elementName,auxLoadNeeded);
		}
    }
	
	public virtual void unloadPrefabAux()
	{
		Debug.Log("AllInOneWindow_Prefabs - [unloadPrefabAux] ");
		
		prefabsManager.unloadPrefabAux();
	}
	
	private int getElementPositionByName(String element)
	{
		for(int i=0; i<listOfPrefabsNames.Length; ++i)
			if(listOfPrefabsNames[i] == element)
				return i;
		
		// An unknown name maps to index 0, so goToElement with a missing name jumps to the first
		// model.
		return 0;
	}
	
	private void loadWindowByNum(int window)
	{
		Debug.Log("AllInOne_Prefabs - [loadWindow <LoadNewWindow>] ");
		removeCurrentWindow(); //RemoveAll Assets currently loaded
		
		int fromWindow = 0; 
		int toWindow = 0;
		
		// Starts at the shared last element of the previous window, consistent with the overlap
		// used by loadWindow.
		fromWindow =  (window - 1) * (WindowSize-1) ; //Because I always want the first element of the previous window
		toWindow = fromWindow + WindowSize;
		
		
		Debug.Log("AllInOne_Prefabs - [loadWindow <ToStart - ToStop>] "+fromWindow+" - "+toWindow);
		
		//if last Window not complete
			if(toWindow > listOfPrefabsNames.Length)
				toWindow = listOfPrefabsNames.Length;
		
		loadWindowOfPrefabs(marker,fromWindow,toWindow);
		
		indCurrentWindow = window;
		
	}
		

		///Reads the files in folder where prefabs are stored
	private void fillListOfPrefabsNames()
	{
		Debug.Log("AllInOneWindow_Prefabs - [Fill Prefabs List]");
		
		// Open the Configuration File from the same Folder where the Prefabs are Stored
		String prefabsFilesPath = FileUtils.getDirectoryPathForConfigFiles();
		
		
		if(Application.platform == RuntimePlatform.Android)
		{
			String pathToConfigFile = prefabsFilesPath+ConfigurationFileName;
			
			WWW www = new WWW(pathToConfigFile);
			
		    // Busy-waits on the main thread until the request finishes or reports an error. The
		    // frame blocks for the whole read.
		    do {} while (!www.isDone && www.error == null);
			Debug.Log("AllInOne_Prefabs - [Fill Prefabs List <Data>] -> "+www.text.ToString());
		
			listOfPrefabsNames = FileUtils.getLinesOfTextForFile(www.text.ToString(), FileUtils.TakeFileAs.StringWithContents);	
			
		}else
		{
			DirectoryInfo dir = new DirectoryInfo(prefabsFilesPath);
			FileInfo[] prefabList = dir.GetFiles();
		
			String pathToConfigFile = prefabsFilesPath+ConfigurationFileName;
			
			listOfPrefabsNames = FileUtils.getLinesOfTextForFile(pathToConfigFile, FileUtils.TakeFileAs.StringWithPath);	
		}
			
		
		Debug.Log("AllInOne_Prefabs - [Fill Prefabs List <List Filled>]");
		

	}
	
		///Returns boolean indicating if there are still elements to display - NEXT
	public virtual bool hasNext()
	{
		return (indexObjectShown < listOfPrefabsNames.Length-1);		
	}
	
		///Returns boolean indicating if there are still elements to display - PREV
	public virtual bool hasPrev()
	{
		return (indexObjectShown > 0);
	}
	
		///Method executed after each Asset is Loaded in PrefabsManager	
	public virtual void assetBundleFinishedLoading(String prefabName)
	{
		prefabIsLoading = false; //Update prefabIsLoading
		
		//Update Asset Position and Scale
		updateAssetTransform(prefabName,false);
		
		//Save Asset Original Position
		saveAssetOriginalPosition(prefabName,false);
	}	
	
		///Method executed after each Aux Asset is Loaded in PrefabsManager	
	public virtual void assetBundleFinishedLoadingAux(String prefabName)
	{
		prefabIsLoading = false; //Update prefabIsLoading
		
		//Update Asset Position and Scale
		updateAssetTransform(prefabName,true);
		
		//Save Asset Original Position
		saveAssetOriginalPosition(prefabName,true);
	}	
	
	//Just Updates Asset Position and Scale
	private void updateAssetTransform(String prefabName, bool aux)
	{
		
		GameObject asset = null;
		if(aux)
			asset = prefabsManager.getPrefabAux();
		else
			asset = prefabsManager.getPrefab(prefabName); //Get prefab from prefab manager
		
		if(asset!=null)
		{
			//Save local position
			Vector3 localPosition = asset.transform.localPosition;
			Vector3 localScale = asset.transform.localScale;
			Quaternion localRotation = asset.transform.localRotation;
			
			//Assign asset to parent game object
			asset.transform.parent = ParentGameObject.transform;
			
			//Set initial position for render
			asset.transform.localPosition = localPosition;
			//The Initial scale is mesured in terms of proportion of the parent
			asset.transform.localScale = localScale*ScaleAllModelsBy;
			asset.transform.localRotation = localRotation;
		}else
		{
			Debug.Log("AllInOne_Prefabs - [updateAssetTransform <Trying to update null asset>] --> "+prefabName);
		}
	}
	
	//Just Saves Asset Original Position
	private void saveAssetOriginalPosition(String prefabName, bool aux)
	{
		GameObject asset = null;
		if(aux)
			asset = prefabsManager.getPrefabAux();
		else
			asset = prefabsManager.getPrefab(prefabName); //Get prefab from prefab manager
		
		// Records the position after parenting. Hide and show animations slide relative to it and
		// reset the model back to it.
		assetsOriginalPosition[ prefabName ] = asset.transform.localPosition; //Save Original Asset Position
		Debug.Log("AllInOne_Prefabs - [saveAssetOriginalPosition <name>] --> "
			+assetsOriginalPosition[prefabName]+" <asset.name> "+asset.name);
	}
	
	
	public virtual void sendCurrentObjectToInitialPosition() 
	{		
		//1. Get CurrentObject
		//2. Get Initial Position
		//3. Call method object
		String currElementName = windowOfLoadedPrefabs[indCurrentElemWindow]; 
		
		GameObject gObjForTransition = prefabsManager.getPrefab(currElementName); //Get prefab from prefab manager
		
		Vector3 initialElementPos = (Vector3) assetsOriginalPosition[currElementName];
	
		GameObjectAndStartingPosition gameObjectAndInitialPosition = new GameObjectAndStartingPosition(gObjForTransition,initialElementPos);
		
		allInOneAnimations.sendCurrentObjectToInitialPosition(gameObjectAndInitialPosition);
	}
	
	
	public virtual GameObject getCurrentObject()
	{
		return getObjectForWindowIndex(indCurrentElemWindow);
	}
	
	private GameObject getObjectForWindowIndex(int windowIndex)
	{
		GameObject gobjToReturn = null;
		
		if(windowIndex >=0 && windowIndex < windowOfLoadedPrefabs.Length)
		{
			String currElementName = windowOfLoadedPrefabs[windowIndex];
			
			gobjToReturn = prefabsManager.getPrefab(currElementName); //Get prefab from prefab manager
		}
		
		return gobjToReturn;
	}
	
	/*
		Called by Augmentation Video Controller to Show/Hide/Reload current models
	*/
	public virtual void showCurrentObject()
	{
		Debug.Log("showCurrentObject is called");
		
		if(windowInitialized)
		{
			int i;
			GameObject gobjToRender = null;
			
			for(i=0; i<windowOfLoadedPrefabs.Length; i++)
			{
				gobjToRender = getObjectForWindowIndex(i);
				
				if(gobjToRender != null)
				{
					// Every loaded model other than the current slot is hidden, so at most one
					// shows at a time.
					if(i==indCurrentElemWindow)
						ShowOrHideGameObject.showObject(gobjToRender);
					else
						ShowOrHideGameObject.hideObject(gobjToRender);
				}
			}
		}
	}
	
	public virtual void hideCurrentObject()
	{
		Debug.Log("hideCurrentObject is called");
		
		if(windowInitialized)
		{
			int i;
			GameObject gobjToRender = null;
			
			for(i=0; i<windowOfLoadedPrefabs.Length; i++)
			{
				gobjToRender = getObjectForWindowIndex(i);
				
				if(gobjToRender != null)
				{
					ShowOrHideGameObject.hideObject(gobjToRender);
				}
			}
		}
	}
	
	public virtual void hiddingAnimationDidFinish(GameObject gobj)
	{
		//Destroys the object being animated if its the aux object
		if(gobj == prefabsManager.getPrefabAux())
			unloadPrefabAux();
	}
	
	//Print Current Window
	private void printWindow()
	{
		String printWindow = "Window:\n";
		
		foreach(String elem in windowOfLoadedPrefabs)
		{
			printWindow = printWindow + elem + "\n";
		}
		
		Debug.Log("AllInOne_Prefabs - [printWindow <Start>]");
		Debug.Log(printWindow);
		Debug.Log("AllInOne_Prefabs - [printWindow <End>]");
	}
}
