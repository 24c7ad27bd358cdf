using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	/// <summary>
	/// This class represents a model for a scene
	/// </summary>
	public class Model
	{
        private Microsoft.DirectX.Direct3D.Effect m_Effect;

		private int		m_ObjectID;

		private Microsoft.DirectX.Direct3D.Mesh m_Mesh;
		private string m_XFile;

		// shader data
		// the effect file has all sorts of data about what passes... but just render everything for now..
		private int			m_NumPasses;
		private int[] 		m_AttributeIDs;	// all the possible materials...
		private int[]		m_PassIndices;
		private Microsoft.DirectX.Direct3D.Device		m_Device;

		// some caches for shader data
		private int GetInt (string parameter)
		{
			// Model parameters are named "Obj<ID>_<name>"; per pass entries become
			// "Obj<ID>_Pass<i>_Number" and "_AttributeID".
			string          fullParam = "Obj" + m_ObjectID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueInteger (handle);
		}

		private float GetFloat (string parameter)
		{
			string          fullParam = "Obj" + m_ObjectID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
            return m_Effect.GetValueFloat(handle);
		}
        

		private string GetString (string parameter)
		{
			string          fullParam = "Obj" + m_ObjectID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			return m_Effect.GetValueString (handle);
		}

		private void SetMatrix (string parameter, Matrix matrix)
		{
			string          fullParam = "Obj" + m_ObjectID + "_" + parameter;

			Microsoft.DirectX.Direct3D.EffectHandle	handle = m_Effect.GetParameter (null, fullParam);
			m_Effect.SetValue (handle, matrix);
		}
        
        private Node m_Node = null;
        private Node m_Parent = null;

		/// <summary>
		/// Model constructor
		/// </summary>
		public Model (Microsoft.DirectX.Direct3D.Effect effect, int ObjectID, Device device, Scene scene)
		{
            m_Effect = effect;
			m_ObjectID = ObjectID;
			m_Device = device;

			m_XFile = GetString ("XFile");

            // The stream is finished by Done after the mesh load, so the mesh must be read fully
            // before that call.
            System.IO.Stream stream = FileSystem.FileSystem.GetStream(m_XFile);
            m_Mesh = Microsoft.DirectX.Direct3D.Mesh.FromStream(stream, MeshFlags.Managed, m_Device);
            FileSystem.FileSystem.Done();

			// get all the shader info
			m_NumPasses = this.GetInt ("Passes");
			// Pass index and attribute id arrays are parallel: entry i draws subset
			// AttributeIDs[i] with pass PassIndices[i].
			m_AttributeIDs = new int [m_NumPasses];
			m_PassIndices = new int [m_NumPasses];
			for (int i=0; i<m_NumPasses; i++)
			{
				string		fullParam = "Pass" + i + "_Number";
				m_PassIndices [i] = this.GetInt (fullParam);
				fullParam = "Pass" + i + "_AttributeID";
				m_AttributeIDs [i] = this.GetInt (fullParam);
			}

            int nodeId = GetInt("NodeID");
            int parentId = GetInt("ParentID");
            m_Node = scene.GetNode(nodeId);
            // A parent id of 0 means no parent node was exported.
            if (parentId != 0)
            {
                m_Parent = scene.GetNode(parentId);
            }
		}
        
		/// <summary>
		/// 
		/// </summary>
		public void Render ()
		{
			// render the model using the parameters in the shader file
			// set all the effect file data...
			for (int i=0; i<m_NumPasses; i++)
			{
				// Selects the pass before drawing so each subset uses its own pass; the order
				// follows the effect's list.
				m_Effect.Pass (m_PassIndices [i]);

				m_Mesh.DrawSubset (m_AttributeIDs [i]);
			}
		}

		public void Update (float time)
		{
			// this sets the world transform for the current model

			Matrix modelMatrix = m_Node.GetWorldTransform (time);
			// Sets the world matrix each frame from the node at this time; it must run before
			// Render for the frame to match.
			SetMatrix ("Transform", modelMatrix);
		}
	}
}
