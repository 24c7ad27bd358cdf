/*
 * Adds a random force to each live particle, drawn independently per axis in the range -m_Strength
 * to m_Strength.
 */
using System;

namespace ParticleAnimation
{
    public class NoiseAffector : Affector
    {
        private float m_Strength;
        private Random m_Rnd;
        private int m_Seed;

        /// <summary>
        /// Takes its seed from a fresh Random, so runs differ.
        /// </summary>
        public NoiseAffector(float strength) {
            Random rndseed = new System.Random();
            m_Seed = rndseed.Next();
            m_Rnd = new System.Random(m_Seed);
            m_Strength = strength;
        }

		/// <summary>
		/// A fixed seed repeats the same force sequence, given the same particle counts and call
		/// order.
		/// </summary>
		public NoiseAffector( float strength, int seed ) {
            m_Seed = seed;
            m_Rnd = new System.Random(m_Seed);
            m_Strength = strength;
        }

        public void Update(Cluster cluster, float dt, float time)
        {
            for (int i = 0; i < cluster.CurrentParticleCount; ++i)
            {
                cluster.Particles[i].Force.X += (float)(m_Rnd.NextDouble() * 2 - 1) * m_Strength;
                cluster.Particles[i].Force.Y += (float)(m_Rnd.NextDouble() * 2 - 1) * m_Strength;
                cluster.Particles[i].Force.Z += (float)(m_Rnd.NextDouble() * 2 - 1) * m_Strength;
            }
        }
    }
}
