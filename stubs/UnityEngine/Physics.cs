// Stand-in for the Unity engine: plain ball physics on a flat ground, not a physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component {
		internal const float radius = 0.5f;
		private Vector3 speed;
		private bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		// Setting the velocity wakes the body.
		public Vector3 velocity { get { return speed; } set { speed = value; sleeping = false; } }
		public bool IsSleeping() { return sleeping; }
		public void Sleep() { speed = new Vector3(0, 0, 0); sleeping = true; }
		// Mass 1, for one physics step.
		public void AddForce(float x, float y, float z) { velocity = speed + new Vector3(x, y, z) * Engine.step; }

		internal const float gravity = 9.81f;
		// The ground takes this share of the horizontal speed on landing, then slows the ball evenly.
		internal const float landing = 0.5f;
		internal const float friction = 7.5f;
		internal const float sleepSpeed = 0.05f;

		internal static void Step(float dt) {
			float ground = float.MinValue;
			GameObject sol = null;
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject o in Engine.objects) {
				if (o.tag == "sol" && o.transform.position.y > ground) {
					ground = o.transform.position.y;
					sol = o;
				}
				Rigidbody b = o.rigidbody;
				if (b != null) bodies.Add(b);
			}
			float rest = ground + radius;
			List<KeyValuePair<Rigidbody, Collision>> hits = new List<KeyValuePair<Rigidbody, Collision>>();

			foreach (Rigidbody b in bodies) {
				if (b.sleeping) continue;
				Vector3 v = b.speed;
				Vector3 p = b.position;
				if (p.y > rest + 0.0001f) {
					v.y -= gravity * dt;
					p = p + v * dt;
					if (p.y <= rest) {
						p.y = rest;
						v = new Vector3(v.x * landing, 0, v.z * landing);
						if (sol != null) hits.Add(new KeyValuePair<Rigidbody, Collision>(b, new Collision { gameObject = sol, relativeVelocity = b.speed }));
					}
				} else {
					v.y = 0;
					float s = v.magnitude;
					float slower = s - friction * dt;
					if (slower < sleepSpeed) {
						b.Sleep();
						continue;
					}
					v = v * (slower / s);
					p = p + v * dt;
				}
				b.speed = v;
				b.position = p;
			}

			// Balls that touch and close in swap the parts of their velocities along the line of their centres.
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					Rigidbody a = bodies[i], c = bodies[j];
					Vector3 d = c.position - a.position;
					float distance = d.magnitude;
					if (distance >= 2 * radius || distance == 0) continue;
					Vector3 n = d / distance;
					Vector3 relative = a.speed - c.speed;
					float closing = Vector3.Dot(relative, n);
					if (closing <= 0) continue;
					a.velocity = Flat(a.speed - n * closing, a.position.y, rest);
					c.velocity = Flat(c.speed + n * closing, c.position.y, rest);
					hits.Add(new KeyValuePair<Rigidbody, Collision>(a, new Collision { gameObject = c.gameObject, relativeVelocity = relative }));
					hits.Add(new KeyValuePair<Rigidbody, Collision>(c, new Collision { gameObject = a.gameObject, relativeVelocity = relative * -1 }));
				}
			}
			foreach (KeyValuePair<Rigidbody, Collision> hit in hits) {
				foreach (Component s in hit.Key.gameObject.components.ToArray()) Engine.Send(s, "OnCollisionEnter", hit.Value);
			}
		}

		// A ball on the ground is not pushed into it.
		private static Vector3 Flat(Vector3 v, float y, float rest) {
			if (y <= rest + 0.0001f && v.y < 0) v.y = 0;
			return v;
		}
	}
}
