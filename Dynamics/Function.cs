/*
 * Common contract: a real function of x, read as a float, a bool or an int.
 */
namespace Dynamics
{
	public interface Function
	{
		float EvalF(float x);
		bool EvalB(float x);
		int EvalI(float x);

	}
}
