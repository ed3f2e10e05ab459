/*
 * A two-value orientation choice, horizontal or vertical.
 */
namespace MiniLab
{
	public enum DirectionHV
	{
		horizontal,
		vertical
	}
}
