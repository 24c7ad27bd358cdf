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
		private Microsoft.DirectX.Direct3D.Texture m_RenderTarget;
		private Surface m_RenderTargetSurface;
		private RenderToSurface m_RenderToSurface;
		private Viewport m_Viewport;
		private int m_Size;
		private bool m_MipMap;
		public int Width;
		public int Height;

		// Constructor
		public RenderTarget(int size, bool depthBuffer, bool mipMap)
		{
			m_Size = size;
			m_MipMap = mipMap;
			Width = size;
			Height = size;
			m_RenderTarget = new Microsoft.DirectX.Direct3D.Texture(Graphics.D3D_Device, size, size, mipMap ? 0 : 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
			m_RenderTargetSurface = m_RenderTarget.GetSurfaceLevel(0);
			// A depth buffer only for targets that get a 3D scene drawn into them.
			m_RenderToSurface = new RenderToSurface(Graphics.D3D_Device, size, size, Format.A8R8G8B8, depthBuffer, DepthFormat.D16);
			m_Viewport = new Viewport();
			m_Viewport.Width = size;
			m_Viewport.Height = size;
			m_Viewport.MaxZ = 1.0f;
		}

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

		public Microsoft.DirectX.Direct3D.Texture GetTexture()
		{
			return m_RenderTarget;
		}
	} // class RenderTarget
} // namespace GraphicsEngine
