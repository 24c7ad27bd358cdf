/*
 * Stores float keys sorted by time and evaluates a cubic Hermite spline through them, holding the
 * first value before the first key and the last value at or after the last key.
 */
using System.Collections;

namespace Dynamics
{
	/// <summary>
	///  Cubic Hermite spline based envelope
	/// </summary>
	public class Envelope
	{
		System.Collections.SortedList m_Keys;

		public Envelope()
		{
			m_Keys = new SortedList();
		}

		public void AddKey(float time, float val)
		{
			EnvKey key = new EnvKey();
			key.Time = time;
			key.Value = val;
			m_Keys.Add(time, key);
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Count==0) return 0.0f;

			EnvKey prev = (EnvKey) m_Keys.GetByIndex(0);
			if (time < prev.Time) return prev.Value;
			EnvKey next = null;
			for(int i=1; i<m_Keys.Count;i++)
			{
				next = (EnvKey) m_Keys.GetByIndex(i);
				
				if (next.Time > time)
				{
					
					// Example with only keys (0,0) and (1,1) at time 0.5: u is 0.5, both tangents
					// are 0, h00 and h10 are 0.5, and the result is 0.5.
					float u = (time-prev.Time) / (next.Time-prev.Time);
					float u2 = u*u;
					float u3 = u*u2;

					//Cubic Hermite interpolation
					float h00 = 2.0F*u3-3.0F*u2+1.0F;
					float h10 = -2*u3+3*u2;
					float h01 = u3-2*u2+u;
					float h11 = u3-u2;

					//tanget
					float Gn;

					// Gn is the tangent at prev: half the slope across its neighbours, scaled by
					// the segment length, and zero at the first key; Gn1 mirrors it at next and is
					// zero at the last key.
					if (i==1)
						Gn = 0;
					else
						Gn = 0.5F*(next.Value-((EnvKey)m_Keys.GetByIndex(i-2)).Value)/(next.Time-((EnvKey)m_Keys.GetByIndex(i-2)).Time)*(next.Time-prev.Time);

					//tanget
					float Gn1;
					if (i==m_Keys.Count-1)
						Gn1 = 0;
					else
						Gn1 = 0.5F*(((EnvKey)m_Keys.GetByIndex(i+1)).Value-prev.Value)/(((EnvKey)m_Keys.GetByIndex(i+1)).Time-prev.Time)*(next.Time-prev.Time);

					//interpolated value
					return ((prev.Value*h00 + next.Value*h10 + Gn*h01 + Gn1*h11));
					
				   
				}

				prev = next;
			
			}

			if (next != null)
				return next.Value;
			else return prev.Value;



		}

	}

	class EnvKey
	{
		public float Time;
		public float Value;
	}

}
