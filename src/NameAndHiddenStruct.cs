/*
 * Holds a mutable name and hidden flag through getters and setters. The class does no validation
 * and never acts on the flag itself.
 */
using UnityEngine;
using System;

[Serializable]
public class NameAndHiddenStruct
{
	private String nameField;
	private Boolean isHiddenField;
	
	public NameAndHiddenStruct(String newName, Boolean hidden)
	{
		nameField = newName;
		isHiddenField = hidden;
	}
	
	virtual public void setName(String newName)
	{
		nameField = newName;
	}
	
	virtual public String getName()
	{
		return nameField;
	}
	
	virtual public void setHidden(Boolean hidden)
	{
		isHiddenField = hidden;
	}
	
	virtual public bool isHidden()
	{
		return isHiddenField;
	}
}
