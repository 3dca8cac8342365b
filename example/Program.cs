// The host's part of the game: it builds the two scenes and runs the engine stand-in on typed commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main() {
		Start();
		string line;
		// Reads commands until the input ends or a quit command returns false; each command runs
		// its own frames.
		while ((line = Console.ReadLine()) != null && Run(line)) {}
	}

	public static void Start() {
		// The game's scripts, where AddComponent finds them by name.
		System.Reflection.Assembly.Load("Petanque");
		Engine.RegisterScene("menu_scene", delegate { new GameObject("menu").AddComponent("MenuScript"); });
		Engine.RegisterScene("petanque_scene", delegate {
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(30, 10, 0);
			camera.AddComponent("CameraScript");
			// The ground's top: a ball thrown from y 0 comes to rest at y -11.
			GameObject ground = new GameObject("ground");
			ground.tag = "sol";
			ground.transform.position = new Vector3(0, -11.5f, 0);
			GameObject match = new GameObject("match");
			match.AddComponent("CochonetScript");
			match.AddComponent("BouleComputerThrowScript");
			match.AddComponent("BouleJoueurThrowScript");
		});
		Engine.Begin("menu_scene");
		// Runs frames until the menu's first screen has been drawn and printed, so it shows before
		// any input is read.
		Engine.Settle();
	}

	// Runs one typed command; false on quit.
	public static bool Run(string line) {
		// A null separator array splits on any whitespace, and runs of spaces give no empty words.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			switch (w[0]) {
			case "quit":
				return false;
			case "tap":
				// Takes the rest of the line rather than w[1], so a button label keeps its inner
				// spaces, e.g. "tap  New game" gives "New game".
				Engine.Tap(line.Trim().Substring(4).Trim());
				break;
			case "slide":
				Engine.Slide(int.Parse(w[1]), Number(w[2]));
				break;
			case "wait":
				Engine.Wait(Number(w[1]));
				break;
			case "swipe":
				// Numbers after the seconds pair up into points; an odd last number is dropped,
				// e.g. "swipe 0.5 1 2 3 4 5" gives two points.
				Vector2[] path = new Vector2[(w.Length - 2) / 2];
				for (int i = 0; i < path.Length; i++) path[i] = new Vector2(Number(w[2 + 2 * i]), Number(w[3 + 2 * i]));
				Engine.Swipe(Number(w[1]), path);
				break;
			case "location":
				Engine.SetLocation(Number(w[1]), Number(w[2]));
				break;
			case "send":
				GameObject.Find(w[1]).SendMessage(w[2], w.Length > 3 ? Argument(w[3]) : null);
				Engine.Settle();
				break;
			default:
				throw new FormatException();
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException) {
			Console.WriteLine("commands: tap TEXT | slide N VALUE | wait SECONDS | swipe SECONDS X1 Y1 X2 Y2 [X3 Y3 ...] | location LAT LONG | send OBJECT METHOD [ARG] | quit");
		}
		return true;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses with a dot on any system locale.
	/// </summary>
	private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	private static object Argument(string s) {
		bool b;
		// bool.TryParse ignores case, so "True" and "false" become booleans; any other word is
		// passed on as a string.
		if (bool.TryParse(s, out b)) return b;
		return s;
	}
}
