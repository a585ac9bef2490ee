/*
 * Lists seventeen named anchor choices, from single top, middle and bottom points to stretching
 * layouts.
 */
using UnityEngine;

public enum AnchorPresets {
	TopLeft,
	TopCenter,
	TopRight,

	MiddleLeft,
	MiddleCenter,
	MiddleRight,

	BottomLeft,
	BottonCenter,
	BottomRight,
    BottomStretch,

    VertStretchLeft,
	VertStretchRight,
	VertStretchCenter,

    HorStretchTop,
	HorStretchMiddle,
	HorStretchBottom,

	StretchAll
}
