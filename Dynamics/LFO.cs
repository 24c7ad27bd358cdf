/*
 * Periodic control signal generator: Value maps a time to an offset waveform chosen by Mode, with
 * frequency in cycles per time unit.
 */
using System;

namespace Dynamics
{
	public class LFO : RealGenerator
	{
		public LFOMode Mode;

		public float Amplitude;

		public float Offset;

		/// <summary>
		/// Ein Hertz entspricht einer Frequenz von einem Wechsel pro Zeiteinheit
		/// </summary>
		public float Frequence;

		public float Phase;
		

		public LFO(LFOMode Mode, float Amplitude, float Offset, float Frequence, float Phase)
		{
			this.Mode = Mode;
			this.Amplitude = Amplitude;
			this.Offset = Offset;
			this.Frequence = Frequence;
			this.Phase = Phase;
		}

		public float Value(float time)
		{
			switch(Mode)
			{
				case LFOMode.Constant:
					return this.Offset;

				case LFOMode.Saw:
					// Saw, Square and Triangle take the elapsed fraction of the period,
					// ((time+Phase) mod period)*Frequence, and span Offset±Amplitude/2; Phase here
					// is in time units.
					return (Offset + ((time + Phase)%(1.0F/Frequence))*Frequence*Amplitude-Amplitude*0.5F);

				case LFOMode.Sine:
					// Phase here counts cycles, and the swing is Offset±Amplitude.
					return (Offset + (float) System.Math.Sin(System.Math.PI*2.0*(time*Frequence+Phase))*this.Amplitude);

				case LFOMode.Square:
					// High for the first half of each period, low for the second.
					if (((time + Phase)%(1.0F/Frequence))*Frequence>0.5F)
						return (Offset-0.5F*Amplitude);
					else return (Offset+0.5F*Amplitude);

				case LFOMode.Triangle:
					if (((time + Phase)%(1.0F/Frequence))*Frequence>0.5F)
						return (Offset - ((time + Phase)%(1.0F/Frequence))*Frequence*2.0F*Amplitude + Amplitude*1.5F);
					else return (Offset + ((time + Phase)%(1.0F/Frequence))*Frequence*2.0F*Amplitude - Amplitude*0.5F);
			}
			return 0.0F;
		}


	}

	public enum LFOMode
	{
		Constant,
		Sine,
		Square,
		Saw,
		Triangle
	}
}
