/*
 * Loads one animated scene node from effect parameters named Node_<n>_..., turns each channel's
 * key data into an Envelope, and evaluates those channels over time into positions, directions and
 * matrices. Channels 0-2 hold translation, 3-5 yaw, pitch and roll, and 6-8 scale, as
 * GetWorldTransform combines them. The constructor only reads ParentID, so PostUpdate must run
 * after every node of the scene exists to turn that ID into a Parent reference. World matrices are
 * computed recursively up the parent chain, and each node caches the one for the last time asked.
 */
using System.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	public class Node
	{
		Effect	m_Effect;
		public int			ID;
		public int			ParentID;
		public Node			Parent;
		int						m_NodeNum;
		int						m_NumEnvelopes;
		Envelope[]		m_Envelopes;
		/// <summary>
		/// Time of the world matrix held in m_CacheTransform; it starts at -1 so the first query at
		/// any non-negative time computes the matrix.
		/// </summary>
		float					m_CacheTime;
		Matrix				m_CacheTransform;

		/// <summary>
		/// Builds the full effect parameter name from the node index, e.g. node 3 and "ID" read
		/// "Node_3_ID".
		/// </summary>
		private int GetInt(string parameter)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append("Node_").Append(m_NodeNum).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueInteger(param);
		}

		private float[] GetFloatArray(string parameter, int count)
		{
			StringBuilder nameBuilder = new StringBuilder();
			nameBuilder.Append("Node_").Append(m_NodeNum).Append("_").Append(parameter);

			EffectHandle param = m_Effect.GetParameter(null, nameBuilder.ToString());
			return m_Effect.GetValueFloatArray(param, count);
		}

		public Node(Effect effect, int NodeNum)
		{
			m_Effect = effect;
			m_NodeNum = NodeNum;

			ID = GetInt("ID");
			ParentID = GetInt("ParentID");

			m_NumEnvelopes = GetInt("ChannelCount");

			m_Envelopes = new Envelope[m_NumEnvelopes];

			for (int i=0;i<m_NumEnvelopes;i++)
			{
				StringBuilder	nameBuilder;

				nameBuilder = new StringBuilder();
				nameBuilder.Append("Channel_").Append(i).Append("_KeyCount");
				int numKeys = GetInt(nameBuilder.ToString());

				// Each key takes nine floats, so 4 keys read 36 values; this array is replaced by
				// the one GetFloatArray returns.
				float[] envKeyData = new float[numKeys * 9];

				nameBuilder = new StringBuilder();
				nameBuilder.Append("Channel_").Append(i).Append("_Env");
				envKeyData = GetFloatArray(nameBuilder.ToString(), numKeys * 9);

				m_Envelopes[i] = new Envelope(numKeys, envKeyData);
			}
			m_CacheTransform = Matrix.Identity;
			m_CacheTime = -1.0f;
		}

		public void PostUpdate(Scene scene)
		{
			// A ParentID of 0 marks a root node; otherwise the first node with that ID becomes
			// Parent, which stays null if none matches.
			if (ParentID != 0)
			{
				Parent = scene.GetNode(ParentID);
			}
			else
			{
				Parent = null;
			}
		}

		public Vector4 GetPosition(float time)
		{
			// Local translation with w=1, so transforming by the parent's world matrix moves,
			// rotates and scales it into world space; the node's own rotation and scale don't move
			// its own origin.
			Vector4 position = new Vector4(m_Envelopes[0].Evaluate(time), m_Envelopes[1].Evaluate(time), m_Envelopes[2].Evaluate(time), 1.0f);

			if (Parent != null)
			{
				Matrix world = Parent.GetWorldTransform(time);
				position.Transform(world);
				return position;
			}
			else
			{
				return position;
			}
		}
		
		// Same as GetPosition except returns Vector3 rather than Vector4
		public Vector3 GetPosition3(float time)
		{
			Vector3 position = new Vector3(m_Envelopes[0].Evaluate(time), m_Envelopes[1].Evaluate(time), m_Envelopes[2].Evaluate(time));

			if (Parent != null)
			{
				Matrix world = Parent.GetWorldTransform(time);
				position.TransformCoordinate(world);
				return position;
			}
			else
			{
				return position;
			}
		}
		public Vector3 GetRotation(float time)
		{
			Vector3 rotation = new Vector3(m_Envelopes[3].Evaluate(time), m_Envelopes[4].Evaluate(time), m_Envelopes[5].Evaluate(time));
			return rotation;
		}
		public Vector3 GetScale(float time)
		{
			Vector3 scale = new Vector3(m_Envelopes[6].Evaluate(time), m_Envelopes[7].Evaluate(time), m_Envelopes[8].Evaluate(time));
			return scale;
		}
		public float Evaluate(float time, int channel)
		{
			return m_Envelopes[channel].Evaluate(time);
		}
		public Vector4 GetDirection(float time)
		{
			if (Parent != null)
			{
				Vector4 baseRotation = new Vector4(m_Envelopes[3].Evaluate(time), m_Envelopes[4].Evaluate(time), m_Envelopes[5].Evaluate(time), 1.0f);

				Matrix rotation = Matrix.RotationYawPitchRoll(baseRotation.X, baseRotation.Y, baseRotation.Z);

				Matrix world = Parent.GetWorldTransform(time);

				rotation *= world;

				// Forward axis +Z with w=0, so the translation row of the matrix is ignored and
				// only rotation, plus any scale in the parent's matrix, changes it.
				Vector4 look = new Vector4(0, 0, 1, 0);
				look.Transform(rotation);

				return look;
			}
			else
			{
				Vector4 baseRotation = new Vector4(m_Envelopes[3].Evaluate(time), m_Envelopes[4].Evaluate(time), m_Envelopes[5].Evaluate(time), 1.0f);

				Matrix rotation = Matrix.RotationYawPitchRoll(baseRotation.X, baseRotation.Y, baseRotation.Z);
				Vector4 look = new Vector4(0, 0, 1, 0);
				look.Transform(rotation);

				return look;
			}
		}
		public Matrix GetViewTransform(float time)
		{
			Matrix view = GetWorldTransform(time);
			// Inverting the node's world matrix gives a view matrix that looks from the node's
			// origin along its own axes.
			view.Invert();
			return view;
		}

		public Matrix GetViewTransformTarget(float time, Node target)
		{
			Vector3 myPos = new Vector3(0,0,0);
			myPos.TransformCoordinate(GetWorldTransform(time));

			Vector3 targetPos = new Vector3(0,0,0);
			targetPos.TransformCoordinate(target.GetWorldTransform(time));

			// Flattening Y gives a horizontal axis toward the target; channel 5 (roll) spins the
			// up vector about that axis before LookAtLH, so a roll of 0 leaves up as +Y.
			Vector3 dest = targetPos - myPos;
			dest.Y = 0;

			Matrix roll = Matrix.RotationAxis(dest, m_Envelopes[5].Evaluate(time));
			Vector3 up = new Vector3(0, 1, 0);
			up.TransformNormal(roll);

			Matrix view = Matrix.LookAtLH(myPos, targetPos, up);

			return view;
		}

		public Matrix GetWorldTransform(float time)
		{
			// Exact float equality: the matrix is computed once per time and reused when children
			// and several getters ask for the same time.
			if (m_CacheTime == time)
			{
				return m_CacheTransform;
			}
			if (Parent != null)
			{
				// Nodes with fewer than nine channels skip scale and with fewer than six skip
				// rotation, but channels 0-2 are always read, so a node needs at least three. With
				// row vectors the product applies scale, then rotation, then translation, then the
				// parent's world matrix.
				Matrix localTransform = Matrix.Identity;
				if (m_Envelopes.Length >= 9)
				{
					localTransform *= Matrix.Scaling(
						m_Envelopes[6].Evaluate(time),
						m_Envelopes[7].Evaluate(time),
						m_Envelopes[8].Evaluate(time)
					);
				}
				if (m_Envelopes.Length >= 6)
				{
					localTransform *= Matrix.RotationYawPitchRoll(
						m_Envelopes[3].Evaluate(time),
						m_Envelopes[4].Evaluate(time),
						m_Envelopes[5].Evaluate(time)
					);
				}
				localTransform *= Matrix.Translation(
					m_Envelopes[0].Evaluate(time),
					m_Envelopes[1].Evaluate(time),
					m_Envelopes[2].Evaluate(time)
				);
				Matrix	parentTransform = Parent.GetWorldTransform(time);
				m_CacheTransform = localTransform * parentTransform;
				m_CacheTime = time;
				return m_CacheTransform;
			}
			else
			{
				// The same local matrix as in the parent branch, used directly as the world matrix
				// for a root node.
				Matrix localTransform = Matrix.Identity;
				if (m_Envelopes.Length >= 9)
				{
					localTransform *= Matrix.Scaling(
						m_Envelopes[6].Evaluate(time),
						m_Envelopes[7].Evaluate(time),
						m_Envelopes[8].Evaluate(time)
					);
				}
				if (m_Envelopes.Length >= 6)
				{
					localTransform *= Matrix.RotationYawPitchRoll(
						m_Envelopes[3].Evaluate(time),
						m_Envelopes[4].Evaluate(time),
						m_Envelopes[5].Evaluate(time)
					);
				}
				localTransform *= Matrix.Translation(
					m_Envelopes[0].Evaluate(time),
					m_Envelopes[1].Evaluate(time),
					m_Envelopes[2].Evaluate(time)
				);
				m_CacheTransform = localTransform;
				m_CacheTime = time;
				return m_CacheTransform;
			}
		}
	}
}
