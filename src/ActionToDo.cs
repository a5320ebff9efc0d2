/*
 * Four movement directions (left, right, up and down) as enum values.
 */
using UnityEngine;

public enum ActionToDo
{
	MoveLeft,
	MoveRight,
	MoveUp,
	MoveDown
}
