/*
 * Straight line from (X1,Y1) to (X2,Y2) on the half-open interval (X1, X2], zero outside, exposed
 * through the Function views.
 */
namespace Dynamics
{
	public class LinearInterpolator : Function
	{
		public float X1,X2,Y1,Y2;

		public LinearInterpolator(float x1,float x2,float y1,float y2)
		{
			this.X1 = x1;
			this.Y1 = y1;
			this.X2 = x2;
			this.Y2 = y2;
		}

		public float Eval(float x)
		{
			if (x>X1 && x<=X2) 
			{
				// Example (0,2,10,20) at x=1: u is 0.5, giving 15.
				float u = (x-X1)/(X2-X1);
				return (u*Y2 + (1.0f-u)*Y1);
			}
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
			return (int) Eval(x);
		}


	}
}
