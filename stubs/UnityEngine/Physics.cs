// Stand-in for Unity's Physics (engine): box colliders in a grid, raycasts and overlaps, the fixed step with pushing out and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		const float CellSize = 4f, Skin = 0.01f, Eps = 1e-4f, DefaultFriction = 0.6f;

		sealed class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal, relativeVelocity;
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static readonly List<Collider> colliders = new List<Collider>(), added = new List<Collider>(), loose = new List<Collider>(), found = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly Dictionary<Rigidbody, List<Collider>> bodyColliders = new Dictionary<Rigidbody, List<Collider>>();
		static readonly Dictionary<long, List<Collider>> grid = new Dictionary<long, List<Collider>>();
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static readonly int[] layerCollisions = Enumerable.Repeat(~0, 32).ToArray();
		static Dictionary<(long, bool), Contact> contacts = new Dictionary<(long, bool), Contact>();
		static int builtStep = -1, steps, stamp, builds, minX, maxX, minY, maxY;

		internal static void Register(Collider c) { colliders.Add(c); added.Add(c); }
		internal static void Register(Rigidbody rb) { bodies.Add(rb); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, direction, distance, layerMask, out hit);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask, out hitInfo);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> all = new List<RaycastHit>();
			RaycastHit hit;
			Cast(origin, direction, distance, layerMask, out hit, all);
			return all.ToArray();
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
		}

		/// <summary>
		/// Tests the sphere against each collider's axis-aligned bounds, so a collider counts once
		/// its box comes within the radius, even where Unity's exact shape would still be out of
		/// reach.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Near(position.x - radius, position.y - radius, position.x + radius, position.y + radius)
				.Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) ignoredPairs.Add(PairKey(collider1, collider2)); else ignoredPairs.Remove(PairKey(collider1, collider2));
		}

		static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
		}
		static bool Collides(Collider a, Collider b)
		{
			return (layerCollisions[a.gameObject.layer] & 1 << b.gameObject.layer) != 0 && !ignoredPairs.Contains(PairKey(a, b));
		}

		static int Cell(float f) { return (int)Math.Floor(Math.Clamp(f / CellSize, -1e8f, 1e8f)); }
		static long Key(int x, int y) { return (long)x << 32 | (uint)y; }

		static void Rebuild()
		{
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			foreach (List<Collider> l in grid.Values) l.Clear();
			added.Clear();
			loose.Clear();
			bodyColliders.Clear();
			minX = minY = int.MaxValue;
			maxX = maxY = int.MinValue;
			builds++;
			foreach (Rigidbody rb in bodies)
				if (!rb.gameObject.isAsset) Claim(rb, rb.transform, bodyColliders[rb] = new List<Collider>());
			foreach (Collider c in colliders)
			{
				if (c.gameObject.isAsset) continue;
				if (c.build == builds) { loose.Add(c); continue; }
				c.body = null;
				Bounds b = c.bounds;
				int x0 = Cell(b.min.x), x1 = Cell(b.max.x), y0 = Cell(b.min.y), y1 = Cell(b.max.y);
				if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) > 64) { loose.Add(c); continue; }
				for (int x = x0; x <= x1; x++)
					for (int y = y0; y <= y1; y++)
					{
						if (!grid.TryGetValue(Key(x, y), out List<Collider> cell)) grid[Key(x, y)] = cell = new List<Collider>();
						cell.Add(c);
					}
				minX = Math.Min(minX, x0); maxX = Math.Max(maxX, x1);
				minY = Math.Min(minY, y0); maxY = Math.Max(maxY, y1);
			}
			builtStep = steps;
		}

		static void Claim(Rigidbody rb, Transform t, List<Collider> own)
		{
			foreach (Component k in t.gameObject.components)
				if (k is Collider c && !c.destroyed) { c.body = rb; c.build = builds; own.Add(c); }
			foreach (Transform child in t.children)
				if (child.gameObject.GetComponent<Rigidbody>() == null) Claim(rb, child, own);
		}

		static void Begin()
		{
			if (builtStep != steps || added.Count > 256) Rebuild();
			stamp++;
			found.Clear();
			foreach (Collider c in loose) Take(c);
			foreach (Collider c in added) Take(c);
		}
		static void Take(Collider c)
		{
			if (c.stamp == stamp) return;
			c.stamp = stamp;
			found.Add(c);
		}
		static void TakeCell(int x, int y)
		{
			if (grid.TryGetValue(Key(x, y), out List<Collider> cell)) foreach (Collider c in cell) Take(c);
		}

		static List<Collider> Near(float x0, float y0, float x1, float y1)
		{
			Begin();
			for (int x = Math.Max(Cell(x0), minX); x <= Math.Min(Cell(x1), maxX); x++)
				for (int y = Math.Max(Cell(y0), minY); y <= Math.Min(Cell(y1), maxY); y++) TakeCell(x, y);
			return found;
		}

		static void Clip(float o, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-9f)
			{
				if (o < lo || o > hi) t1 = -1f;
				return;
			}
			float a = (lo - o) / d, b = (hi - o) / d;
			t0 = Math.Max(t0, Math.Min(a, b));
			t1 = Math.Min(t1, Math.Max(a, b));
		}

		static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hit, List<RaycastHit> all = null)
		{
			hit = new RaycastHit();
			float length = direction.magnitude;
			if (length < 1e-9f) return false;
			Vector3 d = direction / length;
			Begin();
			// An infinite ray walks the grid only out to a million units, so gridded colliders
			// farther along it are missed, unlike Unity's unbounded raycast.
			float t0 = 0f, t1 = Math.Min(distance, 1e6f);
			if (minX <= maxX)
			{
				Clip(origin.x, d.x, minX * CellSize, (maxX + 1) * CellSize, ref t0, ref t1);
				Clip(origin.y, d.y, minY * CellSize, (maxY + 1) * CellSize, ref t0, ref t1);
			}
			if (minX <= maxX && t0 <= t1)
			{
				int c0 = Cell(origin.x + d.x * t0), c1 = Cell(origin.x + d.x * t1), dir = c1 >= c0 ? 1 : -1;
				for (int cx = c0; ; cx += dir)
				{
					float a = t0, b = t1;
					if (Math.Abs(d.x) > 1e-9f)
					{
						float ta = (cx * CellSize - origin.x) / d.x, tb = ((cx + 1) * CellSize - origin.x) / d.x;
						a = Math.Max(a, Math.Min(ta, tb));
						b = Math.Min(b, Math.Max(ta, tb));
					}
					float ya = origin.y + d.y * a, yb = origin.y + d.y * b;
					for (int cy = Cell(Math.Min(ya, yb)); cy <= Cell(Math.Max(ya, yb)); cy++) TakeCell(cx, cy);
					if (cx == c1) break;
				}
			}
			bool any = false;
			foreach (Collider c in found)
			{
				if (!c.Live || (layerMask & 1 << c.gameObject.layer) == 0 || !RayBox(origin, d, c.bounds, out float t, out Vector3 n) || t > distance) continue;
				if (all != null) all.Add(new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c });
				if (any && t >= hit.distance) continue;
				any = true;
				hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
			}
			return any;
		}

		/// <summary>
		/// Every collider is hit as its axis-aligned bounds here, so rotated boxes, spheres and
		/// meshes are tested by their enclosing box rather than by their exact shape as in Unity.
		/// </summary>
		static bool RayBox(Vector3 o, Vector3 d, Bounds box, out float t, out Vector3 normal)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 lo = box.min, hi = box.max;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i], side = -1f;
				if (a > b) { float s = a; a = b; b = s; side = 1f; }
				if (a > near)
				{
					near = a;
					normal = Vector3.zero;
					normal[i] = side;
				}
				far = Math.Min(far, b);
			}
			t = near;
			return near <= far && near >= 0f;
		}

		static float Friction(Collider c) { return c.sharedMaterial != null ? c.sharedMaterial.dynamicFriction : DefaultFriction; }

		/// <summary>
		/// No rotation is simulated: angular velocity, torque and rotation constraints have no
		/// effect, and bounciness is never read, so a contact only cancels the approaching velocity
		/// and applies friction instead of letting a body rebound as Unity's material bounciness
		/// would.
		/// </summary>
		internal static void Step(float dt)
		{
			steps++;
			Rebuild();
			var now = new Dictionary<(long, bool), Contact>();
			foreach (Rigidbody rb in bodies)
			{
				if (!rb.gameObject.activeInHierarchy) continue;
				List<Collider> own = bodyColliders[rb];
				bool dynamic = !rb.isKinematic, touching = false;
				if (dynamic && !rb.sleeping)
				{
					Vector3 v = (rb.velocityField + rb.force / rb.mass * dt + (rb.useGravity ? gravity * dt : Vector3.zero)) * Mathf.Clamp01(1f - rb.drag * dt);
					if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
					rb.velocityField = v;
					Move(rb, own, new Vector3(v.x, 0f, v.z) * dt, 0);
					Move(rb, own, new Vector3(0f, v.y, 0f) * dt, 1);
				}
				rb.force = Vector3.zero;
				Vector3 before = rb.velocityField;
				foreach (Collider c in own)
				{
					if (!c.Live) continue;
					Bounds cb = c.bounds;
					foreach (Collider o in Near(cb.min.x - Skin, cb.min.y - Skin, cb.max.x + Skin, cb.max.y + Skin).ToArray())
					{
						if (o.body == rb || !o.Live || !Collides(c, o)) continue;
						Bounds b = c.bounds, ob = o.bounds;
						Vector3 lo = Vector3.Max(b.min, ob.min), hi = Vector3.Min(b.max, ob.max), gap = hi - lo;
						if (gap.x < -Skin || gap.y < -Skin || gap.z < -Skin) continue;
						bool trigger = c.isTrigger || o.isTrigger;
						var key = (PairKey(c, o), trigger);
						if (trigger) { now[key] = new Contact { a = c, b = o, trigger = true }; continue; }
						if (!dynamic || gap.x <= Eps && gap.y <= Eps) continue;
						touching = true;
						if (now.ContainsKey(key)) continue;
						int axis = gap.x > Eps && (gap.y <= Eps || gap.y < gap.x) ? 1 : 0;
						Vector3 n = Vector3.zero, point = (lo + hi) / 2f;
						n[axis] = Mathf.Sign(b.center[axis] - ob.center[axis]);
						point[axis] = n[axis] > 0f ? ob.max[axis] : ob.min[axis];
						Vector3 vel = rb.velocityField;
						float vn = Vector3.Dot(vel, n);
						if (vn < 0f)
						{
							vel -= n * vn;
							Vector3 vt = vel - n * Vector3.Dot(vel, n);
							float m = vt.magnitude, mu = (Friction(c) + Friction(o)) / 2f;
							if (m > 0f) vel -= vt * Mathf.Min(1f, mu * -vn / m);
							rb.velocityField = vel;
						}
						now[key] = new Contact { a = c, b = o, point = point, normal = n, relativeVelocity = before - (o.body == null ? Vector3.zero : o.body.velocityField) };
					}
				}
				if (!dynamic) continue;
				if (rb.sleeping && !touching) rb.WakeUp();
				else if (rb.velocityField.sqrMagnitude < 0.0196f) { if (++rb.stillSteps >= 30) rb.Sleep(); }
				else rb.stillSteps = 0;
			}
			var last = contacts;
			contacts = now;
			foreach (var pair in now) Notify(pair.Value, last.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (var pair in last)
				if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live) Notify(pair.Value, "Exit");
		}

		static void Move(Rigidbody rb, List<Collider> own, Vector3 delta, int axis)
		{
			rb.transform.position += delta;
			foreach (Collider c in own)
			{
				if (!c.Live || c.isTrigger) continue;
				Bounds cb = c.bounds;
				foreach (Collider o in Near(cb.min.x, cb.min.y, cb.max.x, cb.max.y).ToArray())
				{
					if (o.body == rb || !o.Live || o.isTrigger || !Collides(c, o)) continue;
					Bounds b = c.bounds, ob = o.bounds;
					Vector3 gap = Vector3.Min(b.max, ob.max) - Vector3.Max(b.min, ob.min), push = Vector3.zero;
					if (gap.x <= Eps || gap.y <= Eps || gap.z <= Eps) continue;
					push[axis] = (delta[axis] != 0f ? -Mathf.Sign(delta[axis]) : Mathf.Sign(b.center[axis] - ob.center[axis])) * gap[axis];
					rb.transform.position += push;
				}
			}
		}

		static void Notify(Contact k, string phase)
		{
			if (k.trigger)
			{
				Send(k.a, "OnTrigger" + phase, k.b);
				Send(k.b, "OnTrigger" + phase, k.a);
				return;
			}
			// Each collision carries a single contact point, in the middle of the overlap on the
			// other collider's face, where Unity's Collision can hold several contact points.
			Send(k.a, "OnCollision" + phase, new Collision(k.b, new ContactPoint(k.point, k.normal, k.a, k.b), k.relativeVelocity));
			Send(k.b, "OnCollision" + phase, new Collision(k.a, new ContactPoint(k.point, -k.normal, k.b, k.a), -k.relativeVelocity));
		}

		static void Send(Collider c, string message, object arg)
		{
			if (c.destroyed) return;
			c.gameObject.SendToAll(message, arg);
			if (c.body != null && c.body.gameObject != c.gameObject) c.body.gameObject.SendToAll(message, arg);
		}
	}
}
