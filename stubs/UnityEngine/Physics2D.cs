// A stand-in for the Unity engine: 2D physics with boxes and no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezeRotation = 4 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public RigidbodyConstraints2D constraints;
		public Vector2 centerOfMass;
		/// <summary>
		/// Fixed at 1 with no setter, unlike Unity's settable mass.
		/// </summary>
		public float mass => 1;
		internal Vector2 force;

		public void AddForce(Vector2 force)
		{
			this.force = this.force + force;
		}
	}

	public class Collider2D : Behaviour
	{
		/// <summary>
		/// Every collider here is an axis-aligned box of this size; in Unity, Collider2D has no
		/// size, which belongs to BoxCollider2D.
		/// </summary>
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		internal Vector2 min => (Vector2)transform.position - size * 0.5f;
		internal Vector2 max => (Vector2)transform.position + size * 0.5f;

		internal bool Overlaps(Collider2D other)
		{
			return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct ContactFilter2D { }

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c && (layerMask & 1 << c.gameObject.layer) != 0);
		}

		// The nearest collider that the segment meets; a ray that starts inside a box meets it at its origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D nearest = new RaycastHit2D();
			float nearestDistance = float.MaxValue;
			foreach (Collider2D c in Colliders(layerMask))
			{
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
					float low = axis == 0 ? c.min.x : c.min.y, high = axis == 0 ? c.max.x : c.max.y;
					if (d == 0)
					{
						if (o < low || o > high) exit = -1;
						continue;
					}
					float t1 = (low - o) / d, t2 = (high - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && enter < nearestDistance)
				{
					nearestDistance = enter;
					nearest = new RaycastHit2D { collider = c, point = origin + direction * enter };
				}
			}
			return nearest;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c =>
			{
				Vector2 nearest = new Vector2(Math.Clamp(point.x, c.min.x, c.max.x), Math.Clamp(point.y, c.min.y, c.max.y));
				return Vector3.Distance(nearest, point) <= radius;
			}).ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		static Rigidbody2D Body(Transform t)
		{
			return t == null ? null : t.GetComponent<Rigidbody2D>() ?? Body(t.parent);
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
			foreach (Rigidbody2D body in bodies)
			{
				body.velocity = body.velocity + new Vector2(0, -9.81f * body.gravityScale * dt) + body.force * (dt / body.mass);
				body.force = Vector2.zero;
				Vector3 moved = body.transform.position + (Vector3)(body.velocity * dt);
				if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
				{
					moved.x = body.transform.position.x;
				}
				body.transform.position = moved;
			}

			Collider2D[] colliders = Colliders(-1).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject != b.gameObject && a.Overlaps(b))
					{
						now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
					}
				}
			}

			// Solid colliders of bodies leave solid colliders that no body carries, along the axis of least overlap.
			foreach (Rigidbody2D body in bodies)
			{
				// Unlike Unity, two bodies never push each other apart.
				foreach (Collider2D a in body.gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger))
				{
					foreach (Collider2D b in colliders.Where(c => !c.isTrigger && Body(c.transform) == null && a.Overlaps(c)))
					{
						float dx = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
						float dy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
						Vector3 p = body.transform.position;
						if (dx < dy)
						{
							p.x += a.min.x < b.min.x ? -dx : dx;
							body.velocity.x = 0;
						}
						else
						{
							p.y += a.min.y < b.min.y ? -dy : dy;
							body.velocity.y = 0;
						}
						body.transform.position = p;
					}
				}
			}

			foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)))
			{
				// Sent for any new pair, even one with no Rigidbody2D on either side, where Unity
				// sends no contact messages.
				if (a.isTrigger || b.isTrigger)
				{
					Scene.Send(a.gameObject, "OnTriggerEnter2D", b);
					Scene.Send(b.gameObject, "OnTriggerEnter2D", a);
				}
				else
				{
					Scene.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
					Scene.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
				}
			}
			// Only pairs with a trigger get an exit message; OnCollisionExit2D is never sent,
			// unlike Unity.
			foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
			{
				Scene.Send(a.gameObject, "OnTriggerExit2D", b);
				Scene.Send(b.gameObject, "OnTriggerExit2D", a);
			}
			touching = now;
		}

		internal static void Clear()
		{
			touching.Clear();
		}
	}
}
