/*
 * Shows or hides a GameObject as a unit by switching its renderers, colliders and scripts
 * together. showObject and hideObject run the same two steps, passing true or false. The first is
 * a recursive pass over the transform tree for renderers, skinned renderers, box colliders and
 * mesh colliders. The second is a pass over the scripts on the root object only. isObjectHidden
 * reads the state back from a single renderer, relying on all of them having been switched
 * together.
 */
using UnityEngine;

using System.Reflection;

[System.Serializable]
public class ShowOrHideGameObject : MonoBehaviour
{
	/// <summary>
	/// Passed as the last argument to every DLog.l call in this class.
	/// </summary>
	private static bool DLOG_ON = false;


	/**
	*	Enables all the renderers and scripts (BaseGameObject children) in the object and its children
	*/
	public static void showObject(GameObject gobj)
	{
		DLog.l("---------------------- [showObject start] -> "+gobj, MethodInfo.GetCurrentMethod(), DLOG_ON);
		bool value = true;
		enableRendererInObject(gobj.transform, value);
		enableScriptsForObject(gobj, value);
		DLog.l("---------------------- [showObject end] -> "+gobj.name, MethodInfo.GetCurrentMethod(), DLOG_ON);
	}



	/**
	*	Disables all the renderers and scripts (BaseGameObject children) in the object and its children
	*/
	public static void hideObject(GameObject gobj)
	{
		DLog.l("---------------------- [hideObject start] -> "+gobj, MethodInfo.GetCurrentMethod(), DLOG_ON);
		bool value = false;
		enableRendererInObject(gobj.transform, value);
		enableScriptsForObject(gobj, value);
		DLog.l("---------------------- [hideObject end] -> "+gobj.name, MethodInfo.GetCurrentMethod(), DLOG_ON);
	}



	/**
	*	Returns true if the object is not active in the scene by their renderer. As all the renderers and scripts are enabled and disabled at the same time, the current renderer state determines if the object is hidden or not.
	*/
	public static bool isObjectHidden(GameObject gobj)
	{
		bool isHidden = false;
		// The object's own renderer decides the answer when it has one.
		Renderer goRenderer = gobj.transform.renderer;
		if (goRenderer != null) {
			isHidden = !goRenderer.enabled;
		} else {
			// Without one, the first renderer found among the descendants decides.
			Renderer[] goRenderers = gobj.transform.GetComponentsInChildren<Renderer>();
			Renderer goRendererDefault = goRenderers[0];
			isHidden = !goRendererDefault.enabled;
		}
		return isHidden;
	}

	private static void enableScriptsForObject(GameObject obj, bool rendererIsEnabled)
	{
		// Each BaseGameObjectScript first gets its own enableScript or disableScript hook, before
		// the generic enabled flag is set.
		BaseGameObjectScript[] goBaseScripts = obj.GetComponents<BaseGameObjectScript>();
		for (int i = 0; i < goBaseScripts.Length; i++)
		{
			if (rendererIsEnabled) {
				DLog.l("SHOWORHIDE enabled -> "+ goBaseScripts[i].name, MethodInfo.GetCurrentMethod(), DLOG_ON);
				goBaseScripts[i].enableScript();
			} else {
				DLog.l("SHOWORHIDE disabled -> "+ goBaseScripts[i].name, MethodInfo.GetCurrentMethod(), DLOG_ON);
				goBaseScripts[i].disableScript();
			}
		}

		// Every MonoBehaviour on the root object (not on its children) then has enabled set to the
		// same value.
		MonoBehaviour[] goMonoScripts = obj.GetComponents<MonoBehaviour>();
		for (int j = 0; j < goMonoScripts.Length; j++){
			goMonoScripts[j].enabled = rendererIsEnabled;
		}
	}

	private static void enableRendererInObject(Transform objTransform, bool rendererIsEnabled)
	{
		Renderer objRenderer = null;
		objRenderer = (Renderer) objTransform.GetComponent(typeof(Renderer));
		if (objRenderer != null) {
			objRenderer.enabled = rendererIsEnabled;
		}
	
		// Recurses depth first, so each descendant's plain Renderer is switched.
		int childCount = objTransform.GetChildCount();
		for(int i = 0;i<childCount;i++){
			enableRendererInObject(objTransform.GetChild(i), rendererIsEnabled);
		}

		// GetComponentsInChildren covers this transform and all of its active descendants. Lower
		// objects in a deep tree are therefore set again at each ancestor's call, but always to
		// the same value, so the outcome does not change.
		SkinnedMeshRenderer[] skinRenderers = objTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skinRenderer in skinRenderers) {
			skinRenderer.enabled = rendererIsEnabled;
			DLog.l("LIST OF SKINNED "+skinRenderer, MethodInfo.GetCurrentMethod(), DLOG_ON);
		}

		// Colliders are switched along with the renderers, so hidden objects also stop taking
		// collisions and raycast hits.
		BoxCollider[] boxColliders = objTransform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider boxCollider in boxColliders) {
			boxCollider.enabled = rendererIsEnabled;
			DLog.l("LIST OF BOXCOLLIDER "+boxCollider, MethodInfo.GetCurrentMethod(), DLOG_ON);
		}

		MeshCollider[] meshColliders = objTransform.GetComponentsInChildren<MeshCollider>();
		foreach (MeshCollider meshCollider in meshColliders) {
			meshCollider.enabled = rendererIsEnabled;
			DLog.l("LIST OF meshcollider "+meshCollider, MethodInfo.GetCurrentMethod(), DLOG_ON);
		}
	}
}
