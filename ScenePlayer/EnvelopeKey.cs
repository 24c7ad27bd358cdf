/*
 * Holds one envelope key: its value, its time, its span type and six unnamed parameters, which
 * SetValues fills in that order.
 */
namespace ScenePlayer
{
	public class EnvelopeKey
	{
		public float	Value;
		public float	Time;
		public float	P1, P2, P3, P4, P5, P6;
		public int		SpanType;

		public EnvelopeKey ()
		{
		}

		public void SetValues (float keyValue, float time, int spanType, float p1, float p2, float p3, float p4, float p5, float p6)
		{
			Value = keyValue;
			Time = time;
			SpanType = spanType;
			P1 = p1;// these have no names yet..
			P2 = p2;
			P3 = p3;
			P4 = p4;
			P5 = p5;
			P6 = p6;
		}
	}
}
