using System.Runtime.CompilerServices;
using System.Security;

namespace Sound
{
	public class MusicPlayer
	{
		private unsafe SoundCore* m_Sound;

		/// <summary>
		/// Always 512 entries, filled only by UpdateSpectrum.
		/// </summary>
		public float[] Spectrum;

		public unsafe MusicPlayer(string filename)
		{
			int num = 0;
			// Buffer is Length + 1 bytes so the copy loop and the terminating zero both fit; "abc"
			// takes 4 bytes, with index 3 set to 0.
			sbyte* ptr = (sbyte*)Module.@new((uint)filename.Length + 1u);
			while (num < filename.Length)
			{
				// Each UTF-16 char is cast to one signed byte, so only characters below 128 keep
				// their value; others are truncated.
				ptr[num] = (sbyte)filename[num];
				num++;
			}
			ptr[num] = 0;
			SoundCore* ptr2 = null;
			try
			{
				// ptr2 holds the 12-byte block until ConstructSoundCore returns, so the finally
				// block frees it if construction throws.
				SoundCore* ptr5 = (ptr2 = (SoundCore*)Module.@new(12u));
				// If allocation returned null, m_Sound stays null and every later Module call
				// receives a null core.
				if (ptr5 != null)
				{
					this.m_Sound = Module.ConstructSoundCore(ptr5, ptr);
					// Cleared after success so the finally block does not delete the constructed
					// core now owned by m_Sound.
					ptr2 = null;
				}
				else
				{
					this.m_Sound = null;
				}
			}
			finally
			{
				Module.delete((void*)ptr2);
			}
			float[] array;
			this.Spectrum = (array = new float[512]);
			array.Initialize();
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

		/// <summary>
		/// Copies exactly 512 floats from the native buffer; a null buffer leaves Spectrum holding
		/// its previous values.
		/// </summary>
		public unsafe void UpdateSpectrum()
		{
			float* ptr = Module.GetSpectrum(this.m_Sound);
			int num;
			if (ptr != null)
			{
				for (num = 0; num < 512; num++)
				{
					this.Spectrum[num] = ptr[num];
				}
			}
		}
	}
}

internal class Module
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public unsafe static extern SoundCore* ConstructSoundCore(SoundCore* core, sbyte* filename);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DeleteSoundCore(SoundCore* core, uint flags);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void Start(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void Stop(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern float GetMilliSeconds(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void EnableSpectrum(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DisableSpectrum(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern float* GetSpectrum(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroySoundCore(SoundCore* core);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern int NativeHelper(void* p0, uint p1, void* p2);
}
