// Part of the stand-in for the Unity engine (not the engine): the components the game
// touches - camera, renderer, animation, particles, light, audio, colliders and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		/// <summary>Old name of fieldOfView.</summary>
		public float fov { set { fieldOfView = value; } }

		/// <summary>Nothing is drawn.</summary>
		public void Render() { }

		/// <summary>The ray from the camera through a screen point (pixels, bottom left origin),
		/// with a perspective projection over the whole screen.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = targetTexture != null ? targetTexture.width : Screen.width;
			float h = targetTexture != null ? targetTexture.height : Screen.height;
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 local = new Vector3((position.x / w * 2 - 1) * tan * w / h, (position.y / h * 2 - 1) * tan, 1f);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[1];

		/// <summary>The renderer's own copies of its materials, made on first read; an empty slot
		/// stays null. The array handed out is a copy.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
				{
					if (shared[i] == null) continue;
					if (shared[i].owner != this) shared[i] = new Material(shared[i]);
					shared[i].owner = this;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return shared.Length == 0 ? null : materials[0]; }
			set
			{
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		public string name;
		public int layer;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;

		public float normalizedTime
		{
			get { return clip.length > 0 ? time / clip.length : 1f; }
		}
	}

	/// <summary>Clips by name; playing only moves each state's time on every frame.</summary>
	public sealed class Animation : Behaviour
	{
		internal List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			AnimationState state = new AnimationState();
			state.clip = clip;
			state.name = newName;
			states.Add(state);
			if (this.clip == null) this.clip = clip;
		}

		public bool Play()
		{
			AnimationState s = clip == null ? null : states.Find(x => x.clip == clip);
			return s != null && Play(s.name);
		}

		/// <summary>Plays the clip from its start, stopping the others on its layer.</summary>
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states) if (s.layer == state.layer) s.enabled = false;
			state.enabled = true;
			state.time = 0;
			return true;
		}

		/// <summary>Without blending, a cross fade is a switch that keeps a playing clip's time.</summary>
		public void CrossFade(string name)
		{
			AnimationState state = this[name];
			if (state != null && state.enabled) return;
			Play(name);
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0; }
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) { s.enabled = false; s.time = 0; }
		}

		public void SyncLayer(int layer) { }

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += deltaTime;
				if (s.time >= s.clip.length) { s.enabled = false; s.time = 0; }
			}
		}
	}

	public enum WrapMode { ClampForever = 8 }

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public sealed class Light : Behaviour { }

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	/// <summary>Nothing is heard: playing records the clip's name in Engine.Played.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play()
		{
			if (clip != null) Engine.Played.Add(clip.name);
		}

		public void Stop() { }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) Engine.Played.Add(clip.name);
		}
	}

	/// <summary>A collider is a sphere around the object.</summary>
	public class Collider : Component
	{
		public float radius = 0.5f;

		internal bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - radius * radius, disc = b * b - q;
			if (disc < 0) return false;
			float sq = (float)Math.Sqrt(disc);
			distance = -b - sq >= 0 ? -b - sq : -b + sq;
			return distance >= 0;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest collider of an active object on the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				if (c.Hit(ray, out d) && d < best)
				{
					best = d;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	/// <summary>Nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
