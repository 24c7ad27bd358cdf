/*
 * Sums the outputs of a list of Function objects at x, optionally clamps the sum to [Low, High],
 * and exposes it through the Function views.
 */
using System.Collections;

namespace Dynamics
{
	public class CompositeFunction : Function
	{
		public System.Collections.ArrayList Functions;
		public bool Clamp;
		public float Low;
		public float High;

		public CompositeFunction()
		{
			Functions = new ArrayList();
			Clamp = false;
		}

		public CompositeFunction(float low, float high)
		{
			Functions = new ArrayList();
			Clamp = true;
			Low = low;
			High = high;

		}

		private float Eval(float x)
		{
			float sum = 0.0F;
			// Each element must implement Function or the loop cast throws; an empty list sums to
			// 0.
			foreach (Function func in Functions)
			{
				sum += func.EvalF(x);
			}

			if (Clamp)
			{
				// Parts 0.8 and 0.6 clamped to 0..1 give 1.
				if (sum > High) return High;
				if (sum < Low) return Low;
			}

			return sum;

		}

		public float EvalF(float x)
		{
			return Eval(x);
		}

		public bool EvalB(float x)
		{
			if (Eval(x)>0.5f)
				return true;
			else return false;
		}

		public int EvalI(float x)
		{
			return (int) Eval(x);
		}

		
	}
	
}
