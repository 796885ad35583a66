// Stand-in for the Unity engine (components and assets): Component, Behaviour, Camera, Canvas, audio, particles, assets.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		internal virtual void ResetClone(GameObject owner) { go = owner; destroyed = false; }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour) EngineHost.Refresh(go);
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		/// The enabled live camera named "Main Camera", else the first enabled live one.
		public static Camera main
		{
			get
			{
				var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
				return all.FirstOrDefault(c => c.name == "Main Camera") ?? all.FirstOrDefault();
			}
		}

		/// For an unrotated orthographic camera: (p - camera) / (2 * half extent) + 0.5; z is the distance in front.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class Animator : Behaviour { }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// Plays for the clip's length of host time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		double until = -1;
		public bool isPlaying => Time.timeAsDouble < until;
		public void Play() => until = clip == null ? -1 : Time.timeAsDouble + clip.length;
	}

	/// Emits for one second of host time after Play().
	public class ParticleSystem : Component
	{
		double until = -1;
		public bool isPlaying => Time.timeAsDouble < until;
		public void Play() => until = Time.timeAsDouble + 1;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
	}
}
