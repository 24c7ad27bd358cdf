/*
 * Composes a matrix each call from public Euler-angle, translation and scale fields, starting from
 * the identity. A displacement interface over transformed vertex arrays and an edge-mode enum sit
 * alongside it.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;

namespace Effects {
	public class Transform {
		public float PreRotX;
		public float PreRotY;
		public float PreRotZ;
		public float TransX;
		public float TransY;
		public float TransZ;
		public float PostRotX;
		public float PostRotY;
		public float PostRotZ;
		public float ScaleX;
		public float ScaleY;
		public float ScaleZ;
		Vector3 Position;
		Vector3 Scale;

		/// <summary>
		/// Starts as the identity: unit scales, no rotation or translation.
		/// </summary>
		public Transform() {
			ScaleX = 1;
			ScaleY = 1;
			ScaleZ = 1;
			Scale = new Vector3(1, 1, 1);
		}
		public Matrix GetMatrix() {
			// Yaw takes the Y angle, pitch takes X and roll takes Z.
			Matrix PreR = Matrix.RotationYawPitchRoll(PreRotY, PreRotX, PreRotZ);
			Matrix PostR = Matrix.RotationYawPitchRoll(PostRotY, PostRotX, PostRotZ);
			Matrix T = Matrix.Translation(TransX, TransY, TransZ);
			Matrix Sc = Matrix.Scaling(ScaleX, ScaleY, ScaleZ);
			Matrix x = Matrix.Multiply(PreR, Matrix.Multiply(T, PostR));
			// With row vectors, the point is scaled, pre-rotated, translated and then
			// post-rotated, so the post-rotation swings the translated point around the origin.
			x = Matrix.Multiply(Sc, x);
			return x;
		}
	}
	public interface DisplacementFunction {
		void Displace(CustomVertex.TransformedColoredTextured[] verts, int xCount, int yCount);
	}
	public enum EdgeMode {
		Skip,
		Mirror,
		Repeat
	}
}
