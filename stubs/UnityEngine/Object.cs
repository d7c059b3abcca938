// Stand-in for the Unity engine (not the engine): Object with Unity's null, components, GameObject
// and Transform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Takes effect at the end of the frame; a GameObject takes its children along.</summary>
		public static void Destroy(Object o)
		{
			if (!IsNull(o))
				Host.destroyQueue.Add(o);
		}

		/// <summary>Copies the original's GameObject with its children and components, each field
		/// that points into the copied tree bound to its copy, and returns the copy of what was passed.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.Copy(map, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Object o in map.Values)
				if (o is Component c)
					c.Rebind(map);
			return map[original];
		}

		internal object CloneFields() => MemberwiseClone();
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => gameObject.audio;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual Component Clone()
		{
			var c = (Component)CloneFields();
			if (c is Behaviour b)
				b.started = false;
			return c;
		}

		internal void Rebind(Dictionary<Object, Object> map)
		{
			for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name != nameof(gameObject) && f.GetValue(this) is Object o && map.TryGetValue(o, out Object copy))
						f.SetValue(this, copy);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(System.Collections.IEnumerator routine) => Host.StartCoroutine(this, routine);
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		/// <summary>Set by the host on a prefab's root: kept out of the scene.</summary>
		internal bool prefab;

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			this.transform = new Transform { gameObject = this, name = name };
			this.components.Add(this.transform);
			Host.objects.Add(this);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();

		internal bool InScene
		{
			get
			{
				Transform t = this.transform;
				while (t.parent != null)
					t = t.parent;
				return !this.destroyed && !t.gameObject.prefab;
			}
		}

		public T GetComponent<T>() where T : Component => this.components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() where T : Component => this.components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = this.name };
			this.components.Add(c);
			return c;
		}

		/// <summary>
		/// Only an exact name matches in this stub, unlike Unity, which reads a name containing '/'
		/// as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Host.InScene.FirstOrDefault(g => g.name == name);

		/// <summary>
		/// Any unmatched tag gives null in this stub, unlike Unity, which throws when the tag is
		/// not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.InScene.FirstOrDefault(g => g.tag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.InScene.Where(g => g.tag == tag).ToArray();

		internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
		{
			var copy = new GameObject(this.name) { tag = this.tag };
			map[this] = copy;
			map[this.transform] = copy.transform;
			copy.transform.localPosition = this.transform.localPosition;
			copy.transform.localRotation = this.transform.localRotation;
			copy.transform.Attach(parent);
			foreach (Component c in this.components)
			{
				if (c is Transform)
					continue;
				Component k = c.Clone();
				k.gameObject = copy;
				copy.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in this.transform.children)
				child.gameObject.Copy(map, copy.transform);
			return copy;
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent
		{
			get => this.parentTransform;
			set
			{
				Vector3 p = this.position;
				Quaternion r = this.rotation;
				this.parentTransform?.children.Remove(this);
				Attach(value);
				this.position = p;
				this.rotation = r;
			}
		}

		internal void Attach(Transform t)
		{
			this.parentTransform = t;
			t?.children.Add(this);
		}

		public Vector3 position
		{
			get => this.parentTransform == null ? this.localPosition : this.parentTransform.rotation * this.localPosition + this.parentTransform.position;
			set => this.localPosition = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * (value - this.parentTransform.position);
		}

		public Quaternion rotation
		{
			get => this.parentTransform == null ? this.localRotation : this.parentTransform.rotation * this.localRotation;
			set => this.localRotation = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value;
		}

		public Vector3 eulerAngles { get => this.rotation.eulerAngles; set => this.rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => this.localRotation.eulerAngles; set => this.localRotation = Quaternion.Euler(value); }
		public Vector3 forward => this.rotation * Vector3.forward;
		public Vector3 up => this.rotation * Vector3.up;
		public int childCount => this.children.Count;

		public Transform GetChild(int index) => this.children[index];

		public void Rotate(float x, float y, float z) => this.localRotation = this.localRotation * Quaternion.Euler(x, y, z);

		/// <summary>
		/// relativeTo is ignored, so this always turns in local space, unlike Unity, which turns
		/// about world axes for Space.World.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(eulers.x, eulers.y, eulers.z);

		public void Translate(float x, float y, float z) => this.position += this.rotation * new Vector3(x, y, z);

		public void Translate(Vector3 translation) => Translate(translation.x, translation.y, translation.z);
	}
}
