/*
 * Animates an RGB colour as three independent spline envelopes keyed at shared times; Evaluate
 * samples each channel and clamps it to the range 0 to 1.
 */
using Microsoft.DirectX;

namespace Dynamics
{
	public class ColorEnvelope
	{
		Envelope m_Red;
		Envelope m_Green;
		Envelope m_Blue;

		public ColorEnvelope()
		{
			m_Red = new Envelope();
			m_Green = new Envelope();
			m_Blue = new Envelope();
		}


		public void AddKey(float time, float red, float green, float blue)
		{
			m_Red.AddKey(time, red);
			m_Green.AddKey(time, green);
			m_Blue.AddKey(time, blue);

		}

		public Microsoft.DirectX.Vector3 Evaluate(float time)
		{
			Vector3 colour = new Vector3(m_Red.Evaluate(time), m_Green.Evaluate(time), m_Blue.Evaluate(time));
			// Spline overshoot between keys can leave the range; X, Y and Z hold red, green and
			// blue.
			if (colour.X < 0.0f)
				colour.X =0.0f;
			if (colour.X > 1.0f)
				colour.X =1.0f;
			if (colour.Y < 0.0f)
				colour.Y =0.0f;
			if (colour.Y > 1.0f)
				colour.Y =1.0f;
			if (colour.Z < 0.0f)
				colour.Z =0.0f;
			if (colour.Z > 1.0f)
				colour.Z =1.0f;
			return colour;
		}
	}
}
