/*
 * Holds a fixed array of particles plus factory methods that lay out initial positions.
 * MaxParticleCount is the array size, and CurrentParticleCount marks how many leading entries are
 * live; affectors, integrators and visualizers loop only over those. Each factory sets
 * PrevPosition equal to Position, so a Verlet step starts from rest. Update here only ages
 * particles upward, while Emitter overrides it to count energy down and recycle slots.
 */
using System;

using GraphicsEngine;

namespace ParticleAnimation {
    public class Cluster {
        public int MaxParticleCount;
        public int CurrentParticleCount;

        public Particle[] Particles;
        public Cluster (int NumParticles) {
            Particles = new Particle[NumParticles];
            MaxParticleCount = NumParticles;
            CurrentParticleCount = NumParticles;
            for (int i = 0; i < MaxParticleCount; i++) {
                Particles[i] = new Particle ();
            }
        }

        /// <summary>
        /// Clears every slot, live or not, so the next round of affector forces starts from zero.
        /// </summary>
        public void ResetForces () {
            for (int i = 0; i < MaxParticleCount; i++) {
                Particles[i].Force.X = 0;
                Particles[i].Force.Y = 0;
                Particles[i].Force.Z = 0;
            }
        }

        public virtual void Update (ParticleSystem parent, float dt, float time) {
            for (int i = 0; i < CurrentParticleCount; i++) {
                Particles[i].Energy += dt;
            }
        }


        /// <summary>
        /// Lays particles in rows of wcount along local X, stacked hcount high in local Y, then
        /// moves them into world space with the node's transform at time 0; index = i + j * wcount.
        /// </summary>
        public static Cluster Grid (Node node, float width, float height, int wcount, int hcount) {
            Cluster cluster = new Cluster (wcount * hcount);
            Microsoft.DirectX.Vector3 center = node.GetPosition (0);
            for (int j = 0; j < hcount; j++) {
                for (int i = 0; i < wcount; i++) {
                    int index = i + j * wcount;
                    // Local x = (i - wcount / 2) * width / wcount, so wcount 4 and width 2 give
                    // -1, -0.5, 0, 0.5, and the grid sits half a cell off centre.
                    cluster.Particles[index].Position.X = (i - (wcount * 0.5f)) * width / wcount;
                    cluster.Particles[index].Position.Y = (j - (hcount * 0.5f)) * height / hcount;
                    cluster.Particles[index].Position.Z = 0;
                    cluster.Particles[index].Position.TransformCoordinate (node.GetWorldTransform (0));
                    cluster.Particles[index].PrevPosition = cluster.Particles[index].Position;
                }
            }
            return cluster;
        }

        /// <summary>
        /// Scatters particles inside a ball around the node's position at time 0, with Y as the
        /// polar axis; only the node's position is used, not its rotation.
        /// </summary>
        public static Cluster RandomSphere (Node node, int count, float radii) {
            Cluster cluster = new Cluster (count);
            Microsoft.DirectX.Vector3 center = node.GetPosition (0);
            Random rnd = new System.Random ();
            for (int i = 0; i < count; i++) {
                double phi = rnd.NextDouble () * 2.0 * Math.PI;
                // quat is drawn in 0 to 180 and mapped to the polar angle theta: 0 gives 0, 45
                // gives π/4, 90 gives π/2, 135 gives 3π/4 and 180 gives π. The upper half uses
                // sin²θ = quat / 90 and the lower half mirrors it.
                double quat = (rnd.NextDouble () * 180.0);
                double theta = 0;
                if (quat < 90) {
                    theta = Math.Asin (Math.Sqrt (2.0 * quat / 180.0));
                }
                else {
                    theta = Math.PI - Math.Asin (Math.Sqrt (2.0 * (180.0 - quat) / 180.0));
                }
                double rad = rnd.NextDouble ();
                // The radius is radii times the square root of a uniform draw, so a draw of 0.25
                // places the particle at half the radius.
                rad = Math.Sqrt (rad) * radii;
                cluster.Particles[i].Position.X = (float)(Math.Cos (phi) * Math.Sin (theta) * rad) + center.X;
                cluster.Particles[i].Position.Y = (float)(Math.Cos (theta) * rad) + center.Y;
                cluster.Particles[i].Position.Z = (float)(Math.Sin (phi) * Math.Sin (theta) * rad) + center.Z;
                cluster.Particles[i].PrevPosition = cluster.Particles[i].Position;
            }
            return cluster;
        }

        /// <summary>
        /// Uses the same angle sampling as RandomSphere, but every particle lies exactly radii from
        /// the centre.
        /// </summary>
        public static Cluster RandomHollowSphere ( Node node, int count, float radii ){
            Cluster cluster = new Cluster (count);
            Microsoft.DirectX.Vector3 center = node.GetPosition (0);
            Random rnd = new System.Random ();
            for (int i = 0; i < count; i++) {
                double phi = rnd.NextDouble () * 2.0 * Math.PI;
                double quat = (rnd.NextDouble () * 180.0);
                double theta = 0;
                if (quat < 90) {
                    theta = Math.Asin (Math.Sqrt (2.0 * quat / 180.0));
                }
                else {
                    theta = Math.PI - Math.Asin (Math.Sqrt (2.0 * (180.0 - quat) / 180.0));
                }
                double rad = radii;
                cluster.Particles[i].Position.X = (float)(Math.Cos (phi) * Math.Sin (theta) * rad) + center.X;
                cluster.Particles[i].Position.Y = (float)(Math.Cos (theta) * rad) + center.Y;
                cluster.Particles[i].Position.Z = (float)(Math.Sin (phi) * Math.Sin (theta) * rad) + center.Z;
                cluster.Particles[i].PrevPosition = cluster.Particles[i].Position;
            }
            return cluster;
        }

        /// <summary>
        /// Places particles along the node's local Y row (M21 to M23), starting from the node's
        /// position. The row is not normalized, so the spacing scales with the transform's scale.
        /// </summary>
        public static Cluster Line (Node node, float length, int count) {
            Cluster cluster = new Cluster (count);
            Microsoft.DirectX.Vector3 center = node.GetPosition (0);
            Microsoft.DirectX.Matrix transform = node.GetWorldTransform (0);
            Microsoft.DirectX.Vector3 dir = new Microsoft.DirectX.Vector3( transform.M21, transform.M22, transform.M23);

            for (int i = 0; i < count; i++) {
                // Particle i sits at i / count of length, so the last one stops one step short:
                // count 4 and length 2 give 0, 0.5, 1, 1.5.
                cluster.Particles[i].Position = center + dir * (i * 1.0f / count) * length;
                cluster.Particles[i].PrevPosition = cluster.Particles[i].Position;
            }
            return cluster;
        }

    }
}
