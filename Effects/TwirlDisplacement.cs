/*
 * Rotates the texture coordinates of vertices within Radius of a centre, given in grid fractions,
 * about that centre's current texture coordinate. The turn is strongest near the middle and falls
 * to nothing at the edge. The pivot is read from coordinates that are already displaced, so
 * functions earlier in the grid's list move it.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;

namespace Effects
{
	public class TwirlDisplacement : DisplacementFunction
	{
		public float Radius;
		public float Strength;
		public float xPos;
		public float yPos;

		public TwirlDisplacement()
		{
			Radius = 0.3f;
			Strength = 1.0f;
			xPos = 0.5f;
			yPos = 0.5f;
		}

		public void Displace(CustomVertex.TransformedColoredTextured[] verts, int xCount, int yCount)
		{
            // Bilinear sampling of the four vertices around the centre; the +1 neighbours need
            // xPos and yPos to be at least 0 and below 1.
            float dx1 = verts[(int)(yPos * (yCount - 1)) * xCount + (int)(xPos * (xCount - 1))].Tu;
            float dy1 = verts[(int)(yPos * (yCount - 1)) * xCount + (int)(xPos * (xCount - 1))].Tv;
            float dx2 = verts[(int)(yPos * (yCount - 1)) * xCount + (int)(xPos * (xCount - 1)) + 1].Tu;
            float dy2 = verts[(int)(yPos * (yCount - 1)) * xCount + (int)(xPos * (xCount - 1)) + 1].Tv;
            float dx3 = verts[(((int)(yPos * (yCount - 1))) + 1) * xCount + (int)(xPos * (xCount - 1))].Tu;
            float dy3 = verts[(((int)(yPos * (yCount - 1))) + 1) * xCount + (int)(xPos * (xCount - 1))].Tv;
            float dx4 = verts[(((int)(yPos * (yCount - 1))) + 1) * xCount + (int)(xPos * (xCount - 1)) + 1].Tu;
            float dy4 = verts[(((int)(yPos * (yCount - 1))) + 1) * xCount + (int)(xPos * (xCount - 1)) + 1].Tv;
            // Fractional cell offsets; xPos 0.25 with xCount 11 gives 2.5, so localx is 0.5.
            float localx = (xPos * (xCount - 1)) - (int)(xPos * (xCount - 1));
            float localy = (yPos * (yCount - 1)) - (int)(yPos * (yCount - 1));
            float xx = (1 - localx) * dx1 + localx * dx2;
            float xy = (1 - localx) * dy1 + localx * dy2;
            float yx = (1 - localx) * dx3 + localx * dx4;
            float yy = (1 - localx) * dy3 + localx * dy4;
            float dx = ((1 - localy) * xx + localy * yx);
            float dy = ((1 - localy) * xy + localy * yy);

			for (int y = 0; y < yCount; y++)
			{
				float yy2 = (float)y / (yCount - 1) - yPos;
				int offset1 = y * xCount;

				for (int x = 0; x < xCount; x++)
				{
					float xx2 = (float)x / (xCount - 1) - xPos;
					float dist = (float)Math.Sqrt(yy2 * yy2 + xx2 * xx2);

					if (dist < Radius)
					{
						// angle is ((Radius - dist) / Radius) cubed times Strength, in radians;
						// with Radius 0.3, a vertex at dist 0.15 turns 0.125 * Strength.
						float angle = (Radius - dist) / Radius;
						angle *= angle * angle;
						angle *= Strength;

						float c = (float)Math.Cos(angle);
						float s = (float)Math.Sin(angle);
						float s2 = (float)-Math.Sin(angle);
						float c2 = (float)Math.Cos(angle);

                        // Rotating about dx, dy rather than the origin keeps the pivot's own
                        // texture coordinate fixed.
                        float _x = verts[offset1 + x].Tu - dx;
                        float _y = verts[offset1 + x].Tv - dy;

                        verts[offset1 + x].Tu = c * _x + s * _y + dx;
                        verts[offset1 + x].Tv = s2 * _x + c2 * _y + dy;
					}
				}
			}
		}
	}
}
