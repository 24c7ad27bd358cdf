/*
 * Boolean signal source: a fixed square wave, a coin toss per call, or a state that flips at
 * random with odds rising since the last flip.
 */
using System;

namespace Dynamics
{
	public enum SwitchMode
	{
		Uniform,
		Random,
		FlipFlop
	}


	public class Switch
	{
		private SwitchMode Mode;
		public float Bias;
		public float ExpectedFlip;
		public float Frequence;
		public float Phase;
		private bool m_State;
		private float m_LastCall;

		private System.Random m_rnd; //system random number generation

		/// <summary>
		/// Param sets Bias, the chance of false, for Random, or ExpectedFlip for FlipFlop.
		/// </summary>
		public Switch(SwitchMode Mode, float Param)
		{
			if (Mode== SwitchMode.Uniform)
				throw new Exception("Cannot create Uniform switch with this constructor.");
			this.Mode = Mode;
			m_rnd = new Random();

			if (Mode == SwitchMode.Random)
				this.Bias = Param;
			else if (Mode==SwitchMode.FlipFlop)
				this.ExpectedFlip = Param;

			m_State = true;
			m_LastCall = 0;

		}

		public Switch(float Frequence, float Phase)
		{
			this.Mode = SwitchMode.Uniform;
			this.Frequence = Frequence;
			this.Phase = Phase;
		}

		public bool Value(float time)
		{
			if (Mode == SwitchMode.Uniform)
			{
				// True in the second half of each period; Phase is subtracted here.
				if (((time - Phase)%(1.0F/Frequence))*Frequence>0.5) return true;
				else return false;
			}
			else if (Mode == SwitchMode.Random)
			{
				if (m_rnd.NextDouble() < Bias)
					return false;
				else return true;
			}
			else if (Mode == SwitchMode.FlipFlop)
			{
				// u is the chance of no flip; when time-m_LastCall equals ExpectedFlip it is
				// exp(-0.7), about 0.5. Each call is a fresh trial.
				float u = (float) Math.Exp(-0.7*((time-m_LastCall) /ExpectedFlip));
				if (m_rnd.NextDouble() > u)
				{
					if (m_State==true) m_State = false;
					else m_State = true;
					m_LastCall = time;
				}
				return m_State;

			}
			return false;
		}

		public int ValueInt(float time)
		{
			if (this.Value(time)==true)
				return 1;
			else return 0;
		}

	}
}
