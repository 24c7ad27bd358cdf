/*
 * Builds one indexed triangle-list mesh holding many textured copies of a small unit shape (quad,
 * triangle, cube or open tube segment) and draws it with a single call. The constructor fixes the
 * copy count from the six chain lengths, sets every vertex's color and texture coordinates once,
 * and writes the index buffer once. Update recomputes all copy positions from Start and the Form
 * transforms, writes them through Begin, AddCopy, AddChain and AddVertices into verts, and uploads
 * them to the vertex buffer. Render sets blend, texture and device state and draws whatever
 * positions the last Update wrote.
 */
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
		Cube,
		Tentacle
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
		/// <summary>
		/// Positions are rewritten on every Update, while color and texture coordinates are set
		/// only in the constructor.
		/// </summary>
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
		/// <summary>
		/// Write cursor into verts: Begin resets it and AddVertices advances it by one shape's
		/// vertex count.
		/// </summary>
		int vPos;
		/// <summary>
		/// One copy's vertices: a unit-sized shape centred on the origin.
		/// </summary>
		Vector3[] m_Shape;

		/// <summary>
		/// One copy of the source object at Start, then chains of copies stepping by FormX, FormY
		/// and FormZ: xf forward and xb backward along X, and so on.
		/// </summary>
		public ObjectArray2(GraphicsEngine.Node node, SourceObject source, GraphicsEngine.Image image, int xf, int xb, int yf, int yb, int zf, int zb) {
			m_Node = node;
			m_Source = source;
			m_Image = image;
			m_xf = xf; m_xb = xb;
			m_yf = yf; m_yb = yb;
			m_zf = zf; m_zb = zb;
			Start = new Transform2();
			FormX = new Transform2();
			FormY = new Transform2();
			FormZ = new Transform2();
			UpdateX = new Transform2();
			UpdateY = new Transform2();
			UpdateZ = new Transform2();
			ArrayMaterial = new Material();
			ArrayMaterial.Diffuse = Color.White;
			ArrayMaterial.Ambient = Color.White;

			short[] shapeIndices;
			if (source == SourceObject.Quad) {
				m_Shape = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
				// The two triangles share the edge between vertices 1 and 2.
				shapeIndices = new short[] { 0, 2, 1, 1, 2, 3 };
			}
			else if (source == SourceObject.Triangle) {
				m_Shape = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
				shapeIndices = new short[] { 0, 1, 2 };
			}
			else {
				// The cube's corners; a tentacle segment is its four sides without the ends, so
				// that the copies join into one tube.
				m_Shape = new Vector3[8];
				for (int i = 0; i < 8; i++)
					m_Shape[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
				// The sides cover the faces x = ±0.5 and y = ±0.5, so the tube is open along Z;
				// ends adds the z = -0.5 and z = +0.5 faces.
				short[] sides = { 0, 4, 1, 1, 4, 5, 1, 5, 3, 3, 5, 7, 3, 7, 2, 2, 7, 6, 2, 6, 0, 0, 6, 4 };
				short[] ends = { 0, 1, 2, 2, 1, 3, 4, 6, 5, 5, 6, 7 };
				shapeIndices = new short[sides.Length + (source == SourceObject.Cube ? ends.Length : 0)];
				sides.CopyTo(shapeIndices, 0);
				if (source == SourceObject.Cube)
					ends.CopyTo(shapeIndices, sides.Length);
			}

			// For example, xf = 3, xb = 2 and the rest zero give 6 copies, which for a Quad is 24
			// vertices and 36 indices.
			int copies = 1 + xf + xb + yf + yb + zf + zb;
			m_VertCount = copies * m_Shape.Length;
			m_IndexCount = copies * shapeIndices.Length;
			verts = new CustomVertex.PositionColoredTextured[m_VertCount];
			for (int i = 0; i < m_VertCount; i++) {
				// Every copy reuses the same corner order, so each copy maps the whole texture:
				// corner (-0.5, -0.5) gets (0, 0). For cubes, z is ignored, so front and back
				// corners share coordinates.
				Vector3 corner = m_Shape[i % m_Shape.Length];
				verts[i].Color = Color.White.ToArgb();
				verts[i].Tu = corner.X + 0.5f;
				verts[i].Tv = corner.Y + 0.5f;
			}
			m_vb = new VertexBuffer(Graphics.D3D_Device, m_VertCount * CustomVertex.PositionColoredTextured.StrideSize, Usage.Dynamic | Usage.WriteOnly, CustomVertex.PositionColoredTextured.Format, Pool.Default);

			// Each copy's index block is the shape's indices offset by c times the shape's vertex
			// count; for a Quad, copy 2 turns index 1 into 9. The short cast requires m_VertCount
			// to stay at or below 32768.
			short[] indices = new short[m_IndexCount];
			for (int c = 0; c < copies; c++)
				for (int i = 0; i < shapeIndices.Length; i++)
					indices[c * shapeIndices.Length + i] = (short)(c * m_Shape.Length + shapeIndices[i]);
			// The size is in bytes, two per index, and the final true selects 16-bit indices.
			m_ib = new IndexBuffer(Graphics.D3D_Device, m_IndexCount * 2, Usage.WriteOnly, Pool.Default, true);
			GraphicsStream s = m_ib.Lock(0, m_IndexCount * 2, 0);
			s.Write(indices);
			m_ib.Unlock();
		}

		/// <summary>
		/// Places the copies: copy n along a chain is the source object moved by n steps of the
		/// chain's form in its own space, then by Start.
		/// </summary>
		public void Update() {
			UpdateXMat = FormX.GetMatrix();
			UpdateYMat = FormY.GetMatrix();
			UpdateZMat = FormZ.GetMatrix();
			Matrix start = Start.GetMatrix();

			// Begin must come first, and the seven calls below write 1 plus the six chain counts,
			// exactly the copies the constructor sized verts for.
			Begin();
			AddCopy(start);
			AddChain(start, UpdateXMat, m_xf);
			// Backward chains step by the inverse, so each backward copy undoes one forward step.
			AddChain(start, Matrix.Invert(UpdateXMat), m_xb);
			AddChain(start, UpdateYMat, m_yf);
			AddChain(start, Matrix.Invert(UpdateYMat), m_yb);
			AddChain(start, UpdateZMat, m_zf);
			AddChain(start, Matrix.Invert(UpdateZMat), m_zb);

			// Discard drops the old contents, which is why the whole array is written each time.
			GraphicsStream s = m_vb.Lock(0, m_VertCount * CustomVertex.PositionColoredTextured.StrideSize, LockFlags.Discard);
			s.Write(verts);
			m_vb.Unlock();
		}

		void AddChain(Matrix m, Matrix step, int count) {
			for (int i = 0; i < count; i++) {
				// With Direct3D's row vectors, step applies before the accumulated matrix, so copy
				// n is step applied n times, then Start. Matrix is a struct, so the caller's start
				// is not changed.
				m = step * m;
				AddCopy(m);
			}
		}

		void AddCopy(Matrix m) {
			Vector3[] obj = new Vector3[m_Shape.Length];
			for (int i = 0; i < obj.Length; i++)
				obj[i] = Vector3.TransformCoordinate(m_Shape[i], m);
			AddVertices(obj);
		}
		/// <summary>
		/// Lighting is off, so Modulate multiplies the texture by the white vertex color.
		/// </summary>
		public void Render(float time) {
			Graphics.D3D_Device.Transform.World = m_Node.GetWorldTransform(time);
			Graphics.D3D_Device.Transform.Texture0 = Matrix.Identity;
			Graphics.D3D_Device.Material = ArrayMaterial;
			Graphics.D3D_Device.RenderState.Ambient = Color.FromArgb(255, 255, 255);
			// A BlendMode not matched below enables blending but keeps whatever source and
			// destination factors were set before.
			if (BlendMode != SpriteBlend.None) {
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;
				if (BlendMode == SpriteBlend.Add) {
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				else if (BlendMode == SpriteBlend.Mul) {
					// The result is source times destination.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				else if (BlendMode == SpriteBlend.Mul2x) {
					// The result is source*dest + dest*source, which is twice their product.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				else if (BlendMode == SpriteBlend.Alpha) {
					// Blends the source over the destination by its own alpha.
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
				}
				else if (BlendMode == SpriteBlend.InvertMul) {
					// The result is source times (1 - destination).
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
			}
			else {
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
			}
			Graphics.D3D_Device.RenderState.Lighting = false;
			// With depth writes off, overlapping copies blend together instead of hiding one
			// another.
			Graphics.D3D_Device.RenderState.ZBufferWriteEnable = false;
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
			// Both faces of the flat shapes are drawn, whatever their winding.
			Graphics.D3D_Device.RenderState.CullMode = Cull.None;
			Graphics.D3D_Device.RenderState.FogEnable = false;
			// The primitive count is the index count divided by three; for example, 36 indices
			// draw 12 triangles.
			Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_VertCount, 0, m_IndexCount/3);
		}
		void Begin() {
			vPos = 0;
		}
		/// <summary>
		/// Only positions are written here, so the constructor's colors and texture coordinates
		/// stay.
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
