using Microsoft.DirectX.Direct3D;

namespace GraphicsEngine
{
	/// <summary>
	/// Everything that has a scheduler and can be updated after the scheduler implements this interface.
	/// </summary>
	public interface ContineousUpdate
	{
		/// <summary>
		/// Update the object.
		/// </summary>
		/// <param name="time">Current point in time.</param>
		void Update(float time);
		/// <summary>
		/// Returns true if object is currently active.
		/// </summary>
		/// <returns>True if active.</returns>
		bool IsEnabled();
		/// <summary>
		/// Returns the scheduler.
		/// </summary>
		/// <returns>The scheduler.</returns>
		Scheduler GetScheduler();
		/// <summary>
		/// Gets the offset of the object.
		/// </summary>
		/// <returns>The offset in seconds.</returns>
		float GetOffset();
	}

	/// <summary>
	/// Different blend modes the sprite supports.
	/// </summary>
	public enum DoubleSpriteBlend
	{
		Add = 0,
		AddSigned = 1,
		AddSigned2x = 2,
		AddSmooth = 3,
		Mul = 4,
		Mul2x = 5,
		Mul4x = 6,
		Diff = 7,
		DotProduct3 = 8,
	}

	/// <summary>
	/// Everything that moves around loads an image using this interface.
	/// </summary>
	public interface Image
	{
		/// <summary>
		/// Returns the texture.
		/// </summary>
		/// <returns>The texture.</returns>
		Microsoft.DirectX.Direct3D.Texture GetTexture();
	};
}
