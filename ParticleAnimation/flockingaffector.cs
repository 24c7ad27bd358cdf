/*
 * Applies spring-like forces between every pair of particles inside consecutive groups of
 * m_GroupSize, pushing each pair toward distance m_Equilibrium with equal and opposite forces.
 */
using Microsoft.DirectX;

namespace ParticleAnimation {
    public class FlockingAffector : Affector {

        private int m_GroupSize;

        private float m_Equilibrium;

        public float Agility;

        public FlockingAffector (int groupSize, float equilibrium, float agility) {
            m_GroupSize = groupSize;
            m_Equilibrium = equilibrium;
            Agility = agility;
        }

        public void Update (Cluster cluster, float dt, float time) {
            int i = 0;
            // Whole groups are read, so indices run up to the next multiple of m_GroupSize at or
            // above CurrentParticleCount, and those entries must exist. m_GroupSize must be
            // positive, since i advances by it.
            while (i < cluster.CurrentParticleCount) {
                for (int j = 0; j < m_GroupSize; j++) {
                    Vector3 x = cluster.Particles[i + j].Position;
                    for (int k = j + 1; k < m_GroupSize; k++) {
                        Vector3 y = cluster.Particles[i + k].Position;
                        Vector3 d = x - y;
                        float length = d.Length ();
                        // Coincident particles have no direction between them and get no force.
                        if (length == 0)
                            continue;
                        // Positive when closer than equilibrium, so the pair is pushed apart.
                        d *= ((m_Equilibrium - length) * Agility / length);
                        // The applied force has magnitude (m_Equilibrium - length) * Agility. With
                        // equilibrium 1 and Agility 2, length 0.5 pushes apart with 1, and length
                        // 2 pulls together with 2.
                        cluster.Particles[i + j].Force += d;
                        cluster.Particles[i + k].Force -= d;
                    }
                }
                i += m_GroupSize;
            }
        }

    }
}
