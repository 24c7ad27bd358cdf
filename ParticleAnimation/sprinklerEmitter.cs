/*
 * Emitter that launches each particle from the emitter's world position with a random speed, in a
 * random direction inside a cone around the local Y axis.
 */
using System;

namespace ParticleAnimation {
    public class SprinklerEmitter : Emitter {
        public float ConeAngle;
        public float Speed;
        public float SpeedVariation;

        private Random m_Rnd;

        public SprinklerEmitter (int MaxParticles, float SpawnRate, float LifeTime, float LifeTimeSpread)
            : base (MaxParticles, SpawnRate, LifeTime, LifeTimeSpread) {
            m_Rnd = new System.Random ();
            // ConeAngle uses the same 0 to 180 scale as quat below: 180 covers all directions and
            // 90 only the upper hemisphere. Values above 180 make the square root argument
            // negative.
            ConeAngle = 180.0f;
            Speed = 0.5f;
            SpeedVariation = 0.2f;
        }

        public override void InitParticle(Microsoft.DirectX.Matrix transform, int index) {

            Particles[index].Alive = true;
            Particles[index].Energy = LifeTime + (float)(m_Rnd.NextDouble() - 0.5) * LifeTimeSpread;
            Particles[index].Force.X = 0;
            Particles[index].Force.Y = 0;
            Particles[index].Force.Z = 0;
            // The spawn point is the transform's translation row.
            Particles[index].Position.X = transform.M41;
            Particles[index].Position.Y = transform.M42;
            Particles[index].Position.Z = transform.M43;
            Particles[index].PrevPosition.X = transform.M41;
            Particles[index].PrevPosition.Y = transform.M42;
            Particles[index].PrevPosition.Z = transform.M43;

            double phi = m_Rnd.NextDouble() * 2.0 * Math.PI;
            double quat = (m_Rnd.NextDouble() * ConeAngle);
            double theta = 0;
            if (quat < 90) {
                theta = Math.Asin(Math.Sqrt(2.0 * quat / 180.0));
            } else {
                theta = Math.PI - Math.Asin(Math.Sqrt(2.0 * (180.0 - quat) / 180.0));
            }
            // Speed varies by up to half of SpeedVariation either way, so the defaults give 0.4 to
            // 0.6.
            double speed = Speed + (m_Rnd.NextDouble() - 0.5) * SpeedVariation;

            Particles[index].Velocity.X = (float)(Math.Cos(phi) * Math.Sin(theta) * speed);
            Particles[index].Velocity.Y = (float)(Math.Cos(theta) * speed);
            Particles[index].Velocity.Z = (float)(Math.Sin(phi) * Math.Sin(theta) * speed);
            // Rotates the local direction into world space without translation, so the cone
            // follows the node's orientation.
            Particles[index].Velocity.TransformNormal(transform);
        }

    }
}
