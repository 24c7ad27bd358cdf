using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace GraphicsEngine
{
	/// <summary>
	/// Draws you an image as a 2D rectangle. Move it around, rotate it, change blending mode,
	/// intensity, texture coordinates, and change filter mode. Things should be rather self explanatory.
	/// </summary>
	public class Sprite
	{
		/// <summary>
		/// Constructor, Creates a sprite without an image..
		/// </summary>
		public Sprite()
		{
			m_Image = null;
			CreateObjects(null, null);

			// Buffers in Pool.Default are lost when the device resets, so they are rebuilt on
			// every reset. This also resets position, size, blend mode and the other shape fields
			// to their defaults.
			Graphics.D3D_Device.DeviceReset += new EventHandler(CreateObjects);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="SpriteImage">Image to display.</param>
		public Sprite(Image SpriteImage)
		{
			m_Image = SpriteImage;
			CreateObjects(null, null);

			Graphics.D3D_Device.DeviceReset += new EventHandler(CreateObjects);
		}

		/// <summary>
		/// Render the sprite.
		/// </summary>
		public void Render()
		{
			if(Graphics.D3D_Device == null)
			{
				return;
			}

			// Any BlendMode value without its own branch below turns blending on but keeps
			// whatever blend factors the device already had.
			if(BlendMode != SpriteBlend.None)
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;
				if(BlendMode == SpriteBlend.Add)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				else if(BlendMode == SpriteBlend.Mul)
				{
					// Source colour times destination colour gives a plain multiply.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				else if(BlendMode == SpriteBlend.Mul2x)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					// DestColor*Src + SrcColor*Dest equals 2*Src*Dest, which doubles the multiply.
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				else if(BlendMode == SpriteBlend.Alpha)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					// The background shows through by one minus the sprite's alpha.
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
				}
				else if(BlendMode == SpriteBlend.InvertMul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
			}
			else
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
			}

			if(Filter == SpriteFilter.Linear)
			{
				Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
			}
			else
			{
				Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Point;
			}

			Graphics.D3D_Device.RenderState.CullMode = Cull.None;
			Graphics.D3D_Device.RenderState.FogEnable = false;
			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;
			Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;

			// Depth testing is off so the sprite is drawn over whatever is already on screen.
			Graphics.D3D_Device.RenderState.ZBufferEnable = false;
			if(m_Image != null)
			{
				Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());
			}
			else
			{
				Graphics.D3D_Device.SetTexture(0, null);
			}
			Graphics.D3D_Device.SetStreamSource(0, m_VB, 0, CustomVertex.TransformedColoredTextured.StrideSize);
			Graphics.D3D_Device.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;
			// Two triangles in a strip from four vertices make the rectangle.
			Graphics.D3D_Device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
		}

		/// <summary>
		/// Update the shape of the sprite. Do this if you changed the pos, scale, texture coordinates,
		/// rotation or intensity of the sprite.
		/// </summary>
		public void UpdateShape()
		{
			if(Graphics.D3D_Device == null)
			{
				return;
			}

			// The corners are built around the sprite centre, each side half of Width or Height
			// from it.
			float x1 = -Width * 0.5f, x2 = Width * 0.5f;
			float x1a = -Width * 0.5f, x2a = Width * 0.5f;
			float y1 = -Height * 0.5f, y2 = -Height * 0.5f, y1a = Height * 0.5f, y2a = Height * 0.5f;

			// Each corner is rotated, offset by XPos and YPos, then scaled by the screen size to
			// give pixel coordinates.
			float angle = (Angle * 3.1415f) / 180.0f;
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			float negsin = (float)-Math.Sin(angle);
			float cos2 = (float)Math.Cos(angle);

			float rx1 = ((cos * x1 + sin * y1 + XPos) * Graphics.Width);
			float ry1 = ((negsin * x1 + cos2 * y1 + YPos) * Graphics.Height);

			float rx2 = ((cos * x2 + sin * y2 + XPos) * Graphics.Width);
			float ry2 = ((negsin * x2 + cos2 * y2 + YPos) * Graphics.Height);

			float rx1a = ((cos * x1a + sin * y1a + XPos) * Graphics.Width);
			float ry1a = ((negsin * x1a + cos2 * y1a + YPos) * Graphics.Height);

			float rx2a = ((cos * x2a + sin * y2a + XPos) * Graphics.Width);
			float ry2a = ((negsin * x2a + cos2 * y2a + YPos) * Graphics.Height);

			// Intensity scales all three colour channels equally, and Render modulates the texture
			// by this colour. It must stay within 0 to 1, because a value above 1 gives a
			// component over 255, which makes FromArgb throw.
			int color = Color.FromArgb((int)(255*Intensity), (int)(255*Intensity), (int)(255*Intensity)).ToArgb();

			int i = 0;
			verts[i].X = rx1;
			verts[i].Y = ry1;
			// Z = 1 and Rhw = 1 are used because the vertices are already transformed into screen
			// space.
			verts[i].Z = 1.0f;
			verts[i].Rhw = 1.0f;
			verts[i].Color = color;
			verts[i].Tu = TU1;
			verts[i].Tv = TV1;

			i++;
			verts[i].X = rx2;
			verts[i].Y = ry2;
			verts[i].Z = 1.0f;
			verts[i].Rhw = 1.0f;
			verts[i].Color = color;
			verts[i].Tu = TU2;
			verts[i].Tv = TV1;

			i++;
			verts[i].X = rx1a;
			verts[i].Y = ry1a;
			verts[i].Z = 1.0f;
			verts[i].Rhw = 1.0f;
			verts[i].Color = color;
			verts[i].Tu = TU1;
			verts[i].Tv = TV2;

			i++;
			verts[i].X = rx2a;
			verts[i].Y = ry2a;
			verts[i].Z = 1.0f;
			verts[i].Rhw = 1.0f;
			verts[i].Color = color;
			verts[i].Tu = TU2;
			verts[i].Tv = TV2;

			// 112 bytes is 4 vertices of 28 bytes each. Discard lets the driver hand back a fresh
			// buffer for this dynamic write.
			GraphicsStream g = m_VB.Lock(0, 112, LockFlags.Discard);
			g.Write(verts);
			m_VB.Unlock();
		}

		/// <summary>
		/// Helper function to create buffers.
		/// </summary>
		private void CreateObjects(object o, EventArgs e)
		{
			verts = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColoredTextured[4];
 
			// The buffer is WriteOnly and Dynamic so that UpdateShape can refill it with a Discard
			// lock.
			m_VB = new VertexBuffer(Graphics.D3D_Device, 112, Usage.WriteOnly | Usage.Dynamic, Microsoft.DirectX.Direct3D.CustomVertex.TransformedColoredTextured.Format, Pool.Default);

			XPos = 0.5f;
			YPos = 0.5f;
			Width = 0.5f;
			Height = 0.5f;
			BlendMode = SpriteBlend.None;
			Angle = 0.0f;
			Intensity = 1.0f;
			TU1 = 0.0f;
			TV1 = 0.0f;
			TU2 = 1.0f;
			TV2 = 1.0f;
			// UpdateShape must run after the fields above are set, because it reads them.
			UpdateShape();
		}

		/// <summary>
		/// The actual image.
		/// </summary>
		private Image m_Image;
		/// <summary>
		/// The actual vertexbuffer.
		/// </summary>
		private Microsoft.DirectX.Direct3D.VertexBuffer m_VB;
		/// <summary>
		/// The verticies.
		/// </summary>
		private Microsoft.DirectX.Direct3D.CustomVertex.TransformedColoredTextured[] verts;

		/// <summary>
		/// Offset of the center of our sprite from the upperleft corner,
		/// normalized (0-1).
		/// </summary>
		public float XPos, YPos;
		/// <summary>
		/// Width in screen heights (0-1).
		/// </summary>
		public float Width, Height;
		/// <summary>
		/// Angle in degrees.
		/// </summary>
		public float Angle;
		/// <summary>
		/// What blend operation to use for the sprite.
		/// </summary>
		public SpriteBlend BlendMode;
		/// <summary>
		/// The brightness of the sprite (0-1).
		/// </summary>
		public float Intensity;
		/// <summary>
		/// Texture coordinates. TU1/TV1 contains the coordinates of the upper left corner
		/// and TU2/TV2 the right bottom corner.
		/// </summary>
		public float TU1, TV1, TU2, TV2;
		/// <summary>
		/// How the sprite should be filtered.
		/// </summary>
		public SpriteFilter Filter = SpriteFilter.Linear;
	}

	/// <summary>
	/// Different blend modes.
	/// </summary>
	public enum SpriteBlend
	{
		None = 0,
		Add = 1,
		Mul = 2,
		Alpha = 3,
		InvertMul = 4,
		Mul2x = 5,
		/// <summary>
		/// Blend factor pairs only the object array sets: InvDestColor/One, InvDestColor/InvSrcColor,
		/// SrcColor/InvSrcColor and DestColor/InvSrcColor.
		/// </summary>
		ColorAdd = 6,
		ColorSub = 7,
		ColorMod = 8,
		ColorCopy = 9,
	}

	/// <summary>
	/// What filter mode to use on the sprite.
	/// </summary>
	public enum SpriteFilter
	{
		/// <summary>
		/// Pixelated, not bilinear.
		/// </summary>
		Point = 0,
		/// <summary>
		/// Smooth, bilinear.
		/// </summary>
		Linear = 1,
	}
}
