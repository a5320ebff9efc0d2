/*
 * Reports the device orientation with the flat positions filtered out, and answers yes/no
 * questions about it. getCorrectedOrientation reads Input.deviceOrientation and, when the device
 * lies face up or face down, returns the last non-flat value instead. Every predicate calls it, so
 * each query also updates that shared static memory.
 */
using UnityEngine;

public class OrientationUtils : MonoBehaviour
{

	/// <summary>
	/// Starts as Portrait, so a device that lies flat from launch reports Portrait.
	/// </summary>
	private static DeviceOrientation lastOrientation = DeviceOrientation.Portrait;

	public static DeviceOrientation getCorrectedOrientation ()
	{
		DeviceOrientation orientation = Input.deviceOrientation;

		// Any other reading, Unknown included, replaces the remembered value. For example,
		// LandscapeLeft followed by FaceUp returns LandscapeLeft both times.
		if (orientation == DeviceOrientation.FaceUp)
			orientation = lastOrientation;
		else if (orientation == DeviceOrientation.FaceDown)
			orientation = lastOrientation;
		else
			lastOrientation = orientation;

		return orientation;
	}

	public static bool isLandscape ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight;
	}

	public static bool isPortrait ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown;
	}

	public static bool isLandscapeRight ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.LandscapeRight;
	}

	public static bool isLandscapeLeft ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.LandscapeLeft;
	}

	public static bool isPortraitDefault ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.Portrait;
	}

	public static bool isPortraitUpsideDown ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.PortraitUpsideDown;
	}

	/// <summary>
	/// Pairs Portrait with LandscapeRight, while isNegativeOrientation pairs the other two. Unknown
	/// falls in neither group.
	/// </summary>
	public static bool isPositiveOrientation ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.LandscapeRight;
	}

	public static bool isNegativeOrientation ()
	{
		DeviceOrientation orientation = getCorrectedOrientation ();
		return orientation == DeviceOrientation.PortraitUpsideDown || orientation == DeviceOrientation.LandscapeLeft;
	}
}
