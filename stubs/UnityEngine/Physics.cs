// Stand-in for the Unity engine (not the engine): rigidbodies, box colliders and a plain physics
// step (gravity, velocity, torque, contact messages, push-out from static bodies).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>Radians a second about each axis.</summary>
		public Vector3 angularVelocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		/// <summary>
		/// Any constraint other than None stops the whole body in this stub, unlike Unity, which
		/// freezes only the axes the flags name.
		/// </summary>
		internal bool Moves => !this.isKinematic && this.constraints == RigidbodyConstraints.None;

		/// <summary>Force: velocity grows by force / mass over one 0.02 s step; VelocityChange: by force.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => this.velocity += mode == ForceMode.VelocityChange ? force : force / this.mass * Physics.Step;

		public void AddTorque(Vector3 torque) => this.angularVelocity += torque / this.mass * Physics.Step;

		/// <summary>Away from the centre, scaled by 1 - distance / radius; nothing past the radius.</summary>
		public void AddExplosionForce(float force, Vector3 centre, float radius, float upwardsModifier, ForceMode mode)
		{
			// upwardsModifier goes unused in this stub, unlike Unity, which uses it to shift the
			// explosion point so bodies are lifted.
			Vector3 away = this.transform.position - centre;
			if (away.magnitude <= radius)
				AddForce(away.normalized * force * (1 - away.magnitude / radius), mode);
		}
	}

	/// <summary>An axis-aligned box of the given size about its transform's position.</summary>
	public class Collider : Component
	{
		public bool isTrigger;
		/// <summary>The stand-in's own: the box's size.</summary>
		public Vector3 size = Vector3.one;

		/// <summary>The rigidbody of its object or of the nearest parent.</summary>
		public new Rigidbody rigidbody
		{
			get
			{
				for (Transform t = this.transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody != null)
						return t.gameObject.rigidbody;
				return null;
			}
		}

		internal Vector3 Min => this.transform.position - this.size / 2;
		internal Vector3 Max => this.transform.position + this.size / 2;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform => this.gameObject.transform;
		public Rigidbody rigidbody;

		internal Collision(Collider other)
		{
			this.gameObject = other.gameObject;
			this.rigidbody = other.rigidbody;
		}
	}

	public static class Physics
	{
		internal const float Step = 0.02f;
		const float Gravity = -9.81f;
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		/// <summary>Colliders whose box meets the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 centre, float radius) => Host.Components<Collider>().Where(c =>
		{
			Vector3 min = c.Min, max = c.Max;
			var nearest = new Vector3(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y), Mathf.Clamp(centre.z, min.z, max.z));
			return Vector3.Distance(nearest, centre) <= radius;
		}).ToArray();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static void Simulate()
		{
			foreach (Rigidbody body in Host.Components<Rigidbody>().Where(b => b.Moves))
			{
				if (body.useGravity)
					body.velocity.y += Gravity * Step;
				body.transform.position += body.velocity * Step;
				Vector3 turn = body.angularVelocity * Step * Mathf.Rad2Deg;
				body.transform.rotation = Quaternion.Euler(turn) * body.transform.rotation;
			}
			Collider[] colliders = Host.Components<Collider>().Where(c => !c.isTrigger).ToArray();
			var touching = new List<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.rigidbody, rb = b.rigidbody;
					if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic) || ra == rb || ignored.Contains((a, b)) || !Overlap(a, b, out _, out _))
						continue;
					touching.Add((a, b));
				}
			// No OnCollisionExit is sent when a pair stops touching, unlike Unity.
			var previous = contacts;
			contacts = new HashSet<(Collider, Collider)>(touching);
			foreach ((Collider a, Collider b) in touching)
			{
				bool enter = !previous.Contains((a, b));
				Deliver(a.gameObject, b, enter);
				Deliver(b.gameObject, a, enter);
			}
			// Only a moving body against a static or kinematic one is separated, so two moving
			// bodies pass through each other, unlike in Unity.
			foreach ((Collider a, Collider b) in touching)
			{
				PushOut(a, b);
				PushOut(b, a);
			}
		}

		static void Deliver(GameObject to, Collider other, bool enter)
		{
			var collision = new Collision(other);
			if (enter)
				Host.SendTo(to, "OnCollisionEnter", collision);
			Host.SendTo(to, "OnCollisionStay", collision);
		}

		static bool Overlap(Collider a, Collider b, out int axis, out float depth)
		{
			Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
			float[] d = { Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y), Math.Min(amax.z, bmax.z) - Math.Max(amin.z, bmin.z) };
			depth = d.Min();
			axis = Array.IndexOf(d, depth);
			return depth > 1e-6f;
		}

		/// <summary>A moving body out of a static or kinematic one along the shallowest axis; the
		/// velocity on that axis is lost.</summary>
		static void PushOut(Collider own, Collider other)
		{
			Rigidbody body = own.rigidbody, fixedBody = other.rigidbody;
			if (body == null || !body.Moves || fixedBody != null && !fixedBody.isKinematic || !Overlap(own, other, out int axis, out float depth))
				return;
			Vector3 p = own.transform.position, q = other.transform.position;
			float[] apart = { p.x - q.x, p.y - q.y, p.z - q.z };
			float s = apart[axis] >= 0 ? depth : -depth;
			body.transform.position += axis == 0 ? new Vector3(s, 0, 0) : axis == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
			if (axis == 0) body.velocity.x = 0;
			if (axis == 1) body.velocity.y = 0;
			if (axis == 2) body.velocity.z = 0;
		}
	}
}
