/*
 * Declares one contract: a Load method that takes no arguments and returns nothing.
 */
namespace MiniLab
{
	public interface BenchLoader
	{
		void Load ();
	}
}
