/*
 * Four screen corners as enum values, each named vertical side first.
 */
using UnityEngine;

public enum Quadrant
{
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight
}
