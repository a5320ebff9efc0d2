/*
 * Loads Unity asset bundles from local files, instantiates the asset that shares each bundle's
 * name, and keeps that instance keyed by bundle name so it can be fetched or destroyed later.
 * There are two loading paths. loadAssetBundleWithName loads right away and asynchronously.
 * syncLoadAssetBundleWithName hands the name to AssetBundlesStaticLoader, which later runs
 * startSyncLoadingBundle on this component one bundle at a time. That coroutine must report back
 * through bundleLoadingDidFinish so the queue moves on. Both paths build the file URI with
 * getDownloadBundle, broadcast AssetBundlesManagerDidLoad on success, and unload the bundle's data
 * while keeping the instance.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class AssetBundlesManager : MonoBehaviour {
	/// <summary>
	/// Maps a bundle name without the ".unity3d" suffix to the GameObject instantiated from it.
	/// Unloading sets an entry to null rather than removing it.
	/// </summary>
	private Hashtable loadedAssets;
		
	public AssetBundlesManager ()
	{
		loadedAssets = new Hashtable();
	}
	
	private void addLoadedAsset(string bundleName, GameObject assetInstance)
	{
		// The indexer overwrites any earlier instance stored under the same name without
		// destroying it.
		loadedAssets[bundleName] = assetInstance;
	}
	
	private void removeLoadedAsset(string bundleName)
	{
		var assetInstance = loadedAssets[bundleName];
		Debug.Log("Destroy asset " + assetInstance);
		Destroy((UnityEngine.Object)assetInstance);
		// After Destroy, UnloadUnusedAssets frees resources that no remaining object references.
		Resources.UnloadUnusedAssets();
		loadedAssets[bundleName] = null;	
	}
	
	public virtual WWW getDownloadBundle(string bundleName)
	{
		string uri = null;
		// The parameter is a local copy, so callers keep the bare name. For example, "chair"
		// becomes "chair.unity3d" only here.
		bundleName += ".unity3d";
		WWW download = null;
		
		// The desktop editors read from StreamingAssets; every other platform from the Raw folder,
		// where iOS keeps the streaming assets and where the viewer reads its list.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			uri= "file://" + Application.dataPath + "/StreamingAssets/AssetBundles/" + bundleName;	
		}
		else
		{
			uri= "file://" + Application.dataPath + "/Raw/AssetBundles/" + bundleName;
		}
		// Spaces must be escaped inside a file URI, so "/My Game/..." becomes "/My%20Game/...".
		uri = uri.Replace(" ", "%20");
		Debug.Log("Getting bundle at: " + uri);
		download = new WWW(uri);
		return download;
	}
	
	public virtual IEnumerator loadAssetBundleWithName(string bundleName)
	{	
		Debug.Log("LOAD ASSETBUNDLE: " + bundleName);
		WWW downloadBundle =  getDownloadBundle(bundleName);

		// Yielding a WWW suspends the coroutine until the read completes.
		yield return downloadBundle;
		AssetBundle assetBundle = downloadBundle.assetBundle;
		
		if(assetBundle != null)
		{
			// The asset inside the bundle is looked up by the bare bundle name.
			AssetBundleRequest bundleRequest = assetBundle.LoadAsync(bundleName, typeof(System.Object));
			yield return bundleRequest;
			
			if(bundleRequest.asset != null)
			{
				GameObject instance = (GameObject)Instantiate(bundleRequest.asset);
				addLoadedAsset(bundleName, instance);
				// BroadcastMessage reaches this GameObject and its children. DontRequireReceiver
				// avoids an error when none of them handles the message.
				BroadcastMessage("AssetBundlesManagerDidLoad", bundleName, SendMessageOptions.DontRequireReceiver);
				
				// Unload(false) releases the bundle's own data but keeps the instance and the
				// assets it uses alive.
				assetBundle.Unload(false);
				Debug.Log("======================================================= Instantiated! [" + bundleName + "]");
			}
			else
			{
				Debug.Log("Couldnt load AssetBundle: " + bundleName);	
			}
		}else
		{		
			Debug.Log("AssetBundle is null: " + bundleName);
		}
		// Reached on every branch, so the WWW is released whether or not loading succeeded.
		downloadBundle.Dispose();
	}
	
	/// <summary>
	/// This only queues the request. Loading happens later, when the static loader calls
	/// startSyncLoadingBundle.
	/// </summary>
	public virtual void syncLoadAssetBundleWithName(string bundleName)
	{	
		AssetBundlesStaticLoader.addToSyncLoadQueue(bundleName, this);
	}
	
	public virtual IEnumerator startSyncLoadingBundle(string bundleName)
	{	
		WWW downloadBundle =  getDownloadBundle(bundleName);
		yield return downloadBundle;
		AssetBundle assetBundle = downloadBundle.assetBundle;

		if(assetBundle != null)
		{
			// This is a blocking Load, unlike the LoadAsync on the asynchronous path.
			UnityEngine.Object asset = assetBundle.Load(bundleName);
			// A bundle with no asset of its own name instantiates nothing, and the queue goes on.
			if(asset != null)
			{
				GameObject instance = (GameObject)UnityEngine.Object.Instantiate(asset);
				addLoadedAsset(bundleName, instance);
				BroadcastMessage("AssetBundlesManagerDidLoad", bundleName, SendMessageOptions.DontRequireReceiver);
			}
		
			assetBundle.Unload(false);
			Debug.Log("====================================================== Sync Instantiated! [" + bundleName + "]");
			Resources.UnloadUnusedAssets();
		}
		else
		{		
			Debug.Log("AssetBundle (sync loading) is null: " + bundleName);
		}
		// The next queued bundle starts here, whether this one loaded or not.
		AssetBundlesStaticLoader.bundleLoadingDidFinish();
		downloadBundle.Dispose();
	}
	
	public virtual void unloadAssetBundleWithName(string bundleName)
	{
		Debug.Log("unloadAssetBundleWithName -> " + bundleName);
		removeLoadedAsset(bundleName);
	}
	
	public virtual GameObject getAssetFromBundle(string bundleName)
	{
		Debug.Log("getAssetFromBundle -> " + bundleName);
		// Returns null for a name that was never loaded or has been unloaded.
		return (GameObject)loadedAssets[bundleName];
	}
}
