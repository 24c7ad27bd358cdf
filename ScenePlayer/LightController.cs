/*
 * Rebuilds a light's animation from nine keyframed envelopes stored in the effect, and evaluates
 * them on demand into a world position and a direction. Each parameter name carries the light's
 * number, so several lights can share one effect. No result is kept between calls: each Evaluate
 * method reads the envelopes again at the time it is given.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	/// <summary>
	/// Summary description for LightController.
	/// </summary>
	public class LightController
	{
		private Effect m_Effect;

		private int m_LightID;
		private ScenePlayer.Envelope[] m_Envelopes; // PosX, PosY, PosZ, Heading, Bank, Pitch,
													// ScaleX, ScaleY, ScaleZ

		private int GetInt (string parameter)
		{
			// For light 3, "PosX_KeyCount" becomes "Light3_PosX_KeyCount".
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueInteger (handle);
		}

		private float[] GetFloatArray (string parameter, int count)
		{
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueFloatArray (handle, count);
		}

		public LightController (Effect effect, int LightID)
		{
            m_Effect = effect;
			m_LightID = LightID;
			// WHOA THIS IS NASTY
			// ok the render function plugs these from the effect file,
			// here they are again because I need the envelopes
			// Need wrappers for all this crap...
			m_Envelopes = new ScenePlayer.Envelope[9];
			int numKeys = GetInt ("PosX_KeyCount");
			float[]	values = new float [9*numKeys];
			// The key count decides how many floats are read, nine per key, which is the layout
			// Envelope expects. An envelope built from a count of zero evaluates to 0.
			values = GetFloatArray ("PosX_Env", numKeys*9);
			m_Envelopes[0] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("PosY_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("PosY_Env", numKeys*9);
			m_Envelopes[1] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("PosZ_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("PosZ_Env", numKeys*9);
			m_Envelopes[2] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("Heading_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("Heading_Env", numKeys*9);
			m_Envelopes[3] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("Bank_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("Bank_Env", numKeys*9);
			m_Envelopes[4] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("Pitch_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("Pitch_Env", numKeys*9);
			m_Envelopes[5] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("ScaleX_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("ScaleX_Env", numKeys*9);
			m_Envelopes[6] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("ScaleY_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("ScaleY_Env", numKeys*9);
			m_Envelopes[7] = new ScenePlayer.Envelope (numKeys, values);

			numKeys = GetInt ("ScaleZ_KeyCount");
			values = new float[9*numKeys];
			values = GetFloatArray ("ScaleZ_Env", numKeys*9);
			m_Envelopes[8] = new ScenePlayer.Envelope (numKeys, values);
		}

		public Vector4 EvaluatePosition (float time)
		{
			// W is 1, so the result acts as a point under a 4x4 transform.
			return new Vector4 (m_Envelopes[0].Evaluate (time),
								m_Envelopes[1].Evaluate (time),
								m_Envelopes[2].Evaluate (time),1);
		}

		// gives direction vector for the light
		public Vector4 EvaluateDirection (float time)
		{
			// The vector only carries the angles from envelopes 3, 4 and 5, in that order, into
			// the yaw, pitch and roll arguments below; its W plays no part.
			Vector4  dir = new Vector4 (m_Envelopes[3].Evaluate (time),
											m_Envelopes[4].Evaluate (time),
											m_Envelopes[5].Evaluate (time),1);
			// convert that to a direction vector
			// rotate the vector
			Matrix		rot = Matrix.RotationYawPitchRoll (dir.X, dir.Y, dir.Z);

			// The forward axis +Z, with W 0 so that it stays a direction, is rotated into the
			// light's direction. When all angles are zero the result is (0,0,1,0), and a heading
			// of π/2 on its own gives (1,0,0,0).
			Vector4 dirVector = new Vector4 (0, 0, 1, 0);
			dirVector.Transform (rot);
			return dirVector;
		}
	}
}
