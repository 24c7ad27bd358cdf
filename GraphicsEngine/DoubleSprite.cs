/*
 * Draws one screen-space quad that combines two images through Direct3D's fixed-function texture
 * stages. The constructor builds a dynamic four-vertex buffer and hooks its setup to the shared
 * device's reset event. UpdateShape turns the public position, size, angle and intensity fields
 * into corner vertices and uploads them. Render sets blend, texture-stage and stream state and
 * draws the quad. Changed fields take effect only after UpdateShape, which reads Graphics.Width
 * and Graphics.Height when called, so it belongs after Graphics.Begin has set them for the current
 * target.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
//<using> all must be described in project properties!
namespace GraphicsEngine
{
	public class DoubleSprite
	{
		// Structs
		internal struct Vertex
		{
			public float X;
			public float Y;
			public float Z;
			public float Rhw;
			public int Color;
			public float Tu1;
			public float Tv1;
			public float Tu2;
			public float Tv2;
			public static VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture2;
		};

		// Members
		private Image m_Image1;
		private Image m_Image2;
		/// <summary>
		/// Lives in Pool.Default, so its contents are lost when the device resets; that is why
		/// CreateObjects is also hooked to DeviceReset.
		/// </summary>
		private VertexBuffer m_VB;
		/// <summary>
		/// CPU-side copy of the four corners, rebuilt by each UpdateShape and written into m_VB in
		/// one piece.
		/// </summary>
		private Vertex[] verts;
		/// <summary>
		/// Position and size are fractions of the current target: XPos 0.5 is the centre and Width
		/// 1.0 spans the full width. Angle is in degrees.
		/// </summary>
		public float XPos;
		public float YPos;
		public float Width;
		public float Height;
		public float Angle;
		public SpriteBlend BlendMode;
		/// <summary>
		/// Intensity scales the diffuse grey that stage 0 multiplies into the first image. It must
		/// stay in 0..1, because Color.FromArgb throws for components outside 0..255.
		/// </summary>
		public float Intensity;
		public DoubleSpriteBlend TextureBlend;

		// Constructor
		public DoubleSprite(Image SpriteImage1, Image SpriteImage2)
		{
			m_Image1 = SpriteImage1;
			m_Image2 = SpriteImage2;

			// Runs the same setup once directly; CreateObjects ignores its sender and args.
			CreateObjects(null, null);
			// After a device reset the handler rebuilds the buffer and also puts every field it
			// assigns back to its default, so callers must set position, size, blend and intensity
			// again.
			Graphics.D3D_Device.DeviceReset += new EventHandler(this.CreateObjects);
		}

		private void CreateObjects(Object o, EventArgs e)
		{
			verts = new Vertex[4];

			// Sized for exactly four vertices; WriteOnly with Dynamic pairs with the Discard lock
			// in UpdateShape.
			m_VB = new VertexBuffer
						(Graphics.D3D_Device, 4*Marshal.SizeOf(typeof(Vertex)),
						Usage.WriteOnly | Usage.Dynamic, Vertex.Format, Pool.Default);

			// Defaults: a half-size quad centred on the target, frame blending off, full
			// intensity. TextureBlend is not touched here.
			XPos = 0.5f;
			YPos = 0.5f;
			Width = 0.5f;
			Height = 0.5f;
			BlendMode = SpriteBlend.None;
			Angle = 0.0f;
			Intensity = 1.0f;

			// Fills the new buffer before any Render; it returns without writing if the device is
			// still null.
			UpdateShape();
		}

		// Methods
		public void Render()
		{
			if (Graphics.D3D_Device == null)
				return;


			// Add gives src+dst, Mul gives src·dst, Mul2x gives dst·src + src·dst = 2·src·dst,
			// Alpha weights by source alpha, and InvertMul gives (1−dst)·src. A mode not listed
			// here enables blending but keeps whatever factors were last set on the device.
			if (BlendMode == SpriteBlend.None)
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
			}
			else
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

			// Stage 0 samples the first image and stage 1 the second.
			Graphics.D3D_Device.SetTexture(0, m_Image1.GetTexture());
			Graphics.D3D_Device.SetTexture(1, m_Image2.GetTexture());

			// Stage 0 output is the first texture times the vertex diffuse, so Intensity 0.5
			// halves its colour.
			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;

			// Stage 1 combines the second texture (Argument1) with stage 0's result (Current),
			// using Tu2/Tv2.
			Graphics.D3D_Device.TextureState[1].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[1].ColorArgument2 = TextureArgument.Current;
			Graphics.D3D_Device.TextureState[1].TextureCoordinateIndex = 1;

			// Diff maps to Subtract, which yields the second texture minus stage 0's result. Any
			// value not listed disables stage 1, leaving only the first image.
			if (TextureBlend == DoubleSpriteBlend.Add)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Add;
			}
			else if (TextureBlend == DoubleSpriteBlend.AddSigned)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.AddSigned;
			}
			else if (TextureBlend == DoubleSpriteBlend.AddSigned2x)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.AddSigned2X;
			}
			else if (TextureBlend == DoubleSpriteBlend.AddSmooth)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.AddSmooth;
			}
			else if (TextureBlend == DoubleSpriteBlend.Diff)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Subtract;
			}
			else if (TextureBlend == DoubleSpriteBlend.DotProduct3)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.DotProduct3;
			}
			else if (TextureBlend == DoubleSpriteBlend.Mul)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Modulate;
			}
			else if (TextureBlend == DoubleSpriteBlend.Mul2x)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Modulate2X;
			}
			else if (TextureBlend == DoubleSpriteBlend.Mul4x)
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Modulate4X;
			}
			else
			{
				Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;
			}

			// These states stay set on the shared device for later draws by other objects.
			Graphics.D3D_Device.RenderState.FogEnable = false;
			Graphics.D3D_Device.RenderState.ZBufferEnable = false;
			// Stride is the marshalled Vertex size, the same unit CreateObjects used to size the
			// buffer.
			Graphics.D3D_Device.SetStreamSource(0, m_VB, 0, Marshal.SizeOf(typeof(Vertex)));
			Graphics.D3D_Device.VertexFormat = DoubleSprite.Vertex.Format;
			// Two triangles drawn from the four vertices in strip order.
			Graphics.D3D_Device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
		}

		public void UpdateShape()
		{
			if (Graphics.D3D_Device == null)
				return;

			float angle;

			// Each corner is the centre plus half of a rotated offset built from Width and Height,
			// at Angle−180, Angle−90, Angle+90 and Angle, converted from degrees to radians. With
			// XPos=YPos=0.5, Width=Height=0.5, Angle 0 on an 800x600 target, the corners are
			// (200,150), (600,150), (200,450) and (600,450). That is top-left, top-right,
			// bottom-left, bottom-right, the order the strip and the texture coordinates below
			// expect.
			angle = (Angle - 180.0f) * 3.1415f / 180.0f;
			float X1 = (float) (XPos + (Math.Cos(angle) * Width - Math.Sin(angle) * Height) * 0.5) * Graphics.Width;
			float Y1 = (float) (YPos + (Math.Cos(angle) * Height + Math.Sin(angle) * Width) * 0.5) * Graphics.Height;
			angle = (Angle - 90.0f) * 3.1415f / 180.0f;
			float X2 = (float) (XPos + (Math.Cos(angle) * Width - Math.Sin(angle) * Height) * 0.5) * Graphics.Width;
			float Y2 = (float) (YPos + (Math.Cos(angle) * Height + Math.Sin(angle) * Width) * 0.5) * Graphics.Height;
			angle = (Angle + 90.0f) * 3.1415f / 180.0f;
			float X3 = (float) (XPos + (Math.Cos(angle) * Width - Math.Sin(angle) * Height) * 0.5) * Graphics.Width;
			float Y3 = (float) (YPos + (Math.Cos(angle) * Height + Math.Sin(angle) * Width) * 0.5) * Graphics.Height;
			angle = Angle * 3.1415f / 180.0f;
			float X4 = (float) (XPos + (Math.Cos(angle) * Width - Math.Sin(angle) * Height) * 0.5) * Graphics.Width;
			float Y4 = (float) (YPos + (Math.Cos(angle) * Height + Math.Sin(angle) * Width) * 0.5) * Graphics.Height;

			// Grey diffuse with alpha 255: Intensity 0.5 gives 127 in each channel.
			int color = Color.FromArgb((int) (Intensity*255), (int) (Intensity*255), (int) (Intensity*255)).ToArgb();

			// Z does not matter because Render disables the depth buffer. Each vertex's texture
			// coordinates pin both images' matching corner to this quad corner.
			int index = 0;
			verts[index].X = X1;
			verts[index].Y = Y1;
			verts[index].Z = 1.0f;
			verts[index].Rhw = 1.0f;
			verts[index].Color = color;
			verts[index].Tu1 = 0.0f;
			verts[index].Tv1 = 0.0f;
			verts[index].Tu2 = 0.0f;
			verts[index].Tv2 = 0.0f;
			index++;
			verts[index].X = X2;
			verts[index].Y = Y2;
			verts[index].Z = 1.0f;
			verts[index].Rhw = 1.0f;
			verts[index].Color = color;
			verts[index].Tu1 = 1.0f;
			verts[index].Tv1 = 0.0f;
			verts[index].Tu2 = 1.0f;
			verts[index].Tv2 = 0.0f;
			index++;
			verts[index].X = X3;
			verts[index].Y = Y3;
			verts[index].Z = 1.0f;
			verts[index].Rhw = 1.0f;
			verts[index].Color = color;
			verts[index].Tu1 = 0.0f;
			verts[index].Tv1 = 1.0f;
			verts[index].Tu2 = 0.0f;
			verts[index].Tv2 = 1.0f;
			index++;
			verts[index].X = X4;
			verts[index].Y = Y4;
			verts[index].Z = 1.0f;
			verts[index].Rhw = 1.0f;
			verts[index].Color = color;
			verts[index].Tu1 = 1.0f;
			verts[index].Tv1 = 1.0f;
			verts[index].Tu2 = 1.0f;
			verts[index].Tv2 = 1.0f;

			// Discard lets the driver return a fresh region instead of waiting on a draw that
			// still reads the old one; all four vertices are rewritten on each call.
			GraphicsStream Stream = m_VB.Lock(0, 4 * Marshal.SizeOf(typeof(Vertex)), LockFlags.Discard);
			Stream.Write(verts);
			m_VB.Unlock();
		}

	} // class DoubleSprite
} // namespace GraphicsEngine
