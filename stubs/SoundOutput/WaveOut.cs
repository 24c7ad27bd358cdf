// Stand-in for the sound card's output: there is no sound device here. It takes the decoded
// samples and "plays" them against the clock, so the play position is real and the samples at
// it can be read back.
using System.Diagnostics;

namespace SoundOutput
{
    public class WaveOut
    {
        readonly float[] samples;
        readonly int channels;
        readonly Stopwatch clock = new Stopwatch();
        public readonly int SampleRate;

        /// <param name="samples">Interleaved samples, channels per frame.</param>
        public WaveOut(float[] samples, int sampleRate, int channels)
        {
            this.samples = samples;
            SampleRate = sampleRate;
            this.channels = channels;
        }

        public int Frames => samples.Length / channels;

        public void Play() { clock.Start(); }

        /// <summary>Holds the position; Play goes on from it.</summary>
        public void Stop() { clock.Stop(); }

        /// <summary>Frames played so far; it stops at the end of the samples.</summary>
        public long Position
        {
            get
            {
                long frame = clock.ElapsedTicks * SampleRate / Stopwatch.Frequency;
                return frame < Frames ? frame : Frames;
            }
        }

        /// <summary>The frames from the play position on, mixed to mono; zero past the end.</summary>
        public float[] Read(int count)
        {
            float[] mono = new float[count];
            long start = Position;
            for (int i = 0; i < count && start + i < Frames; i++)
            {
                for (int c = 0; c < channels; c++)
                    mono[i] += samples[(start + i) * channels + c];
                mono[i] /= channels;
            }
            return mono;
        }
    }
}
