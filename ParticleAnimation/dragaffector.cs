/*
 * Applies quadratic drag: each live particle gets a force opposite its velocity with magnitude
 * Drag times speed squared, so speed 3 and Drag 0.1 give 0.9.
 */
using System;

namespace ParticleAnimation
{
    public class DragAffector : Affector
    {

        public float Drag;

        public DragAffector(float DragCoefficient)
        {
            Drag = DragCoefficient;
        }

        public void Update(Cluster cluster, float dt, float time)
        {
            for (int i = 0; i < cluster.CurrentParticleCount; i++)
            {
                Microsoft.DirectX.Vector3 velocity = cluster.Particles[i].Velocity;

                float lengthsq = velocity.LengthSq();
                velocity.Normalize();

                cluster.Particles[i].Force -= velocity * lengthsq * Drag;
            }
        }

    }
}
