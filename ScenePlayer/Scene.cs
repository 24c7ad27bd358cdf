/*
 * Builds a playable scene from global parameters of a compiled effect: frame range, nodes, models,
 * lights, camera, textures, fog and ambient light. The constructor creates every node before any
 * PostUpdate call, so parents resolve by ID in any order, and only then builds models and lights
 * with a reference to the scene. Update wraps time into the animation loop, updates models, lights
 * and camera, and writes ambient and fog values back into the effect; Render then draws every
 * model inside one effect Begin/End pair.
 */
using System.Collections;
using System.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ScenePlayer
{
	public class Scene
	{
		private Effect	m_Effect;
		private Device	m_Device;
		private EffectHandle m_Technique = null;

		private EffectPool	m_EffectPool = null;

		public int FirstFrame;
		public int LastFrame;
		public int FramesPerSecond;
		public ArrayList Objects;
		public ArrayList Lights;
		public Camera SceneCamera;
		public ArrayList Nodes;

		public string ContentDir;

		private int GetInt(string parameter)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			return m_Effect.GetValueInteger(param);
		}

		private float GetFloat(string parameter)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			return m_Effect.GetValueFloat(param);
		}

		private string GetString(string parameter)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			return m_Effect.GetValueString(param);
		}

		private Texture GetTexture(string parameter)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			return m_Effect.GetValueTexture(param);
		}

		private void SetVector(string parameter, Vector4 val)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			m_Effect.SetValue(param, val);
		}

		private void SetFloat(string parameter, float val)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			m_Effect.SetValue(param, val);
		}

		private void SetInt(string parameter, int val)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			m_Effect.SetValue(param, val);
		}

		private void SetMatrix(string parameter, Matrix val)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			m_Effect.SetValue(param, val);
		}

		private void SetTexture(string parameter, Texture val)
		{
			EffectHandle param = m_Effect.GetParameter(null, parameter);
			m_Effect.SetValue(param, val);
		}

		private int FogType = 0;
		private Parameter FogMinDistanceParam = null;
		private Parameter FogMaxDistanceParam = null;
		private Parameter FogColorParam = null;

		private Parameter AmbientColorParam;
		private Parameter AmbientIntensityParam;

		public Scene(Effect effect, Device device, string cDir)
		{
			m_Effect = effect;
			m_Device = device;
			ContentDir = cDir;
			// Static content directory that FileSystem.GetStream relies on when textures load
			// below, so it is set first.
			FileSystem.FileSystem.ContentDir = cDir;

			m_EffectPool = new EffectPool();

			m_Effect.Technique = m_Effect.GetTechnique(0);
			m_Technique = m_Effect.GetTechnique(0);

			FirstFrame = GetInt("FirstFrame");
			LastFrame = GetInt("LastFrame");
			FramesPerSecond = GetInt("FramesPerSecond");
			int numObjects = GetInt("ObjectCount");
			int numLights = GetInt("LightCount");
			int numNodes = GetInt("NodeCount");

			Nodes = new ArrayList(numNodes);
			for (int i=0;i<numNodes;i++)
			{
				Node	node = new Node(m_Effect, i);
				Nodes.Add(node);
			}
			for (int i=0;i<numNodes;i++)
			{
				((Node)Nodes[i]).PostUpdate(this);
			}

			Objects = new ArrayList(numObjects);
			for (int i=0;i<numObjects;i++)
			{
				Model	m = new Model(m_Effect, i, device, this);
				Objects.Add(m);
			}
			Lights = new ArrayList(numLights);
			for (int i=0;i<numLights;i++)
			{
				Light	l = new Light(m_Effect, i, this);
				Lights.Add(l);
			}
			SceneCamera = new Camera(m_Effect, this);

			EffectHandle param = m_Effect.GetParameter(null, "TextureCount");
			int	TextureCount = m_Effect.GetValueInteger(param);
			for (int i=0;i<TextureCount;i++)
			{
				StringBuilder nameBuilder = new StringBuilder();
				nameBuilder.Append("tex");
				nameBuilder.Append(i);
				nameBuilder.Append("_name");

				param = m_Effect.GetParameter(null, nameBuilder.ToString());
				string filename = m_Effect.GetValueString(param);

				nameBuilder = new StringBuilder();
				nameBuilder.Append("tex");
				nameBuilder.Append(i);
				m_Effect.SetValue(m_Effect.GetParameter(null, nameBuilder.ToString()), TextureLoader.FromStream(m_Device, FileSystem.FileSystem.GetStream(filename)));
				FileSystem.FileSystem.Done();
			}

			FogType = GetInt("FogType");
			// The fog Parameter fields stay null when FogType is 0, and Update checks the same
			// flag before using them.
			if (FogType != 0)
			{
				FogMinDistanceParam = new Parameter(effect, "FogMinDistance");
				FogMaxDistanceParam = new Parameter(effect, "FogMaxDistance");
				FogColorParam = new Parameter(effect, "FogColor");
			}

			AmbientColorParam = new Parameter(effect, "AmbientColor");
			AmbientIntensityParam = new Parameter(effect, "AmbientIntensity");

			// Scaling by 0.5 and then shifting by 0.5 (row vectors, scale first) maps -1..1 to
			// 0..1, e.g. x=-1 gives 0 and x=1 gives 1; z becomes 0.
			Matrix	EnvMapTextureTransform = Matrix.Translation(.5f, .5f, 0);
			Matrix	scale = Matrix.Scaling(.5f, .5f, 0);
			EnvMapTextureTransform = scale * EnvMapTextureTransform;
			SetMatrix("EnvMapTextureTransform", EnvMapTextureTransform);

			Matrix	IdentityTextureTransform = Matrix.Identity;
			SetMatrix("IdentityTextureTransform", IdentityTextureTransform);

			m_Effect.Technique = m_Effect.GetTechnique(0);
			m_Technique = m_Effect.GetTechnique(0);
		}

		/// <summary>
		/// Loop length is frame count over frame rate: frames 0..59 at 30 fps give 60/30 = 2
		/// seconds, so time 5.5 becomes 1.5.
		/// </summary>
		public float TruncateTime(float time)
		{
			return time % ((LastFrame - FirstFrame + 1) * (1.0f / FramesPerSecond));
		}

		public void Update(float time)
		{
			// Set time in scene
			time = time % ((LastFrame - FirstFrame + 1) * (1.0f / FramesPerSecond));

			// Models, lights and camera all receive the wrapped time, the same value TruncateTime
			// would return.
			for (int i=0;i<Objects.Count;i++)
			{
				Model	m = (Model)Objects[i];
				m.Update(time);
			}
			for (int i=0;i<Lights.Count;i++)
			{
				Light	l = (Light)Lights[i];
				l.Update(time);
			}
			SceneCamera.Update(time);

			Vector4	AmbientColor = AmbientColorParam.GetValueVec4(time);
			// Intensity scales every component, w included, e.g. (1, 0.5, 0, 1) at 0.5 becomes
			// (0.5, 0.25, 0, 0.5).
			AmbientColor *= AmbientIntensityParam.GetValueFloat(time);
			SetVector("AmbientColor", AmbientColor);

			if (FogType != 0)
			{
				float FogMin = FogMinDistanceParam.GetValueFloat(time);
				float FogMax = FogMaxDistanceParam.GetValueFloat(time);
				Vector4 FogColor = FogColorParam.GetValueVec4(time);
				SetFloat("Fog_Start", FogMin);
				SetFloat("Fog_End", FogMax);
				SetVector("Fog_Color", FogColor);
			}
		}

		public void Render()
		{
			// DoNotSaveState means the effect does not save and restore device state, so state set
			// by its passes stays in place after End.
			m_Effect.Begin(FX.DoNotSaveState);

			for (int i=0;i<Objects.Count;i++)
			{
				Model	m = (Model)Objects[i];
				m.Render();
			}

			m_Effect.End();
		}

		public Node GetNode(int nodeId)
		{
			// Linear search returning the first node with a matching ID, or null if none matches.
			for (int i=0;i<Nodes.Count;i++)
			{
				Node	n = (Node)Nodes[i];
				if (n.ID == nodeId)
				{
					return n;
				}
			}
			return null;
		}

		/// <summary>
		/// Camera navigation is passed unchanged to SceneCamera.
		/// </summary>
		public void Move(float head, float up, float right)
		{
			SceneCamera.Move(head, up, right);
		}
		public void Rotate(float yaw, float pitch)
		{
			SceneCamera.Rotate(yaw, pitch);
		}
	}
}
