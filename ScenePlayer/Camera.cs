using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
    /// <summary>
    /// Summary description for Camera.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Reads camera settings from global effect parameters; each getter looks the handle up by
        /// name on every call.
        /// </summary>
        private Effect m_Effect;
		private float m_Zoom;
		private Parameter ZoomFactorParam;
		private int m_Width;
		private int m_Height;

		private float GetFloat (string parameter)
		{
			EffectHandle	handle = m_Effect.GetParameter (null, parameter);
			return m_Effect.GetValueFloat (handle);
		}

		private int GetInt (string parameter)
		{
			EffectHandle	handle = m_Effect.GetParameter (null, parameter);
			return m_Effect.GetValueInteger (handle);
		}

		private bool GetBool (string parameter)
		{
			EffectHandle	handle = m_Effect.GetParameter (null, parameter);
			return m_Effect.GetValueBoolean (handle);
		}

		private float[] GetFloatArray (string parameter, int count)
		{
			EffectHandle	handle = m_Effect.GetParameter (null, parameter);
			return m_Effect.GetValueFloatArray (handle, count);
		}

		private void SetMatrix (string parameter, Matrix matrix)
		{
			EffectHandle	handle = m_Effect.GetParameter (null, parameter);
			m_Effect.SetValue (handle, matrix);
		}

		private ScenePlayer.Envelope m_ZoomEnvelope = null;

        // mmm, some of this should maybe be in a base class...
        private Node m_Node = null;
		private Node m_Parent = null;
		private Node m_Target = null;

		// public methods
        #region Public Methods

		/// <summary>
		/// 
		/// </summary>
		public Camera (Effect effect, ScenePlayer.Scene scene)
		{
			m_Effect = effect;

			// camera zoom comes from the animatable property set...
			ZoomFactorParam = new Parameter (effect, "Camera_ZoomFactor");

			// Width and height are read once here, so a later change in the effect does not alter
			// the aspect ratio.
			m_Width = GetInt ("Camera_Width");
			m_Height = GetInt ("Camera_Height");

			// get the node ID
			int nodeId = GetInt ("Camera_NodeID");
			int parentId = GetInt ("Camera_ParentID");
			int targetId = GetInt ("Camera_TargetID");

			// An id of 0 means no parent or target was exported, so those nodes stay null and
			// Update takes the untargeted path.
			m_Node = scene.GetNode (nodeId);
			// if target or parent -1, then it's not needd
			if (parentId != 0)
			{
				// it means the parent was exported, get the node
				m_Parent = scene.GetNode (parentId);
			}

			if (targetId != 0)
			{
				m_Target = scene.GetNode (targetId);
			}
		}

		public void Update (float time)
		{
			// this sets the modelview matrix for the scene's camera
			Matrix		viewTransform;
			// Without a target node the view comes from the node's own orientation; with one, the
			// view is built toward the target.
			if (m_Target == null)
			{
				viewTransform = m_Node.GetViewTransform (time);
				SetMatrix ("ViewMatrix", viewTransform);
			}
			else
			{
				viewTransform = m_Node.GetViewTransformTarget (time, m_Target);
				SetMatrix ("ViewMatrix", viewTransform);
			}

			// this sets the projection martix for the scene's camera
			float	zoomVal = 1.0f*(float)Math.Atan (1.0/ZoomFactorParam.GetValueFloat (time));
			// Converts the zoom factor to a half field of view, atan(1/zoom), and doubles it; a
			// zoom of 1 gives 2*atan(1) = pi/2, a 90 degree view. A zoom of 0 gives 1/0 = infinity
			// and a half angle of pi/2.
			Matrix	projMatrix = Matrix.PerspectiveFovLH (2.0f*zoomVal, 1.0f*m_Width/m_Height, 0.01f, 100.0f);
			SetMatrix ("ProjectionMatrix", projMatrix);
		}

		public Matrix GetViewMatrix (float time)
		{
			if (m_Target == null)
				return m_Node.GetViewTransform (time);

			return m_Node.GetViewTransformTarget (time, m_Target);
		}

		public Matrix GetProjectionMatrix (float time)
		{
			// Same derivation as in Update; both must change together or the returned projection
			// differs from the one pushed to the effect.
			float	fov = 2.0f*(float)Math.Atan (1.0/ZoomFactorParam.GetValueFloat (time));
			return Matrix.PerspectiveFovLH (fov, 1.0f*m_Width/m_Height, 0.01f, 100.0f);
		}

		public void Move (float head, float up, float right)
		{
		}

		public void Rotate (float yaw, float pitch)
		{
		}
        #endregion
    }
}
