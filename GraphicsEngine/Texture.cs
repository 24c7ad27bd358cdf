using System;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace GraphicsEngine
{
	/// <summary>
	/// Loads an image. The only supported file format is dds.
	/// </summary>
	public class Texture : Image
	{
		/// <summary>
		/// Constructor. Loads the texture.
		/// </summary>
		/// <param name="FileName">Name of file to load.</param>
		public Texture(string FileName)
		{
			m_FileName = FileName;

			CreateObjects(null, null);

			// The texture is reloaded from m_FileName on each device reset, as the Sprite buffers
			// are.
			Graphics.D3D_Device.DeviceReset += new EventHandler(CreateObjects);
		}

		/// <summary>
		/// Get a reference to the actual loaded texture.
		/// </summary>
		/// <returns>The texture.</returns>
		public Microsoft.DirectX.Direct3D.Texture GetTexture()
		{
			return m_Texture;
		}

		/// <summary>
		/// Helper function to create the buffers.
		/// </summary>
		private void CreateObjects(object o, EventArgs e)
		{
			Stream file = FileSystem.FileSystem.GetStream(m_FileName);
			// The format is detected from the stream contents. If reading the file throws, the
			// stream is never closed.
			m_Texture = TextureLoader.FromStream(Graphics.D3D_Device, file);
			// The stream is closed only after the texture has been created from it.
			file.Close();
		}

		/// <summary>
		/// The actual texture.
		/// </summary>
		Microsoft.DirectX.Direct3D.Texture m_Texture;
		/// <summary>
		/// Name of file we loaded the image from. We keep the filename
		/// to be able to restore the image when the device is reset.
		/// </summary>
		string m_FileName;
	}
}
