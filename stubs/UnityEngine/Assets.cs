// Stand-in for UnityEngine's asset types (ScriptableObject, TextAsset, textures, materials, clips): plain value holders, no pixels or sound
// (the animator controller is in Animation.cs).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)Activator.CreateInstance(typeof(T), true);
			o.name = string.Empty;
			return o;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		public TextAsset() : this(new byte[0]) { }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		private Color[] m_Pixels;

		public Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				m_Pixels[y * width + x] = color;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public bool generateMips { get; set; }
		public bool useMipMap { get; set; }
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1,
	}

	/// <summary>A sprite cut out of a texture: it holds its texture, rect and border.</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector4 border { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite { texture = texture, rect = rect, border = border };
		}
	}

	public class Mesh : Object
	{
	}

	public class AudioClip : Object
	{
		// The level a microphone recording gives, read as it plays; null for any other clip (silence).
		internal Func<float> m_MicrophoneLevel;

		// The samples from the offset on: a microphone recording's steady level, else silence.
		public bool GetData(float[] data, int offsetSamples)
		{
			float level = m_MicrophoneLevel != null ? m_MicrophoneLevel() : 0f;
			for (int i = 0; i < data.Length; i++)
				data[i] = level;
			return true;
		}
	}

	/// <summary>A clip of the legacy Animation: its length in seconds.</summary>
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Shader : Object
	{
	}

	/// <summary>Holds the values set on it by name; HasProperty is true for a name that was set.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.m_Values)
				m_Values[p.Key] = p.Value;
		}

		public Color color { get { return Get("_Color", Color.white); } set { m_Values["_Color"] = value; } }

		private T Get<T>(string name, T fallback)
		{
			object v;
			return m_Values.TryGetValue(name, out v) && v is T ? (T)v : fallback;
		}

		public bool HasProperty(string propertyName) { return m_Values.ContainsKey(propertyName); }
		public void SetFloat(string propertyName, float value) { m_Values[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { m_Values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetTexture(string propertyName, Texture texture) { m_Values[propertyName] = texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Values[propertyName + "_ST.offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST.offset", Vector2.zero); }
	}

	public class PhysicMaterial : Object
	{
		public float bounciness { get; set; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
	}
}
