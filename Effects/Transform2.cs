/*
 * Composes a matrix like Transform does, but around an accumulated Position and Scale that
 * Accumulate builds from other forms. GetMatrix moves the point to that origin, removes the
 * accumulated scale, applies its own scale, pre-rotation and translation, restores the scale and
 * position, then post-rotates. Clone copies every field, including the accumulated ones.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using GraphicsEngine;
namespace Effects {
	public class Transform2 {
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
		public Transform2() {
			ScaleX = 1;
			ScaleY = 1;
			ScaleZ = 1;
			Scale = new Vector3(1, 1, 1);
		}
		public Matrix GetMatrix() {
			Matrix PreT = Matrix.Translation(-Position);
			// A zero accumulated scale component makes this factor infinite.
			Matrix PreS = Matrix.Scaling(1f / Scale.X, 1f / Scale.Y, 1f / Scale.Z);
			Matrix PreS2 = Matrix.Scaling(ScaleX, ScaleY, ScaleZ);
			Matrix PreR = Matrix.RotationYawPitchRoll(PreRotY, PreRotX, PreRotZ);
			Matrix T = Matrix.Translation(TransX, TransY, TransZ);
			Matrix Sc = Matrix.Scaling(Scale);
			Matrix PostT = Matrix.Translation(Position);
			Matrix PostR = Matrix.RotationYawPitchRoll(PostRotY, PostRotX, PostRotZ);
			// With the default Position of zero and Scale of one, PreT, PreS, Sc and PostT are
			// identities, and the result equals Transform's matrix.
			Matrix ret = PreT * PreS * PreS2;
			ret *= PreR;
			ret *= T;
			ret *= Sc;
			ret *= PostT;
			ret *= PostR;
			return ret;
		}
		/// <summary>
		/// Adds the form's translation and multiplies its scale; the form's rotations are ignored.
		/// </summary>
		public void Accumulate(Transform2 form) {
			Position.X += form.TransX;
			Position.Y += form.TransY;
			Position.Z += form.TransZ;
			Scale.X *= form.ScaleX;
			Scale.Y *= form.ScaleY;
			Scale.Z *= form.ScaleZ;
		}
		public void Invert() {
			// Only the translation is negated; rotations and scales keep their values.
			TransX = -TransX;
			TransY = -TransY;
			TransZ = -TransZ;
		}
		public Transform2 Clone() {
			Transform2 ret = new Transform2();
			ret.Position = Position;
			ret.PostRotX = PostRotX;
			ret.PostRotY = PostRotY;
			ret.PostRotZ = PostRotZ;
			ret.PreRotX = PreRotX;
			ret.PreRotY = PreRotY;
			ret.PreRotZ = PreRotZ;
			ret.Scale = Scale;
			ret.ScaleX = ScaleX;
			ret.ScaleY = ScaleY;
			ret.ScaleZ = ScaleZ;
			ret.TransX = TransX;
			ret.TransY = TransY;
			ret.TransZ = TransZ;
			return ret;
		}
	}
}
