// Stand-in for UnityEngine's physics: Rigidbody, Collider, BoxCollider, Physics (step, raycasts), RaycastHit, Collision, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation;
		public Vector3 velocity, angularVelocity;
		public RigidbodyInterpolation interpolation;
		Vector3 force, torque, com;
		bool comSet;

		// Local, without scale; defaults to the centre of the first box collider of the body.
		public Vector3 centerOfMass
		{
			get
			{
				BoxCollider b = comSet ? null : GetComponentInChildren<BoxCollider>();
				return b == null ? com : transform.InverseTransformDirection(b.transform.TransformPoint(b.center) - transform.position);
			}
			set { com = value; comSet = true; }
		}
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }
		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void AddForceAtPosition(Vector3 f, Vector3 p)
		{
			force += f;
			torque += Vector3.Cross(p - worldCenterOfMass, f);
		}
		/// <summary>
		/// The transform moves at once here, whereas Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }

		// Semi-implicit Euler about the centre of mass, with a box inertia in the body frame.
		internal void Integrate(float dt, BoxCollider box)
		{
			if (!isKinematic)
			{
				Vector3 wc = worldCenterOfMass, r = transform.position - wc;
				Quaternion q = transform.rotation, dq = Quaternion.identity;
				velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				velocity *= 1 / (1 + drag * dt);
				if (freezeRotation)
					angularVelocity = Vector3.zero;
				else
				{
					Vector3 s = box == null ? Vector3.one : Vector3.Scale(box.size, box.transform.lossyScale), lt = Quaternion.Inverse(q) * torque;
					s = Vector3.Scale(s, s) * (mass / 12);
					angularVelocity += q * new Vector3(lt.x / Math.Max(s.y + s.z, 1e-4f), lt.y / Math.Max(s.x + s.z, 1e-4f), lt.z / Math.Max(s.x + s.y, 1e-4f)) * dt;
					angularVelocity *= 1 / (1 + angularDrag * dt);
					if (angularVelocity.magnitude > 7)
						angularVelocity = angularVelocity.normalized * 7;
					dq = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity);
					q = dq * q;
					float m = Mathf.Sqrt(Quaternion.Dot(q, q));
					transform.rotation = new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
				}
				transform.position = wc + velocity * dt + dq * r;
			}
			force = torque = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		// The collider as an oriented box: world centre, rotation, half size.
		internal virtual void Box(out Vector3 c, out Quaternion q, out Vector3 h)
		{
			// A collider that is not a BoxCollider counts as a point at its transform here, with
			// no size of its own.
			c = transform.position;
			q = transform.rotation;
			h = Vector3.zero;
		}
		public Bounds bounds
		{
			get
			{
				Vector3 c, h, e = Vector3.zero;
				Quaternion q;
				Box(out c, out q, out h);
				for (int j = 0; j < 3; j++)
				{
					Vector3 a = Vector3.zero;
					a[j] = h[j];
					a = q * a;
					e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
				}
				return new Bounds(c, e * 2);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Box(out Vector3 c, out Quaternion q, out Vector3 h)
		{
			c = transform.TransformPoint(center);
			q = transform.rotation;
			h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class LayerMask
	{
		/// <summary>
		/// Only these two names are known here, whereas Unity looks names up in the project's layer
		/// settings; -1 for an unknown name matches Unity.
		/// </summary>
		public static int NameToLayer(string name) { return name == "Default" ? 0 : name == "Obstacle" ? 8 : -1; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Pairs (body's collider, other collider) overlapping or touching at the last step.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders(int mask)
		{
			var l = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && (mask >> c.gameObject.layer & 1) != 0)
					l.Add(c);
			return l;
		}

		// Ray o + t d (d unit) against a box; near < 0 means o starts inside.
		static bool Slab(Vector3 c, Quaternion q, Vector3 h, Vector3 o, Vector3 d, out float near, out Vector3 n)
		{
			Quaternion iq = Quaternion.Inverse(q);
			Vector3 lo = iq * (o - c), ld = iq * d;
			float far = Mathf.Infinity;
			int k = 0;
			near = -Mathf.Infinity;
			n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f)
				{
					if (Math.Abs(lo[i]) > h[i])
						return false;
					continue;
				}
				float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
				if (Math.Min(t1, t2) > near)
				{
					near = Math.Min(t1, t2);
					k = i;
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			n[k] = -Math.Sign(ld[k]);
			n = q * n;
			return near <= far && far >= 0;
		}

		// Nearest box hit; a ray starting inside a collider doesn't hit it.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask = ~4)
		{
			hit = new RaycastHit { distance = Mathf.Infinity };
			foreach (Collider col in Colliders(layerMask))
			{
				Vector3 c, h, n;
				Quaternion q;
				float t;
				col.Box(out c, out q, out h);
				if (Slab(c, q, h, ray.origin, ray.direction, out t, out n) && t >= 0 && t <= distance && t < hit.distance)
					hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = col };
			}
			return hit.collider != null;
		}

		// A sphere swept from the segment p1-p2 against the world boxes grown by the radius.
		public static RaycastHit[] CapsuleCastAll(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float distance, int layerMask)
		{
			var l = new List<RaycastHit>();
			Vector3 d = direction.normalized, o = (p1 + p2) * 0.5f, g = (p2 - p1) * 0.5f;
			g = new Vector3(Math.Abs(g.x) + radius, Math.Abs(g.y) + radius, Math.Abs(g.z) + radius);
			foreach (Collider col in Colliders(layerMask))
			{
				Bounds b = col.bounds;
				Vector3 n;
				float t;
				// Each collider is taken as its world-axis bounds and the capsule as a box, so
				// hits at corners can occur where Unity's rounded shapes would miss.
				if (Slab(b.center, Quaternion.identity, b.extents + g, o, d, out t, out n) && t <= distance)
					l.Add(t < 0 ? new RaycastHit { normal = -d, collider = col } : new RaycastHit { point = o + d * t, normal = n, distance = t, collider = col });
			}
			return l.ToArray();
		}

		static void Send(Component to, string message, object arg)
		{
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider> cols = Colliders(-1);
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)))
				rb.Integrate(dt, rb.GetComponentInChildren<BoxCollider>());
			// No OnTriggerExit, OnCollisionStay or OnCollisionExit message is ever sent here,
			// unlike Unity.
			var last = touching;
			touching = new HashSet<(Collider, Collider)>();
			foreach (Collider a in cols)
			{
				Rigidbody rb = a.attachedRigidbody;
				if (rb == null)
					continue;
				foreach (Collider b in cols)
				{
					Rigidbody rb2 = b.attachedRigidbody;
					// Two colliders that both have a Rigidbody only meet as triggers here, whereas
					// Unity also collides two bodies.
					if (rb2 == rb)
						continue;
					var key = (a, b);
					bool begins = !last.Contains(key);
					if (a.isTrigger || b.isTrigger)
					{
						if (!a.bounds.Intersects(b.bounds))
							continue;
						touching.Add(key);
						foreach (string m in begins ? new[] { "OnTriggerEnter", "OnTriggerStay" } : new[] { "OnTriggerStay" })
						{
							Send(rb, m, b);
							if (rb2 == null)
								Send(b, m, a);
						}
					}
					else if (rb2 == null)
					{
						Bounds p = a.bounds, s = b.bounds;
						Vector3 o = Vector3.Min(p.max, s.max) - Vector3.Max(p.min, s.min);
						int k = o.x < o.y ? (o.x < o.z ? 0 : 2) : (o.y < o.z ? 1 : 2);
						if (o[k] < -0.01f)
							continue;
						touching.Add(key);
						Vector3 v = rb.velocity;
						// Pushed out along the axis of least penetration, losing its speed into the other.
						if (o[k] > 0 && !rb.isKinematic)
						{
							float sign = Math.Sign(p.center[k] - s.center[k]);
							Vector3 push = Vector3.zero;
							push[k] = (sign == 0 ? 1 : sign) * o[k];
							rb.transform.position += push;
							if (v[k] * push[k] < 0)
							{
								Vector3 w = v;
								w[k] = 0;
								rb.velocity = w;
							}
						}
						if (begins)
						{
							Send(rb, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = v });
							Send(b, "OnCollisionEnter", new Collision { collider = a, rigidbody = rb, relativeVelocity = v });
						}
					}
				}
			}
		}
	}
}
