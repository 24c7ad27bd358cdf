/*
 * Cluster whose particles are spawned at a rate and retired when their energy runs out. Slots 0 to
 * LastParticle are live, and CurrentParticleCount stays at LastParticle + 1. Update counts each
 * live particle's Energy down, reuses expired slots for new spawns and swaps the remaining expired
 * ones past the live range. It then appends leftover spawns while space remains. InitParticle sets
 * up a spawned slot and is overridden by emitters that place or launch particles.
 */
using System;

namespace ParticleAnimation {
    public class Emitter : Cluster {
        public float SpawnRate;
        public float LifeTime;
        public float LifeTimeSpread;
        private Random Rand;

        private int LastParticle;

        private float m_TimeAccumulation;

        public Emitter (int MaxParticles, float SpawnRate, float LifeTime, float LifeTimeSpread)
            : base (MaxParticles) {
            for (int i = 0; i < MaxParticleCount; i++) {
                Particles[i].Alive = false;
            }
            this.SpawnRate = SpawnRate;
            this.LifeTime = LifeTime;
            this.LifeTimeSpread = LifeTimeSpread;
            // Every slot starts inside the live range; slots whose Energy is at or below zero
            // after the first decrement are respawned or retired on that Update.
            LastParticle = MaxParticles - 1;
            CurrentParticleCount = MaxParticles;
            Rand = new System.Random ();
            m_TimeAccumulation = 0;
        }

        public override void Update(ParticleSystem parent, float dt, float time) {
            
            Microsoft.DirectX.Matrix transform = parent.SystemNode.GetWorldTransform( time );
            // Fractional spawns carry over. For example rate 10 with dt 0.05 gives 0, and the time
            // accumulates until it reaches 0.1; rate 30 with dt 0.05 gives 1 and keeps half a spawn.
            int newparticles = (int) (SpawnRate * (dt + m_TimeAccumulation) );
            if (newparticles == 0) {
                m_TimeAccumulation += dt;
            }
            else {
                m_TimeAccumulation += dt - newparticles / SpawnRate;
            }
            for (int i = 0; i <= LastParticle; i++) {
                Particles[i].Energy -= dt;
                if (Particles[i].Energy <= 0) {//transfer one of the new particles into this one
                    if (newparticles > 0) {
                        InitParticle(transform, i);
                        newparticles--;
                    }
                    else {
                        //swap to the end
                        Particle expired = Particles[i];
                        Particles[i] = Particles[LastParticle];
                        Particles[LastParticle] = expired;
                        Particles[LastParticle].Alive = false;

                        LastParticle--;
                        CurrentParticleCount--;
                        // The particle swapped in has not been aged yet this frame.
                        i--;
                    }
                }
            }
            // Spawns left over after reuse go to the end and are not aged until the next Update.
            // Any beyond MaxParticleCount are dropped, though the accumulator has already counted
            // them.
            for (int i = 0; i < newparticles; i++) {
                if (CurrentParticleCount < MaxParticleCount) {
                    LastParticle++;
                    CurrentParticleCount++;
                    InitParticle(transform, LastParticle);
                }
            }

        }

       
        /// <summary>
        /// Base spawn: energy is LifeTime plus up to half of LifeTimeSpread either way, so LifeTime
        /// 2 with spread 1 gives 1.5 to 2.5. Every vector is zeroed, so the particle starts at rest
        /// at the world origin, and transform is not used here.
        /// </summary>
        public virtual void InitParticle(Microsoft.DirectX.Matrix transform, int index) {
            Particles[index].Alive = true;
            Particles[index].Energy = LifeTime + (float)(Rand.NextDouble() - 0.5) * LifeTimeSpread;
            Particles[index].Force.X = 0;
            Particles[index].Force.Y = 0;
            Particles[index].Force.Z = 0;
            Particles[index].Position.X = 0;
            Particles[index].Position.Y = 0;
            Particles[index].Position.Z = 0;
            Particles[index].PrevPosition.X = 0;
            Particles[index].PrevPosition.Y = 0;
            Particles[index].PrevPosition.Z = 0;
            Particles[index].Velocity.X = 0;
            Particles[index].Velocity.Y = 0;
            Particles[index].Velocity.Z = 0;
        }

    }
}
