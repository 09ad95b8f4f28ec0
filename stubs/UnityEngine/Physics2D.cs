// Stand-in for the Unity engine (Collider2D, BoxCollider2D, PolygonCollider2D, Physics2D): axis-aligned world bounds; each fixed step overlapping colliders get the trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		internal abstract void LocalBox(out Vector2 min, out Vector2 max);

		// world bounds: position + offset, scaled by the lossy scale (no rotation)
		internal void WorldBox(out Vector2 min, out Vector2 max)
		{
			LocalBox(out Vector2 a, out Vector2 b);
			Vector3 s = transform.lossyScale, p = transform.position;
			float x1 = p.x + (offset.x + a.x) * s.x, x2 = p.x + (offset.x + b.x) * s.x;
			float y1 = p.y + (offset.y + a.y) * s.y, y2 = p.y + (offset.y + b.y) * s.y;
			min = new Vector2(Math.Min(x1, x2), Math.Min(y1, y2));
			max = new Vector2(Math.Max(x1, x2), Math.Max(y1, y2));
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		internal override void LocalBox(out Vector2 min, out Vector2 max) { min = size * -0.5f; max = size * 0.5f; }
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override void LocalBox(out Vector2 min, out Vector2 max)
		{
			// A polygon counts as its axis-aligned bounding box in this stub, so a point inside
			// that box but outside the outline still overlaps; Unity tests the polygon's real
			// outline.
			min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
			max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
		}
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();	// pair -> is a trigger contact

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			var key = Key(collider1, collider2);
			if (ignore)
				ignored.Add(key);
			else
				ignored.Remove(key);
		}

		static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

		internal static void Reset() { ignored.Clear(); touching.Clear(); }

		static List<Collider2D> Live()
		{
			return World.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => !c.destroyed && c.enabled).ToList();
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			a.WorldBox(out Vector2 amin, out Vector2 amax);
			b.WorldBox(out Vector2 bmin, out Vector2 bmax);
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
		}

		// the object of the topmost enabled collider (nearest the camera) that holds the point
		internal static GameObject TopmostAt(Vector2 point)
		{
			Collider2D best = null;
			foreach (Collider2D c in Live())
			{
				c.WorldBox(out Vector2 min, out Vector2 max);
				if (point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y
					&& (best == null || c.transform.position.z < best.transform.position.z))
					best = c;
			}
			return best == null ? null : best.gameObject;
		}

		// one fixed step: Enter/Stay/Exit for the pairs of overlapping colliders (a trigger on either side makes it a trigger contact)
		internal static void Step()
		{
			List<Collider2D> cs = Live();
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					var key = Key(cs[i], cs[j]);
					// Any two overlapping colliders on different objects get messages here, while
					// Unity sends trigger and collision messages only when at least one collider
					// of the pair has a Rigidbody2D.
					if (cs[i].gameObject != cs[j].gameObject && !ignored.Contains(key) && Overlap(cs[i], cs[j]))
						now[key] = cs[i].isTrigger || cs[j].isTrigger;
				}
			var before = touching;
			touching = now;
			foreach (var pair in now)
				Deliver(pair.Key, pair.Value, before.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D");
			foreach (var pair in before.Where(p => !now.ContainsKey(p.Key)).ToList())
				Deliver(pair.Key, pair.Value, "Exit2D");
		}

		static void Deliver((Collider2D a, Collider2D b) pair, bool trigger, string what)
		{
			if (trigger)
			{
				World.Send(pair.a.gameObject, "OnTrigger" + what, pair.b, true);
				World.Send(pair.b.gameObject, "OnTrigger" + what, pair.a, true);
			}
			else
			{
				// Collision messages are sent without an argument, so only a parameterless
				// OnCollision method is found and one declared with a Collision2D parameter is not
				// called at all; Unity calls that form with a Collision2D.
				World.Send(pair.a.gameObject, "OnCollision" + what, null, false);
				World.Send(pair.b.gameObject, "OnCollision" + what, null, false);
			}
		}
	}
}
