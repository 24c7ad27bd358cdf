/*
 * Holds a flat float array of ValuesX times ValuesY entries, which Clear sets back to zero.
 */
namespace Effects
{
	public class ComputationGrid
	{
		public int ValuesX;
		public int ValuesY;

		public float[] Grid;

		int m_Count;

		public ComputationGrid(int x, int y)
		{
			ValuesX = x;
			ValuesY = y;
			m_Count = x * y;

			Grid = new float[m_Count];
		}

		public void Clear()
		{
			for (int i = 0; i < m_Count; i++)
			{
				Grid[i] = 0.0f;
			}
		}
	}
}
