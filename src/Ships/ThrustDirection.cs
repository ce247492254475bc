/*
 * Declares the four thrust directions: forward, backward, left and right.
 */
namespace PewEngine.Ships
{
	public enum ThrustDirection
	{
		Forward,
		Backward,
		Left,
		Right
	}
}
