using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;

namespace Effects
{
	/// <summary>
	/// Draws an indexed, textured, vertex-coloured mesh, unlit and without depth writes, using a
	/// selectable framebuffer blend.
	/// </summary>
	public class ObjectArray
	{
		public SpriteBlend BlendMode;
		public Material ArrayMaterial;
		public Transform Start;
		public Transform FormX;
		public Transform FormY;
		public Transform FormZ;
		public Transform UpdateX;
		public Transform UpdateY;
		public Transform UpdateZ;
		Microsoft.DirectX.Matrix UpdateXMat;
		Microsoft.DirectX.Matrix UpdateYMat;
		Microsoft.DirectX.Matrix UpdateZMat;
		VertexBuffer        m_vb;
		IndexBuffer			m_ib;
		CustomVertex.PositionColoredTextured[] verts; 

		Image				m_Image;
		SourceObject        m_Source;
		int					m_xf,m_xb;
		int					m_yf,m_yb;
		int					m_zf,m_zb;

		int					m_VertCount;
		int					m_IndexCount;


		Node				m_Node;

		public void Render(float time)
		{
			Graphics.D3D_Device.Transform.World = m_Node.GetWorldTransform(time);
			Graphics.D3D_Device.Transform.Texture0= Microsoft.DirectX.Matrix.Identity;
			Graphics.D3D_Device.Material = ArrayMaterial;

			// Full white ambient; with lighting off, colour comes from the vertex diffuse colour
			// times the texture.
			Graphics.D3D_Device.RenderState.Ambient=System.Drawing.Color.FromArgb(255, 255, 255);

			if (BlendMode!=SpriteBlend.None) 
			{
				// Each mode sets a source/destination factor pair, e.g. ColorAdd gives
				// src*(1-dst)+dst, a screen-style lighten. Any other mode value leaves the
				// previous blend factors in place.
				Graphics.D3D_Device.RenderState.AlphaBlendEnable=true;
				if (BlendMode==SpriteBlend.Add) 
				{
					Graphics.D3D_Device.RenderState.SourceBlend=Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend=Blend.One;
				}
				else 
					if (BlendMode==SpriteBlend.ColorAdd) 
				{
					Graphics.D3D_Device.RenderState.SourceBlend=Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend=Blend.One;
				}
				else 
					if (BlendMode==SpriteBlend.ColorSub) 
				{
					Graphics.D3D_Device.RenderState.SourceBlend=Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend=Blend.InvSourceColor;
				}
				else 
					if (BlendMode==SpriteBlend.ColorMod) 
				{
					Graphics.D3D_Device.RenderState.SourceBlend=Blend.SourceColor;
					Graphics.D3D_Device.RenderState.DestinationBlend=Blend.InvSourceColor;
				}
				else 
					if (BlendMode==SpriteBlend.ColorCopy) 
				{
					Graphics.D3D_Device.RenderState.SourceBlend=Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend=Blend.InvSourceColor;
				}
			}
			else 
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable=false;
			}


			Graphics.D3D_Device.RenderState.Lighting=false;
			// Depth writes are off so blended layers do not hide each other, though they are still
			// depth-tested.
			Graphics.D3D_Device.RenderState.ZBufferWriteEnable=false;
			Graphics.D3D_Device.RenderState.DiffuseMaterialSource=ColorSource.Color1;
			Graphics.D3D_Device.RenderState.AmbientMaterialSource=ColorSource.Material;
			Graphics.D3D_Device.RenderState.ColorVertex = true;

			Graphics.D3D_Device.TextureState[0].ColorOperation=TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1=TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2=TextureArgument.Diffuse;
			// Texture coordinates come from the vertex itself, undoing the reflection-vector
			// generation other effects may leave set.
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex=0;
			Graphics.D3D_Device.TextureState[1].ColorOperation=TextureOperation.Disable;


			Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());
			Graphics.D3D_Device.SamplerState[0].MagFilter=TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MinFilter=TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MipFilter=TextureFilter.Linear;


			Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.PositionColoredTextured.StrideSize);
			Graphics.D3D_Device.Indices = m_ib;
			Graphics.D3D_Device.VertexFormat=CustomVertex.PositionColoredTextured.Format;
			Graphics.D3D_Device.RenderState.CullMode=Cull.CounterClockwise;
			Graphics.D3D_Device.RenderState.FogEnable=false;
			Graphics.D3D_Device.DrawIndexedPrimitives (PrimitiveType.TriangleList, 0, 
				0,
				m_VertCount,
				0,
				m_IndexCount/3
				);
		}

		/// <summary>
		/// Resets the write cursor so AddVertices fills verts from index 0.
		/// </summary>
		void Begin()
		{
			vPos=0;
		}

		/// <summary>
		/// Copies only positions at the cursor and advances it; colours and UVs are left as already
		/// stored. verts must have room for vPos+obj.Length entries.
		/// </summary>
		void AddVertices(Vector3[] obj)
		{
			for (int i=0; i<obj.Length;i++)
			{
				verts[vPos+i].X=obj[i].X;
				verts[vPos+i].Y=obj[i].Y;
				verts[vPos+i].Z=obj[i].Z;
			}
			vPos+=obj.Length;
		}

		int vPos;
	}
}
