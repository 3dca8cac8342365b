// Stand-in for the Unity engine: the phone, its input, settings and time, only as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public static class Screen {
		/// <summary>
		/// Fixed here at 640 by 960, whereas Unity reports the size of the real screen or window.
		/// </summary>
		public static int width = 640;
		public static int height = 960;
	}

	public static class Time {
		public static float time;
		public static int frameCount;
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application {
		// The scene changes at the end of the frame.
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	public enum iPhoneScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static class iPhoneSettings {
		public static string model = "iPhone";
		public static string systemVersion = "4.0";
		public static iPhoneScreenOrientation screenOrientation = iPhoneScreenOrientation.Portrait;
	}

	// Saved as key=value lines in a file of the working directory, written on each Set.
	public static class PlayerPrefs {
		private const string file = "PlayerPrefs.txt";
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values() {
			if (values == null) {
				values = new Dictionary<string, string>();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				}
			}
			return values;
		}
		public static int GetInt(string key, int defaultValue) {
			string v;
			int i;
			return Values().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}
		public static string GetString(string key, string defaultValue) {
			string v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetString(string key, string value) {
			Values()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}
		public static void DeleteAll() {
			values = new Dictionary<string, string>();
			File.Delete(file);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo {
		public float latitude;
		public float longitude;
	}

	// Enabled once the host gives it a position; it runs half a second after Start.
	public class LocationService {
		internal bool enabled;
		private float started = -1;
		public LocationInfo lastData;
		public bool isEnabledByUser { get { return enabled; } }
		public void Start() { started = Time.time; }
		public void Stop() { started = -1; }
		public LocationServiceStatus status {
			get {
				if (started < 0) return LocationServiceStatus.Stopped;
				if (!enabled) return LocationServiceStatus.Failed;
				return Time.time - started < 0.5f ? LocationServiceStatus.Initializing : LocationServiceStatus.Running;
			}
		}
	}

	public static class Input {
		// The touches of this frame.
		public static Touch[] touches = new Touch[0];
		public static LocationService location = new LocationService();
	}

	// This machine's details.
	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		/// <summary>
		/// Gives this machine's processor architecture, whereas Unity gives the device's model
		/// name.
		/// </summary>
		public static string deviceModel { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	// Loads Resources/<name>.* beside the program: a .prefab lists the components of a GameObject, a line each,
	// a .wav is an AudioClip, a .guiskin a GUISkin.
	public static class Resources {
		private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string name) {
			Object asset;
			if (loaded.TryGetValue(name, out asset)) return asset;
			string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), name + ".*");
			if (files.Length == 0) return null;
			string kind = Path.GetExtension(files[0]);
			if (kind == ".prefab") {
				GameObject prefab = new GameObject(name, false);
				foreach (string line in File.ReadAllLines(files[0])) {
					if (line.Trim() != "") prefab.AddComponent(line.Trim());
				}
				asset = prefab;
			} else if (kind == ".wav") {
				byte[] wav = File.ReadAllBytes(files[0]);
				asset = new AudioClip { length = (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28) };
			} else {
				asset = new GUISkin();
			}
			asset.name = name;
			loaded[name] = asset;
			return asset;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	// Prints what it plays on the output.
	public class AudioSource : Behaviour {
		private float level = 1;
		private AudioClip playing;
		public AudioClip clip;
		/// <summary>
		/// Nothing here reads this flag, so no clip ever repeats.
		/// </summary>
		public bool loop;
		public float volume { get { return level; } set { level = Math.Max(0, Math.Min(1, value)); } }
		/// <summary>
		/// This stays true after the clip's length has passed, until Stop is called; in Unity it
		/// turns false once a clip played with Play has finished.
		/// </summary>
		public bool isPlaying { get { return playing != null; } }
		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip sound) {
			playing = sound;
			Console.WriteLine("sound: " + sound.name + " " + Engine.Number(level));
		}
		public void Stop() {
			if (playing != null) Console.WriteLine("sound: " + playing.name + " stopped");
			playing = null;
		}
	}
}
