// Stand-in for Unity's cameras, physics raycasts, GUI elements, textures, materials, meshes,
// renderers, particles, audio and WWW. Nothing is drawn and no sound device is used: audio calls
// print one line each, and textures are plain pixel arrays.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
	/// <summary>Orthographic, looking straight down (-y) from its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main
		{
			get { return Player.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		public static Camera mainCamera { get { return main; } }
		float k { get { return 2 * orthographicSize / Screen.height; } }
		/// <summary>
		/// Camera rotation is ignored and the ray starts at the camera's own height, unlike Unity,
		/// which turns the ray with the camera and starts it on the near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y, c.z + (p.y - Screen.height / 2f) * k), Vector3.down);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.z - c.z) / k + Screen.height / 2f, c.y - w.y);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

		/// <summary>Nearest hit among enabled colliders of active objects, skipping layer 2 (Ignore Raycast).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject go in Player.objects.Where(o => o.activeInHierarchy && o.layer != 2))
				foreach (Collider c in go.components.OfType<Collider>().Where(c => c.enabled && !c.destroyed))
				{
					Vector3 min, max;
					float t;
					if (c.Bounds(out min, out max) && Slab(ray, min, max, out t) && t <= maxDistance && t < hit.distance)
						hit = new RaycastHit { distance = t, point = ray.origin + ray.direction * t, collider = c };
				}
			return hit.collider != null;
		}

		/// <summary>
		/// An origin inside the box leaves near at 0, so Raycast reports a hit at distance 0,
		/// whereas Unity skips colliders that contain the ray origin.
		/// </summary>
		static bool Slab(Ray r, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return near <= far;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
		internal bool Box(Vector3 centre, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
			min = centre - half;
			max = centre + half;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			// The box stays axis-aligned and ignores rotation, unlike Unity's BoxCollider, which
			// turns with its transform.
			return Box(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(size, transform.lossyScale), out min, out max);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Rays are tested against the axis-aligned box around the scaled vertices, not against the
		/// triangles as in Unity, and rotation is ignored.
		/// </summary>
		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) return false;
			Vector3[] w = sharedMesh.vertices.Select(v => transform.position + Vector3.Scale(transform.lossyScale, v)).ToArray();
			min = new Vector3(w.Min(v => v.x), w.Min(v => v.y), w.Min(v => v.z));
			max = new Vector3(w.Max(v => v.x), w.Max(v => v.y), w.Max(v => v.z));
			return true;
		}
	}

	/// <summary>Placed in screen fractions by transform.position, sized by transform.localScale.</summary>
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public bool HitTest(Vector3 p, Camera camera)
		{
			Vector3 c = transform.position, s = transform.localScale;
			return Math.Abs(p.x - c.x * Screen.width) <= s.x * Screen.width / 2 && Math.Abs(p.y - c.y * Screen.height) <= s.y * Screen.height / 2;
		}
	}

	/// <summary>Nothing is drawn: a change of text prints one line.</summary>
	public class GUIText : Behaviour
	{
		string shown = "";
		public string text
		{
			get { return shown; }
			set { if (value != shown) Debug.Log("GUIText " + name + ": " + value); shown = value; }
		}
		public Font font = new Font();
		Material own;
		/// <summary>This text's own copy of its font's material, made on first use.</summary>
		public Material material { get { return own ?? (own = new Material(font.material)); } }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Row 0 is the bottom row, as in Unity.</summary>
	public class Texture2D : Texture
	{
		public Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int mip) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int w, int h) { return GetPixels(x, y, w, h, 0); }
		public Color[] GetPixels(int x, int y, int w, int h, int mip)
		{
			Check(x, y, w, h);
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++) Array.Copy(pixels, (y + j) * width + x, r, j * w, w);
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors, 0); }
		public void SetPixels(Color[] colors, int mip) { SetPixels(colors); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors) { SetPixels(x, y, w, h, colors, 0); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors, int mip)
		{
			Check(x, y, w, h);
			if (colors.Length < w * h) throw new ArgumentException("SetPixels: the array holds fewer than " + (w * h) + " colours");
			for (int j = 0; j < h; j++) Array.Copy(colors, j * w, pixels, (y + j) * width + x, w);
		}
		void Check(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
				throw new ArgumentException(string.Format("Texture rectangle ({0}, {1}, {2}, {3}) is out of bounds of {4}x{5}", x, y, w, h, width, height));
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Decodes PNG/JPG and takes the image's size.</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }

		internal static Mesh Primitive(PrimitiveType type)
		{
			// Each type gets one four-vertex quad: a 10 by 10 square in x–z for Plane and a unit
			// square in x–y otherwise. Unity instead builds real spheres, cubes and so on, and a
			// Plane of 121 vertices.
			float s = type == PrimitiveType.Plane ? 5 : 0.5f;
			Func<float, float, Vector3> at = (a, b) => type == PrimitiveType.Plane ? new Vector3(a, 0, b) : new Vector3(a, b, 0);
			return new Mesh
			{
				name = type.ToString(),
				vertices = new[] { at(-s, -s), at(s, -s), at(s, s), at(-s, s) },
				uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) },
				triangles = new[] { 0, 2, 1, 0, 3, 2 }
			};
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		/// <summary>
		/// Both names give the same object, unlike Unity, where reading mesh first makes this
		/// filter its own copy.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	/// <summary>Reading material makes this renderer's own copy once, as in Unity.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		bool own;
		public Material sharedMaterial { get { return mat; } set { mat = value; own = false; } }
		public Material material
		{
			get
			{
				if (!own) { mat = mat == null ? new Material() : new Material(mat); own = true; }
				return mat;
			}
			set { sharedMaterial = value; }
		}
		internal override void Cloned() { own = false; }
	}

	public class MeshRenderer : Renderer { }

	/// <summary>Keeps the points and colours that are set.</summary>
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	/// <summary>Counts its emissions.</summary>
	public class ParticleEmitter : Component
	{
		public float minSize, maxSize;
		public int emissions;
		public void Emit() { emissions++; }
	}

	public class AnimationCurve { }

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>No sound device: Play and PlayOneShot print one line each.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play()
		{
			// isPlaying stays true until Stop even without loop, whereas Unity clears it when the
			// clip ends.
			isPlaying = true;
			Debug.Log("Play " + (clip == null ? "Null" : clip.name) + (loop ? " loop" : ""));
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip sound)
		{
			Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PlayOneShot {0} volume {1}", sound == null ? "Null" : sound.name, volume));
		}
	}

	/// <summary>A real HTTP GET through HttpClient, which honours the usual proxy environment variables.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<string> task;
		public WWW(string url) { task = client.GetStringAsync(url); }
		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : null; } }
	}
}
