// Stand-in for Unity's rendering, camera, animation and audio components: they keep state only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored and not kept, unlike Unity's Texture2D, which stores
		/// its size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;

		/// <summary>
		/// The shader argument is ignored and not stored, unlike Unity's Material, which uses it.
		/// </summary>
		public Material(Shader shader) { name = ""; }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale; mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : new Color(0, 0, 0, 0);
		public void SetColor(string property, Color color) => colors[property] = color;
	}

	public class Renderer : Component
	{
		bool own;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// as in Unity, reading material gives this renderer its own copy of the shared one
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = false; }
		}

		internal override void OnAttached() => own = false;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> positions = new List<Vector3>();
		internal override void OnAttached() { base.OnAttached(); positions = new List<Vector3>(positions); }
		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		const float OrthographicSize = 5f;

		// plain orthographic view along +z centred on the camera
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// This always assumes an orthographic size of 5 and ignores the camera's rotation and
			// projection, unlike Unity, which uses the camera's real settings; at 768 pixels high
			// k is 76.8, so a point 1 unit right of the camera maps to x = 512 + 76.8 = 588.8.
			float k = Screen.height / (2 * OrthographicSize);
			return new Vector3(Screen.width / 2f + (p.x - c.x) * k, Screen.height / 2f + (p.y - c.y) * k, p.z - c.z);
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public int layer;
		public void AddMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// a clone gets its own states
		internal override void OnAttached()
		{
			var old = states;
			states = new Dictionary<string, AnimationState>();
			foreach (var s in old.Values) states[s.name] = new AnimationState { name = s.name, speed = s.speed, layer = s.layer };
		}

		public AnimationState this[string name]
		{
			get
			{
				// Any unknown name creates and keeps a new state here, whereas Unity returns null
				// for a clip the component does not have.
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		/// <summary>
		/// Nothing is played and the result is always true, whereas Unity returns false when it
		/// cannot play the named clip.
		/// </summary>
		public bool Play(string name) => true;
		public void CrossFade(string name, float fadeLength) => Play(name);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
