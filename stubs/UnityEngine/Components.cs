// Stand-in for the game engine's built-in components and assets: colliders, animation, audio, agents and looks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A box collider: its size and centre in local space give world bounds from the transform.</summary>
	public class Collider : Behaviour
	{
		public bool isTrigger;
		/// <summary>
		/// Unity's Collider base class has no size or center; this stub treats every collider as a
		/// box, as Unity's BoxCollider does.
		/// </summary>
		public Vector3 size = Vector3.one, center;
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = Vector3.Scale(size, t.localScale) / 2, ext = Vector3.zero;
				for (Transform p = t.parent; p != null; p = p.parent) e = Vector3.Scale(e, p.localScale);
				Quaternion r = t.rotation;
				foreach (Vector3 axis in new[] { Vector3.right * e.x, Vector3.up * e.y, Vector3.forward * e.z })
				{
					Vector3 a = r * axis;
					ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
				}
				return new Bounds(t.position + r * Vector3.Scale(center, t.localScale), ext);
			}
		}
	}

	public class Rigidbody : Component { }

	/// <summary>A clip plays for its length: one second unless set in lengths.</summary>
	public class Animation : Behaviour
	{
		public Dictionary<string, float> lengths = new Dictionary<string, float>();
		public string playing;
		float startTime;
		public void CrossFade(string clip)
		{
			if (IsPlaying(clip)) return;
			playing = clip;
			startTime = Time.time;
		}
		public bool IsPlaying(string clip)
		{
			float length;
			if (!lengths.TryGetValue(clip, out length)) length = 1;
			return playing == clip && Time.time - startTime < length;
		}
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
	}

	public class AudioClip : Object
	{
		public float length = 1;
		public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		AudioClip playingClip;
		float startTime;
		public bool isPlaying { get { return playingClip != null && Time.time - startTime < playingClip.length; } }
		public void Play()
		{
			playingClip = clip;
			startTime = Time.time;
			Console.WriteLine("audio: " + name + " plays " + (clip == null ? "nothing" : clip.name));
		}
		public void Stop() { playingClip = null; }
	}

	public class AudioListener : Behaviour { }

	/// <summary>Moves its object straight toward the destination at its speed until within the stopping distance.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public Vector3 destination;
		bool hasPath;
		/// <summary>
		/// Always returns true here, and the agent then moves in a straight line, where Unity plans
		/// a path over the navigation mesh.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		void Update()
		{
			Vector3 d = destination - transform.position;
			float step = Math.Min(speed * Time.deltaTime, d.magnitude - stoppingDistance);
			if (hasPath && step > 0) transform.position += d.normalized * step;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public int emitted;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play and Emit only set a flag and count particles here, where Unity simulates and draws
		/// them.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Emit(int count) { emitted += count; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>A blank texture with a size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = Color.grey;
		public Rect pixelInset;
	}

	public class GUISkin : Object { }

	/// <summary>Plain perspective projection; main is the enabled camera tagged MainCamera.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (Engine.InScene(g) && g.CompareTag("MainCamera") && g.GetComponent<Camera>() && g.GetComponent<Camera>().enabled)
						return g.GetComponent<Camera>();
				return null;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(Screen.width / 2f + l.x * f / l.z, Screen.height / 2f + l.y * f / l.z, l.z);
		}
	}
}
