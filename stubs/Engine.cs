// A stand-in for the Unity engine, written from what the level scripts call: the frame loop,
// coroutines, time, input, the platform, level loads, PlayerPrefs and the console. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	// The host's handle on the loop: it sets the input, then plays one frame at a time.
	public static class Engine {
		class Routine {
			public IEnumerator body;
			public int frame;
			public float until;
		}
		static List<Routine> routines = new List<Routine>();
		static int frameCount;

		// One frame: time moves on, new scripts start, every script updates, waiting coroutines resume.
		public static void Frame(float seconds) {
			frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var scripts = GameObject.scene.Where(o => o.active).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => s.enabled).ToArray();
			foreach (var script in scripts.Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start");
			}
			foreach (var script in scripts) Call(script, "Update");
			foreach (var routine in routines.ToArray()) {
				if (routine.frame < frameCount && routine.until <= Time.time) {
					routines.Remove(routine);
					Resume(routine.body);
				}
			}
			Input.EndFrame();
		}

		// Calls the script's method of that name, public or not, where it has one.
		internal static void Call(MonoBehaviour script, string methodName) {
			var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(script, null);
		}

		// Runs a coroutine to its next yield: 0 or null waits a frame, WaitForSeconds its time.
		internal static void Resume(IEnumerator body) {
			if (!body.MoveNext()) return;
			var wait = body.Current as WaitForSeconds;
			routines.Add(new Routine { body = body, frame = frameCount, until = Time.time + (wait == null ? 0 : wait.seconds) });
		}

		internal static void Unload() {
			GameObject.scene.Clear();
			routines.Clear();
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Ended }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// What the host presses stays held until it releases it; a touch begins, then ends the next frame.
	public static class Input {
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> pressed = new HashSet<string>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static List<Touch> current = new List<Touch>();

		public static void SetButton(string buttonName, bool down) {
			if (down && held.Add(buttonName)) pressed.Add(buttonName);
			if (!down) held.Remove(buttonName);
		}

		public static void SetKey(KeyCode key, bool down) {
			if (down) keys.Add(key);
			else keys.Remove(key);
		}

		public static void BeginTouch(Vector2 position) { current.Add(new Touch { phase = TouchPhase.Began, position = position }); }

		public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return current.Count; } }
		public static Touch[] touches { get { return current.ToArray(); } }

		internal static void EndFrame() {
			pressed.Clear();
			current = current.Where(t => t.phase == TouchPhase.Began).Select(t => new Touch { phase = TouchPhase.Ended, position = t.position }).ToList();
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		// The scene goes and the named one comes; only the level's own scene is built by the host.
		public static void LoadLevel(string name) {
			Engine.Unload();
			Console.WriteLine("load level " + name);
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) {
			int value;
			return ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute { }
}
