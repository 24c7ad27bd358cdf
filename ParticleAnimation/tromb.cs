/*
 * Affector that swirls particles around the axis through the node's position along its local Y
 * axis, with an inward pull half as strong as the swirl.
 */
using System;
using GraphicsEngine;

namespace ParticleAnimation {
    public class Tromb : Affector {
        public float Height;
        public float Strength;
        public float Size;

        private Node m_Node;

        public Tromb (Node node, float height, float strength, float size) {
            Height = height;
            Strength = strength;
            Size = size;
            m_Node = node;
        }

        public void Update (Cluster cluster, float dt, float time) {
            Microsoft.DirectX.Matrix transform = m_Node.GetWorldTransform (time);
            Microsoft.DirectX.Vector3 pos = new Microsoft.DirectX.Vector3 (transform.M41, transform.M42, transform.M43);
            Microsoft.DirectX.Vector3 axis = new Microsoft.DirectX.Vector3 (transform.M21, transform.M22, transform.M23);
            axis.Normalize ();
            Microsoft.DirectX.Vector3 ortho = new Microsoft.DirectX.Vector3 (0, 0, 0);

            for (int i = 0; i < cluster.CurrentParticleCount; i++) {
                //calculate projection of cell on axis
                Microsoft.DirectX.Vector3 diff = cluster.Particles[i].Position - pos;
                float proj = axis.X * diff.X + axis.Y * diff.Y + axis.Z * diff.Z;
                //get orthogonal component to axis
                Microsoft.DirectX.Vector3 line = diff - axis * proj;
                //cross product axis and orthogonal
                ortho.X = axis.Y * line.Z - axis.Z * line.Y;
                ortho.Y = axis.Z * line.X - axis.X * line.Z;
                ortho.Z = axis.X * line.Y - axis.Y * line.X;
                ortho.Normalize ();
                // Squared distance from the axis, scaled by Size.
                float magnitude = line.LengthSq () * Size;
                line.Normalize ();
                // Equals m / ((m + 1)(m + 2)): 0 on the axis and 1/6 at m = 1. It peaks near 0.17
                // at m = √2 and falls off like 1/m further out.
                float strength = magnitude * (1.0f / (magnitude + 1) - 1.0f / (magnitude + 2));

                // The position along the axis has no effect, and the force has no component along
                // it.
                cluster.Particles[i].Force += (ortho * strength - 0.5f * line * strength) * Strength;
            }
        }

    }
}
