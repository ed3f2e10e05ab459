/*
 * Three-value text alignment that Selector passes, with its font settings, to the text helpers.
 */
namespace MiniLab
{
	public enum DirectionLCR
	{
		left,
		center,
		right
	}
}
