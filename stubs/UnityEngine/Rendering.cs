// Stand-in for UnityEngine's Camera, renderers, render settings and Canvas: plain value holders with simple perspective projection maths, no drawing.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		private float m_Aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public Matrix4x4 projectionMatrix { get; set; }

		/// <summary>
		/// Sizes always come from Screen and rect, even when targetTexture is set, unlike Unity,
		/// which uses the texture's size then.
		/// </summary>
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_Aspect = value; } }

		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandInEngine.s_SceneObjects)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public void Render() { }

		private float HalfHeightAt(float z) { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// The result comes from fieldOfView and aspect alone; an assigned projectionMatrix is
			// stored but never used here, unlike Unity, which projects through the camera's
			// projection matrix.
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = HalfHeightAt(local.z);
			if (Math.Abs(halfH) < 1e-6f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * halfH * aspect), 0.5f + local.y / (2f * halfH), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeightAt(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfH * aspect, (position.y - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Math.Max(1, pixelWidth), position.y / Math.Max(1, pixelHeight), position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public class Renderer : Component
	{
		private Material[] m_Materials = { new Material() };
		// The renderer whose own copy the first material is (an instance id, so a copied renderer makes its own).
		private int m_MaterialOwner;

		public bool enabled { get; set; } = true;

		// As Unity, the first read gives this renderer its own copy of its material.
		public Material material
		{
			get
			{
				if (m_Materials.Length > 0 && m_Materials[0] != null && m_MaterialOwner != GetInstanceID())
				{
					m_Materials[0] = new Material(m_Materials[0]);
					m_MaterialOwner = GetInstanceID();
				}
				return m_Materials.Length > 0 ? m_Materials[0] : null;
			}
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
				m_MaterialOwner = GetInstanceID();
			}
		}

		/// <summary>
		/// The getter returns a shallow copy of the array that shares the material objects, unlike
		/// Unity, which gives this renderer its own copy of every material on read.
		/// </summary>
		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_MaterialOwner = GetInstanceID(); } }

		// A unit box at the object's place, scaled with it.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }

		public static void ForceUpdateCanvases() { }
	}
}
