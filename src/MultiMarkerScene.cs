/*
 * Attaches a shared scene object to whichever marker last reported itself found, and forwards
 * marker events down into that scene. On found, the scene is shown and reparented under this
 * marker. Then "onMarkerFound" and "enableScript" are broadcast through its hierarchy, in that
 * order. On lost, the event is forwarded first. The scene is hidden and unparented only if this
 * marker still owns it.
 */
using UnityEngine;
using System.Reflection;

public class MultiMarkerScene : BaseGameObjectScript
{
	public GameObject SceneGameObject;
	
	private bool DLOG_ON = false;
	
	public virtual void Update ()
	{
	}
	
	private void printPositions(){
	}
	
	
	// Use this for initialization
	public virtual void Start ()
	{
	}
	
	public virtual void onMarkerFound()
	{
		DLog.l( "[TEST PROVA] " +
					"MultiMarkerScene onMarkerFound "+
						SceneGameObject.transform +
						" - " +
						gameObject.transform, 
						MethodInfo.GetCurrentMethod(), DLOG_ON );

		// Shown before reparenting and broadcasting, so receivers see an active hierarchy already
		// placed under the marker.
		ShowOrHideGameObject.showObject(SceneGameObject);
		DLog.l( "[TEST PROVA] MultiMarkerScene POST-SHOW", MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		SceneGameObject.transform.parent = gameObject.transform;
		DLog.l( "[TEST PROVA] MultiMarkerScene POST-PARENT: " + SceneGameObject, MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		// DontRequireReceiver lets scenes without these handlers take the broadcast without an
		// error.
		SceneGameObject.BroadcastMessage( "onMarkerFound", null, SendMessageOptions.DontRequireReceiver );
		DLog.l( "[TEST PROVA] MultiMarkerScene POST-BROADCAST", MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		SceneGameObject.BroadcastMessage( "enableScript", null, SendMessageOptions.DontRequireReceiver );
	}
	
	public virtual void onMarkerLost() 
	{
		DLog.l( "[TEST PROVA] MultiMarkerScene onMarkerLost", MethodInfo.GetCurrentMethod(), DLOG_ON );
		DLog.l( "[TEST PROVA] MultiMarkerScene onMarkerLost  - " + gameObject.transform, MethodInfo.GetCurrentMethod(), DLOG_ON );
		// Broadcast before any detaching, so receivers still see the scene under this marker.
		SceneGameObject.BroadcastMessage( "onMarkerLost", null, SendMessageOptions.DontRequireReceiver );
		
		Transform parentTransform = SceneGameObject.transform.parent;
		// Only hides and detaches when still parented to this marker, so a scene already taken by
		// another marker stays where it is, shown.
		if( parentTransform == gameObject.transform ){
			SceneGameObject.transform.parent = null;
			ShowOrHideGameObject.hideObject(SceneGameObject);
		}
		
	}
}
