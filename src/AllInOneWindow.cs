/// <summary>
/// Keeps a three-slot window (previous, current, next) over model bundle names read line by line
/// from a config file. It loads the bundles for those slots through an AssetBundlesManager and
/// unloads the one that leaves the window. initWindowWithConfigAndGameObjectAndScale must run
/// first. nextWindowElement and prevWindowElement then shift the slots, start an async load for the
/// new edge slot and pass the outgoing and incoming objects to AllInOneAnimations.
/// assetBundleFinishedLoading applies a slot's hidden flag, reparents and scales the loaded object,
/// and records the local position that later moves read from assetsOriginalPosition. No move
/// happens while a load is pending.
/// </summary>
[System.Serializable]
public class AllInOneWindow {
    private bool windowInitialized;
    /// <summary>
    /// One bundle name per config line. indexObjectShown indexes this array.
    /// </summary>
    private string[] listOfPrefabsNames;
    /// <summary>
    /// Slot 0 is previous, slot 1 is current and slot 2 is next. An empty name marks a slot with no
    /// model at either end of the list.
    /// </summary>
    private NameAndHiddenStruct[] windowOfLoadedAssets;
    private AssetBundlesManager assetBundlesManager;
    private readonly int WINDOW_SIZE;
    private readonly int CURRENT_ELEMENT;
    /// <summary>
    /// This is never assigned in the constructor, so it keeps the default 0.
    /// </summary>
    private readonly int PREV_ELEMENT;
    private readonly int NEXT_ELEMENT;
    private int indexObjectShown;
    /// <summary>
    /// Set when an async load starts and cleared by assetBundleFinishedLoading. While it is true,
    /// moves do nothing but still return whether a move was possible.
    /// </summary>
    private bool assetBundleIsLoading;
    /// <summary>
    /// Maps each bundle name to its boxed local position, recorded after loading. Moves unbox it,
    /// so a missing entry throws.
    /// </summary>
    private System.Collections.Hashtable assetsOriginalPosition;
    private AllInOneAnimations allInOneAnimations;
    private string ConfigurationFileName;
    private UnityEngine.GameObject ParentGameObject;
    private float ScaleAllModelsBy;
    public AllInOneWindow() {
        WINDOW_SIZE = 3;
        CURRENT_ELEMENT = 1;
        NEXT_ELEMENT = 2;
        assetsOriginalPosition = new System.Collections.Hashtable();
    }
    public virtual void setAllInOneAnimations(AllInOneAnimations aioAnimations) => allInOneAnimations = aioAnimations;
    /// <summary>
    /// The config file needs at least two lines, because index 1 is read directly. A one-line file
    /// throws here.
    /// </summary>
    public virtual void initWindowWithConfigAndGameObjectAndScale(string configFileName, UnityEngine.GameObject parentGameObj, float parentScale) {
        ParentGameObject = parentGameObj;
        ScaleAllModelsBy = parentScale;
        ConfigurationFileName = configFileName;
        fillListOfPrefabsNames();
        // The manager is added as a component on the parent so its coroutines run there.
        assetBundlesManager = (AssetBundlesManager)ParentGameObject.AddComponent(typeof(AssetBundlesManager));
        indexObjectShown = 0;
        string currentName = listOfPrefabsNames[indexObjectShown];
        string nextName = listOfPrefabsNames[indexObjectShown + 1];
        string previousName = string.Empty;
        windowOfLoadedAssets = new NameAndHiddenStruct[WINDOW_SIZE];
        windowOfLoadedAssets[CURRENT_ELEMENT] = new NameAndHiddenStruct(currentName, true);
        windowOfLoadedAssets[NEXT_ELEMENT] = new NameAndHiddenStruct(nextName, true);
        windowOfLoadedAssets[PREV_ELEMENT] = new NameAndHiddenStruct(previousName, true);
        assetBundlesManager.syncLoadAssetBundleWithName(currentName);
        assetBundlesManager.syncLoadAssetBundleWithName(nextName);
        // All three slots start hidden. showCurrentObject must be called to make the first model
        // visible.
        hide(PREV_ELEMENT);
        hide(NEXT_ELEMENT);
        hide(CURRENT_ELEMENT);
        windowInitialized = true;
    }
    public virtual bool nextWindowElement() {
        // Checked before the shift, so the return value reports whether a next model existed, even
        // when the move is skipped.
        bool canMove = hasNext();
        if (windowInitialized) {
            if (canMove && !assetBundleIsLoading) {
                string currentName = windowOfLoadedAssets[CURRENT_ELEMENT].getName();
                string nextName = windowOfLoadedAssets[NEXT_ELEMENT].getName();
                string previousName = windowOfLoadedAssets[PREV_ELEMENT].getName();
                // The outgoing previous bundle is unloaded. An empty name means index 0 had no
                // previous.
                if (previousName != string.Empty) assetBundlesManager.unloadAssetBundleWithName(previousName);
                // Example: with list [A,B,C,D] at index 1, the window [A,B,C] unloads A, becomes
                // [B,C,_] at index 2, and D is then loaded into the next slot.
                windowOfLoadedAssets[PREV_ELEMENT] = windowOfLoadedAssets[CURRENT_ELEMENT];
                windowOfLoadedAssets[CURRENT_ELEMENT] = windowOfLoadedAssets[NEXT_ELEMENT];
                indexObjectShown++;
                if (hasNext()) {
                    string newNextName = listOfPrefabsNames[indexObjectShown + 1];
                    windowOfLoadedAssets[NEXT_ELEMENT] = new NameAndHiddenStruct(newNextName, true);
                    assetBundlesManager.StartCoroutine_Auto(assetBundlesManager.loadAssetBundleWithName(newNextName));
                    assetBundleIsLoading = true;
                } else windowOfLoadedAssets[NEXT_ELEMENT] = new NameAndHiddenStruct(string.Empty, true);
                hide(PREV_ELEMENT);
                show(CURRENT_ELEMENT);
                if (allInOneAnimations != null) {
                    // The names were read before the shift, so currentName is the outgoing object
                    // and nextName is the incoming one.
                    UnityEngine.GameObject currentObject = assetBundlesManager.getAssetFromBundle(currentName);
                    UnityEngine.GameObject nextObject = assetBundlesManager.getAssetFromBundle(nextName);
                    // Both positions must already be recorded by assetBundleFinishedLoading, or
                    // the unboxing cast throws.
                    UnityEngine.Vector3 currentPosition = (UnityEngine.Vector3)assetsOriginalPosition[currentName];
                    UnityEngine.Vector3 nextPosition = (UnityEngine.Vector3)assetsOriginalPosition[nextName];
                    GameObjectAndStartingPosition current = new GameObjectAndStartingPosition(currentObject, currentPosition);
                    GameObjectAndStartingPosition next = new GameObjectAndStartingPosition(nextObject, nextPosition);
                    allInOneAnimations.showNextObjectAndHideCurrent(next, current);
                } else UnityEngine.Debug.LogWarning("ERROR in AllInOneWindow.js -> nextWindowElement: allInOneAnimations is null");
            }
        }
        return canMove;
    }
    public virtual bool prevWindowElement() {
        bool canMove = hasPrevious();
        if (windowInitialized) {
            if (canMove && !assetBundleIsLoading) {
                string currentName = windowOfLoadedAssets[CURRENT_ELEMENT].getName();
                string nextName = windowOfLoadedAssets[NEXT_ELEMENT].getName();
                string previousName = windowOfLoadedAssets[PREV_ELEMENT].getName();
                // Mirror of the next move: the outgoing next bundle is unloaded, and the slots
                // shift toward next.
                if (nextName != string.Empty) assetBundlesManager.unloadAssetBundleWithName(nextName);
                windowOfLoadedAssets[NEXT_ELEMENT] = windowOfLoadedAssets[CURRENT_ELEMENT];
                windowOfLoadedAssets[CURRENT_ELEMENT] = windowOfLoadedAssets[PREV_ELEMENT];
                indexObjectShown--;
                if (hasPrevious()) {
                    string newPreviousName = listOfPrefabsNames[indexObjectShown - 1];
                    windowOfLoadedAssets[PREV_ELEMENT] = new NameAndHiddenStruct(newPreviousName, true);
                    assetBundlesManager.StartCoroutine_Auto(assetBundlesManager.loadAssetBundleWithName(newPreviousName));
                    assetBundleIsLoading = true;
                } else windowOfLoadedAssets[PREV_ELEMENT] = new NameAndHiddenStruct(string.Empty, true);
                hide(NEXT_ELEMENT);
                show(CURRENT_ELEMENT);
                if (allInOneAnimations != null) {
                    UnityEngine.GameObject currentObject = assetBundlesManager.getAssetFromBundle(currentName);
                    // previousName was read before the shift, so this is the incoming object.
                    UnityEngine.GameObject previousObject = assetBundlesManager.getAssetFromBundle(previousName);
                    UnityEngine.Vector3 currentPosition = (UnityEngine.Vector3)assetsOriginalPosition[currentName];
                    UnityEngine.Vector3 previousPosition = (UnityEngine.Vector3)assetsOriginalPosition[previousName];
                    GameObjectAndStartingPosition current = new GameObjectAndStartingPosition(currentObject, currentPosition);
                    GameObjectAndStartingPosition previous = new GameObjectAndStartingPosition(previousObject, previousPosition);
                    allInOneAnimations.showPreviousObjectAndHideCurrent(previous, current);
                } else UnityEngine.Debug.LogWarning("ERROR in AllInOneWindow.js -> prevWindowElement: allInOneAnimations is null");
            }
        }
        return canMove;
    }
    /// <summary>
    /// Needs allInOneAnimations to be set and the current bundle's position to be recorded.
    /// </summary>
    public virtual void sendCurrentObjectToInitialPosition() {
        string currentName = windowOfLoadedAssets[CURRENT_ELEMENT].getName();
        UnityEngine.GameObject currentObject = assetBundlesManager.getAssetFromBundle(currentName);
        UnityEngine.Vector3 startingPosition = (UnityEngine.Vector3)assetsOriginalPosition[currentName];
        GameObjectAndStartingPosition current = new GameObjectAndStartingPosition(currentObject, startingPosition);
        allInOneAnimations.sendCurrentObjectToInitialPosition(current);
    }
    /// <summary>
    /// Marks the current slot visible, then hides both neighbours and shows the current object.
    /// Objects not returned by the manager are skipped.
    /// </summary>
    public virtual void showCurrentObject() {
        UnityEngine.Debug.Log("showCurrentObject is called");
        if (windowInitialized) {
            show(CURRENT_ELEMENT);
            UnityEngine.GameObject current = getCurrentObject();
            UnityEngine.GameObject next = getNextObject();
            UnityEngine.GameObject previous = getPreviousObject();
            if (next != null) ShowOrHideGameObject.hideObject(next);
            if (previous != null) ShowOrHideGameObject.hideObject(previous);
            if (current != null) ShowOrHideGameObject.showObject(current);
        }
    }
    /// <summary>
    /// Jumps to newIndex: it destroys the three loaded objects, frees unused assets, rebuilds the
    /// window around newIndex and loads every slot asynchronously. newIndex must lie between 0 and
    /// Length-1.
    /// </summary>
    public virtual void updateCurrentElementIndex(int newIndex) {
        UnityEngine.Debug.Log("START update");
        UnityEngine.GameObject current = getCurrentObject();
        UnityEngine.GameObject next = getNextObject();
        UnityEngine.GameObject previous = getPreviousObject();
        if (current) UnityEngine.Object.Destroy(current);
        if (next) UnityEngine.Object.Destroy(next);
        if (previous) UnityEngine.Object.Destroy(previous);
        UnityEngine.Resources.UnloadUnusedAssets();
        // hasNext and hasPrevious read indexObjectShown, so it must be set before the neighbour
        // names are computed.
        indexObjectShown = newIndex;
        string currentName = listOfPrefabsNames[indexObjectShown];
        string nextName = !hasNext() ? string.Empty : listOfPrefabsNames[indexObjectShown + 1];
        string previousName = !hasPrevious() ? string.Empty : listOfPrefabsNames[indexObjectShown - 1];
        windowOfLoadedAssets = new NameAndHiddenStruct[WINDOW_SIZE];
        windowOfLoadedAssets[CURRENT_ELEMENT] = new NameAndHiddenStruct(currentName, true);
        windowOfLoadedAssets[NEXT_ELEMENT] = new NameAndHiddenStruct(nextName, true);
        windowOfLoadedAssets[PREV_ELEMENT] = new NameAndHiddenStruct(previousName, true);
        assetBundlesManager.StartCoroutine_Auto(assetBundlesManager.loadAssetBundleWithName(currentName));
        if (nextName != string.Empty) assetBundlesManager.StartCoroutine_Auto(assetBundlesManager.loadAssetBundleWithName(nextName));
        if (previousName != string.Empty) assetBundlesManager.StartCoroutine_Auto(assetBundlesManager.loadAssetBundleWithName(previousName));
        // One flag covers up to three loads, and any call to assetBundleFinishedLoading clears it.
        assetBundleIsLoading = true;
        hide(PREV_ELEMENT);
        hide(NEXT_ELEMENT);
        hide(CURRENT_ELEMENT);
        // This sets the current slot's flag to visible. A bundle that finishes later gets that
        // flag applied in updateAssetHiddenStatus.
        showCurrentObject();
        UnityEngine.Debug.Log("FINISHED update");
    }
    public virtual void hideCurrentObject() {
        UnityEngine.Debug.Log("hideCurrentObject is called");
        if (windowInitialized) {
            UnityEngine.GameObject current = getCurrentObject();
            UnityEngine.GameObject next = getNextObject();
            UnityEngine.GameObject previous = getPreviousObject();
            if (next != null) ShowOrHideGameObject.hideObject(next);
            if (previous != null) ShowOrHideGameObject.hideObject(previous);
            if (current != null) ShowOrHideGameObject.hideObject(current);
        }
    }
    /// <summary>
    /// Goes from slot to bundle name to the loaded object through the manager.
    /// </summary>
    private UnityEngine.GameObject getObjectForWindowIndex(int windowIndex) {
        string bundleName = windowOfLoadedAssets[windowIndex].getName();
        return assetBundlesManager.getAssetFromBundle(bundleName);
    }
    public virtual UnityEngine.GameObject getPreviousObject() {
        return getObjectForWindowIndex(PREV_ELEMENT);
    }
    public virtual UnityEngine.GameObject getNextObject() {
        return getObjectForWindowIndex(NEXT_ELEMENT);
    }
    public virtual UnityEngine.GameObject getCurrentObject() {
        return getObjectForWindowIndex(CURRENT_ELEMENT);
    }
    private void show(int index) {
        // The entry is a reference type (it can be null elsewhere), so changing this local also
        // changes the slot in the array.
        NameAndHiddenStruct entry = windowOfLoadedAssets[index];
        entry.setHidden(false);
    }
    private void hide(int index) {
        NameAndHiddenStruct entry = windowOfLoadedAssets[index];
        entry.setHidden(true);
    }
    /// <summary>
    /// Applies the window's hidden flag to the loaded object. A bundle that a jump dropped from the
    /// window while it loaded has no entry, and stays hidden.
    /// </summary>
    private void updateAssetHiddenStatus(string bundleName) {
        if (bundleName != string.Empty) {
            UnityEngine.GameObject asset = assetBundlesManager.getAssetFromBundle(bundleName);
            if (asset != null) {
                NameAndHiddenStruct entry = getNameAndHiddenFromWindow(bundleName);
                // A null entry means the bundle is no longer in any slot.
                if (entry == null || entry.isHidden()) {
                    UnityEngine.Debug.Log("hideObject -> " + asset.name);
                    ShowOrHideGameObject.hideObject(asset);
                } else {
                    UnityEngine.Debug.Log("showObject -> " + asset.name);
                    ShowOrHideGameObject.showObject(asset);
                }
            } else UnityEngine.Debug.Log("Trying to update null asset: " + bundleName);
        } else UnityEngine.Debug.Log("Bundle name was null while updating hidden status [" + bundleName + "]");
    }
    /// <summary>
    /// Puts the loaded object under ParentGameObject while keeping its own local values. Setting
    /// the parent keeps the world transform, so the local values are copied first and restored
    /// afterwards. Scale is multiplied: a local scale of (1,1,1) with ScaleAllModelsBy 0.5 becomes
    /// (0.5,0.5,0.5).
    /// </summary>
    private void updateAssetTransform(string bundleName) {
        UnityEngine.GameObject asset = assetBundlesManager.getAssetFromBundle(bundleName);
        if (asset != null) {
            UnityEngine.Vector3 position = asset.transform.localPosition;
            UnityEngine.Vector3 scale = asset.transform.localScale;
            UnityEngine.Quaternion rotation = asset.transform.localRotation;
            asset.transform.parent = ParentGameObject.transform;
            asset.transform.localPosition = position;
            asset.transform.localScale = scale * ScaleAllModelsBy;
            asset.transform.localRotation = rotation;
        } else UnityEngine.Debug.Log("Trying to update null asset: " + bundleName);
    }
    private void fillListOfPrefabsNames() {
        string directoryPath = getDirectoryPathForConfigFiles();
        string filePath = directoryPath + ConfigurationFileName;
        listOfPrefabsNames = getLinesOfTextForFile(filePath);
    }
    private string getDirectoryPathForConfigFiles() {
        string path = null;
        // In the macOS editor the files are read from Assets/StreamingAssets; on every other
        // platform they are read from the Raw folder under the data path.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor) path = UnityEngine.Application.dataPath + "/StreamingAssets/"; else path = UnityEngine.Application.dataPath + "/Raw/";
        return path;
    }
    private string[] getLinesOfTextForFile(string filePath) {
        string[] lines = FileUtils.getLinesOfTextForFile(filePath, FileUtils.TakeFileAs.StringWithPath);
        foreach (string line in lines) UnityEngine.Debug.Log("-------------------------------------> " + line);
        return lines;
    }
    /// <summary>
    /// Runs after updateAssetTransform, so the recorded position is local to ParentGameObject,
    /// which is what the animations use as the starting position.
    /// </summary>
    private void saveAssetOriginalPosition(string bundleName) {
        UnityEngine.GameObject asset = assetBundlesManager.getAssetFromBundle(bundleName);
        assetsOriginalPosition[bundleName] = asset.transform.localPosition;
        UnityEngine.Debug.Log("Save");
    }
    /// <summary>
    /// Order matters: visibility first, then reparenting and scaling, then recording the position,
    /// which depends on the reparent.
    /// </summary>
    public virtual void assetBundleFinishedLoading(string bundleName) {
        assetBundleIsLoading = false;
        updateAssetHiddenStatus(bundleName);
        updateAssetTransform(bundleName);
        saveAssetOriginalPosition(bundleName);
    }
    private NameAndHiddenStruct getNameAndHiddenFromWindow(string bundleName) {
        printWindow();
        // Linear search over the three slots, where the first match wins. If the list repeats a
        // name in the previous and current slots, the previous slot's flag is the one returned.
        foreach (NameAndHiddenStruct entry in windowOfLoadedAssets) if (entry.getName() == bundleName) return entry;
        return null;
    }
    /// <summary>
    /// With four names, next is possible only at indices 0 to 2 and previous only at indices 1 to
    /// 3.
    /// </summary>
    public virtual bool hasNext() => indexObjectShown < listOfPrefabsNames.Length - 1;
    public virtual bool hasPrevious() => indexObjectShown > 0;
    public virtual int getIndexObjectShown() => indexObjectShown;
    public virtual int getTotalNumOfModels() => listOfPrefabsNames.Length;
    public virtual string[] getAllModelsNames() => listOfPrefabsNames;
    private void printWindow() {
        string text = "Window:\n";
        foreach (NameAndHiddenStruct entry in windowOfLoadedAssets) text = text + entry.getName() + ", hidden = " + entry.isHidden() + "\n";
        text += "--------------------------------------";
        UnityEngine.Debug.Log(text);
    }
}
