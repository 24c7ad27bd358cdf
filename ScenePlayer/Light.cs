using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	/// <summary>
	/// Summary description for Light.
	/// </summary>
	public class Light
	{
        private Microsoft.DirectX.Direct3D.Effect m_Effect;
		// lights in the exported file are treated differently than cameras and objects.
		// the diffuse color, spot radius, and other light parameters are read
		// through parameter wrappers.
		private int m_LightID;
		/// <summary>
		/// Type 2 is the only one that reads cone and edge angles; others skip those parameters,
		/// which stay null.
		/// </summary>
		private int m_Type; // 0 omni, 1, directional, 2 spot

		// need wrappers for this crap...
		private int		m_FalloffType;
		private Parameter m_ColorParam;
		private Parameter m_IntensityParam;
		private Parameter m_ConeAngleParam;
		private Parameter m_EdgeAngleParam;
		private Parameter m_FalloffParam;

		// these cache and set the values for device lights, so a shader can be
		// written to support opengl or direct3d lights in the same path...
		private int GetInt (string parameter)
		{
			// All light parameters are named "Light<ID>_<name>", so the ID must match the one used
			// in the effect file.
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueInteger (handle);
		}

		private Vector4 GetVector (string parameter)
		{
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueVector (handle);
		}

		private float GetFloat (string parameter)
		{
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueFloat (handle);
		}

		private void SetVector (string parameter, Vector4 vec)
		{
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			m_Effect.SetValue (handle, vec);
		}

		private void SetFloat (string parameter, float val)
		{
			string          fullParam = "Light" + m_LightID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			m_Effect.SetValue (handle, val);
		}

		private Node m_Node = null;
		private Node	m_Parent = null;
		private Node	m_Target = null;

		public Light (Microsoft.DirectX.Direct3D.Effect effect, int lightID, Scene scene)
		{
            m_Effect = effect;
            m_LightID = lightID;

			int				nodeId = GetInt ("NodeID");
			int				parentId = GetInt ("ParentID");
			int				targetId = GetInt ("TargetID");
			m_Node = scene.GetNode (nodeId);
			// if target or parent -1, then it's not needd
			if (parentId != 0)
			{
				// it means the parent was exported, get the node
				m_Parent = scene.GetNode (parentId);
			}

			if (targetId != 0)
			{
				// it means the target was exported, get the node
				m_Target = scene.GetNode (targetId);
			}

			// get the type
			m_Type = GetInt ("Type");

			// get the parameter handles...
			string		fullParam = "Light" + lightID + "_LightColor";
            m_ColorParam = new Parameter(effect, fullParam);
			fullParam = "Light" + lightID + "_LightIntensity";
            m_IntensityParam = new Parameter(effect, fullParam);

			// Cone and edge handles exist only for spot lights; Update reads them under the same
			// type check, so both tests must stay in step.
			if (m_Type == 2)
			{
				fullParam = "Light" + lightID + "_LightConeAngle";
				m_ConeAngleParam = new Parameter(effect,fullParam);
				fullParam = "Light" + lightID + "_LightEdgeAngle";
				m_EdgeAngleParam = new Parameter(effect,fullParam);
			}

			m_FalloffType = GetInt ("FalloffType");
			// Falloff type 0 creates no range parameter; Update reads it only for types 2 and 3.
			if (m_FalloffType != 0)
			{
				fullParam = "Light" + lightID + "_LightRange";
				m_FalloffParam = new Parameter(effect,fullParam);
			}
		}

		public void Update (float time)
		{
			// update the position of the parent
			// get the worldposition, convert the direction...
			Vector4 		worldPos = m_Node.GetPosition (time);
			SetVector ("Position", worldPos);

			// set the direction based upon whether or not this is a spot/direct or point light ...
			if (m_Target != null)
			{
				// A target makes the direction point from the light to the target; otherwise the
				// node's own direction is used.
				Vector4 	dir = m_Target.GetPosition (time) - worldPos;
				dir.Normalize ();
				SetVector ("Direction", dir);
			}
			else
			{
				// get the direction of the spot, etc
				Vector4		dir = m_Node.GetDirection (time);
				dir.Normalize ();
				SetVector ("Direction", dir);
			}

			// bring in the intensity and multiplty it into the diffuse color...
			float		intensity = m_IntensityParam.GetValueFloat (time);
			Vector4 	color = m_ColorParam.GetValueVec4 (time);
			// Diffuse and specular both get color scaled by intensity, so an intensity of 0 turns
			// the light off.
			SetVector ("Diffuse", color*intensity);
			SetVector ("Specular", color*intensity);

			if (m_Type == 2)
			{
				// get the cone and edge angle, and compute phi and theta
				float		coneAngle = m_ConeAngleParam.GetValueFloat (time);
				float		edgeAngle = m_EdgeAngleParam.GetValueFloat (time);
				float		theta = coneAngle;
				// Phi is the outer angle: cone plus the edge width on each side; a 30 cone with 5
				// edge gives theta 30, phi 40.
				float		phi = theta + 2*edgeAngle;
				SetFloat ("Theta", theta);
				SetFloat ("Phi", phi);
			}

			// if the falloff type is 1... then no falloff
			if (m_FalloffType == 2)
			{
				float		range = m_FalloffParam.GetValueFloat (time);
				// these are totally random numbers, can't wait until we can do falloff
				SetFloat ("Attenuation0", 0.0f);
				// Linear falloff scales with 1/range; a range of 10 gives a factor of 1, and a
				// range of 0 divides by zero.
				SetFloat ("Attenuation1", 10.0f/range);
				SetFloat ("Attenuation2", 0.0f);
				SetFloat ("Range", range);
			}
			else if (m_FalloffType == 3)
			{
				float		range = m_FalloffParam.GetValueFloat (time);
				// these are totally random numbers, can't wait until we can do falloff
				SetFloat ("Attenuation0", 0.0f);
				SetFloat ("Attenuation1", 0.0f);
				// Quadratic falloff uses 10/range squared; a range of 10 gives 0.1.
				SetFloat ("Attenuation2", 10.0f/range/range);
				SetFloat ("Range", range);
			}
			else // type 1
			{
				SetFloat ("Attenuation0", 1.0f);
				SetFloat ("Attenuation1", 0.0f);
				SetFloat ("Attenuation2", 0.0f);
				SetFloat ("Range", 10000);	// hmmm, that might matter...
			}
		}
	}
}
