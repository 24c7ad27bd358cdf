/*
 * Animates a camera from six keyframed envelopes read out of the effect, and lets it be steered by
 * hand. The constructor loads the envelopes and evaluates them at time zero, so m_Translation and
 * m_Rotation are set before any other call. Move and Rotate then change those two matrices, and
 * GetTransfrom turns them into a view transform. A later Evaluate call overwrites both matrices,
 * which drops any Move or Rotate made before it.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace ScenePlayer
{
	/// <summary>
	/// Summary description for CameraController.
	/// </summary>
	public class CameraController
	{
		private Effect m_Effect;

		private ScenePlayer.Envelope[] m_Envelopes; // PosX, PosY, PosZ, Heading, Bank, Pitch
		private Matrix m_Rotation;
		private Matrix m_Translation;

		private int GetInt (string parameter)
		{
			// Every parameter name is prefixed here, so "PosX_KeyCount" is looked up as
			// "Camera_PosX_KeyCount".
			string          fullParam = "Camera" + "_" + parameter;

			EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueInteger (handle);
		}

		private float[] GetFloatArray (string parameter, int count)
		{
			string          fullParam = "Camera" + "_" + parameter;

			EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueFloatArray (handle, count);
		}

		public CameraController (Effect effect)
		{
			m_Effect = effect;
			// WHOA THIS IS NASTY
			// ok the render function plugs these from the effect file,
			// here they are again because I need the envelopes
			m_Envelopes = new ScenePlayer.Envelope[6];
			int numKeys = GetInt ("PosX_KeyCount");
			float[]	values = new float [9*numKeys];
			// Each key takes nine floats, which Envelope unpacks as value, time, span type and six
			// parameters, so numKeys*9 entries are read.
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

			Evaluate (0.0f);
		}

		public void Evaluate (float time)
		{
			m_Translation = Matrix.Translation (m_Envelopes[0].Evaluate (time), 
												m_Envelopes[1].Evaluate (time),
												m_Envelopes[2].Evaluate (time));

			// The array order differs from the argument order: index 3 feeds yaw, index 5 feeds
			// pitch and index 4 feeds roll.
			m_Rotation = Matrix.RotationYawPitchRoll (m_Envelopes[3].Evaluate (time), // heading = yaw
													  m_Envelopes[5].Evaluate (time), // pitch
													  m_Envelopes[4].Evaluate (time));// bank = roll
		}

		public void Move (float head, float up, float right)
		{
			// translate the position in local space
			Matrix		translation = Matrix.Translation (right, up, head);
			float		det = 0.0f;
			Matrix		temp = Matrix.Invert (ref det, m_Rotation);
			// Conjugating by the rotation turns the local offset t into the world offset
			// t*m_Rotation. For example, with a heading of 90°, Move(1,0,0) shifts the camera by
			// +1 along world X.
			translation = temp * translation * m_Rotation;
			m_Translation *= translation;
		}

		public void Rotate (float yaw, float pitch)
		{
			Matrix		rotation = Matrix.RotationYawPitchRoll (yaw, pitch, 0);
			// With DirectX row vectors the new yaw and pitch are applied first, so they turn the
			// camera about its own axes.
			m_Rotation = rotation * m_Rotation;

		}

		// use this in the vertex shader to transform objects
		public Matrix GetTransfrom ()
		{
			float		det = 0.0f;
			// The product equals the inverse of m_Rotation*m_Translation, the camera's world
			// transform; det only receives the determinant.
			return Matrix.Invert (ref det, m_Translation) * Matrix.Invert(ref det, m_Rotation);
		}
	}
}
