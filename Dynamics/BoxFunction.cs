/*
 * Rectangular pulse of height H on the half-open interval (X1, X2], zero elsewhere, exposed
 * through the Function views.
 */
namespace Dynamics
{
	public class BoxFunction : Function
	{
		public float X1,X2,H;

		public BoxFunction(float x1,float x2,float h)
		{
			this.X1 = x1;
			this.X2 = x2;
			this.H = h;
			
		
		}

		public float Eval(float x)
		{
			// x equal to X1 gives 0.
			if (x>X1 && x<=X2) return H;
			else return 0.0F;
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
			// Truncates, so heights below 1 give 0.
			return (int) Eval(x);
		}


	}
}
