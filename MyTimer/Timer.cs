/*
 * Measures elapsed time for a stopwatch that can be stopped and resumed, backed by a 56-byte
 * unmanaged block. The Timer class allocates and initializes the block once, then forwards each
 * call to a Module routine that reads and writes the block's fields at fixed offsets. The
 * high-resolution counter is used when its frequency query succeeds; otherwise timeGetTime
 * milliseconds are used, and a flag at offset 16 picks the path in every routine. A running flag
 * at 48 and a stopped flag at 49 decide what start, stop, reset and setTime do.
 */
using System;
using System.Runtime.InteropServices;


using MyTimer;

internal class Module{
	[DllImportAttribute("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
	public static extern unsafe int QueryPerformanceFrequency (_LARGE_INTEGER *frequency);

	[DllImportAttribute("winmm.dll", EntryPoint = "timeGetTime")]
	public static extern uint timeGetTime ();

	[DllImportAttribute("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
	public static extern unsafe int QueryPerformanceCounter (_LARGE_INTEGER *count);

	[DllImportAttribute("MSVCR120.dll", EntryPoint = "??2@YAPAXI@Z")]
	public static extern unsafe void * @new (uint size);

	[DllImportAttribute("MSVCR120.dll", EntryPoint = "??3@YAXPAX@Z")]
	public static extern unsafe void delete (void * memory);

	[DllImportAttribute("MSVCR120.dll", EntryPoint = "memset")]
	public static extern unsafe int Memset (void * destination, uint value, void * count);

	/// <summary>
	/// Writes counts per second at 0, seconds per count at 8 and the clock flag at 16, and clears
	/// both state flags; the start readings at 24 and 40 and the stop readings at 32 and 44 are not
	/// written here.
	/// </summary>
	public static unsafe TimerImp *InitTimerImp (TimerImp *timer){
		// The frequency lands directly at offset 0. On failure, 1000 counts per second matches
		// timeGetTime's millisecond unit, giving 0.001 seconds per count.
		if (QueryPerformanceFrequency ((_LARGE_INTEGER *)timer) != 0){
			 *(double *)((nint)timer + 8) = 1d / *(long *)timer;
			 *(sbyte *)((nint)timer + 16) = 1;
		}else{
			 *(long *)timer = 1000;
			 *(double *)((nint)timer + 8) = 0.001;
			 *(sbyte *)((nint)timer + 16) = 0;
		}
		 *(sbyte *)((nint)timer + 48) = 0;
		 *(sbyte *)((nint)timer + 49) = 0;
		return timer;
	}
	/// <summary>
	/// When idle, start and stop get the same reading, so elapsed time reads zero and a later
	/// resume carries nothing over. When running, only the start reading moves, so timing restarts
	/// from zero without stopping.
	/// </summary>
	public static unsafe void ResetTimer (TimerImp *timer){
		if (*(byte *)((nint)timer + 48) == 0){
			uint now;
			if (*(byte *)((nint)timer + 16) != 0){
				TimerImp *start = (TimerImp *)((nint)timer + 24);
				QueryPerformanceCounter ((_LARGE_INTEGER *)start);
				 *(long *)((nint)timer + 32) = *(long *)start;
			}else{
				now = timeGetTime ();
				 *(int *)((nint)timer + 40) = (int)now;
				 *(int *)((nint)timer + 44) = (int)now;
			}
			return;
		}
		if (*(byte *)((nint)timer + 16) != 0){
			QueryPerformanceCounter ((_LARGE_INTEGER *)((nint)timer + 24));
			return;
		}
		 *(int *)((nint)timer + 40) = (int)timeGetTime ();
	}
	/// <summary>
	/// Does nothing while running. From the fresh state it records a start reading; after a stop it
	/// resumes by moving the start back by the span already measured.
	/// </summary>
	public static unsafe void StartTimer (TimerImp *timer){
		if (*(byte *)((nint)timer + 48) == 0){
			if (*(byte *)((nint)timer + 49) == 0){
				if (*(byte *)((nint)timer + 16) != 0){
					QueryPerformanceCounter ((_LARGE_INTEGER *)((nint)timer + 24));
				}else{
					 *(int *)((nint)timer + 40) = (int)timeGetTime ();
				}
				 *(sbyte *)((nint)timer + 48) = 1;
			}else{
				TimerImp *start;
				uint elapsedMs;
				if (*(byte *)((nint)timer + 16) != 0){
					start = (TimerImp *)((nint)timer + 24);
					// Example: start 100, stop 600 and now 1000 give a new start of 500, so the
					// 500 counts already measured carry over.
					long elapsed = *(long *)((nint)timer + 32) - *(long *)start;
					QueryPerformanceCounter ((_LARGE_INTEGER *)start);
					 *(long *)start = *(long *)start - elapsed;
				}else{
					elapsedMs = (uint)(*(int *)((nint)timer + 44) - *(int *)((nint)timer + 40));
					 *(int *)((nint)timer + 40) = (int)(timeGetTime () - elapsedMs);
				}
				 *(sbyte *)((nint)timer + 48) = 1;
			}
			 *(sbyte *)((nint)timer + 49) = 0;
		}
	}
	/// <summary>
	/// Only acts while running. Setting the stopped flag at 49 is what lets start resume and
	/// setTime take effect.
	/// </summary>
	public static unsafe void StopTimer (TimerImp *timer){
		if (*(byte *)((nint)timer + 48) != 0){
			if (*(byte *)((nint)timer + 16) != 0){
				QueryPerformanceCounter ((_LARGE_INTEGER *)((nint)timer + 32));
			}else{
				 *(int *)((nint)timer + 44) = (int)timeGetTime ();
			}
			 *(sbyte *)((nint)timer + 48) = 0;
			 *(sbyte *)((nint)timer + 49) = 1;
		}
	}
	/// <summary>
	/// Takes effect only while stopped, placing the stop reading time seconds past the start. On
	/// the millisecond path, 2.5 seconds divided by 0.001 puts the stop 2500 ms after the start.
	/// Calls made while running or before any stop are ignored.
	/// </summary>
	public static unsafe void SetTime (TimerImp *timer, float time){
		if (*(byte *)((nint)timer + 49) != 0){
			if (*(byte *)((nint)timer + 16) != 0){
				 *(long *)((nint)timer + 32) = (long)(time / *(double *)((nint)timer + 8)) + *(long *)((nint)timer + 24);
			}else{
				 *(int *)((nint)timer + 44) = (int)(uint)(time / *(double *)((nint)timer + 8)) + *(int *)((nint)timer + 40);
			}
		}
	}
	public static unsafe bool IsRunning(TimerImp *timer){
		return *(byte *)((nint)timer + 48) != 0;
	}
	/// <summary>
	/// Elapsed seconds: (now while running, else stop) minus start, times seconds per count.
	/// </summary>
	public static unsafe double GetTime (TimerImp *timer){
		if (*(byte *)((nint)timer + 16) != 0){
			_LARGE_INTEGER now;
			if (*(byte *)((nint)timer + 48) != 0){
				QueryPerformanceCounter (&now);
			}else{
				 *(long *)&now = *(long *)((nint)timer + 32);
			}
			// Example: at 10,000,000 counts per second, a start of 100 and a stop of 5,000,100
			// give 0.5 seconds.
			return (*(long *)&now - *(long *)((nint)timer + 24)) * *(double *)((nint)timer + 8);
		}
		// Unsigned subtraction stays correct across a wrap of the millisecond clock: a start of
		// 4294967000 and an end of 296 give 592 ms.
		uint end = (*(byte *)((nint)timer + 48) != 0) ? timeGetTime () : (uint)*(int *)((nint)timer + 44);
		return (uint)(end - (uint)*(int *)((nint)timer + 40)) * *(double *)((nint)timer + 8);
	}
}

/// <summary>
/// The timer's 56-byte block; its fields are reached by offset (see InitTimerImp).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct TimerImp{
}

/// <summary>
/// A 64-bit count, as QueryPerformanceCounter and QueryPerformanceFrequency write it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _LARGE_INTEGER{
	public long QuadPart;
}

namespace MyTimer{
using Module = global::Module;

	/// <summary>
	/// Owns the unmanaged block held in m_Timer and passes it to the matching Module routine in
	/// each method.
	/// </summary>
	public unsafe class Timer{

		private TimerImp * m_Timer;

		/// <summary>
		/// If the allocation returns null, m_Timer stays null. The constructed flag is set in both
		/// branches, so the finally block frees the memory only when InitTimerImp throws.
		/// </summary>
		public unsafe Timer(): base(){
			void * memory = Module.@new(56);
			bool constructed = false;
			TimerImp * result;
			try{
				if (memory != null){
					result = Module.InitTimerImp ((TimerImp *)memory);
					constructed = true;
				}else{
					result = null;
					constructed = true;
				}
			}finally{
				if (!constructed){
					Module.delete (memory);
				}
			}
			m_Timer = result;
		}

		public unsafe void start(){
			Module.StartTimer (m_Timer);
		}

		public unsafe void stop(){
			Module.StopTimer (m_Timer);
		}

		public unsafe void reset(){
			Module.ResetTimer (m_Timer);
		}

		public unsafe float getTime(){
			return (float)(Module.GetTime (m_Timer));
		}

		public unsafe bool isRunning(){
			// Reads the running flag directly, as Module.IsRunning does.
			return *(byte*)((nint)m_Timer + 48) != 0;
		}

		public unsafe void setTime(float time){
			Module.SetTime (m_Timer, time);
		}
	}
}
