/*
 * Pairs a GameObject with a Vector3 starting position through plain getters and setters. The class
 * does no checks and never moves the object itself.
 */
using UnityEngine;
using System;

[Serializable]
public class GameObjectAndStartingPosition
{
	private GameObject gameObj;
	private Vector3 startingPos;
	
	public GameObjectAndStartingPosition(GameObject gobj, Vector3 startPos)
	{
		gameObj = gobj;
		startingPos = startPos;
	}
	
	virtual public void setGameObject(GameObject gobj)
	{
		gameObj = gobj;
	}
	
	virtual public void setStartingPos(Vector3 startPos)
	{
		startingPos = startPos;
	}
	
	virtual public GameObject getGameObject()
	{
		return gameObj;
	}
	
	virtual public Vector3 getStartingPosition()
	{
		return startingPos;
	}
}
