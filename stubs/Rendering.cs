// Stand-in for the Unity engine: cameras (orthographic projection), renderers, text and particles.
// Nothing is drawn; each keeps the values the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The live camera tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in EngineHost.cameras)
					if (Alive(c) && c.enabled && c.gameObject.inHierarchy && c.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		private float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		/// <summary>
		/// This stub ignores the camera's rotation and projection mode and treats every camera as
		/// orthographic and facing +z. Unity's conversion uses the full transform.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3((s.x / Screen.width - rect.x) / rect.width, (s.y / Screen.height - rect.y) / rect.height, s.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			float vx = (w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, vy = (w.y - p.y) / (2 * orthographicSize) + 0.5f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, w.z - p.z);
		}
	}

	public enum FilterMode { Point, Bilinear }

	public class Texture : Object
	{
		public FilterMode filterMode;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material shared;

		/// <summary>This renderer's own material.</summary>
		public Material material {
			// Unity copies the shared material on the first read. This stub hands back the stored
			// object itself, making a blank one when none is set.
			get { return shared ?? (shared = new Material()); }
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startSpeed = 5, gravityModifier, emissionRate = 10;
		public bool enableEmission = true;
		/// <summary>Particles emitted since the last Clear.</summary>
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; }

		public void Emit(int count) { particleCount += count; }
		public void Play() { isPlaying = true; }
		public void Clear() { particleCount = 0; }
	}

	public class ParticleEmitter : Component
	{
		public int particleCount { get; private set; }

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { particleCount++; }
	}
}
