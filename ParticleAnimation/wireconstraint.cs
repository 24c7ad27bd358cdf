/*
 * Position-based constraint that keeps a particle chain at even link lengths totalling m_Length,
 * optionally adding longer-range distance rules for stiffness. Each call aims the first link along
 * the node's local Y axis and then relaxes every link once. The walk runs from head to tail, or
 * from tail to head when reverse is set.
 */
using System;

using GraphicsEngine;

namespace ParticleAnimation {
    public class WireConstraint : Constraint {

        private bool m_Stiff;
        private int m_Stiffness;
        private float m_Length;
        private Node m_Node;

        public WireConstraint (Node node, float length, bool stiff, int stiffness) {
            m_Node = node;
            m_Stiff = stiff;
            m_Stiffness = stiffness;
            m_Length = length;
        }

        public void Satisfy (Cluster cluster, float time, bool reverse) {
            // Rest length per link, so length 2 with 10 particles gives 0.2; the cluster needs at
            // least two particles.
            float restLength = m_Length / cluster.CurrentParticleCount;
            Microsoft.DirectX.Matrix transform = m_Node.GetWorldTransform (time);
            transform.Invert ();
            // For a rotation plus translation, the inverse's second column equals the node's local
            // Y axis.
            Microsoft.DirectX.Vector3 dir = new Microsoft.DirectX.Vector3 (transform.M12, transform.M22, transform.M32);
            dir.Normalize ();
            if (reverse) {
                // Places particle 1 exactly one rest length from particle 0 along that axis.
                cluster.Particles[1].Position = cluster.Particles[0].Position + dir * restLength;

                // Corrections are applied in place, so later links see earlier moves, and the walk
                // direction decides which end settles last.
                for (int i = cluster.CurrentParticleCount - 2; i >= 0; --i) {
                    Microsoft.DirectX.Vector3 diff = cluster.Particles[i + 1].Position - cluster.Particles[i].Position;
                    float distance = diff.Length ();
                    // Each end moves half the error. Distance 0.3 with rest 0.2 gives percent 1/3,
                    // so each particle moves 0.05 toward the other and the link becomes 0.2.
                    float percent = (distance - restLength) / distance;
                    cluster.Particles[i].Position += percent * 0.5f * diff;
                    cluster.Particles[i + 1].Position -= percent * 0.5f * diff;
                }

                if (m_Stiff) {
                    // Pairs l apart are held at l rest lengths, which straightens the chain. l
                    // runs from 4 to m_Stiffness * 4 - 1, so m_Stiffness 2 gives 4 to 7 and
                    // m_Stiffness 1 gives none.
                    for (int l = 4; l < m_Stiffness * 4; l++) {
                        // The bound keeps i + l at or below CurrentParticleCount - 2.
                        for (int i = cluster.CurrentParticleCount - 2 - l; i >= 0; --i) {
                            Microsoft.DirectX.Vector3 diff = cluster.Particles[i + l].Position - cluster.Particles[i].Position;
                            float distance = diff.Length ();
                            float percent = (distance - restLength * l) / distance;
                            cluster.Particles[i].Position += percent * 0.5f * diff;
                            cluster.Particles[i + l].Position -= percent * 0.5f * diff;
                        }
                    }
                }
            }
            else {
                cluster.Particles[1].Position = cluster.Particles[0].Position + dir * restLength;

                for (int i = 0; i < cluster.CurrentParticleCount - 1; i++) {
                    Microsoft.DirectX.Vector3 diff = cluster.Particles[i + 1].Position - cluster.Particles[i].Position;
                    float distance = diff.Length ();
                    float percent = (distance - restLength) / distance;
                    cluster.Particles[i].Position += percent * 0.5f * diff;
                    cluster.Particles[i + 1].Position -= percent * 0.5f * diff;
                }

                if (m_Stiff) {
                    for (int l = 4; l < m_Stiffness * 4; l++) {
                        // Same bound as the reverse walk: i + l stays at or below
                        // CurrentParticleCount - 2.
                        for (int i = 0; i < cluster.CurrentParticleCount - 1 - l; i++) {

                            Microsoft.DirectX.Vector3 diff = cluster.Particles[i + l].Position - cluster.Particles[i].Position;
                            float distance = diff.Length ();
                            float percent = (distance - restLength * l) / distance;
                            cluster.Particles[i].Position += percent * 0.5f * diff;
                            cluster.Particles[i + l].Position -= percent * 0.5f * diff;
                        }
                    }
                }
            }
        }
    }
}
