/*
 * Pulls every live particle toward a node's position at the current time.
 */
using GraphicsEngine;

namespace ParticleAnimation {
    public class Attractor : Affector {
        public float Strength;

        private Node m_Node;

        public Attractor (Node node) {
            Strength = 0.1f;
            m_Node = node;
        }

        public void Update (Cluster cluster, float dt, float time) {
            Microsoft.DirectX.Vector3 pos = m_Node.GetPosition (time);

            for (int i = 0; i < cluster.CurrentParticleCount; ++i) {
                Microsoft.DirectX.Vector3 dir = cluster.Particles[i].Position - pos;
                float lengthsq = dir.LengthSq ();

                // dir / |dir|² has length 1 / distance, so the pull falls off inversely with
                // distance: at distance 2 with Strength 0.1 it is 0.05.
                cluster.Particles[i].Force -= dir * (1 / lengthsq) * Strength;
            }
        }

    }
}
