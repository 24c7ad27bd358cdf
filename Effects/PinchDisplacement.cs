/*
 * Offsets texture coordinates along the direction from a centre, given in grid fractions, by
 * Strength times the cube of the distance.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;

namespace Effects
{
	public class PinchDisplacement : DisplacementFunction
	{
		public float Strength;
		public float xPos;
		public float yPos;

		public PinchDisplacement(float strength)
		{
			Strength = strength;

			xPos = 0.5f;
			yPos = 0.5f;
		}

		public void Displace(CustomVertex.TransformedColoredTextured[] verts, int xCount, int yCount)
		{
			for (int y = 0; y < yCount; y++)
			{
				float yy = (float)y / (yCount - 1) - yPos;
				int offset1 = y*xCount;

				for (int x = 0; x < xCount; x++)
				{
					float xx = (float)x / (xCount - 1) - xPos;

					// dist is squared; with the default centre a corner has dist 0.5 and gains
					// 0.25 * Strength in both Tu and Tv.
					float dist = yy * yy + xx * xx;

					verts[offset1 + x].Tu += dist * xx * Strength;
					verts[offset1 + x].Tv += dist * yy * Strength;
				}
			}
		}
	}
}
