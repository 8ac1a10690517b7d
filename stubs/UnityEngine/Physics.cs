// Stand-in for the Unity engine's physics (UnityEngine): a plain one, enough for the raft. Rigidbodies
// move under gravity and forces, rest on top of the solid boxes they come down on, and get trigger and
// collision messages; colliders are boxes on axis-aligned bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 velocity, angularVelocity;
		internal Vector3 push, spin;
		internal HashSet<Collider> inside = new HashSet<Collider>();
		internal Dictionary<Collider, Vector3> touching = new Dictionary<Collider, Vector3>();

		/// <summary>Forces are gathered and applied at the next physics step.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { push += Change(force, mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
		/// <summary>
		/// Torque is divided by mass in this stub, while Unity scales it by the body's inertia
		/// tensor.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { spin += Change(transform.rotation * torque, mode); }

		Vector3 Change(Vector3 force, ForceMode mode) { return mode == ForceMode.Force ? force * (Time.fixedDeltaTime / mass) : force / mass; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center, size = Vector3.one;

		/// <summary>
		/// The box keeps its size on the world axes whatever the rotation, and nothing scales it,
		/// while a Unity box collider turns and scales with its transform.
		/// </summary>
		internal Vector3 min { get { return transform.position + transform.rotation * center - size / 2; } }
		internal Vector3 max { get { return transform.position + transform.rotation * center + size / 2; } }

		internal bool Overlaps(Collider other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x < d.x && b.x > c.x && a.y < d.y && b.y > c.y && a.z < d.z && b.z > c.z;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static List<Collider> Colliders()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Host.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled)
							colliders.Add(col);
			return colliders;
		}

		internal static void Step()
		{
			List<Collider> colliders = Colliders();
			foreach (GameObject go in Host.objects.ToArray())
				if (go.activeInHierarchy && go.rigidbody != null)
					Move(go.rigidbody, colliders);
		}

		static void Move(Rigidbody body, List<Collider> colliders)
		{
			float dt = Time.fixedDeltaTime;
			if (body.useGravity)
				body.velocity += gravity * dt;
			body.velocity += body.push;
			body.angularVelocity += body.spin;
			body.push = body.spin = Vector3.zero;
			Transform t = body.transform;
			Collider own = body.collider;
			float bottom = own == null ? 0 : own.min.y;
			t.position += body.velocity * dt;
			if (body.angularVelocity != Vector3.zero)
				t.rotation = Quaternion.Euler(body.angularVelocity * (dt * Mathf.Rad2Deg)) * t.rotation;
			if (own == null || !own.enabled)
				return;

			HashSet<Collider> inside = new HashSet<Collider>();
			Dictionary<Collider, Vector3> touching = new Dictionary<Collider, Vector3>();
			foreach (Collider other in colliders)
			{
				if (other.gameObject == body.gameObject || !other.enabled || !other.gameObject.activeInHierarchy || !own.Overlaps(other))
					continue;
				// Only a body landing on top is resolved here, and solid boxes meeting from the
				// side or below pass through each other, where Unity pushes them apart.
				if (other.isTrigger)
					inside.Add(other);
				else if (bottom >= other.max.y - 0.05f)
				{
					// Came down on its top: rest there.
					touching[other] = -body.velocity;
					t.position += Vector3.up * (other.max.y - own.min.y);
					if (body.velocity.y < 0)
						body.velocity.y = 0;
				}
			}
			foreach (Collider other in inside)
				if (!body.inside.Contains(other))
				{
					other.gameObject.SendMessage("OnTriggerEnter", own, SendMessageOptions.DontRequireReceiver);
					body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
				}
			// No OnTriggerExit is ever sent here when a body leaves a trigger, unlike Unity.
			body.inside = inside;
			foreach (KeyValuePair<Collider, Vector3> contact in touching)
				Collide(body, contact.Key, body.touching.ContainsKey(contact.Key) ? "OnCollisionStay" : "OnCollisionEnter", contact.Value);
			foreach (Collider other in body.touching.Keys)
				if (!touching.ContainsKey(other))
					Collide(body, other, "OnCollisionExit", Vector3.zero);
			body.touching = touching;
		}

		static void Collide(Rigidbody body, Collider other, string message, Vector3 relativeVelocity)
		{
			body.gameObject.SendMessage(message, new Collision { gameObject = other.gameObject, relativeVelocity = relativeVelocity }, SendMessageOptions.DontRequireReceiver);
			other.gameObject.SendMessage(message, new Collision { gameObject = body.gameObject, relativeVelocity = relativeVelocity }, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The nearest solid collider along the ray, leaving out any that holds its origin.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				Vector3 min = c.min, max = c.max;
				if (c.isTrigger || origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z)
					continue;
				float near = 0, far = found ? hitInfo.distance : distance;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
					&& Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
				{
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = near };
				}
			}
			return found;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-8f)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
