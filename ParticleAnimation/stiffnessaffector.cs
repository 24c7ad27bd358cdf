/*
 * Pushes a particle chain toward straightness. Each link from particle i - 1 to i is pulled toward
 * the previous link's direction, and the first link is pulled toward the node's local Y axis.
 */
using System;
using Microsoft.DirectX;

using GraphicsEngine;

namespace ParticleAnimation {
    public class StiffnessAffector : Affector {

        private Node m_Node;
        private float m_Stiffness;


        public StiffnessAffector (Node node, float stiffness) {
            m_Node = node;
            m_Stiffness = stiffness;
        }

        public void Update (Cluster cluster, float dt, float time) {
            Matrix transform = m_Node.GetWorldTransform (time);
            Vector3 dir0 = new Vector3 (transform.M21, transform.M22, transform.M23);
            dir0.Normalize ();
            for (int i = 1; i < cluster.CurrentParticleCount; i++) {
                Vector3 dir = cluster.Particles[i].Position - cluster.Particles[i - 1].Position;
                dir.Normalize ();
                Vector3 force = dir0 - dir;
                // Only the later particle of each link is pushed, and aligned links get zero
                // force.
                cluster.Particles[i].Force += force * m_Stiffness;
                dir0 = dir;
            }
        }

    }
}
