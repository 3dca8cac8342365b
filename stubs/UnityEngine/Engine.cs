// Stand-in for the Unity engine's player loop: scenes, frames, coroutines, taps, slider moves and swipes,
// and the screen drawn as text. The host registers the scenes and feeds it the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		// One frame of simulated time, in seconds.
		public const float step = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyAt = new List<KeyValuePair<Object, float>>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static string nextScene;
		private static bool built;
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<string, Type> types = new Dictionary<string, Type>();

		private static List<string> drawing = new List<string>();
		private static string printed = "";
		// The screen drawn in the last frame, a line for each label, box, button and slider.
		public static string screen = "";
		private static string tap;
		private static Dictionary<int, float> slides = new Dictionary<int, float>();
		private static int sliders;
		private static Queue<Touch> touches = new Queue<Touch>();

		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float time;
			public int frame;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds the first scene at once.
		public static void Begin(string scene) {
			Clear();
			scenes[scene]();
		}

		// Runs frames until the command's input is used and the screen has been drawn again and holds still.
		public static void Settle() {
			for (int i = 0; i < 500; i++) {
				string before = screen;
				Frame();
				if (i >= 1 && touches.Count == 0 && !built && screen == before) return;
			}
		}

		public static void Wait(float seconds) {
			for (float t = 0; t < seconds - step / 2; t += step) Frame();
		}

		public static void Tap(string text) {
			tap = text;
			Settle();
		}

		// Moves the n-th slider of the screen, counted from 1.
		public static void Slide(int n, float value) {
			slides[n] = value;
			Settle();
		}

		// One finger along the path: Began at its first point, Moved along it for that many seconds, Ended at its last.
		public static void Swipe(float seconds, Vector2[] path) {
			touches.Enqueue(new Touch { phase = TouchPhase.Began, position = path[0] });
			int moves = (int)Math.Round(seconds / step);
			for (int i = 1; i <= moves; i++) {
				float along = (float)i / moves * (path.Length - 1);
				int k = Math.Min((int)along, path.Length - 2);
				float f = along - k;
				Vector2 a = path[k], b = path[k + 1];
				touches.Enqueue(new Touch { phase = TouchPhase.Moved, position = new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f) });
			}
			touches.Enqueue(new Touch { phase = TouchPhase.Ended, position = path[path.Length - 1] });
			Settle();
		}

		// Makes Random.Range repeat the same draws.
		public static void Seed(int seed) { Random.generator = new System.Random(seed); }

		// The device's location service gets a position and is enabled.
		public static void SetLocation(float latitude, float longitude) {
			Input.location.enabled = true;
			Input.location.lastData = new LocationInfo { latitude = latitude, longitude = longitude };
		}

		public static void Frame() {
			built = false;
			Time.frameCount++;
			Time.time = Time.frameCount * step;
			Input.touches = touches.Count > 0 ? new Touch[] { touches.Dequeue() } : new Touch[0];

			foreach (MonoBehaviour b in Behaviours(false)) {
				b.started = true;
				Send(b, "Start");
			}
			Rigidbody.Step(step);
			foreach (MonoBehaviour b in Behaviours(true)) Send(b, "Update");
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner.alive) routines.Remove(r);
				else if (Time.frameCount >= r.frame && Time.time >= r.time - step / 2) Resume(r);
			}
			foreach (MonoBehaviour b in Behaviours(true)) Send(b, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in destroyAt.ToArray()) {
				if (Time.time >= d.Value - step / 2) {
					destroyAt.Remove(d);
					Object.Destroy(d.Key);
				}
			}

			// As in Unity, a tap or slider move is an event of its own: OnGUI runs once for it, then again to draw.
			if (tap != null || slides.Count > 0) {
				GUIPass();
				if (tap != null) Console.WriteLine("(no button \"" + tap + "\" on the screen)");
				tap = null;
				slides.Clear();
			}
			GUIPass();
			screen = string.Join("\n", drawing);
			if (screen != printed) {
				Console.WriteLine("-- " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s --");
				Console.WriteLine(screen);
				printed = screen;
			}

			if (nextScene != null) {
				string name = nextScene;
				Clear();
				scenes[name]();
				built = true;
			}
		}

		private static void GUIPass() {
			drawing.Clear();
			sliders = 0;
			foreach (MonoBehaviour b in Behaviours(true)) Send(b, "OnGUI");
		}

		// Drops every object of the scene, as a scene load does.
		private static void Clear() {
			foreach (GameObject o in objects) o.destroyed = true;
			objects.Clear();
			routines.Clear();
			destroyAt.Clear();
			nextScene = null;
		}

		internal static void LoadLevel(string name) { nextScene = name; }

		private static List<MonoBehaviour> Behaviours(bool started) {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray()) {
				foreach (Component c in o.components.ToArray()) {
					if (c is MonoBehaviour && ((MonoBehaviour)c).started == started) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		// Calls a script's method by name, private or not, as Unity does; an error is logged and the frame goes on.
		internal static void Send(Component c, string method, params object[] args) {
			if (!c.alive) return;
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}

		internal static Type FindType(string name) {
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (Type t in a.GetTypes()) {
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
				}
			}
			types[name] = found;
			return found;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Resume(r);
		}

		// Runs to the next yield: null and a finished WWW resume next frame, WaitForSeconds after that long.
		private static void Resume(Routine r) {
			bool more = false;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
			}
			if (!more) {
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = Time.frameCount + 1;
			r.time = wait != null ? Time.time + wait.seconds : 0;
		}

		internal static string Number(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		internal static void Draw(string line) { drawing.Add(line); }

		internal static bool Tapped(string text) {
			Draw("[" + text + "]");
			if (tap != text) return false;
			tap = null;
			return true;
		}

		internal static float Slider(float value, float left, float right) {
			sliders++;
			float moved;
			if (slides.TryGetValue(sliders, out moved)) value = Math.Max(left, Math.Min(right, moved));
			Draw("<" + Number(value) + ">");
			return value;
		}
	}
}
