/*
 * Scales this object with a two-finger pinch, kept between half and double the scale it had at
 * Start. Each Update checks whether the parent's layer allows pinching. detectPinchZoom then looks
 * for two touches moving in roughly opposite directions and hands them to pinch. pinch steps
 * localScale up or down by a fixed fraction. Zoom state is reported to a GUIStateManager that must
 * sit on the same GameObject.
 */
using UnityEngine;
using System.Reflection;

public class PinchZoom : BaseGameObjectScript
{
	
	private Vector3 orbitSpeed = Vector3.zero;
	private float twistSpeed;
	private float distWeight;
	private float zoomDistance;
	
	private float ZOOMING_SPEED = 25.0f;
	private float zoomSpeed = 0.0f ; 
	/// <summary>
	/// Finger distance from the previous qualifying frame. pinch compares the current distance
	/// against it before it is updated.
	/// </summary>
	private float lastf0f1Dist;
	
	/// <summary>
	/// Captured once in Start. minScale and maxScale are derived from it, so any scaling done
	/// before Start shifts both limits.
	/// </summary>
	private Vector3 startingScale;
	private Vector3 minScale;
	private Vector3 maxScale;
	
	private string NoPinchZoomAllowedLayerName = "NoPinchZoomAllowed";
	
	private bool DLOG_ON = false;

	/// <summary>
	/// Requires a GUIStateManager component on this GameObject, since the result of GetComponent is
	/// used without a check.
	/// </summary>
	public virtual void setObjectIsZooming( bool isZooming )
	{
		GUIStateManager gUIStateManager = (GUIStateManager)GetComponent( typeof( GUIStateManager ) );
		gUIStateManager.isZooming = isZooming;
	}

	
	
	public virtual void detectPinchZoom ()
	{
		// Only exactly two touches count. With any other count, the zooming flag is left as it
		// was.
		if(Input.touchCount == 2)
		{
			Touch touch0 = Input.GetTouch(0);
	        Touch touch1 = Input.GetTouch(1);
	        
	        Vector3 f0Pos = new Vector3(touch0.position.x, touch0.position.y);
			Vector3 f1Pos = new Vector3(touch1.position.x, touch1.position.y);        
	        
	        Vector3 f0Delta = new Vector3(touch0.deltaPosition.x, touch0.deltaPosition.y);
	        Vector3 f1Delta = new Vector3(touch1.deltaPosition.x, touch1.deltaPosition.y);
        
		    //Find the magnitude of the vector (the distance) between the touches in each frame.
		    float f0f1Dist = Vector3.Distance(touch0.position, touch1.position);
		    
			if( touch0.phase==TouchPhase.Moved && touch1.phase==TouchPhase.Moved )
			{
			    Vector3 f0Direction = f0Delta.normalized;      
			    Vector3 f1Direction = f1Delta.normalized;
			    
			    float dotProdOfFingerDirections = Vector3.Dot(f0Direction, f1Direction);
			    
			    // The dot product of unit vectors is the cosine of the angle between them. Below
			    // -0.7 means the fingers move more than about 134 degrees apart, a pinch rather
			    // than a two-finger drag.
			    if( dotProdOfFingerDirections < -0.7f ){
			      //Deltas are looking in opposite directions
				    
				    //Find the amount of distance that was moved.
				    float pinchDelta = f0f1Dist - lastf0f1Dist;
				    
				    //Make sure it moved a significant amount
				    if( Mathf.Abs( pinchDelta ) > 2 )
				    {
				            //Gestures are zooming in both ways
				            pinch(f0f1Dist, pinchDelta);
				    }
				    
			    }
			    //Remember the distance for the next frame.
			    lastf0f1Dist = f0f1Dist;
		
			    //The speed of zooming right now. We will simulate inertia while zooming.
		   		zoomSpeed *= 1-Time.deltaTime*10;
			    
			    //Tell the object the zooming right now, change its rotation speed.
			    setObjectIsZooming(true);
		    }
		    else{
		    	// Reached when the two touches are present but not both in the Moved phase.
		    	setObjectIsZooming(false);
		    }
		}
	}
	
	//Execute the pinch-zoom.
	public virtual void pinch(float f0f1Dist, float pinchDelta)
	{
		Vector3 currentScaleVector = transform.localScale;
		
		// The step is 1/25 of the current scale, so each call changes size by 4% of the current
		// value. For example, (1,1,1) grows to (1.04,1.04,1.04) or shrinks to (0.96,0.96,0.96).
		Vector3 diffVector = currentScaleVector/ZOOMING_SPEED;
		
		DLog.l( "CURRENT SCALE VECTOR: "+currentScaleVector+" -> "+pinchDelta, MethodInfo.GetCurrentMethod(), DLOG_ON );
		
		
				
		// lastf0f1Dist still holds the previous frame's distance here, because detectPinchZoom
		// updates it only after this call.
		if( f0f1Dist > lastf0f1Dist ){
			
			DLog.l( "Making object bigger", MethodInfo.GetCurrentMethod(), DLOG_ON );
			
			Vector3 newLocalScale = currentScaleVector + diffVector;
			// A step that would pass the limit is dropped whole rather than clamped. Scale can
			// therefore stop just short of 2x or 0.5x.
			if( !vectorIsOverLimit( newLocalScale, maxScale ) )
				transform.localScale = newLocalScale;
		} 
		else if ( f0f1Dist < lastf0f1Dist ){
			
			DLog.l( "Making object smaller", MethodInfo.GetCurrentMethod(), DLOG_ON );
			
			Vector3 newLocalScale = currentScaleVector - diffVector;
			if( !vectorIsUnderLimit( newLocalScale, minScale ) )
				transform.localScale = newLocalScale;
		}
		
		DLog.l( "FINAL SCALE VECTOR: "+transform.localScale, MethodInfo.GetCurrentMethod(), DLOG_ON );	
	}
	
	
	/// <summary>
	/// True if any component of v is greater than the matching component of limit.
	/// </summary>
	public virtual bool vectorIsOverLimit( Vector3 v, Vector3 limit )
	{
		Vector3 result = limit - v;
		bool isOverLimit = ( result.x < 0 );
		if( !isOverLimit ){ isOverLimit = ( result.y < 0 ); }
		if( !isOverLimit ){ isOverLimit = ( result.z < 0 ); }
		return isOverLimit;	
	}
	
	/// <summary>
	/// True if any component of v is less than the matching component of limit.
	/// </summary>
	public virtual bool vectorIsUnderLimit( Vector3 v, Vector3 limit )
	{
		Vector3 result = v - limit;
		bool isOverLimit = ( result.x < 0 );
		if( !isOverLimit ){ isOverLimit = ( result.y < 0 ); }
		if( !isOverLimit ){ isOverLimit = ( result.z < 0 ); }
		return isOverLimit;	
	}
	
	public virtual void Start ()
	{
		startingScale = transform.localScale;
		minScale = startingScale*0.5f;
		maxScale = startingScale*2.0f;
	}
	
	public virtual void Update ()
	{
		if(pinchZoomAllowed()){
			detectPinchZoom();
		}
	}
	
	/// <summary>
	/// Pinching is blocked only when the parent is on the layer named by
	/// NoPinchZoomAllowedLayerName. With no parent it is allowed. LayerMask.NameToLayer returns -1
	/// for an unknown layer name, which no real layer matches.
	/// </summary>
	private bool pinchZoomAllowed()
	{
		bool pinchZoomAllowed = true;
		if( gameObject.transform.parent != null ){
			GameObject parent = gameObject.transform.parent.gameObject;
			// Unity's bool conversion on GameObject is false for a destroyed object. In that case
			// pinching is refused.
			if( parent ){
				int NoPinchZoomAllowedLayerNameInt = LayerMask.NameToLayer(NoPinchZoomAllowedLayerName);
				pinchZoomAllowed = ( parent.layer != NoPinchZoomAllowedLayerNameInt );	
			}
			else{
				return false;
			}
		}
		return pinchZoomAllowed;
	}
}
