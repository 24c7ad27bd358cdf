using MyTimer;

namespace GraphicsEngine
{
	/// <summary>
	/// Scheduler that times the playback of your movie. Especially written to easily
	/// handle music synchronization.
	/// </summary>
	public class Scheduler
	{
		/// <summary>
		/// Constructor. Creates the scheduler.
		/// </summary>
		public Scheduler()
		{
			m_Timer = new MyTimer.Timer();
		}

		/// <summary>
		/// Start the scheduler.
		/// </summary>
		public void Start()
		{
			m_Timer.start();
		}

		/// <summary>
		/// Stop scheduler.
		/// </summary>
		public void Stop()
		{
			m_Timer.stop();
		}

		/// <summary>
		/// Set the BPM value if you want this scheduler to give you time in the rythm of the music.
		/// </summary>
		/// <param name="bpm">The BPM.</param>
		public void SetBPM(int bpm)
		{
			m_bpm = bpm;
		}

		/// <summary>
		/// Returns current scheduler time in seconds.
		/// </summary>
		/// <returns>Current time in seconds.</returns>
		public float GetTimeInSeconds()
		{
			return m_Timer.getTime();
		}

		/// <summary>
		/// Returns current scheduler time based on the music tempo.
		/// </summary>
		/// <returns>Current music time.</returns>
		public float GetTimeInBpms()
		{
			// Converts seconds to beats. At the default 128 BPM, 30 seconds gives 30 * 128 / 60 =
			// 64 beats.
			return (m_Timer.getTime() * m_bpm / 60.0f);
		}

		/// <summary>
		/// Synchronizes the scheduler with the supplied current playback time. Is usually used to
		/// synchronize the time with the playback time of another device; such as a music player for instance.
		/// Please note that no check is done so that the new time is after the time you last requested the time.
		/// </summary>
		public void Synchronize(float milliseconds)
		{
			// The argument is in milliseconds while the timer counts seconds: 2500 ms sets 2.5 s.
			m_Timer.setTime(milliseconds / 1000.0f);
		}

		/// <summary>
		/// Clone a scheduler. Please note the the BPM are copied but the actual
		/// ongoing timer is not! Thus, if you stop one, the other will keep running.
		/// </summary>
		/// <returns>Newly created clone.</returns>
		public Scheduler Clone()
		{
			// The new scheduler gets a fresh timer that has not been started.
			Scheduler s = new Scheduler();
			s.m_bpm = m_bpm;
			return s;
		}

		private MyTimer.Timer m_Timer;
		/// <summary>
		/// Used by GetTimeInBpms until SetBPM replaces it.
		/// </summary>
		private int m_bpm = 128;
	}
}
