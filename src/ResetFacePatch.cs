/*
 * When onBuildNewTarget is called, finds the "Caganer_Run" child of caganerGobj and restores its
 * default face through ChangeFace; if there is no such child, it does nothing.
 */
using UnityEngine;

[System.Serializable]
public class ResetFacePatch : BaseGameObjectScript {

	public GameObject caganerGobj;

	public ResetFacePatch() { }
	
	public virtual void onBuildNewTarget() {
		Transform caganer = caganerGobj.transform.FindChild("Caganer_Run");
		if (caganer != null) {
			ChangeFace chf = (ChangeFace) caganer.GetComponent("ChangeFace");
			chf.resetFace();
		}
	}
}
