/*
 * Simulates particle systems and draws them with Direct3D. ParticleSystem runs each step over a
 * shared Cluster in a fixed order: it resets the forces, lets the cluster update itself, calls the
 * affectors, runs several passes of constraints and calls the integrator last. It then hands the
 * cluster to a Visualizer, whose Update must run before RenderParticles. Each visualizer builds a
 * fixed index buffer sized for the cluster's maximum particle count once. Update rewrites a
 * dynamic vertex buffer from the current particles and the view transform, and RenderParticles
 * draws only the first CurrentParticleCount particles. Both visualizers set their device states on
 * every draw and leave them set.
 */
using System;
using GraphicsEngine;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Collections;
using Dynamics;
using Graphics = GraphicsEngine.Graphics;
using Image = GraphicsEngine.Image;

namespace ParticleAnimation
{
	/// <summary>
	/// ParticleSystem.Update calls each affector once per step, in the order added, after the
	/// forces are reset and the cluster has updated, passing the step length dt and the current
	/// time.
	/// </summary>
	public interface Affector
	{
		void Update(Cluster cluster, float dt, float time);
	}

	/// <summary>
	/// Called m_Iterations times per step by ParticleSystem.Update; reverse is true only on odd
	/// passes when ping-pong is on, and those passes walk the constraint list backwards.
	/// </summary>
	public interface Constraint
	{
		void Satisfy(Cluster cluster, float time, bool reverse);
	}

	/// <summary>
	/// Called once per step, last, after every affector and constraint pass, with the same dt.
	/// </summary>
	public interface Integrator
	{
		void Update(Cluster cluster, float dt);
	}

	/// <summary>
	/// Draws each particle as a streak from its position back along its velocity; the caps are each
	/// Size long while the middle quad stretches with the distance between tail and head.
	/// </summary>
	public class MotionSpriteVisualizer : Visualizer
	{
		private Cluster m_Cluster;
		private VertexBuffer m_vb;
		private IndexBuffer m_ib;
		/// <summary>
		/// CPU copy of the whole vertex buffer, eight vertices per particle slot; texture
		/// coordinates are set once, positions and colors are rewritten by Update.
		/// </summary>
		private CustomVertex.PositionColoredTextured[] verts;
		Image m_Image;
		Material m_Material;

		public float Size;
		public bool FollowNode;
		/// <summary>
		/// Multiplier on velocity that places the tail point at Position - Velocity * Length.
		/// </summary>
		public float Length;

		public SpriteBlend BlendMode;
		public Color SpriteColor;

		/// <summary>
		/// Each particle is a streak of three quads along its motion: a cap, the stretched middle
		/// and a cap. TexBorder is where the caps end along the texture's v axis.
		/// </summary>
		public MotionSpriteVisualizer(Cluster cluster, Image image, float size, float length, float texBorder, bool followNode)
		{
			m_Cluster = cluster;
			m_Image = image;
			Size = size;
			Length = length;
			FollowNode = followNode;
			SpriteColor = Color.White;
			m_Material = new Material();
			m_Material.Diffuse = Color.White;
			m_Material.Ambient = Color.White;

			// Vertices come in pairs: Tu alternates 0,1 and each pair shares a Tv row, so slots
			// 0-1 get v=0, 2-3 texBorder, 4-5 1-texBorder, 6-7 1; e.g. with texBorder 0.25, vertex
			// 13 (sixth slot of particle 1) gets Tu 1, Tv 0.75.
			verts = new CustomVertex.PositionColoredTextured[cluster.MaxParticleCount * 8];
			float[] v = { 0.0f, texBorder, 1.0f - texBorder, 1.0f };
			for (int i = 0; i < verts.Length; i++)
			{
				verts[i].Tu = i % 2;
				verts[i].Tv = v[(i % 8) / 2];
			}
			// Dynamic, write-only buffer in the default pool, rewritten with Discard on every
			// Update.
			m_vb = new VertexBuffer(Graphics.D3D_Device, verts.Length * CustomVertex.PositionColoredTextured.StrideSize, Usage.Dynamic | Usage.WriteOnly, CustomVertex.PositionColoredTextured.Format, Pool.Default);

			// Three quads of two triangles per particle, each quad from two vertex pairs.
			short[] indices = new short[cluster.MaxParticleCount * 18];
			for (int i = 0; i < cluster.MaxParticleCount; i++)
			{
				for (int q = 0; q < 3; q++)
				{
					// Example: particle 1, quad 2 gives a=12 and k=30, so indices 30..35 are
					// 12,13,14 and 14,13,15, joining pair 12-13 to pair 14-15.
					int a = i * 8 + q * 2;
					int k = i * 18 + q * 6;
					// Indices are stored as short, so vertex numbers stay correct only while
					// MaxParticleCount * 8 is at most 32768, that is up to 4096 particles.
					indices[k + 0] = (short)a;
					indices[k + 1] = (short)(a + 1);
					indices[k + 2] = (short)(a + 2);
					indices[k + 3] = (short)(a + 2);
					indices[k + 4] = (short)(a + 1);
					indices[k + 5] = (short)(a + 3);
				}
			}
			m_ib = IndexBuffers.Create(indices);
		}

		/// <summary>
		/// Rebuilds the eight vertices of every live particle from the view transform and uploads
		/// the whole array; RenderParticles draws what this leaves in the buffer.
		/// </summary>
		public void Update(ParticleSystem parent, float time)
		{
			Matrix WorldView = Graphics.D3D_Device.GetTransform(TransformType.View);	//totalni matrix
			
			//if following node, fit to its right vector
			if (FollowNode)
			{
				// With FollowNode the matrix becomes the inverse of (inverse node world times
				// view), so the axes read below come from that product, and RenderParticles draws
				// under the node's world transform.
				Matrix WorldCam = parent.SystemNode.GetWorldTransform(time);
				WorldCam.Invert();
				WorldView = WorldCam * WorldView;		//particle space
				WorldView.Invert();						//particle world (with node's orienatation)
			}

			//view space -> particle space
			Matrix InvView = WorldView;
			// Both the head and the tail point go through InvView, so their difference gives the
			// streak direction in that space.
			InvView.Invert();

			//camera right
			Vector3 CamRight = new Vector3(WorldView.M12, WorldView.M22, WorldView.M32);

			//particle right
			Vector3 PartRight = new Vector3(WorldView.M11, WorldView.M21, WorldView.M31);

			//normalize
			CamRight.Normalize();
			// CamRight comes from the second column and PartRight from the first; their cross
			// product below is the normal of the plane the streak offsets are laid in.
			PartRight.Normalize();

			//particle normal
			Vector3 Normal = new Vector3( CamRight.Y * PartRight.Z - CamRight.Z * PartRight.Y,
				-CamRight.X * PartRight.Z + CamRight.Z * PartRight.X,
				CamRight.X * PartRight.Y - CamRight.Y * PartRight.X);

			// Only the first CurrentParticleCount slots are rewritten; later slots keep old data
			// but are never drawn, because RenderParticles limits the triangle count.
			for (int i = 0; i < m_Cluster.CurrentParticleCount; i++)
			{
				Vector3 PartCenter = m_Cluster.Particles[i].Position;

				//particle space position
				PartCenter.TransformCoordinate(InvView);

				//compute end point
				Vector3 PEnd = (m_Cluster.Particles[i].Position - (m_Cluster.Particles[i].Velocity*Length));

				// PEnd itself stays untransformed for building vertices; only this copy is
				// transformed to find the direction.
				Vector3 PartCenter2 = PEnd;
				PartCenter2.TransformCoordinate(InvView);

				//particle right
				Vector3 CRight = PartCenter - PartCenter2;
				// Removing the part along Normal keeps the streak direction in the plane; with
				// zero velocity or Length 0 the head and tail coincide and the difference is zero.
				CRight -= Normal * ((CRight.X * Normal.X) + (CRight.Y * Normal.Y) + (CRight.Z * Normal.Z));
				CRight.Normalize();

				//particle right
				Vector3 BCRight = CamRight - CRight * ((CRight.X * CamRight.X) + (CRight.Y * CamRight.Y) + (CRight.Z * CamRight.Z));
				// CamRight minus its part along CRight gives the width direction, perpendicular to
				// the streak and still within the plane.
				BCRight.Normalize();

				//scale
				CRight = CRight * Size;
				// After scaling both offsets are Size long, so each cap reaches Size past its end
				// point and the streak is 2 * Size wide.
				BCRight = BCRight * Size;

				//start vertex
				Vector3 v = (PEnd + BCRight) - (CRight);
				// Pairs from tail to head: 0-1 one Size behind the tail, 2-3 at the tail, 4-5 at
				// the head, 6-7 one Size ahead; e.g. Size 0.5, velocity (4,0,0), Length 0.1 with
				// the direction along x puts the pairs at x offsets -0.9, -0.4, 0 and +0.5.
				verts[(i * 8) + 0].X = v.X; verts[(i * 8) + 0].Y = v.Y; verts[(i * 8) + 0].Z = v.Z;
				v = (PEnd - BCRight) - (CRight);
				verts[(i * 8) + 1].X = v.X; verts[(i * 8) + 1].Y = v.Y; verts[(i * 8) + 1].Z = v.Z;
				v = (PEnd + BCRight);
				verts[(i * 8) + 2].X = v.X; verts[(i * 8) + 2].Y = v.Y; verts[(i * 8) + 2].Z = v.Z;
				v = (PEnd - BCRight);
				verts[(i * 8) + 3].X = v.X; verts[(i * 8) + 3].Y = v.Y; verts[(i * 8) + 3].Z = v.Z;
				v = (m_Cluster.Particles[i].Position + BCRight);
				verts[(i * 8) + 4].X = v.X; verts[(i * 8) + 4].Y = v.Y; verts[(i * 8) + 4].Z = v.Z;
				v = (m_Cluster.Particles[i].Position - BCRight);
				verts[(i * 8) + 5].X = v.X; verts[(i * 8) + 5].Y = v.Y; verts[(i * 8) + 5].Z = v.Z;
				v  = (m_Cluster.Particles[i].Position + BCRight) + (CRight);
				verts[(i * 8) + 6].X = v.X; verts[(i * 8) + 6].Y = v.Y; verts[(i * 8) + 6].Z = v.Z;
				v  = (m_Cluster.Particles[i].Position - BCRight) + (CRight);
				verts[(i * 8) + 7].X = v.X; verts[(i * 8) + 7].Y = v.Y; verts[(i * 8) + 7].Z = v.Z;

				//set color
				int icolor = this.SpriteColor.ToArgb();
				// All eight vertices take the one SpriteColor; this visualizer has no color
				// envelope.
				verts[(i * 8) + 0].Color = icolor;
				verts[(i * 8) + 1].Color = icolor;
				verts[(i * 8) + 2].Color = icolor;
				verts[(i * 8) + 3].Color = icolor;
				verts[(i * 8) + 4].Color = icolor;
				verts[(i * 8) + 5].Color = icolor;
				verts[(i * 8) + 6].Color = icolor;
				verts[(i * 8) + 7].Color = icolor;
			}

			// Discard lets the driver hand back a fresh buffer, and all MaxParticleCount slots are
			// copied each frame however many are live.
			GraphicsStream s = m_vb.Lock(0, 8 * m_Cluster.MaxParticleCount * CustomVertex.PositionColoredTextured.StrideSize, LockFlags.Discard);
			s.Write(verts);
			m_vb.Unlock();

		}

		public void RenderParticles(ParticleSystem parent, float time)
		{
			// Nothing is drawn and no device state is touched when there are no particles.
			if (m_Cluster.CurrentParticleCount <= 0)
				return;

			//set node transformation
			if (FollowNode)
				Graphics.D3D_Device.Transform.World = parent.SystemNode.GetWorldTransform(time);
			else
				Graphics.D3D_Device.Transform.World = Matrix.Identity;

			// Texture coordinates pass through unchanged.
			Graphics.D3D_Device.Transform.Texture0 = Matrix.Identity;

			//set material
			Graphics.D3D_Device.Material = m_Material;

			Graphics.D3D_Device.RenderState.Ambient = Color.FromArgb(255, 255, 255);

			//use alpha, if set up
			if (BlendMode != SpriteBlend.None)
			{
				// Add gives src+dst, Mul src*dst, Mul2x src*dst+dst*src = 2*src*dst, Alpha the
				// usual source-alpha mix, InvertMul src*(1-dst); any other non-None value enables
				// blending with whatever factors the device last had.
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;
				//add
				if (BlendMode == SpriteBlend.Add)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				//multiply
				else if (BlendMode == SpriteBlend.Mul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				//multiply 2x
				else if (BlendMode == SpriteBlend.Mul2x)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				//alpha
				else if (BlendMode == SpriteBlend.Alpha)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

				}
				//invert multiply
				else if (BlendMode == SpriteBlend.InvertMul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}

			}
			else
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;

			Graphics.D3D_Device.RenderState.Lighting = false;
			// Sprites write no depth, so later sprites are not rejected by earlier ones; this and
			// the other states stay set on the shared device after the draw.
			Graphics.D3D_Device.RenderState.ZBufferWriteEnable = false;

			Graphics.D3D_Device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
			Graphics.D3D_Device.RenderState.AmbientMaterialSource = ColorSource.Material;
			// With lighting off and ColorVertex on, the vertex color is the diffuse input that
			// stage 0 multiplies with the texture.
			Graphics.D3D_Device.RenderState.ColorVertex = true;

			//texstage status
			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;

			// Disabling stage 1 ends the texture cascade after stage 0.
			Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;

			//set texture
			Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());

			Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MinFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MipFilter = TextureFilter.Linear;

			//set stream source
			Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.PositionColoredTextured.StrideSize);
			Graphics.D3D_Device.Indices = m_ib;
			Graphics.D3D_Device.VertexFormat = CustomVertex.PositionColoredTextured.Format;

			// Culling is off, so streak quads show whatever their winding on screen.
			Graphics.D3D_Device.RenderState.CullMode = Cull.None;

			// Six triangles per live particle are drawn from index 0, while the vertex range
			// covers every slot.
			Graphics.D3D_Device.RenderState.FogEnable = false;

			//render
			Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_Cluster.MaxParticleCount * 8, 0, m_Cluster.CurrentParticleCount * 6);
		}
	}

	/// <summary>
	/// Draws each particle as one quad around its position, with optional size, rotation and color
	/// envelopes evaluated at the particle's Energy.
	/// </summary>
	public class SpriteVisualizer : Visualizer
	{
		Cluster m_Cluster;
		VertexBuffer m_vb;
		IndexBuffer m_ib;
		/// <summary>
		/// Four vertices per particle slot; texture coordinates are fixed at construction.
		/// </summary>
		CustomVertex.PositionColoredTextured[] verts;
		Image m_Image;
		
		public Material SpriteMaterial;
		public float Size;
		public bool FollowNode;

		/// <summary>
		/// When non-null, its value at Energy replaces Size for that particle.
		/// </summary>
		public Dynamics.Envelope m_SizeEnv;
		/// <summary>
		/// When non-null, sets each particle's color from Energy, and SpriteColor is then ignored.
		/// </summary>
		public ColorEnvelope m_ColorEnv;
		/// <summary>
		/// When non-null, gives an angle from Energy that turns the quad about Normal.
		/// </summary>
		public Dynamics.Envelope m_RotEnv;

		public Color SpriteColor;
		public SpriteBlend BlendMode;

		/// <summary>
		/// Each particle is one camera-facing quad of four vertices.
		/// </summary>
		public SpriteVisualizer(Cluster cluster, Image image, float size, bool followNode)
		{
			m_Cluster = cluster;
			m_Image = image;
			Size = size;
			FollowNode = followNode;
			SpriteColor = Color.White;
			SpriteMaterial = new Material();
			SpriteMaterial.Diffuse = Color.White;
			SpriteMaterial.Ambient = Color.White;

			verts = new CustomVertex.PositionColoredTextured[cluster.MaxParticleCount * 4];
			// Corners get (u,v) = (0,0), (1,0), (0,1), (1,1) for i%4 = 0, 1, 2, 3.
			for (int i = 0; i < verts.Length; i++)
			{
				verts[i].Tu = (i % 4) % 2;
				verts[i].Tv = (i % 4) / 2;
			}
			// Dynamic, write-only buffer, rewritten with Discard on every Update.
			m_vb = new VertexBuffer(Graphics.D3D_Device, verts.Length * CustomVertex.PositionColoredTextured.StrideSize, Usage.Dynamic | Usage.WriteOnly, CustomVertex.PositionColoredTextured.Format, Pool.Default);

			// Vertices 0 and 1 are the top corners, 2 and 3 the bottom ones; both triangles wind
			// clockwise as seen from the camera.
			short[] indices = new short[cluster.MaxParticleCount * 6];
			for (int i = 0; i < cluster.MaxParticleCount; i++)
			{
				// The largest vertex number is MaxParticleCount * 4 - 1, so the short indices hold
				// up to 8192 particles.
				indices[i * 6 + 0] = (short)(i * 4);
				indices[i * 6 + 1] = (short)(i * 4 + 1);
				indices[i * 6 + 2] = (short)(i * 4 + 2);
				indices[i * 6 + 3] = (short)(i * 4 + 2);
				indices[i * 6 + 4] = (short)(i * 4 + 1);
				indices[i * 6 + 5] = (short)(i * 4 + 3);
			}
			m_ib = IndexBuffers.Create(indices);
		}

		/// <summary>
		/// Rebuilds the quads of the live particles and uploads the whole array; it must run before
		/// RenderParticles each frame.
		/// </summary>
		public void Update(ParticleSystem parent, float time)
		{
			Matrix WorldView = Graphics.D3D_Device.GetTransform(TransformType.View);
			
			//if following node, fit to its right vector
			if (FollowNode)
			{
				Matrix WorldCam = parent.SystemNode.GetWorldTransform(time);
				WorldCam.Invert();
				WorldView = WorldCam * WorldView;
				WorldView.Invert();
			}

			//right vector
			Vector3 Right = new Vector3(WorldView.M12, WorldView.M22, WorldView.M32);
			//up vector
			Vector3 Up = new Vector3(WorldView.M11, WorldView.M21, WorldView.M31);

			//normalize
			Right.Normalize();
			// Right is the second column and Up the first; Normal, their cross product, is the
			// axis the rotation envelope turns the quad about.
			Up.Normalize();

			//normal vector
			Vector3 Normal = new Vector3( Right.Y * Up.Z - Right.Z * Up.Y,
			-Right.X * Up.Z + Right.Z * Up.X,
			Right.X * Up.Y - Right.Y * Up.X);

			//sprite size
			Vector3 Size_Right = Right * Size;
			// These defaults serve every particle when neither a size nor a rotation envelope is
			// set.
			Vector3 Size_Up = Up * Size;

			for (int i = 0; i < m_Cluster.CurrentParticleCount; i++)
			{
				float local_size, local_rotation;

				//size envelope
				if (m_SizeEnv != null)
				{
					// Each branch rebuilds the offsets from the unrotated Right and Up, so one
					// particle's size or rotation never carries into the next.
					local_size = m_SizeEnv.Evaluate(m_Cluster.Particles[i].Energy);

					if (m_RotEnv != null)
					{
						local_rotation = m_RotEnv.Evaluate(m_Cluster.Particles[i].Energy);

						// The envelope's value is used as an angle in radians.
						Matrix m = Matrix.RotationAxis(Normal, local_rotation);

						Size_Right = Right * local_size;
						Size_Up = Up * local_size;

						// TransformNormal applies only the rotation, without translation.
						Size_Right.TransformNormal(m);
						Size_Up.TransformNormal(m);
					}
					else
					{
						Size_Right = Right * local_size;
						Size_Up = Up * local_size;
					}
				}
				else if (m_RotEnv != null)	//rotation only
				{
					// Rotation without a size envelope keeps the fixed Size.
					local_rotation = m_RotEnv.Evaluate(m_Cluster.Particles[i].Energy);

					Matrix m = Matrix.RotationAxis(Normal, local_rotation);

					Size_Right = Right * Size;
					Size_Up = Up * Size;

					Size_Right.TransformNormal(m);
					Size_Up.TransformNormal(m);
				}

				//default color
				int icolor = this.SpriteColor.ToArgb();
					
				//color envelope
				if (m_ColorEnv != null)
				{
					//color
					Vector3 local_color;
					// Each channel is scaled by 255 and truncated, e.g. (1, 0.5, 0) gives 255,
					// 127, 0; the three-argument FromArgb sets alpha 255 and throws for a channel
					// outside 0..255.
					local_color = m_ColorEnv.Evaluate(m_Cluster.Particles[i].Energy);

					//convert to int
					int col = Color.FromArgb(
						(int)((local_color.X * 255.0f)),
						(int)((local_color.Y * 255.0f)),
						(int)((local_color.Z * 255.0f))).ToArgb();

					//set in vertices
					verts[(i * 4) + 0].Color = col;
					verts[(i * 4) + 1].Color = col;
					verts[(i * 4) + 2].Color = col;
					verts[(i * 4) + 3].Color = col;
				}
				else	//or just set the default
				{					
					// SpriteColor, including its alpha, is used only when there is no color
					// envelope.
					verts[(i * 4) + 0].Color = icolor;
					verts[(i * 4) + 1].Color = icolor;
					verts[(i * 4) + 2].Color = icolor;
					verts[(i * 4) + 3].Color = icolor;
				}

				//compute positions				
				verts[i * 4].X = Size_Right.X - Size_Up.X + m_Cluster.Particles[i].Position.X;
				verts[i * 4].Y = Size_Right.Y - Size_Up.Y + m_Cluster.Particles[i].Position.Y;
				verts[i * 4].Z = Size_Right.Z - Size_Up.Z + m_Cluster.Particles[i].Position.Z;

				verts[i * 4 + 1].X = Size_Right.X + Size_Up.X + m_Cluster.Particles[i].Position.X;
				verts[i * 4 + 1].Y = Size_Right.Y + Size_Up.Y + m_Cluster.Particles[i].Position.Y;
				verts[i * 4 + 1].Z = Size_Right.Z + Size_Up.Z + m_Cluster.Particles[i].Position.Z;

				verts[i * 4 + 2].X = -Size_Right.X - Size_Up.X + m_Cluster.Particles[i].Position.X;
				verts[i * 4 + 2].Y = -Size_Right.Y - Size_Up.Y + m_Cluster.Particles[i].Position.Y;
				verts[i * 4 + 2].Z = -Size_Right.Z - Size_Up.Z + m_Cluster.Particles[i].Position.Z;

				verts[i * 4 + 3].X = -Size_Right.X + Size_Up.X + m_Cluster.Particles[i].Position.X;
				verts[i * 4 + 3].Y = -Size_Right.Y + Size_Up.Y + m_Cluster.Particles[i].Position.Y;
				verts[i * 4 + 3].Z = -Size_Right.Z + Size_Up.Z + m_Cluster.Particles[i].Position.Z;
			}

			//lock vertex buffer and write
			GraphicsStream s = m_vb.Lock(0, 4 * m_Cluster.MaxParticleCount * CustomVertex.PositionColoredTextured.StrideSize, LockFlags.Discard);
			// The whole array is written, including stale slots past CurrentParticleCount.
			s.Write(verts);
			m_vb.Unlock();
		}

		public void RenderParticles(ParticleSystem parent, float time)
		{
			// Returns without touching the device when no particles are live; otherwise it sets
			// the same states as MotionSpriteVisualizer except for culling.
			if (m_Cluster.CurrentParticleCount <= 0)
				return;

			//set node transformation
			if (FollowNode)
				Graphics.D3D_Device.Transform.World = parent.SystemNode.GetWorldTransform(time);
			else
				Graphics.D3D_Device.Transform.World = Matrix.Identity;

			Graphics.D3D_Device.Transform.Texture0 = Matrix.Identity;

			//set material
			Graphics.D3D_Device.Material = SpriteMaterial;

			//default white lighting (multiplied with sprite color)
			Graphics.D3D_Device.RenderState.Ambient = Color.FromArgb(255,255,255);

			//use alpha, if set up
			if (BlendMode != SpriteBlend.None)
			{
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = true;
				//add
				if (BlendMode == SpriteBlend.Add)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
				}
				//multiply
				else if (BlendMode == SpriteBlend.Mul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}
				//multiply 2x
				else if (BlendMode == SpriteBlend.Mul2x)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.DestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.SourceColor;
				}
				//alpha
				else if (BlendMode == SpriteBlend.Alpha)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.SourceAlpha;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

				}
				//invert multiply
				else if (BlendMode == SpriteBlend.InvertMul)
				{
					Graphics.D3D_Device.RenderState.SourceBlend = Blend.InvDestinationColor;
					Graphics.D3D_Device.RenderState.DestinationBlend = Blend.Zero;
				}

			}
			else
				Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;

			Graphics.D3D_Device.RenderState.Lighting = false;
			Graphics.D3D_Device.RenderState.ZBufferWriteEnable = false;

			Graphics.D3D_Device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
			Graphics.D3D_Device.RenderState.AmbientMaterialSource = ColorSource.Material;
			Graphics.D3D_Device.RenderState.ColorVertex = true;

			//texstage status
			Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = 0;

			Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;

			//set texture
			Graphics.D3D_Device.SetTexture(0, m_Image.GetTexture());

			Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MinFilter = TextureFilter.Linear;
			Graphics.D3D_Device.SamplerState[0].MipFilter = TextureFilter.Linear;

			//set stream source
			Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.PositionColoredTextured.StrideSize);
			Graphics.D3D_Device.Indices = m_ib;
			Graphics.D3D_Device.VertexFormat = CustomVertex.PositionColoredTextured.Format;

			// Counter-clockwise triangles are culled, so a quad is drawn only while its triangles
			// appear clockwise on screen.
			Graphics.D3D_Device.RenderState.CullMode = Cull.CounterClockwise;

			// Two triangles per live particle are drawn.
			Graphics.D3D_Device.RenderState.FogEnable = false;

			//render
			Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_Cluster.MaxParticleCount * 4, 0, m_Cluster.CurrentParticleCount * 2);
		}
	}

	/// <summary>
	/// Per-particle state held by the cluster; in the visualizers Position and Velocity place the
	/// geometry and Energy drives the SpriteVisualizer envelopes.
	/// </summary>
	public class Particle
	{
		public Vector3 Position;
		public Vector3 PrevPosition;
		public Vector3 Velocity;
		public Vector3 Force;

		public float Energy;
		public bool Alive;
	}

	/// <summary>
	/// Runs one simulation step over its cluster per Update call and draws it through its
	/// visualizer; IsEnabled, GetScheduler and GetOffset expose Enable, Sync and Offset to the
	/// scheduler.
	/// </summary>
	public class ParticleSystem : ContineousUpdate
	{
		public Node SystemNode;

		Cluster m_Cluster;
		Integrator m_Integrator;
		Visualizer m_Visualizer;

		ArrayList m_Affectors;
		ArrayList m_Constraints;
		int m_Iterations;
		/// <summary>
		/// When true, odd constraint passes run in reverse order.
		/// </summary>
		bool m_PingPong;
		/// <summary>
		/// Time of the last UpdateTime call; 0 doubles as not yet started.
		/// </summary>
		float m_PrevTime;

		//scene sync
		public Scheduler Sync;
		public float Offset;
		/// <summary>
		/// Fixed step used by Update(time), independent of the time passed in.
		/// </summary>
		public float UpdateStep = 0.02f;
		
		public bool Enable = false;

		public ParticleSystem (Node node, Cluster cluster, Integrator integrator, Visualizer visualizer, int relaxIterations, bool pingPong)
		{
			m_Cluster = cluster;
			m_Integrator = integrator;
			m_Visualizer = visualizer;

			m_Affectors = new ArrayList();
			m_Constraints = new ArrayList();

			m_PrevTime = 0.0f;

			SystemNode = node;

			m_Iterations = relaxIterations;
			m_PingPong = pingPong;
		}

		public void AddAffector(Affector affector)
		{
			m_Affectors.Add(affector);
		}

		public void AddConstraint(Constraint constraint)
		{
			m_Constraints.Add(constraint);
		}

		public void Update(float time)
		{
			// Steps by UpdateStep however much time has passed since the last call.
			Update(UpdateStep, time);
		}

		public void UpdateTime(float time)
		{
			// The first call gets dt 0; since 0 also marks the unset state, a call at time 0
			// leaves it unset, so times 0, 0.5, 0.6 give dt 0, 0, 0.1.
			if (m_PrevTime == 0.0f)
				m_PrevTime = time;

			float dt = time - m_PrevTime;
			m_PrevTime = time;

			Update(dt, time);
		}

		/// <summary>
		/// The integrator runs last, after every affector and constraint pass has had the cluster
		/// for this step.
		/// </summary>
		public void Update(float dt, float time)
		{
			//reset forces
			m_Cluster.ResetForces();

			//cluster update
			m_Cluster.Update(this, dt, time);

			//update affectors
			for (int i = 0; i < m_Affectors.Count; i++)
				((Affector)m_Affectors[i]).Update(m_Cluster, dt, time);

			//update constraints
			for (int it = 0; it < m_Iterations; it++)
			{
				// With 3 iterations and constraints A, B, ping-pong gives A, B then B, A with
				// reverse true, then A, B; without it every pass is A, B, and zero iterations skip
				// constraints.
				if (m_PingPong && (it % 2 == 1) ) //back
				{
					for (int i = m_Constraints.Count - 1; i >= 0; i--)
						((Constraint)m_Constraints[i]).Satisfy(m_Cluster, time, true);
				}
				else for (int i = 0; i < m_Constraints.Count; i++)
							((Constraint)m_Constraints[i]).Satisfy(m_Cluster, time, false);
			}

			//update positions with integrator
			m_Integrator.Update(m_Cluster, dt);
		}

		/// <summary>
		/// Update must come first, because it fills the vertex buffer that RenderParticles draws.
		/// </summary>
		public void Render(float time)
		{
			//update visualizer
			m_Visualizer.Update(this, time);

			m_Visualizer.RenderParticles(this, time);
		}

		// scheduled objects
		// ContineousUpdate interface
		public bool IsEnabled()
		{
			return Enable;
		}

		public Scheduler GetScheduler()
		{
			// Creates a Scheduler on first request and returns that same one afterwards.
			if (Sync == null)
				Sync = new Scheduler();
			return Sync;
		}

		public float GetOffset()
		{
			return Offset;
		}
	}

	/// <summary>
	/// The visualizers' index buffers, written once when they are made.
	/// </summary>
	static class IndexBuffers
	{
		internal static IndexBuffer Create(short[] indices)
		{
			// Copies the indices into a write-only 16-bit buffer in the default pool; the size is
			// at least 2 bytes, so an empty array still yields a buffer.
			IndexBuffer ib = new IndexBuffer(Graphics.D3D_Device, Math.Max(indices.Length * 2, 2), Usage.WriteOnly, Pool.Default, true);
			GraphicsStream s = ib.Lock(0, indices.Length * 2, 0);
			s.Write(indices);
			ib.Unlock();
			return ib;
		}
	}

	/// <summary>
	/// ParticleSystem.Render calls Update and then RenderParticles each frame.
	/// </summary>
	public interface Visualizer
	{
		void Update(ParticleSystem parent, float time);
		void RenderParticles(ParticleSystem parent, float time);
	}
}
