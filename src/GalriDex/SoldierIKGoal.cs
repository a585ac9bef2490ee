/*
 * Picks which hand, left or right, an IK goal refers to.
 */
namespace GalriDex
{
	public enum SoldierIKGoal
	{
		LeftHand,
		RightHand
	}
}
