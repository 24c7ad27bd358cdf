/*
 * Quadratic decay pulse from H just after x to 0 at x+decay, zero elsewhere.
 */
namespace Dynamics
{
	public class TapFunction : Function
	{
		private LinearInterpolator f;
		private float H;

		public TapFunction(float x, float decay, float h)
		{
			f =  new LinearInterpolator(x, x+decay, 1.0f, 0.0f);
			this.H = h;
		}

		public float Eval(float x)
		{
			float u = f.EvalF(x);
		
			// With decay 2 and h 4, one unit after x gives 0.25·4 = 1.
			return (u*u*H);
			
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
