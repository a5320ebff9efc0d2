/*
 * Loads the scene named by SceneToLoad when enableScript is called, replacing the current scene.
 * disableScript does nothing.
 */
using UnityEngine;
using System.Reflection;

public class SceneSwitcher : MonoBehaviour
{

	public string SceneToLoad = "scene_name";
	private bool DLOG_ON = true;
	
	// Use this for initialization
	public virtual void Start ()
	{
	
	}
	
	public virtual void loadScene()
	{
		DLog.l( "loading scene "+SceneToLoad, 
    					MethodInfo.GetCurrentMethod(), DLOG_ON );
		Application.LoadLevel( SceneToLoad );
	}
	
	/// <summary>
	/// Public, so an "enableScript" message sent to this object by name, such as the one
	/// MultiMarkerScene broadcasts, reaches it.
	/// </summary>
	public virtual void enableScript()
	{
		loadScene();
	}
	
	public virtual void disableScript()
	{
	}

	public virtual void Main () {}
}
