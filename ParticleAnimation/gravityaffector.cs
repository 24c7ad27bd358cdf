/*
 * Adds the constant Gravity vector, zero until SetGravity is called, to every live particle's
 * force; integrators treat force as acceleration, so no mass is involved.
 */
using Microsoft.DirectX;

namespace ParticleAnimation
{
    public class GravityAffector : Affector
    {

        public Vector3 Gravity;

        public void SetGravity(float x, float y, float z)
        {
            Gravity.X = x;
            Gravity.Y = y;
            Gravity.Z = z;
        }

        public void Update(Cluster cluster, float dt, float time)
        {
            for (int i = 0; i < cluster.CurrentParticleCount; ++i)
                cluster.Particles[i].Force += Gravity;
        }

    }
}
