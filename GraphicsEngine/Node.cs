using ScenePlayer;
using Microsoft.DirectX;
//<using> all must be described in project properties!
namespace GraphicsEngine
{
	/// <summary>
	/// Thin wrapper exposing a scene player node's transform at a given time.
	/// </summary>
	public class Node
	{
        // Members
		private ScenePlayer.Node m_Node;

		// Constructor
		internal Node(ScenePlayer.Node node)
		{
			m_Node = node;
		}

        public Matrix GetWorldTransform(float time)
        {
			// time is passed through unchanged to the scene node.
			return m_Node.GetWorldTransform(time);
        }

        public Vector3 GetPosition(float time)
        {
			return m_Node.GetPosition3(time);
        }

    } // class Node
} // namespace GraphicsEngine
