/*
 * Advances live particles with position Verlet, deriving motion from the current and previous
 * positions rather than from Velocity.
 */
using Microsoft.DirectX;

namespace ParticleAnimation {
    public class VerletIntegrator : Integrator {

        public float Drag;

        public VerletIntegrator () {
            Drag = 0;
        }

        public void Update (Cluster cluster, float dt) {
            for (int i = 0; i < cluster.CurrentParticleCount; i++) {
                // Equals x + (1 - Drag)(x - prev) + F dt², so Drag 0 keeps full momentum and Drag
                // 1 drops it. For example, x = 1, prev = 0, Drag 0.1 and F = 0 give 1.9.
                Vector3 next = (2 - Drag) * cluster.Particles[i].Position - (1 - Drag) * cluster.Particles[i].PrevPosition + cluster.Particles[i].Force * dt * dt;
                cluster.Particles[i].PrevPosition = cluster.Particles[i].Position;
                cluster.Particles[i].Position = next;
                // Velocity is only reported, as the step just taken divided by dt, so dt must be
                // non-zero.
                cluster.Particles[i].Velocity = (next - cluster.Particles[i].PrevPosition) * (1 / dt);
            }
        }

    }
}
