/*
 * Plays a music file that is decoded in full from the content file system, and reports its play
 * position and a 512-bin magnitude spectrum. MusicPlayer copies the file name into a
 * zero-terminated byte buffer, allocates a SoundCore in unmanaged memory and passes both to
 * Module. Module decodes the file with NLayer and registers a WaveOut and a 512-float unmanaged
 * buffer under the next handle, which it stores in the core. Later calls pass the core pointer
 * back, and Module finds the output and the buffer through that handle while holding a lock on
 * Cores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using NLayer;
using SoundOutput;

namespace Sound
{
	public class MusicPlayer
	{
		private unsafe SoundCore* m_Sound;

		public float[] Spectrum;

		public unsafe MusicPlayer(string filename)
		{
			int i = 0;
			// The buffer takes one byte per character plus the terminating zero, and each char is
			// cast to sbyte, so the name is handed on as a C string.
			sbyte* name = (sbyte*)Module.@new((uint)filename.Length + 1u);
			while (i < filename.Length)
			{
				name[i] = (sbyte)filename[i];
				i++;
			}
			name[i] = 0;
			SoundCore* core = null;
			try
			{
				// core holds the 12-byte block until ConstructSoundCore returns, so the finally
				// block frees it if construction throws.
				core = (SoundCore*)Module.@new(12u);
				if (core != null)
				{
					this.m_Sound = Module.ConstructSoundCore(core, name);
					// Clearing core once construction succeeds keeps the finally block from
					// freeing the block that m_Sound now owns.
					core = null;
				}
				else
				{
					this.m_Sound = null;
				}
			}
			finally
			{
				Module.delete(core);
			}
			// Spectrum has 512 entries to match the unmanaged buffer that GetSpectrum fills, and
			// UpdateSpectrum copies that buffer into it.
			this.Spectrum = new float[512];
			this.Spectrum.Initialize();
		}

		public unsafe void Start()
		{
			Module.Start(this.m_Sound);
		}

		public unsafe void Stop()
		{
			Module.Stop(this.m_Sound);
		}

		public unsafe float GetMilliSeconds()
		{
			return Module.GetMilliSeconds(this.m_Sound);
		}

		public unsafe void EnableSpectrum()
		{
			Module.EnableSpectrum(this.m_Sound);
		}

		public unsafe void DisableSpectrum()
		{
			Module.DisableSpectrum(this.m_Sound);
		}

		public unsafe void UpdateSpectrum()
		{
			float* spectrum = Module.GetSpectrum(this.m_Sound);
			// GetSpectrum returns null while the spectrum is disabled, and Spectrum then keeps its
			// last values.
			if (spectrum != null)
			{
				for (int i = 0; i < 512; i++)
				{
					this.Spectrum[i] = spectrum[i];
				}
			}
		}
	}
}

internal class Module
{
	// The output of each core and the buffer of its spectrum, by the handle the core holds.
	static readonly List<WaveOut> Cores = new List<WaveOut>();
	static readonly List<IntPtr> Spectra = new List<IntPtr>();

	/// <summary>
	/// A handle that ConstructSoundCore never registered makes the List indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	static unsafe WaveOut Output(SoundCore* core)
	{
		lock (Cores)
			return Cores[core->Handle];
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public unsafe static SoundCore* ConstructSoundCore(SoundCore* core, sbyte* filename)
	{
		// The music is opened through the content file, decoded whole and handed to the output.
		Stream stream = FileSystem.FileSystem.GetStream(new string(filename));
		MpegFile mp3 = new MpegFile(stream);
		List<float> samples = new List<float>();
		float[] buffer = new float[4608];
		int read;
		// The loop ends when ReadSamples returns zero, and only the first read floats of each
		// chunk are kept, since the last chunk may be short.
		while ((read = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
		{
			for (int i = 0; i < read; i++)
				samples.Add(buffer[i]);
		}
		lock (Cores)
		{
			// The handle is the index that both lists give the new entries, so it must be taken
			// and both adds made under the same lock.
			core->Handle = Cores.Count;
			Cores.Add(new WaveOut(samples.ToArray(), mp3.SampleRate, mp3.Channels));
			Spectra.Add(Marshal.AllocHGlobal(512 * sizeof(float)));
		}
		core->SpectrumEnabled = 0;
		return core;
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void* @new(uint size)
	{
		return (void*)Marshal.AllocHGlobal((int)size);
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void delete(void* memory)
	{
		Marshal.FreeHGlobal((IntPtr)memory);
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DeleteSoundCore(SoundCore* core, uint flags);

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void Start(SoundCore* core)
	{
		Output(core).Play();
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void Stop(SoundCore* core)
	{
		Output(core).Stop();
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static float GetMilliSeconds(SoundCore* core)
	{
		WaveOut output = Output(core);
		// Position is scaled to milliseconds, so a Position of 88200 at 44100 Hz gives 88200 *
		// 1000 / 44100 = 2000 ms.
		return output.Position * 1000.0f / output.SampleRate;
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void EnableSpectrum(SoundCore* core)
	{
		core->SpectrumEnabled = 1;
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static void DisableSpectrum(SoundCore* core)
	{
		core->SpectrumEnabled = 0;
	}

	[MethodImpl(MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static float* GetSpectrum(SoundCore* core)
	{
		if (core->SpectrumEnabled == 0)
			return null;
		// Magnitudes of the 1024 samples from the play position on, Hann windowed: bin k is
		// k * SampleRate / 1024 Hz.
		float[] x = Output(core).Read(1024);
		for (int n = 0; n < 1024; n++)
			x[n] *= (float)(0.5 - 0.5 * Math.Cos(2 * Math.PI * n / 1023));
		float* spectrum;
		lock (Cores)
			spectrum = (float*)Spectra[core->Handle];
		// This is a direct DFT over the first 512 bins, so each call computes 512 * 1024 cosine
		// and sine pairs; at 44100 Hz, for example, bin 10 is about 431 Hz.
		for (int k = 0; k < 512; k++)
		{
			double re = 0, im = 0;
			for (int n = 0; n < 1024; n++)
			{
				double w = x[n];
				re += w * Math.Cos(2 * Math.PI * k * n / 1024);
				im -= w * Math.Sin(2 * Math.PI * k * n / 1024);
			}
			// The buffer is shared for each handle, so each call overwrites what the previous call
			// returned.
			spectrum[k] = (float)Math.Sqrt(re * re + im * im);
		}
		return spectrum;
	}

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroySoundCore(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern int Memset(void* destination, uint value, void* count);
}

/// <summary>
/// The 12-byte core MusicPlayer allocates: which output plays it and whether the spectrum is on.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct SoundCore
{
	/// <summary>
	/// Index into Module's Cores and Spectra lists.
	/// </summary>
	public int Handle;
	/// <summary>
	/// Zero means off, and GetSpectrum tests only for zero.
	/// </summary>
	public int SpectrumEnabled;
}
