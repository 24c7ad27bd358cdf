/*
 * Builds an object's world matrix from nine scalar animation tracks held as parameters of a
 * Direct3D effect. The constructor reads each track's key count and key data by composed parameter
 * name and wraps them in Envelope objects at fixed slots. Evaluate then samples every slot at one
 * time and combines scale, rotation and translation into a single matrix. The effect must already
 * hold all eighteen parameters for the given object ID when the controller is constructed.
 */
using System.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	/// <summary>
	/// Reads nine fixed envelopes for object Obj&lt;ID&gt;: PosX/Y/Z, Heading, Bank, Pitch,
	/// ScaleX/Y/Z. Each has &lt;name&gt;_KeyCount keys of 9 floats.
	/// </summary>
	public class ObjectController
	{
		/// <summary>
		/// Only the constructor's reads use it; Evaluate works from the cached envelopes.
		/// </summary>
		Effect		m_Effect;
		int				m_ObjectID;
		/// <summary>
		/// Slot layout: 0-2 position X/Y/Z, 3 heading, 4 bank, 5 pitch, 6-8 scale X/Y/Z; Evaluate
		/// depends on these exact indices.
		/// </summary>
		Envelope[]	m_Envelopes;

		/// <summary>
		/// Composes the full name, e.g. object 3 with "PosX_KeyCount" gives "Obj3_PosX_KeyCount";
		/// the null parent makes it a top-level parameter lookup.
		/// </summary>
		private int GetInt(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append("Obj").Append(m_ObjectID).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());

			return m_Effect.GetValueInteger(param);
		}

		/// <summary>
		/// Same naming as GetInt; count is how many floats to read from the array parameter.
		/// </summary>
		private float[] GetFloatArray(string parameter, int count)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append("Obj").Append(m_ObjectID).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());

			return m_Effect.GetValueFloatArray(param, count);
		}

		public ObjectController(Effect effect, int ObjectID)
		{
			m_Effect = effect;
			m_ObjectID = ObjectID;

			m_Envelopes = new Envelope[9];
			int numKeys;
			float[] envKeyData;

			// Each track's count is read before its data because it sets the read length: 4 keys
			// means 4*9 = 36 floats.
			numKeys = GetInt("PosX_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("PosX_Env", numKeys*9);
			m_Envelopes[0] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("PosY_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("PosY_Env", numKeys*9);
			m_Envelopes[1] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("PosZ_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("PosZ_Env", numKeys*9);
			m_Envelopes[2] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("Heading_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("Heading_Env", numKeys*9);
			// Heading, Bank and Pitch go into slots 3-5. Evaluate passes heading as yaw, pitch as
			// pitch and bank as roll.
			m_Envelopes[3] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("Bank_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("Bank_Env", numKeys*9);
			m_Envelopes[4] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("Pitch_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("Pitch_Env", numKeys*9);
			m_Envelopes[5] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("ScaleX_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("ScaleX_Env", numKeys*9);
			m_Envelopes[6] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("ScaleY_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("ScaleY_Env", numKeys*9);
			m_Envelopes[7] = new Envelope(numKeys, envKeyData);

			numKeys = GetInt("ScaleZ_KeyCount");
			envKeyData = new float[numKeys*9];
			envKeyData = GetFloatArray("ScaleZ_Env", numKeys*9);
			m_Envelopes[8] = new Envelope(numKeys, envKeyData);
		}

		/// <summary>
		/// The same time goes to all nine envelopes, so every channel is sampled at one instant.
		/// </summary>
		public Matrix Evaluate(float time)
		{
			Matrix translation = Matrix.Translation(
				m_Envelopes[0].Evaluate(time),
				m_Envelopes[1].Evaluate(time),
				m_Envelopes[2].Evaluate(time)
			);
			
			Matrix rotation = Matrix.RotationYawPitchRoll(
				m_Envelopes[3].Evaluate(time),
				m_Envelopes[5].Evaluate(time),
				m_Envelopes[4].Evaluate(time)
			);
			
			Matrix scale = Matrix.Scaling(
				m_Envelopes[6].Evaluate(time),
				m_Envelopes[7].Evaluate(time),
				m_Envelopes[8].Evaluate(time)
			);

			// Scale, then rotation, then translation, as in Node, so the scale is along the
			// object's own axes.
			return scale * rotation * translation;
		}
	}
}
