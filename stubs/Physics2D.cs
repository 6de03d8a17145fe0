// Stand-in for the Unity engine's 2D physics: not Box2D, only bodies that fall under gravity and
// box colliders that report when they start to overlap. Nothing else is simulated.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float angularVelocity;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class Collision2D
	{
		public readonly Collider2D collider;

		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		/// <summary>Moves each body one frame, then tells it which colliders it has started to overlap.</summary>
		internal static void Step()
		{
			var colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider2D>().ToList();
			foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
			{
				var t = body.transform;
				body.velocity = body.velocity + gravity * (body.gravityScale * Time.deltaTime);
				t.position = t.position + (Vector3)(body.velocity * Time.deltaTime);
				t.eulerAngles = new Vector3(0f, 0f, (t.eulerAngles.z + body.angularVelocity * Time.deltaTime) % 360f);
				var own = body.GetComponent<Collider2D>();
				if (own == null)
					continue;
				foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
					Engine.Contact(own, other);
			}
		}

		internal static bool Overlap(Collider2D a, Collider2D b)
		{
			if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
				return false;
			Vector2 pa = a.transform.position, pb = b.transform.position;
			Vector2 sa = Size(a), sb = Size(b);
			return Math.Abs(pa.x - pb.x) * 2 < sa.x + sb.x && Math.Abs(pa.y - pb.y) * 2 < sa.y + sb.y;
		}

		static Vector2 Size(Collider2D c)
		{
			var box = c as BoxCollider2D;
			var scale = c.transform.lossyScale;
			return box == null ? Vector2.zero : new Vector2(Math.Abs(box.size.x * scale.x), Math.Abs(box.size.y * scale.y));
		}
	}
}
