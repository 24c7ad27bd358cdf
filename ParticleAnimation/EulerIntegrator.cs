/*
 * Advances each live particle one explicit Euler step: position first moves by the old velocity,
 * then velocity changes by force times dt, treating force as acceleration.
 */
using Microsoft.DirectX;

namespace ParticleAnimation {
    public class EulerIntegrator : Integrator {

        public EulerIntegrator () { }

        public void Update (Cluster cluster, float dt) {
            for (int i = 0; i < cluster.CurrentParticleCount; i++) {
                cluster.Particles[i].PrevPosition = cluster.Particles[i].Position;
                cluster.Particles[i].Position += cluster.Particles[i].Velocity * dt;
                cluster.Particles[i].Velocity += cluster.Particles[i].Force * dt;
            }
        }

    }
}
