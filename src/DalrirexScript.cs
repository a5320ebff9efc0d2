/*
 * Shows the objects in ListOfObjects one after another, each for its own number of seconds, after
 * an initial delay. Start hides all of them. Once Time.time passes DelayInSeconds, Update shows
 * the first. It then hides the current object and shows the next whenever Time.time passes the
 * running total from getAccumulatedSeconds. The shown object can spin about its local X axis while
 * it is visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DalrirexScript : MonoBehaviour
{
	
	/// <summary>
	/// Parallel arrays indexed like ListOfObjects: SecondsPerObject and ObjectWillRotate need at
	/// least as many entries as ListOfObjects.
	/// </summary>
	public GameObject[] ListOfObjects;
	public float DelayInSeconds;
	public float[] SecondsPerObject;
	public bool[] ObjectWillRotate;
	public float RotationSpeed;

	
	private int currentObjIdx = 0;
	
	/// <summary>
	/// Three-state flag: 0 while waiting for the delay, 1 for the single frame that shows the first
	/// object, -1 afterwards.
	/// </summary>
	private int delayFinished = 0;
	private float accumTime = 0;
	

	
	
	// Update is called once per frame
	public virtual void Update ()
	{
		float seconds = Time.time;
		accumTime+=Time.deltaTime;
		
		if( delayFinished == 0 ){
			if( seconds>DelayInSeconds ){
				delayFinished = 1;
			}
			return;
		}
		else{
			if( delayFinished == 1 ){
				delayFinished = -1;
				ShowOrHideGameObject.showObject( ListOfObjects[0] );
			}

			// Time.time is compared with the sum of SecondsPerObject up to the current index. For
			// example, with {2, 3}, object 0 is hidden once Time.time passes 2 and object 1 once
			// it passes 5. DelayInSeconds is not added to this total.
			if( seconds>getAccumulatedSeconds() ){

				// When the last object is hidden, currentObjIdx equals Length and stays there, so
				// nothing else is shown or rotated.
				if( currentObjIdx < ListOfObjects.Length ){
					ShowOrHideGameObject.hideObject( ListOfObjects[currentObjIdx] );
	
					currentObjIdx++;
					
					if( currentObjIdx < ListOfObjects.Length ){
						ShowOrHideGameObject.showObject( ListOfObjects[currentObjIdx] );
					}
				}
			}
			
			//rotate an object? If rotation speed is equal 0, it won't rotate
			if( currentObjIdx < ListOfObjects.Length && ObjectWillRotate[currentObjIdx] ){
				Transform tr = ListOfObjects[currentObjIdx].transform;
				tr.Rotate( Vector3.right * Time.deltaTime * RotationSpeed);
			}
		}
		

	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		for( int i=0;i<ListOfObjects.Length;i++ ){
			ShowOrHideGameObject.hideObject( ListOfObjects[i] );
		}
	}
	
	public virtual IEnumerator waitToStart()
	{
		yield return new UnityEngine.WaitForSeconds( DelayInSeconds );
	}
	
	
	/// <summary>
	/// Adds SecondsPerObject[0..currentObjIdx] inclusive. Once every object has been shown it
	/// returns 0.
	/// </summary>
	public virtual float getAccumulatedSeconds()
	{
		float acumSeconds = 0;
		if( currentObjIdx < ListOfObjects.Length ){
			for( int i=0;i<=currentObjIdx;i++ ){
				acumSeconds+=SecondsPerObject[i];
			}			
		}
		return acumSeconds;
	}
}
