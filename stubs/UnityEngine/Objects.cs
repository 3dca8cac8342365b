// Stand-in for the Unity engine: objects, components and the scene, only as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal virtual bool alive { get { return !destroyed; } }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || !a.alive;
			bool bNull = (object)b == null || !b.alive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Takes effect at once here, removing the object from the scene or its component from the
		/// list; Unity waits until after the current frame's update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null) return;
			obj.destroyed = true;
			if (obj is GameObject) Engine.objects.Remove((GameObject)obj);
			else ((Component)obj).gameObject.components.Remove((Component)obj);
		}
		public static void Destroy(Object obj, float seconds) {
			if (obj != null) Engine.destroyAt.Add(new KeyValuePair<Object, float>(obj, Time.time + seconds));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject model = (GameObject)original;
			GameObject copy = new GameObject(model.name + "(Clone)");
			copy.tag = model.tag;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Only the component types are copied, each made new and woken with Awake; Unity also
			// copies the original's field values.
			foreach (Component c in model.components) {
				if (!(c is Transform)) copy.AddComponent(c.GetType());
			}
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) : this(name, true) {}
		// A prefab loaded from Resources is no part of any scene.
		internal GameObject(string name, bool inScene) {
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			if (inScene) Engine.objects.Add(this);
		}

		public Rigidbody rigidbody { get { return GetComponent("Rigidbody") as Rigidbody; } }

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		internal Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}
		public Component GetComponent(string type) {
			foreach (Component c in components) {
				if (c.GetType().Name == type) return c;
			}
			return null;
		}

		public static GameObject Find(string name) {
			foreach (GameObject o in Engine.objects) {
				if (o.name == name) return o;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject o in Engine.objects) {
				if (o.tag == tag) return o;
			}
			return null;
		}

		/// <summary>
		/// A message that no component answers passes silently here; Unity's default logs an error
		/// when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) Engine.Send(c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool alive { get { return !destroyed && !gameObject.destroyed; } }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}

	public class Collision {
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}
}
