// Stand-in for UnityEngine's rendering, sound and effect components: they keep their state readable and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = { new Material(Shader.Find("Diffuse")) };
		[NonSerialized]
		bool own;

		// As in Unity, the first use gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (!own)
					mats = mats.Select(m => m == null ? null : new Material(m)).ToArray();
				own = true;
				return mats;
			}
			set
			{
				mats = value;
				own = true;
			}
		}
		public Material material { get { return materials[0]; } set { materials[0] = value; } }

		public Bounds bounds
		{
			get
			{
				BoxCollider b = GetComponent<BoxCollider>();
				return b != null ? b.bounds : new Bounds(transform.position, transform.lossyScale);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a new shader here, whereas Unity's Shader.Find returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices, normals;
		public Vector4[] tangents;
		public Color[] colors;
		public Vector2[] uv;
		int[] tris;

		public Mesh() { Clear(); }
		public void Clear()
		{
			vertices = normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
			uv = new Vector2[0];
			tris = new int[0];
		}
		// Unity refuses triangles that index past the vertices.
		public int[] triangles
		{
			get { return tris; }
			set
			{
				if (value.Any(i => i < 0 || i >= vertices.Length))
					throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
				tris = value;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10, startSpeed = 5;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
	}

	public class AudioSource : Behaviour
	{
		public bool mute, loop;
		public float volume = 1, pitch = 1;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}
}
