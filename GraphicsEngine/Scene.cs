using System;
using System.IO;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using ScenePlayer;


namespace GraphicsEngine
{
	/// <summary>
	/// Wraps a ScenePlayer scene loaded from an effect file. If loading fails or the file does not
	/// declare Content = 1, the constructor returns early and m_Scene stays null, so every later
	/// call on this object throws.
	/// </summary>
	public class Scene
	{
		/// <summary>
		/// Constructor. Will load the specified scene.
		/// </summary>
		/// <param name="FileName">Name of scene file to load.</param>
		public Scene(string FileName)
		{
			// The pool is created before loading so the scene effect shares parameters through it.
			m_EffectPool = new EffectPool();

			Effect fx;
			try
			{
				Stream file = FileSystem.FileSystem.GetStream(FileName);
				fx = Effect.FromStream(Graphics.D3D_Device, file, null, 0, m_EffectPool);
				// Done is only reached when FromStream succeeds; an exception skips it.
				FileSystem.FileSystem.Done();

				// A scene file must declare an integer Content parameter equal to 1; a missing
				// parameter and any other value are both rejected.
				EffectHandle hContent = fx.GetParameter(null, "Content");
				if(hContent != null)
				{
					int content = fx.GetValueInteger(hContent);
					if(content != 1)
					{
						Console.WriteLine("This is not a fx-file with a scene.");
						fx.Dispose();
						return;
					}
				}
				else
				{
					Console.WriteLine("This is not a fx-file with a scene.");
					fx.Dispose();
					return;
				}
			}
			catch(Direct3DXException dxe)
			{
				Console.WriteLine(dxe.ErrorString);
				return;
			}
			catch(System.Exception e)
			{
				Console.WriteLine("Error while reading .fx-file!\nCheck that a valid .fx file exists with the same\nname as the object you are trying to load.");
				Console.WriteLine(e.ToString());
				return;
			}

			//Build the scene
			m_Scene = new ScenePlayer.Scene(fx, Graphics.D3D_Device, FileSystem.FileSystem.ContentDir);
		}

		/// <summary>
		/// Update the scene so that all nodes are positioned correctly.
		/// </summary>
		/// <param name="time">Point in time to update the scene to.</param>
		public void Update(float time)
		{
			if(Graphics.D3D_Device != null)
			{
				m_Scene.Update(time);
			}
		}

		/// <summary>
		/// Render the scene.
		/// </summary>
		public void Render()
		{
			if(Graphics.D3D_Device != null)
			{
				m_Scene.Render();

				// The scene may leave table fog enabled, so it is switched off here before
				// anything else is drawn.
				Graphics.D3D_Device.RenderState.FogTableMode = FogMode.None;
			}
		}

		/// <summary>
		/// Sets the view and projection matrices specified in the scene.
		/// </summary>
		/// <param name="time">The current scene time.</param>
		public void ActivateCamera(float time)
		{
			// The time is clamped to the scene's own range before the camera is sampled.
			time = m_Scene.TruncateTime(time);
			Graphics.D3D_Device.SetTransform(TransformType.View, m_Scene.SceneCamera.GetViewMatrix(time));
			Graphics.D3D_Device.SetTransform(TransformType.Projection, m_Scene.SceneCamera.GetProjectionMatrix(time));
		}

		/// <summary>
		/// Returns the node with the specified ID. Used if you need control
		/// per node.
		/// </summary>
		/// <param name="ID">ID of requested node.</param>
		/// <returns>Requested node.</returns>
		public Node GetNode(int ID)
		{
			for(int i = 0; i < m_Scene.Nodes.Count; ++i)
			{
				ScenePlayer.Node n = (ScenePlayer.Node)m_Scene.Nodes[i];
				if(n.ID == ID)
				{
					// Returns a new wrapper on each call, so two lookups of the same ID give
					// different objects. Null means no node has that ID.
					return new Node(n);
				}
			}
			return null;
		}

		EffectPool m_EffectPool; //The effect pool
		ScenePlayer.Scene m_Scene; //The scene itself
	}
}
