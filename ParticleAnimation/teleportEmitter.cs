/*
 * Emitter that spawns particles at rest at random points in a box of Width by Height by Depth,
 * centred on the emitter's origin and carried into world space by its transform.
 */
using System;
using Microsoft.DirectX;

namespace ParticleAnimation {
    public class TeleportEmitter : Emitter {
        public float Width;
        public float Height;
        public float Depth;

        private Random m_Rnd;

        public TeleportEmitter (int MaxParticles, float SpawnRate, float LifeTime, float LifeTimeSpread)
            : base (MaxParticles, SpawnRate, LifeTime, LifeTimeSpread) {
            Width = 0.5f;
            Height = 0.5f;
            Depth = 0.5f;
            m_Rnd = new System.Random ();
        }

        public override void InitParticle(Microsoft.DirectX.Matrix transform, int index) {
            // Each axis is offset by up to half its size either way, so a draw of 0.9 with Width
            // 0.5 gives 0.2.
            Vector3 pos = new Vector3((float)(m_Rnd.NextDouble() - 0.5) * Width, (float)(m_Rnd.NextDouble() - 0.5) * Height, (float)(m_Rnd.NextDouble() - 0.5) * Depth);
            // TransformCoordinate applies rotation, scale and translation.
            pos.TransformCoordinate(transform);
            Particles[index].Alive = true;
            Particles[index].Energy = LifeTime + (float)(m_Rnd.NextDouble() - 0.5) * LifeTimeSpread;
            Particles[index].Force.X = 0;
            Particles[index].Force.Y = 0;
            Particles[index].Force.Z = 0;
            Particles[index].Position.X = pos.X;
            Particles[index].Position.Y = pos.Y;
            Particles[index].Position.Z = pos.Z;
            Particles[index].PrevPosition.X = pos.X;
            Particles[index].PrevPosition.Y = pos.Y;
            Particles[index].PrevPosition.Z = pos.Z;
            Particles[index].Velocity.X = 0;
            Particles[index].Velocity.Y = 0;
            Particles[index].Velocity.Z = 0;
        }

    }
}
