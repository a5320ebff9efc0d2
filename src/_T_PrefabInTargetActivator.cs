/*
 * When enabled, passes this object to the PrefabInTargetManager component on the assigned manager
 * object by calling its enableImageTarget. enableScript does this after a DLog.l call and without
 * calling the base method.
 */
using UnityEngine;
using System;
using System.Reflection;

[System.Serializable]
public class _T_PrefabInTargetActivator : BaseGameObjectScript
{
	private bool DLOG_ON = true;
	
	public GameObject PrefabInTargetManager;
	
	// The manager must be in the scene
	
	public virtual void Start() {
	}
	
	private PrefabInTargetManager getPrefabInTargetManagerScript() {
		return this.PrefabInTargetManager.GetComponent<PrefabInTargetManager>();
	}
	
	private void imageTargetEnabled() {
		PrefabInTargetManager mgrScript = getPrefabInTargetManagerScript();
		mgrScript.enableImageTarget(this.gameObject);
	}
	
	public override void enableScript() {
		DLog.l("Activating", MethodInfo.GetCurrentMethod(), DLOG_ON);
		imageTargetEnabled();
	}
}
