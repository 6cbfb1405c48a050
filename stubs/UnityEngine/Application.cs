// Stand-in for the Unity engine: the frame loop, time, input, screen, saved preferences, random
// numbers, the log and the social platform hook, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Application {
		public static bool isQuitting { get; private set; }

		public static void Quit() {
			isQuitting = true;
		}

		/// <summary>
		/// The host's frame: behaviours, coroutines and Invokes, then collisions, then the Destroys.
		/// </summary>
		public static void RunFrame(float frameTime) {
			Time.unscaledDeltaTime = frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour.Frame();
			Collider2D.Frame();
			Object.DestroyPending();
			Input.Press(null, null);
		}

		/// <summary>
		/// Starts again from an empty scene, as a new launch does; PlayerPrefs stay.
		/// </summary>
		public static void NewScene() {
			GameObject.all.Clear();
			MonoBehaviour.Clear();
			Collider2D.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Screen.width = 1080;
			Screen.height = 1920;
			Random.state = new System.Random(0);
			isQuitting = false;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		public static Vector3 mousePosition;
		private static bool mouseDown;
		private static KeyCode? keyDown;

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}

		/// <summary>
		/// The host presses: a tap at a screen position and/or a key, seen for the next frame.
		/// </summary>
		public static void Press(Vector3? tap, KeyCode? key) {
			mouseDown = tap.HasValue;
			mousePosition = tap ?? mousePosition;
			keyDown = key;
		}
	}

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
	}

	/// <summary>
	/// Kept in a file in the working folder, so the values survive a new launch.
	/// </summary>
	public static class PlayerPrefs {
		private const string path = "PlayerPrefs.txt";

		static Dictionary<string, int> Load() {
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static bool HasKey(string key) {
			return Load().ContainsKey(key);
		}

		public static int GetInt(string key) {
			Load().TryGetValue(key, out int value);
			return value;
		}

		public static void SetInt(string key, int value) {
			Dictionary<string, int> values = Load();
			values[key] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() {
			File.Delete(path);
		}
	}

	/// <summary>
	/// Seeded the same on every launch, so that a run can be repeated.
	/// </summary>
	public static class Random {
		internal static System.Random state = new System.Random(0);

		public static int Range(int min, int max) {
			return state.Next(min, max);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Social {
		public static ISocialPlatform Active;
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}
}
