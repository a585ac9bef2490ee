/*
 * Nine pivot positions on a grid of top/middle/bottom by left/center/right.
 */
using UnityEngine;

public enum PivotPresets {
	TopLeft,
	TopCenter,
	TopRight,

	MiddleLeft,
	MiddleCenter,
	MiddleRight,

	BottomLeft,
	BottomCenter,
	BottomRight,
}
