// The start: plays the engine's part for one level. It builds the level's scene as the editor laid
// it out (art, sounds and prefabs are blank placeholders) and plays it from typed commands.
//   dotnet run --project example -- LEVEL [KEY=VALUE ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The first argument is the level number and each later one is a KEY=VALUE pair stored as an int
// pref; the status line prints after the load and after every command, and the loop ends when
// input runs out.
Level.Load(int.Parse(args[0]), args.Skip(1));
Console.WriteLine(Level.Status());
string line;
while ((line = Console.ReadLine()) != null) {
	if (line.Trim().Length == 0) continue;
	Level.Command(line);
	Console.WriteLine(Level.Status());
}

public static class Level {
	/// <summary>
	/// Every step of play is a fixed frame of 0.02 s, so a wait of 1 s plays 50 frames.
	/// </summary>
	const float frame = 0.02f;
	/// <summary>
	/// Enemy i takes spot i, so no level may have more than four enemies; level 8 uses all four.
	/// </summary>
	static readonly Vector3[] enemySpots = { new Vector3(-4, 0, 40), new Vector3(4, 0, 40), new Vector3(30, 0, 200), new Vector3(-10, 0, 60) };
	static GameObject rifle, win;
	static GUIText countDown;

	// Sets the prefs as the menus left them, loads and builds the level, and plays its first frame.
	public static void Load(int level, IEnumerable<string> prefs) {
		foreach (var pref in prefs) {
			var pair = pref.Split('=');
			PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
		}
		// Loading clears the scene and pending coroutines before anything is built, so a second
		// Load starts fresh, while the prefs set just above are kept.
		Application.LoadLevel("Level" + level);
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		new GameObject("Weapon Camera") { tag = "WeaponCamera" };
		new GameObject("FPS Player Mobile") { tag = "Player" };
		rifle = new GameObject("Sniper Rifle");
		rifle.transform.parent = camera.transform;
		rifle.AddComponent<AudioSource>().clip = new AudioClip { name = "level music" };
		// The level script is looked up by name, SniperMan plus the number, in the assembly
		// holding EnemyFire; being dynamic, its fields are set by name below.
		dynamic script = rifle.AddComponent(typeof(EnemyFire).Assembly.GetType("SniperMan" + level));
		var model = new GameObject("Sniper Model");
		model.AddComponent<Animation>();
		script.weaponAnim = model;
		script.spark = new GameObject("Spark");
		script.spark.active = false;
		script.Blood = new GameObject("Blood");
		script.Concrete = new GameObject("Concrete Hole");
		script.untagged = new GameObject("Bullet Hole");
		script.soundFire = new AudioClip { name = "fire sound" };
		script.soundEmpty = new AudioClip { name = "empty click" };
		win = script.Win = new GameObject("Win");
		win.active = false;
		var fire = new GameObject("Fire Button").AddComponent<GUITexture>();
		// The button spans x 800 to 920 and y 40 to 160, so a touch at 850, 100 hits it and one at
		// 10, 10 misses.
		fire.pixelInset = new Rect(800, 40, 120, 120);
		script.fire = fire;
		countDown = null;
		if (level == 4 || level == 6 || level == 7) {
			countDown = script.countDownTime = new GameObject("Count Down").AddComponent<GUIText>();
			script.timer = 60f;
		}
		// Levels 4 and 5 get two enemies, level 8 gets four and every other level three.
		var enemies = new GameObject[level == 4 || level == 5 ? 2 : level == 8 ? 4 : 3];
		for (var i = 0; i < enemies.Length; i++) {
			enemies[i] = Solid("Enemy" + (i + 1), "Enemy" + (i + 1), enemySpots[i], 1);
			enemies[i].AddComponent<EnemyFire>();
		}
		if (level == 5) enemies[0].AddComponent<Enemy_On_Car>();
		script.enemy = enemies;
		Solid("Rock", "Untagged", new Vector3(-8, 0, 40), 1);
		if (level == 5 || level == 7 || level == 8) Solid("Wall", "Wall", new Vector3(12, 0, 40), 2);
		if (level == 4 || level == 6) {
			var effect = Solid("OilBarrels", "Barrel", new Vector3(0, 0, 30), 1).AddComponent<Explosion_Effect>();
			// Disabled, so the frame loop skips its Start, and with it the explosion, until
			// something enables it.
			effect.enabled = false;
			effect.explosion = new GameObject("Explosion");
		}
		// This first frame runs Start on every enabled script of the new scene.
		Engine.Frame(frame);
	}

	static GameObject Solid(string name, string tag, Vector3 position, float radius) {
		var solid = new GameObject(name) { tag = tag };
		solid.transform.position = position;
		solid.AddComponent<SphereCollider>().radius = radius;
		return solid;
	}

	public static void Command(string line) {
		// A command missing its argument, such as hold with no time, throws when words[1] is read.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0]) {
			case "aim":
				Camera.main.transform.LookAt(GameObject.Find(words[1]).transform.position);
				break;
			case "fire":
				Hold(frame);
				break;
			case "hold":
				Hold(Number(words[1]));
				break;
			case "touch":
				// The touch begins this frame and ends the next, hence two frames.
				Input.BeginTouch(new Vector2(Number(words[1]), Number(words[2])));
				Play(2 * frame);
				break;
			case "wait":
				Play(Number(words[1]));
				break;
			case "reload":
				rifle.SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
				Play(frame);
				break;
			case "back":
				// back fakes an Android device for one frame with Escape held, then restores the
				// key and the platform as they were.
				var platform = Application.platform;
				Application.platform = RuntimePlatform.Android;
				Input.SetKey(KeyCode.Escape, true);
				Play(frame);
				Input.SetKey(KeyCode.Escape, false);
				Application.platform = platform;
				break;
			default:
				Console.WriteLine("commands: aim NAME, fire, hold S, touch X Y, wait S, reload, back");
				break;
		}
	}

	// Fire held for the given time, then released for a frame, in which the last shot lands.
	static void Hold(float seconds) {
		Input.SetButton("Fire", true);
		Play(seconds);
		Input.SetButton("Fire", false);
		Play(frame);
	}

	static void Play(float seconds) {
		// Seconds are rounded to whole frames: wait 1.5 plays 75 frames, and anything under half a
		// frame plays none.
		for (var frames = Math.Round(seconds / frame); frames > 0; frames--) Engine.Frame(frame);
	}

	/// <summary>
	/// Invariant culture keeps 1.5 readable whatever the machine's locale.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	public static string Status() {
		var status = "Win " + (win.active ? "shown" : "hidden");
		if (countDown != null) status += " | countdown " + countDown.text;
		foreach (var key in new[] { "bulletUsed", "killed", "kitUsed", "duration", "counterStrike", "unlocked" })
			status += " | " + key + " " + PlayerPrefs.GetInt(key);
		return status;
	}
}
