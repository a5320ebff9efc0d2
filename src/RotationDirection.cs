/*
 * Two rotation senses, left and right, as enum values.
 */
using UnityEngine;

public enum RotationDirection
{
	Left,
	Right
}
