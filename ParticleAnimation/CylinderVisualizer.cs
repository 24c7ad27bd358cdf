/*
 * Builds a textured tube mesh that follows a chain of particles in a cluster and draws it with
 * Direct3D. The constructor allocates one ring of segments + 1 vertices per particle slot and
 * fills in fixed texture coordinates. It also builds a static index list that stitches each ring
 * to the next. Update recomputes ring positions and normals from the current particle positions
 * and uploads the whole vertex array to a dynamic buffer. RenderParticles then sets lighting,
 * texture and sampler state and draws only the rings that Update filled. Both return early with
 * fewer than three live particles, so they stay in step.
 */
using System;

using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using GraphicsEngine;
using Color = System.Drawing.Color;

namespace ParticleAnimation {
    public class CylinderVisualizer : Visualizer {

        private Cluster m_Cluster;
        private Microsoft.DirectX.Direct3D.VertexBuffer m_vb;
        private Microsoft.DirectX.Direct3D.IndexBuffer m_ib;
        /// <summary>
        /// CPU copy of all vertices, indexed as particle * (m_Segments + 1) + j; texture
        /// coordinates are set once, while positions and normals are rewritten on every Update.
        /// </summary>
        private CustomVertex.PositionNormalTextured[] verts;
        private int m_Segments;
        private GraphicsEngine.Image m_Image;
        private bool m_Env;
        /// <summary>
        /// Ring radius: each ring vertex sits this far from its particle.
        /// </summary>
        public float Thickness;
        public Microsoft.DirectX.Direct3D.Material SpriteMaterial;

        /// <summary>
        /// One ring of segments + 1 vertices per particle; env turns on environment mapping by
        /// camera-space normals.
        /// </summary>
        public CylinderVisualizer (Cluster cluster, float thickness, int segments, GraphicsEngine.Image image, bool env) {
            m_Cluster = cluster;
            Thickness = thickness;
            m_Segments = segments;
            m_Image = image;
            m_Env = env;
            SpriteMaterial = new Microsoft.DirectX.Direct3D.Material ();
            SpriteMaterial.Diffuse = Color.White;
            SpriteMaterial.Ambient = Color.White;

            // The size covers every particle slot, not just live ones, so the buffer never needs
            // resizing as CurrentParticleCount changes.
            verts = new CustomVertex.PositionNormalTextured[cluster.MaxParticleCount * (segments + 1)];
            for (int i = 0; i < cluster.MaxParticleCount; ++i) {
                for (int j = 0; j < segments + 1; ++j) {
                    // Tu runs from 0 to 1 around the ring. The extra vertex at j = segments
                    // repeats the j = 0 position with Tu 1, so the texture wraps without a seam;
                    // with 8 segments Tu is 0, 0.125, ..., 1.
                    verts[i * (segments + 1) + j].Tu = (float)j / segments;
                    // Tv advances per particle along the tube, as i / MaxParticleCount.
                    verts[i * (segments + 1) + j].Tv = (float)i / cluster.MaxParticleCount;
                }
            }
            // Dynamic write-only buffer in the default pool, rewritten whole by Update with a
            // discard lock.
            m_vb = new Microsoft.DirectX.Direct3D.VertexBuffer (Graphics.D3D_Device, verts.Length * CustomVertex.PositionNormalTextured.StrideSize, Usage.Dynamic | Usage.WriteOnly, CustomVertex.PositionNormalTextured.Format, Pool.Default);

            // Two triangles per segment between each ring and the next.
            int rings = Math.Max (cluster.MaxParticleCount - 2, 0);
            // Index values are cast to short, so every vertex index must stay at or below 32767,
            // which bounds MaxParticleCount * (segments + 1).
            short[] indices = new short[rings * segments * 6];
            for (int i = 0; i < rings; ++i) {
                for (int j = 0; j < segments; ++j) {
                    // a is vertex j of ring i and b is the same vertex on ring i + 1. With 4
                    // segments, i = 0 and j = 0 give a = 0 and b = 5, and the six indices 0, 5, 1,
                    // 1, 5, 6.
                    int a = i * (segments + 1) + j;
                    int b = a + segments + 1;
                    int k = (i * segments + j) * 6;
                    indices[k + 0] = (short)a;
                    indices[k + 1] = (short)b;
                    indices[k + 2] = (short)(a + 1);
                    indices[k + 3] = (short)(a + 1);
                    indices[k + 4] = (short)b;
                    indices[k + 5] = (short)(b + 1);
                }
            }
            m_ib = IndexBuffers.Create (indices);
        }

        public void Update (ParticleSystem parent, float time) {
            // The tube needs three live particles: a tangent spans two links.
            if (m_Cluster.CurrentParticleCount < 3) {
                return;
            }
            // The reference direction for ring orientation is the first column of the system's
            // world transform, normalized.
            Matrix transform = parent.SystemNode.GetWorldTransform (time);
            Vector3 up = new Vector3 (transform.M11, transform.M21, transform.M31);
            up.Normalize ();
            // Rings 0 to CurrentParticleCount - 3 are built here, and the ring at
            // CurrentParticleCount - 2 is the end cap below; with three particles only ring 0
            // comes from this loop.
            for (int i = 0; i < m_Cluster.CurrentParticleCount - 2; ++i) {
                // The tangent is taken from the particles two apart, i and i + 2.
                Vector3 tan = (m_Cluster.Particles[i + 2].Position - m_Cluster.Particles[i].Position) * 0.5f;
                tan.Normalize ();
                // Subtracts up's component along tan, leaving a vector perpendicular to the
                // tangent that starts the ring.
                Vector3 normal = up - tan * (tan.X * up.X + tan.Y * up.Y + tan.Z * up.Z);
                normal.Normalize ();
                // One segment step around the tangent, 2π / m_Segments radians.
                Matrix rot = Matrix.RotationAxis (tan, (float)(Math.PI * 2.0 / m_Segments));
                for (int j = 0; j < m_Segments + 1; ++j) {
                    // Each vertex sits Thickness out from particle i along the current normal, and
                    // that normal also becomes its lighting normal.
                    Vector3 t = m_Cluster.Particles[i].Position + normal * Thickness;
                    verts[i * (m_Segments + 1) + j].X = t.X;
                    verts[i * (m_Segments + 1) + j].Y = t.Y;
                    verts[i * (m_Segments + 1) + j].Z = t.Z;
                    verts[i * (m_Segments + 1) + j].Nx = normal.X;
                    verts[i * (m_Segments + 1) + j].Ny = normal.Y;
                    verts[i * (m_Segments + 1) + j].Nz = normal.Z;
                    // Rotates the normal one step for the next vertex; after m_Segments steps it
                    // returns to the start, giving the seam vertex.
                    normal.TransformNormal (rot);
                }
            }


            
            // End cap: every vertex of ring CurrentParticleCount - 2 collapses onto that particle,
            // closing the tube in a point, with the normal pointing along the last link.
            Vector3 pos = m_Cluster.Particles[m_Cluster.CurrentParticleCount-2].Position;
            Vector3 dir = pos - m_Cluster.Particles[m_Cluster.CurrentParticleCount - 3].Position;
            dir.Normalize();
            for (int j = 0; j < m_Segments + 1; ++j) {
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].X = pos.X;
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].Y = pos.Y;
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].Z = pos.Z;
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].Nx = dir.X;
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].Ny = dir.Y;
                verts[(m_Cluster.CurrentParticleCount - 2) * (m_Segments + 1) + j].Nz = dir.Z;
            }

            // Lock(0, 0) locks the whole buffer. Discard lets the driver hand out fresh memory
            // instead of waiting on a draw that still reads the old contents, and the entire verts
            // array is written, including slots beyond the live rings.
            GraphicsStream gs = m_vb.Lock (0, 0, LockFlags.Discard);
            gs.Write (verts);
            m_vb.Unlock ();


        }

        public void RenderParticles (ParticleSystem parent, float time) {
            if (m_Cluster.CurrentParticleCount < 3) {
                return;
            }

            // Ring vertices are already in world space, so the world transform is identity.
            Graphics.D3D_Device.Transform.World = Microsoft.DirectX.Matrix.Identity;
            if (m_Env) {

                // Camera-space normals range from -1 to 1. Scaling by 0.5 and then translating by
                // 0.5 maps them to texture coordinates from 0 to 1, so a normal x of -1 becomes 0
                // and 1 stays 1.
                Matrix t1 = Microsoft.DirectX.Matrix.Translation(0.5f, 0.5f, 0.5f);
                Matrix t2 = Microsoft.DirectX.Matrix.Scaling(0.5f, 0.5f, 0.5f);

                Graphics.D3D_Device.Transform.Texture0 = t2 * t1;
                Graphics.D3D_Device.RenderState.Ambient = Color.FromArgb(255, 255, 255); 

            }
            else {
                Graphics.D3D_Device.Transform.Texture0 = Matrix.Identity;
            }
            Graphics.D3D_Device.Material = SpriteMaterial;

            Graphics.D3D_Device.RenderState.AlphaBlendEnable = false;
            Graphics.D3D_Device.RenderState.SourceBlend = Blend.One;
            Graphics.D3D_Device.RenderState.DestinationBlend = Blend.One;
            // Lighting uses the white material for both diffuse and ambient, and vertices carry no
            // colour.
            Graphics.D3D_Device.RenderState.Lighting = true;
            Graphics.D3D_Device.RenderState.ZBufferWriteEnable = true;
            Graphics.D3D_Device.RenderState.DiffuseMaterialSource = ColorSource.Material;
            Graphics.D3D_Device.RenderState.AmbientMaterialSource = ColorSource.Material;
            Graphics.D3D_Device.RenderState.ColorVertex = false;

            //environment mapping
            Graphics.D3D_Device.TextureState[0].ColorOperation = TextureOperation.Modulate;
            // Stage 0 multiplies the texture by the lit diffuse colour; stage 1 is disabled, so
            // only this stage contributes.
            Graphics.D3D_Device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
            Graphics.D3D_Device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
            // Count2 applies the Texture0 matrix and passes two coordinates to the sampler.
            Graphics.D3D_Device.TextureState[0].TextureTransform = TextureTransform.Count2;
            if (m_Env) {
                // Env mode generates texture coordinates from camera-space normals; otherwise the
                // stored Tu and Tv pass through.
                Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = (int)TextureCoordinateIndex.CameraSpaceNormal;
            }
            else {
                Graphics.D3D_Device.TextureState[0].TextureCoordinateIndex = (int)TextureCoordinateIndex.PassThru;
            }
            Graphics.D3D_Device.TextureState[1].ColorOperation = TextureOperation.Disable;
            Graphics.D3D_Device.SetTexture( 0, m_Image.GetTexture () );

            Graphics.D3D_Device.SamplerState[0].MagFilter = TextureFilter.Linear;
            Graphics.D3D_Device.SamplerState[0].MinFilter = TextureFilter.Linear;
            Graphics.D3D_Device.SamplerState[0].MipFilter = TextureFilter.Linear;

            Graphics.D3D_Device.SetStreamSource(0, m_vb, 0, CustomVertex.PositionNormalTextured.StrideSize);

            Graphics.D3D_Device.Indices = m_ib;

            Graphics.D3D_Device.VertexFormat = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture1;

            Graphics.D3D_Device.RenderState.CullMode = Cull.CounterClockwise;
            Graphics.D3D_Device.RenderState.FogEnable = false;

            // The vertex range spans every slot, but the primitive count covers only the
            // CurrentParticleCount - 2 ring pairs that Update filled, two triangles per segment; 3
            // particles with 8 segments give 16 triangles.
            Graphics.D3D_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, m_Cluster.MaxParticleCount * (m_Segments + 1), 0, (m_Cluster.CurrentParticleCount-2) * m_Segments * 2);

        }

    }
}
