using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a first run, and drives it with the example's typed commands.
static class Game {
	public static StringWriter output;
	public static StringWriter log;

	public static void Launch(int seed = 1) {
		output = new StringWriter();
		log = new StringWriter();
		Console.SetOut(output);
		Console.SetError(log);
		Engine.Seed(seed);
		PlayerPrefs.DeleteAll();
		Input.location = new LocationService();
		MenuScript.store = -1;
		BouleComputerThrowScript.step = 0;
		BouleJoueurThrowScript.step = 0;
		BouleComputerThrowScript.n = 0;
		BouleJoueurThrowScript.n = 0;
		Program.Start();
	}

	public static void Run(params string[] commands) {
		foreach (string c in commands) Program.Run(c);
	}

	public static string Screen { get { return Engine.screen; } }

	// A match against the given challenge level, from the menu.
	public static void Match(int level, int seed = 1) {
		Launch(seed);
		Run("tap Play", "slide 1 " + level, "tap Play");
	}

	// Runs frames until the condition holds, for at most that many simulated seconds.
	public static void Until(Func<bool> condition, float seconds = 30) {
		for (float t = 0; t < seconds && !condition(); t += Engine.step) Engine.Frame();
		Assert.True(condition(), "not reached in " + seconds + " s; screen:\n" + Screen);
	}

	// A ball at rest on the ground of the match.
	public static GameObject Ball(string name, float x, float z) {
		GameObject ball = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name == "cochonet" ? "main" : "comp"), new Vector3(x, -11, z), Quaternion.identity);
		ball.name = name;
		ball.rigidbody.Sleep();
		return ball;
	}

	public static CochonetScript Cochonet { get { return (CochonetScript)GameObject.Find("match").GetComponent("CochonetScript"); } }

	// Reads or sets a private field of CochonetScript, static or of the match's instance.
	static FieldInfo Field(string field) {
		return typeof(CochonetScript).GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
	}
	public static object Get(string field) {
		FieldInfo f = Field(field);
		return f.GetValue(f.IsStatic ? null : Cochonet);
	}
	public static void Set(string field, object value) {
		FieldInfo f = Field(field);
		f.SetValue(f.IsStatic ? null : Cochonet, value);
	}
	public static object Call(string method) {
		return typeof(CochonetScript).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Cochonet, null);
	}
}
