/*
 * Draws an image through a screen-covering grid of pre-transformed vertices, bending it by
 * changing texture coordinates. The constructor builds a fixed index buffer of two triangles per
 * cell. UpdateShape lays positions evenly over the screen. Update rebuilds the texture
 * coordinates, runs the added displacement functions, then rotates, zooms and pans. Both upload
 * the shared verts array whole; Spherize edits positions only, so its change shows after the next
 * upload.
 */
using System;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using GraphicsEngine;

namespace Effects
{
	public class DisplacementGrid
	{
		VertexBuffer m_vb;
        IndexBuffer m_ib;
        /// <summary>
        /// CPU copy of all vertices, indexed y * m_xCount + x.
        /// </summary>
        CustomVertex.TransformedColoredTextured[] verts;

		Image m_Image;

		int m_xCount;
		int m_yCount;
		/// <summary>
		/// Two triangles per cell, so a 3 by 3 grid has 9 vertices and 8 triangles.
		/// </summary>
		int m_vCount;
		int m_pCount;

		public SpriteBlend BlendMode = SpriteBlend.None;

		ArrayList DisplacementFunctions = new System.Collections.ArrayList();

		/// <summary>
		/// Pan, zoom and rotation that Update applies to texture coordinates. Angle is in radians,
		/// and Zoom divides the span, so Zoom 2 shows half the image's width and height at twice
		/// the size.
		/// </summary>
		public float xPos = 0.0f;
		public float yPos = 0.0f;
		public float Zoom = 1.0f;
		public float Angle = 0.0f;

		public DisplacementGrid(int xCount, int yCount, Image image)
		{
			m_Image = image;

			m_xCount = xCount;
			m_yCount = yCount;
			m_vCount = m_xCount * m_yCount;
			m_pCount = (m_xCount - 1) * (m_yCount - 1) * 2;

			verts = new CustomVertex.TransformedColoredTextured[m_vCount];

			m_vb = new VertexBuffer(Graphics.D3D_Device, CustomVertex.TransformedColoredTextured.StrideSize * m_vCount, Usage.Dynamic | Usage.WriteOnly, VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1, Pool.Default);
			// Sizes are in bytes, at three 2-byte indices per triangle; true selects 16-bit
			// indices, which limits the grid to 65536 vertices.
			m_ib = new IndexBuffer(Graphics.D3D_Device, m_pCount * 3 * 2, Usage.WriteOnly, Pool.Default, true);

			GraphicsStream indexStream = m_ib.Lock(0, m_pCount * 3 * 2, 0);

			ushort[] indices = new ushort[m_pCount * 3];

			for (int y = 0; y < m_yCount-1; y++)
			{
				for (int x = 0; x < m_xCount-1; x++)
				{
					// index2 is the vertex one row below; with m_xCount 3 the first cell gives
					// triangles 0,1,3 and 1,4,3.
					int index1 = y * m_xCount + x;
					int index2 = index1 + m_xCount;

					indices[y * (m_xCount - 1) * 6 + x * 6 + 0] = (ushort)(index1);
					indices[y * (m_xCount - 1) * 6 + x * 6 + 1] = (ushort)(index1 + 1);
					indices[y * (m_xCount - 1) * 6 + x * 6 + 2] = (ushort)(index2);

					indices[y * (m_xCount - 1) * 6 + x * 6 + 3] = (ushort)(index1 + 1);
					indices[y * (m_xCount - 1) * 6 + x * 6 + 4] = (ushort)(index2 + 1);
					indices[y * (m_xCount - 1) * 6 + x * 6 + 5] = (ushort)(index2);
				}
			}

			indexStream.Write(indices);
			m_ib.Unlock();

			for (int y = 0; y < m_yCount; y++)
			{
				for (int x = 0; x < m_xCount; x++)
				{
					// Opaque white diffuse lets Render's Modulate stage pass the texture colour
					// through unchanged.
					verts[y * m_xCount + x].Z = 1.0f;
					verts[y * m_xCount + x].Rhw = 1.0f;
					verts[y * m_xCount + x].Color = System.Drawing.Color.FromArgb(255, 255, 255, 255).ToArgb();
				}
			}

			UpdateShape();
			Update();
		}

		public void AddDisplacementFunction(DisplacementFunction df)
		{
			DisplacementFunctions.Add(df);
		}

		/// <summary>
		/// Reads the screen size on every call, so calling it again follows a resize; both counts
		/// must be at least 2 for the divisions.
		/// </summary>
		public void UpdateShape()
		{
			int screenWidth = Graphics.Width;
			int screenHeight = Graphics.Height;

			for (int y = 0; y < m_yCount; y++)
			{
				float yf = ((float)y / (m_yCount-1)) * screenHeight;

				for (int x = 0; x < m_xCount; x++)
				{
					verts[y * m_xCount + x].X = ((float)x / (m_xCount-1)) * screenWidth;
					verts[y * m_xCount + x].Y = yf;
				}
			}

			GraphicsStream stream = m_vb.Lock(0, CustomVertex.TransformedColoredTextured.StrideSize * m_vCount, LockFlags.Discard);
			stream.Write(verts);
			m_vb.Unlock();
		}

		public void Update()
		{
			for (int y = 0; y < m_yCount; y++)
			{
				// Coordinates are rebuilt from scratch each call, from -0.5 to 0.5 around the grid
				// centre, so displacements never accumulate across frames.
				float yf = (float)y / (m_yCount - 1) - 0.5f;

				for (int x = 0; x < m_xCount; x++)
				{
					verts[y * m_xCount + x].Tu = ((float)x / (m_xCount - 1)) - 0.5f;
					verts[y * m_xCount + x].Tv = yf;
				}
			}

			// Functions run in the order they were added, each seeing the coordinates the earlier
			// ones left.
			for (int i = 0; i < DisplacementFunctions.Count; i++)
			{
				DisplacementFunction df = (DisplacementFunction)DisplacementFunctions[i];
				df.Displace(verts, m_xCount, m_yCount);
			}

			// Rotation and 1/Zoom scaling act about coordinate 0,0, then the pan is added; with
			// Angle 0 and Zoom 1 the corner at -0.5,-0.5 becomes xPos - 0.5, yPos - 0.5.
			float cos = (float)Math.Cos(Angle) / Zoom;
			float sin = (float)Math.Sin(Angle) / Zoom;
			float negsin = (float)-Math.Sin(Angle) / Zoom;
			float cos2 = (float)Math.Cos(Angle) / Zoom;

			for (int y = 0; y < m_yCount; y++)
			{
				for (int x = 0; x < m_xCount; x++)
				{
					float xx = verts[y * m_xCount + x].Tu;
					float yy = verts[y * m_xCount + x].Tv;

					verts[y * m_xCount + x].Tu = cos * xx + sin * yy + xPos;
					verts[y * m_xCount + x].Tv = negsin * xx + cos2 * yy + yPos;
				}
			}

			GraphicsStream stream = m_vb.Lock(0, CustomVertex.TransformedColoredTextured.StrideSize * m_vCount, LockFlags.Discard);
			stream.Write(verts);
			m_vb.Unlock();
		}

		/// <summary>
		/// Adds to the current X and Y, so repeated calls compound until UpdateShape resets them;
		/// maxd is the grid half-diagonal in vertex steps, and maxmaxd is the screen's in pixels.
		/// </summary>
		public void Spherize()
		{
			float n = 0.5f;
			float maxd = (float)Math.Sqrt(m_xCount / 2f * (m_xCount / 2f) + m_yCount / 2f * (m_yCount / 2f));
			float maxmaxd = (float)Math.Sqrt(Graphics.Width * 0.5f * (Graphics.Width * 0.5f) + Graphics.Height * 0.5f * (Graphics.Height * 0.5f));

			for (int y = 0; y < m_yCount; y++)
			{
                float dmy = (y - 0.5f * m_yCount) * (y - 0.5f * m_yCount);

				for (int x = 0; x < m_xCount; x++)
				{
					// Normalised distance from the grid centre, about 1 at the corners. A vertex on
					// the centre has no direction to move in and stays where it is.
					float d = (float)Math.Sqrt((x - 0.5 * m_xCount) * (x - 0.5 * m_xCount) + dmy) / maxd;
					if (d == 0)
						continue;
					float a = (1.0f - d) * 3.1415f / 2f;
					// m is the signed shift as a fraction of maxmaxd: at d 1 it is 0, and at d 0.5
					// it is about -0.207, which moves the vertex toward the centre.
					float m = (float)(n * Math.Cos(a) / (n + Math.Sin(a))) - d;

					verts[y * m_xCount + x].X += (x - 0.5f * m_xCount) / d / maxd * m * maxmaxd;
					verts[y * m_xCount + x].Y += (y - 0.5f * m_yCount) / d / maxd * m * maxmaxd;
				}
			}			
		}

		public void Render()
		{
			// Every mode except None enables alpha blending; a mode not listed keeps whatever
			// blend factors were last set on the device.
			if (BlendMode != SpriteBlend.None)
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;

				if (BlendMode == SpriteBlend.Add)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				else if (BlendMode == SpriteBlend.Mul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				else if (BlendMode == SpriteBlend.Mul2x)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				else if (BlendMode == SpriteBlend.Alpha)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
				}
				else if (BlendMode == SpriteBlend.InvertMul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
			}
			else
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
			}

			// Fog and depth testing are off so the grid is neither tinted by fog nor hidden by
			// depth values already drawn.
			Graphics.D3D_Device.RenderState.FogEnable = false;

			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;
			Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;
			Graphics.D3D_Device.RenderState.ZBufferEnable = false;

			Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());
			Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.TransformedColoredTextured.StrideSize);
			Graphics.D3D_Device.Indices = m_ib;
			Graphics.D3D_Device.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;
			// Draws m_pCount triangles over all m_vCount vertices through the constructor's index
			// buffer.
			Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_vCount, 0, m_pCount);
		}
	}
}
