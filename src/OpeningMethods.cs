/*
 * Three ways to trigger opening: collision, key press or touch.
 */
using UnityEngine;

public enum OpeningMethods {
	OpenOnCollision,
	OpenOnKeyPress,
	OpenOnTouch
}
