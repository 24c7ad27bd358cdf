using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
//<using> all must be described in project properties!
namespace GraphicsEngine
{
	/// <summary>
	/// Off-screen target usable as a sprite image, since GetTexture returns the texture being drawn
	/// into.
	/// </summary>
	public class RenderTarget : Image
	{
		// Members
		private Texture m_RenderTarget;
		private Surface m_RenderTargetSurface;
		private RenderToSurface m_RenderToSurface;
		private Viewport m_Viewport;
		private int m_Size;
		private bool m_MipMap;
		public int Width;
		public int Height;

		// Methods
		public	void Begin()
		{
			m_RenderToSurface.BeginScene(m_RenderTargetSurface, m_Viewport);
		}

		public	void End()
		{
			// With mipmaps the levels are rebuilt on EndScene with a linear filter; otherwise none
			// are generated.
			if (m_MipMap)
				m_RenderToSurface.EndScene(Filter.Linear);
			else
				m_RenderToSurface.EndScene(Filter.None);
		}

		public Texture GetTexture()
		{
			return m_RenderTarget;
		}
	} // class RenderTarget
} // namespace GraphicsEngine
