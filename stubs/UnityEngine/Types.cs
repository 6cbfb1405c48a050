// Stand-in for the Unity engine: vectors, colours, sprites, sound, animation and 2D trigger
// collisions, as the game's scripts use them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z = 0) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }

		public static bool operator ==(Color lhs, Color rhs) { return lhs.Equals(rhs); }
		public static bool operator !=(Color lhs, Color rhs) { return !lhs.Equals(rhs); }
		public override bool Equals(object other) { return other is Color c && r == c.r && g == c.g && b == c.b && a == c.a; }
		public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
	}

	public struct Rect {
		public float width;
	}

	/// <summary>
	/// Blank placeholder art: a name and a pixel width.
	/// </summary>
	public class Sprite : Object {
		public Rect rect;

		public Sprite(string name, float width) {
			this.name = name;
			rect.width = width;
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Animator : Behaviour {
		public string state = string.Empty;

		/// <summary>
		/// Only the state name is stored; nothing animates, unlike Unity's Animator.
		/// </summary>
		public void Play(string stateName) {
			state = stateName;
		}
	}

	public class AudioSource : Behaviour {
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, since no clip plays to its end, unlike Unity.
		/// </summary>
		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	/// <summary>
	/// The body moves only by its velocity; there is no gravity, which Unity's Rigidbody2D applies
	/// by default.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	/// <summary>
	/// A box of size world units at its transform's position. A body's collider that starts to overlap
	/// another enabled collider sends OnTriggerEnter2D to both objects, once per contact.
	/// </summary>
	public class Collider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);

		private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Frame() {
			List<Collider2D> colliders = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).ToList();
			foreach (Rigidbody2D body in colliders.Select(c => c.rigidbody2D).Where(b => b != null).Distinct()) {
				body.transform.position += (Vector3)body.velocity * Time.deltaTime;
			}
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D own in colliders.Where(c => c.enabled && c.rigidbody2D != null)) {
				foreach (Collider2D other in colliders.Where(c => c.enabled && c.gameObject != own.gameObject)) {
					Vector3 a = own.transform.position;
					Vector3 b = other.transform.position;
					// Boxes are compared without rotation, and OnTriggerEnter2D is sent whether or
					// not either collider is a trigger, unlike Unity, which sends it only when one
					// is.
					if (System.Math.Abs(a.x - b.x) * 2 < own.size.x + other.size.x && System.Math.Abs(a.y - b.y) * 2 < own.size.y + other.size.y) {
						touching.Add((own, other));
						if (!contacts.Contains((own, other))) {
							own.SendMessage("OnTriggerEnter2D", other);
							other.SendMessage("OnTriggerEnter2D", own);
						}
					}
				}
			}
			contacts = touching;
		}

		internal static void Clear() {
			contacts.Clear();
		}
	}
}
