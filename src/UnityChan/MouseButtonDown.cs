/*
 * Explicit values 0, 1 and 2 follow Unity's mouse button numbering for left, right and middle.
 */
namespace UnityChan
{
	enum MouseButtonDown
	{
		MBD_LEFT = 0,
		MBD_RIGHT = 1,
		MBD_MIDDLE = 2
	}
}
