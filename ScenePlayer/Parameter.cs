/*
 * Reads one named animatable value from effect parameters prefixed with its name, either as
 * constants or as one Envelope per component, and returns it for a given time. Type gives the
 * component count: 1 for a float and 3 for a vector or color.
 */
using System;
using System.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	public class Parameter
	{
		Effect	m_Effect;
		string	m_Name;
		int			m_Type;

		bool	m_HasEnv;
		Envelope[] m_Envelopes;

		float			m_FloatValue;
		Vector4		m_Vec4Value;

		private int GetInt(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			// Name plus suffix, e.g. "FogColor" and "Type" read "FogColor_Type".
			nameBuilder.Append(m_Name).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueInteger(param);
		}

		private bool GetBool(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append(m_Name).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueBoolean(param);
		}

		private float GetFloat(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append(m_Name).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueFloat(param);
		}

		private float[] GetFloatArray(string parameter, int count)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append(m_Name).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueFloatArray(param, count);
		}

		private Vector4 GetVec4(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append(m_Name).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueVector(param);
		}

		public Parameter(Effect effect, string name)
		{
			m_Effect = effect;
			m_Name = name;
			m_Type = GetInt("Type");
			m_HasEnv = GetBool("Envelope");

			if (m_HasEnv)
			{
				// One envelope per component, using the same Channel_<i>_KeyCount and
				// nine-floats-per-key layout as nodes.
				m_Envelopes = new Envelope[m_Type];
				for (int i=0;i<m_Type;i++)
				{
					StringBuilder	nameBuilder;

					nameBuilder = new StringBuilder();
					nameBuilder.Append("Channel_").Append(i).Append("_KeyCount");
					int numKeys = GetInt(nameBuilder.ToString());

					float[] envKeyData = new float[numKeys * 9];

					nameBuilder = new StringBuilder();
					nameBuilder.Append("Channel_").Append(i).Append("_Env");
					envKeyData = GetFloatArray(nameBuilder.ToString(), numKeys * 9);

					m_Envelopes[i] = new Envelope(numKeys, envKeyData);
				}
			}
			else
			{
				// Any other type without an envelope keeps the zero defaults of both value fields.
				if (m_Type == 1)
				{
					m_FloatValue = GetFloat("Value");
				}
				else if (m_Type == 3)
				{
					m_Vec4Value = GetVec4("Value");
				}
			}
		}

		public Vector4 GetValueVec4(float time)
		{
			if (m_HasEnv == false)
			{
				return m_Vec4Value;
			}

			// Needs at least three envelopes; w is 0 here, while a constant value keeps whatever w
			// was read from the effect.
			return new Vector4(
				m_Envelopes[0].Evaluate(time),
				m_Envelopes[1].Evaluate(time),
				m_Envelopes[2].Evaluate(time),
				0
			);
		}
		public float GetValueFloat(float time)
		{
			if (m_HasEnv == false)
			{
				return m_FloatValue;
			}

			return m_Envelopes[0].Evaluate(time);
		}
	}
}
