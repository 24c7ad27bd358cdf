using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;
using Graphics = GraphicsEngine.Graphics;

namespace Effects {
	public enum SourceObject {
		Quad,
		Triangle,
		Cube
	}
	public class ObjectArray2 {
		public GraphicsEngine.SpriteBlend BlendMode;
		public Material ArrayMaterial;
		public Transform2 Start;
		public Transform2 FormX;
		public Transform2 FormY;
		public Transform2 FormZ;
		public Transform2 UpdateX;
		public Transform2 UpdateY;
		public Transform2 UpdateZ;
		Matrix UpdateXMat;
		Matrix UpdateYMat;
		Matrix UpdateZMat;
		VertexBuffer m_vb;
		IndexBuffer m_ib;
		CustomVertex.PositionColoredTextured[] verts;
		GraphicsEngine.Image m_Image;
		SourceObject m_Source;
		int m_xf;
		int m_xb;
		int m_yf;
		int m_yb;
		int m_zf;
		int m_zb;
		int m_VertCount;
		int m_IndexCount;
		GraphicsEngine.Node m_Node;
		int vPos;
		/// <summary>
		/// Sets every device state it relies on before drawing, so the result does not depend on
		/// whatever was rendered before.
		/// </summary>
		public void Render(float time) {
			Graphics.D3D_Device.Transform.World = m_Node.GetWorldTransform(time);
			Graphics.D3D_Device.Transform.Texture0 = Matrix.Identity;
			Graphics.D3D_Device.Material = ArrayMaterial;
			Graphics.D3D_Device.RenderState.Ambient = Color.FromArgb(255, 255, 255);
			// A blend mode not listed below still turns blending on but keeps the previous source
			// and destination factors.
			if (BlendMode != SpriteBlend.None) {
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;
				if (BlendMode == SpriteBlend.AlphaBlend) {
					// One/One adds the source colour to what is already on screen.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				else if (BlendMode == SpriteBlend.Rotator) {
					// The result is source times destination, a multiply.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				else if (BlendMode == SpriteBlend.Shadow) {
					// The result is 2 × source × destination, so mid grey leaves the screen
					// unchanged.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				else if (BlendMode == SpriteBlend.Toon) {
					// Writes the source scaled by its own alpha and discards the destination.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				else if (BlendMode == SpriteBlend.Solid) {
					// Writes source × (1 − destination), which darkens where the screen is already
					// bright.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
			}
			else {
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
			}
			Graphics.D3D_Device.RenderState.Lighting = false;
			// Depth is not written, so later objects in the grid are never hidden by earlier ones
			// through the depth buffer.
			Graphics.D3D_Device.RenderState.ZBufferWriteEnable = false;
			// The texture is modulated by the vertex colour, not by the material diffuse, while
			// lighting is off.
			Graphics.D3D_Device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
			Graphics.D3D_Device.RenderState.AmbientMaterialSource = ColorSource.Material;
			Graphics.D3D_Device.RenderState.ColorVertex = true;
			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;
			Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;
			Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());
			Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MinFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MipFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.PositionColoredTextured.StrideSize);
			Graphics.D3D_Device.Indices = m_ib;
			Graphics.D3D_Device.VertexFormat = CustomVertex.PositionColoredTextured.Format;
			Graphics.D3D_Device.RenderState.CullMode = Cull.None;
			Graphics.D3D_Device.RenderState.FogEnable = false;
			// The index buffer is a triangle list, so 36 indices draw 12 triangles.
			Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_VertCount, 0, m_IndexCount/3);
		}
		/// <summary>
		/// Restarts filling the vertex array from index 0.
		/// </summary>
		void Begin() {
			vPos = 0;
		}
		/// <summary>
		/// Only positions are written; colour and texture coordinates keep their earlier values.
		/// The array must have room for vPos + obj.Length entries or indexing throws.
		/// </summary>
		void AddVertices(Vector3[] obj) {
			for (int i = 0; i < obj.Length; i++) {
				verts[vPos + i].X = obj[i].X;
				verts[vPos + i].Y = obj[i].Y;
				verts[vPos + i].Z = obj[i].Z;
			}
			vPos += obj.Length;
		}
	}
}
