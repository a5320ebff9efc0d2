using UnityEngine;

public enum TouchDirection
{
	LeftToRight,
	RightToLeft,
	BottomToTop,
	TopToBottom
}
