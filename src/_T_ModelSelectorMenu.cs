/*
 * Feeds model names from a _T_AllInOne on the same GameObject into ModelSelectorPlugin once a
 * model count is available, and forwards a chosen index back. Update retries each frame until
 * canUseTotalNumOfModels succeeds. The names are then fetched once, and the plugin is started with
 * them and this GameObject.
 */
using UnityEngine;


public class _T_ModelSelectorMenu : BaseGameObjectScript
{
	/// <summary>
	/// -1 means not yet known. canUseTotalNumOfModels re-reads the count only while this is
	/// negative.
	/// </summary>
	private int totalNumModels=-1;
	
	private _T_AllInOne allInOne;
	
	private string[] modelsName;

	public virtual void Start ()
	{
		allInOne = getAllInOne();
		totalNumModels = allInOne.getTotalNumOfModels();
	}

	
	public virtual void Update ()
	{
		
		// Once modelsName is set, this never runs again, so names added to _T_AllInOne later
		// aren't picked up.
		if( modelsName==null && canUseTotalNumOfModels()) {
			initModelsFromAllInOne();
		}
	}
	
	private void initModelsFromAllInOne(){
		
		modelsName = allInOne.getAllModelsNames();
		
		ModelSelectorPlugin.startModelSelectorWithModelsForGameObject( modelsName, this.gameObject );
		
	}
	
	
	public virtual void modelTouched( int modelIndex )
	{
		allInOne.showObjectWhenButton(modelIndex);
	}
	
	private _T_AllInOne getAllInOne()
	{
		return (_T_AllInOne)GetComponent("_T_AllInOne");
	}
	
	
	private bool canUseTotalNumOfModels()
	{
		// Start already stores the count, so any non-negative value there, zero included, makes
		// this return true without re-reading. A later read is kept only if it is above zero.
		if( totalNumModels < 0 ){
			int numModels = allInOne.getTotalNumOfModels();
			if( numModels > 0 ){
				totalNumModels = numModels;
				return true;
			}
			return false;
		}
		return true;
	}
}
