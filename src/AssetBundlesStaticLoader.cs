using UnityEngine;
using System;

/// <summary>
/// Asset bundle static loader. This class is meant to load an arbitrary number of bundles
/// Synchronically. This means, will load only one at a time, once it is loaded and instantiated,
/// will load the next one.
/// </summary>
[Serializable]
public class AssetBundlesStaticLoader  {
	
	[System.NonSerializedAttribute]
	private const int BUNDLE_NAME_IN_ARRAY = 0;
	[System.NonSerializedAttribute]
	private const int BUNDLE_MANAGER_IN_ARRAY = 1;
	[System.NonSerializedAttribute]
	private static UnityScript.Lang.Array managerQueue = new UnityScript.Lang.Array();
	[System.NonSerializedAttribute]
	private static UnityScript.Lang.Array namesQueue = new UnityScript.Lang.Array();
	[System.NonSerializedAttribute]
	private static bool bundleIsLoading;
	
	private static void pushToQueue(string bundleName, AssetBundlesManager bundleManager)
	{
		namesQueue.push(bundleName);
		managerQueue.push(bundleManager);
	}
	
	private static UnityScript.Lang.Array popFromQueue()
	{
		// Two-slot result: slot 0 holds the bundle name, slot 1 holds the manager that owns the
		// load.
		var toReturn = new UnityScript.Lang.Array();
		toReturn[BUNDLE_NAME_IN_ARRAY] = namesQueue.shift();
		toReturn[BUNDLE_MANAGER_IN_ARRAY] = managerQueue.shift();
		
		return toReturn;
	}
	
	private static bool queueIsEmpty()
	{
		return (namesQueue.length == 0);
	}
	
	public static void addToSyncLoadQueue(string bundleName, AssetBundlesManager bundleManager)
	{
		Debug.Log("-------------------------------------------------------------- addToSyncLoadQueue: " + bundleName);
		// Entries are shifted off as soon as they start loading, so the queue being empty does not
		// mean nothing is loading: only when no load is running does this request start the chain.
		var loadingNow = !bundleIsLoading;
		pushToQueue(bundleName, bundleManager);
		if(loadingNow)
		{
			Debug.Log("First element loaded -> " + bundleName);
			loadBundleFromQueue();
		}
		
		broadcastElementAddedToQueue();
	}
	
	private static void loadBundleFromQueue()
	{
		UnityScript.Lang.Array arrayPopped = popFromQueue();
		var bundleName = (string)arrayPopped[BUNDLE_NAME_IN_ARRAY];
		var managerComp = (AssetBundlesManager)arrayPopped[BUNDLE_MANAGER_IN_ARRAY];
		bundleIsLoading = true;
		managerComp.StartCoroutine(managerComp.startSyncLoadingBundle(bundleName));
	}
	
	public static void bundleLoadingDidFinish()
	{
		Debug.Log("bundleLoadingDidFinish");
		// Starts the next load before the finish notice is sent, so listeners may see the next
		// item as already loading.
		loadNextBundleIfNeeded();		
		broadcastElementDidFinishLoading();
	}
	
	private static void loadNextBundleIfNeeded()
	{
		if(!queueIsEmpty()) // If the queue is not empty
		{
			loadBundleFromQueue();
		}else
		{
			bundleIsLoading = false;
			Debug.Log("No more elements on the queue -> " + namesQueue.length);
		}
	}
	
	private static void broadcastElementAddedToQueue()
	{
		// send message to the GUI so it can show "Loading Screen" states and other stuff.
		Camera.mainCamera.BroadcastMessage("AssetBundleWillLoad", SendMessageOptions.DontRequireReceiver);
	}
	
	private static void broadcastElementDidFinishLoading()
	{
		Camera.mainCamera.BroadcastMessage("AssetBundleDidLoad", SendMessageOptions.DontRequireReceiver);
	}	
}
