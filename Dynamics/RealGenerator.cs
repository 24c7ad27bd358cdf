namespace Dynamics
{
	/// <summary>
	/// Interface for real valued signal generators
	/// </summary>
	public interface RealGenerator
	{
		/// <summary>
		/// Maps a time to a real-valued signal sample.
		/// </summary>
		float Value(float time);
	}
}
