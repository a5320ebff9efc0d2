/*
 * Creates a Resources prefab under parentTransform at a fixed uniform scale when enabled, and
 * destroys it when disabled.
 */
using UnityEngine;

public class PrefabLoader : BaseGameObjectScript
{
	public string PrefabName;
	public Transform parentTransform;
	
	private GameObject instance;
	
	// Use this for initialization
	public virtual void Start ()
	{
		
	}
	
	public override void enableScript()
	{
		// Each call makes a new instance and overwrites the field. disableScript destroys only the
		// latest one.
		instance = (GameObject)Instantiate((GameObject)Resources.Load(PrefabName,typeof(GameObject)));
		
		instance.transform.parent = parentTransform;
		instance.transform.localScale = new Vector3( 0.004048583f, 0.004048583f, 0.004048583f );
	}
	
	public override void disableScript()
	{
		Destroy( instance );
	}
	
	public virtual void Main ()
	{
	
	}
}
