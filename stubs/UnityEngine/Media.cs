// Stand-in for the Unity engine (not the engine): sound, animation, rendering and effect components.
// Nothing is drawn or simulated: they keep what is set, and a sound that starts is reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private float startTime, endTime = -1;

		/// <summary>For one second of game time after it starts, or until Stop.</summary>
		public bool isPlaying => Time.time >= this.startTime && Time.time < this.endTime;

		public void Play() => PlayDelayed(0);

		public void PlayDelayed(float delay)
		{
			this.startTime = Time.time + delay;
			this.endTime = this.startTime + 1;
			if (AudioListener.volume != 0)
				Host.Report($"sound {this.gameObject.name} {Array.IndexOf(this.gameObject.GetComponents<AudioSource>(), this)}" + (delay > 0 ? $" in {delay}s" : ""));
		}

		public void Stop() => this.endTime = -1;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => this.values[name] = value;
		public bool GetBool(string name) => this.values.TryGetValue(name, out object v) && (bool)v;
		public void SetInteger(string name, int value) => this.values[name] = value;
		public int GetInteger(string name) => this.values.TryGetValue(name, out object v) ? (int)v : 0;
	}

	public class Texture : Object
	{
		public int width { get; }
		public int height { get; }

		/// <summary>A blank placeholder of the given size.</summary>
		public Texture(string name, int width, int height)
		{
			this.name = name;
			this.width = width;
			this.height = height;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s))
				shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component Clone()
		{
			var r = (Renderer)base.Clone();
			r.material = (Material)this.material.CloneFields();
			return r;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The camera on the object tagged "MainCamera".</summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake;
		public bool loop;
		public bool isPlaying;

		public void Play() => this.isPlaying = true;
	}

	public class ParticleEmitter : Component
	{
		/// <summary>The seconds Simulate was asked for, added up.</summary>
		public float simulated;

		public void Simulate(float seconds) => this.simulated += seconds;
	}

	public class LineRenderer : Component
	{
		private readonly Vector3[] points = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => this.points[index] = position;
		public Vector3 GetPosition(int index) => this.points[index];
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}
}
