/*
 * xUnit tests drive the example host as a player would: each loads a level through Level.Load with
 * the menus' default prefs, sends commands through Level.Command or steps Engine.Frame directly,
 * then checks the printed lines, the prefs and the level script's public static fields, reached by
 * reflection on the SniperMan class of that number. The engine, scene and prefs are static and
 * shared, so parallel runs are switched off, and some tests reset statics such as
 * EnemyFire.is_game_over first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays one thing the scripts do in the example's scene of the level, as a player plays it.
public class LevelTests {
	/// <summary>
	/// Collects every engine line of one test, across all its loads.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	// Loads the level with the prefs the menus would have left; the engine's lines go to output.
	void Start(int level, params string[] prefs) {
		Console.SetOut(output);
		// The extra prefs come after the defaults, so a pair such as unlocked=3 overwrites
		// unlocked=0.
		Level.Load(level, new[] { "ON=0", "kitUsed=0", "unlocked=0", "duration=0", "counterStrike=0" }.Concat(prefs));
	}

	static void Play(params string[] commands) {
		foreach (var command in commands) Level.Command(command);
	}

	/// <summary>
	/// Matches whole lines and counts from the test's start, so a second load adds to the first
	/// load's tally.
	/// </summary>
	int Count(string line) { return output.ToString().Split(Environment.NewLine).Count(l => l == line); }

	static Type Script(int level) { return typeof(EnemyFire).Assembly.GetType("SniperMan" + level); }

	static object Static(int level, string field) { return Script(level).GetField(field).GetValue(null); }

	static int Shots(int level) { return (int)Static(level, "bulletUsed"); }

	/// <summary>
	/// The rifle's only MonoBehaviour is the level script; its AudioSource is a plain Behaviour.
	/// </summary>
	static dynamic Rifle() { return GameObject.Find("Sniper Rifle").GetComponent(typeof(MonoBehaviour)); }

	static bool FacesPlayer(string name) {
		var enemy = GameObject.Find(name).transform;
		// A dot above 0.99 means the enemy points within about 8 degrees of the player.
		return Vector3.Dot(enemy.forward, (GameObject.FindWithTag("Player").transform.position - enemy.position).normalized) > 0.99f;
	}

	static string CountDown() { return ((GUIText)GameObject.Find("Count Down").GetComponent(typeof(GUIText))).text; }

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void LevelStartResetsStatsAndPlaysMusicByPref(int level) {
		// Nonzero values are planted first so the checks below prove that loading resets them.
		Script(level).GetField("killing" + level).SetValue(null, 3);
		Script(level).GetField("zeroBullet").SetValue(null, true);
		Start(level, "bulletUsed=7", "killed=2");
		Assert.Equal(1, Count("play level music"));
		Assert.Equal(0, Static(level, "killing" + level));
		Assert.False((bool)Static(level, "zeroBullet"));
		Assert.Equal(0, PlayerPrefs.GetInt("bulletUsed"));
		Assert.Equal(0, PlayerPrefs.GetInt("killed"));
		// With ON=1 the second load must print one stop and add no play, since the play tally
		// still holds the first load's line.
		Start(level, "ON=1");
		Assert.Equal(1, Count("stop level music"));
		Assert.Equal(1, Count("play level music"));
	}

	[Fact]
	public void Level8StartSetsTimeScaleBack() {
		// Engine.Frame scales each frame by timeScale, so at 0 time would stand still.
		Time.timeScale = 0;
		Start(8);
		Assert.Equal(1, Time.timeScale);
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void FireShootsOncePerPressOrButtonTouchAndAtFireRateWhenHeld(int level) {
		Start(level, "ON=1");
		Play("fire");
		Assert.Equal(1, Shots(level));
		Assert.Equal(0, Count("play fire sound"));
		Start(level);
		Play("fire");
		Assert.Equal(1, Shots(level));
		Assert.Equal(1, Count("play fire sound"));
		// One fire per load, so two lines over both loads even though the first was silent.
		Assert.Equal(2, Count("animation SniperFireAnim"));
		Assert.Equal(2, Count("show Spark"));
		// Find skips inactive objects, so null means Spark is hidden again after the shot.
		Assert.Null(GameObject.Find("Spark"));
		Play("wait 1", "touch 10 10");
		Assert.Equal(1, Shots(level));
		Play("touch 850 100");
		Assert.Equal(2, Shots(level));
		// hold 1 is 50 frames, so 9 to 11 further shots means about ten a second.
		Play("wait 1", "hold 1");
		Assert.InRange(Shots(level) - 2, 9, 11);
	}

	[Theory, InlineData(4), InlineData(6)]
	public void CountdownShowsRoundedSecondsAndEndsTimeAtZero(int level) {
		Start(level);
		// The load's frame plus 75 frames leaves about 58.5 s of 60, shown as 58.
		Play("wait 1.5");
		Assert.Equal("58", CountDown());
		Assert.False((bool)Static(level, "time_End"));
		Play("wait 59");
		Assert.True((bool)Static(level, "time_End"));
		Assert.Equal("0", CountDown());
	}

	[Fact]
	public void Level7CountdownStartsWithTheFirstShot() {
		Start(7);
		// Without a shot the timer must not move from 60.
		Play("wait 2");
		Assert.Equal(60f, (float)Rifle().timer);
		Play("fire", "wait 1.5");
		Assert.Equal("58", CountDown());
	}

	[Theory, InlineData(5), InlineData(8)]
	public void ClockCountsUp(int level) {
		Start(level);
		Play("wait 2");
		Assert.InRange((float)Rifle().timer, 1.9f, 2.1f);
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void EmptyMagazineStaysAtZeroAndClicksEveryPointFourSeconds(int level) {
		Start(level);
		// 300 frames of fire; the count must stop at 50.
		Play("hold 6");
		Assert.Equal(50, Shots(level));
		var clicks = Count("play empty click");
		var sounds = Count("play fire sound");
		Play("hold 2");
		Assert.Equal(50, Shots(level));
		Assert.True((bool)Static(level, "zeroBullet"));
		Assert.Equal(sounds, Count("play fire sound"));
		// Two seconds of empty clicks every 0.4 s gives 4 or 5.
		Assert.InRange(Count("play empty click") - clicks, 4, 5);
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void ReloadFillsTheMagazine(int level) {
		Start(level);
		Play("hold 6", "reload", "fire");
		Assert.Equal(1, Shots(level));
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void BackKeyLoadsMainMenuOnAndroidOnly(int level) {
		Start(level);
		// Escape on the default LinuxPlayer platform must not leave the level; the back command
		// adds Android.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Frame(0.02f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(0, Count("load level MainMenu"));
		Play("back");
		Assert.Equal(1, Count("load level MainMenu"));
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void ShotOnASurfaceLeavesItsMarkAndAlertsEnemiesNearTheImpact(int level) {
		Start(level);
		// Enemy1 stands 4 units from Rock and Enemy2 12, so only Enemy1 is expected to turn.
		Play("aim Rock", "fire");
		Assert.Equal("Rock", GameObject.Find("Bullet Hole(Clone)").transform.parent.name);
		Assert.True(FacesPlayer("Enemy1"));
		Assert.False(FacesPlayer("Enemy2"));
		if (level == 4 || level == 6) {
			// The last 0.02 s gives the enabled Explosion_Effect a frame to run Start at the
			// barrel's spot.
			Play("wait 0.1", "aim OilBarrels", "fire", "wait 0.02");
			Assert.Equal(1, Count("create Explosion(Clone) at (0.0, 0.0, 30.0)"));
		} else {
			Play("wait 0.1", "aim Wall", "fire");
			Assert.Equal("Wall", GameObject.Find("Concrete Hole(Clone)").transform.parent.name);
		}
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void ShotOnAnEnemyBleedsAndAlertsTheEnemiesInFriendRange(int level) {
		Start(level);
		Play("aim Enemy2", "fire");
		// Enemy2's sphere has radius 1, so the blood lands on its surface about 1 unit from the
		// centre.
		Assert.InRange(Vector3.Distance(GameObject.Find("Blood(Clone)").transform.position, GameObject.Find("Enemy2").transform.position), 0.9f, 1.1f);
		Assert.True(FacesPlayer("Enemy1"));
		// Enemy3 exists only from level 6 and stands far off at z 200.
		if (level >= 6) Assert.False(FacesPlayer("Enemy3"));
	}

	[Theory, InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8)]
	public void KillCountsOnceHoweverOftenTheBodyIsHit(int level) {
		Start(level);
		// The second shot hits the same body, so shots reach 2 but the kill counts once.
		Play("aim Enemy2", "fire", "wait 0.5", "fire");
		Assert.Equal(2, Shots(level));
		Assert.Equal(1, Static(level, "killing" + level));
		Assert.Equal(1, PlayerPrefs.GetInt("killed"));
		if (level == 5) Assert.False(Enemy_On_Car.hit_on_car);
	}

	/// <summary>
	/// Each row gives level, kills needed, unlocked before and after, counterStrike and duration;
	/// level 5 needs only Enemy1, the one on the car.
	/// </summary>
	[Theory]
	[InlineData(4, 2, 6, 6, 4, 56)]
	[InlineData(5, 1, 0, 5, 5, 3)]
	[InlineData(6, 3, 5, 6, 6, 56)]
	[InlineData(7, 3, 0, 7, 7, 59)]
	[InlineData(8, 4, 3, 3, 0, 3)]
	public void WinShowsASecondAfterTheLastKillAndSavesTheRun(int level, int kills, int unlockedBefore, int unlocked, int counterStrike, int duration) {
		EnemyFire.is_game_over = false;
		Start(level, "kitUsed=2", "unlocked=" + unlockedBefore);
		Play("wait 3");
		for (var i = 1; i <= kills; i++) Play("wait 0.1", "aim Enemy" + i, "fire");
		// Win still hidden 0.9 s after the last kill and shown 0.2 s later, so it comes about a
		// second after.
		Play("wait 0.9");
		Assert.Null(GameObject.Find("Win"));
		Play("wait 0.2");
		Assert.NotNull(GameObject.Find("Win"));
		Assert.True(EnemyFire.is_game_over);
		// One shot per kill, so bulletUsed equals kills.
		Assert.Equal(kills, PlayerPrefs.GetInt("bulletUsed"));
		Assert.Equal(2, PlayerPrefs.GetInt("kitUsed"));
		Assert.Equal(duration, PlayerPrefs.GetInt("duration"));
		Assert.Equal(counterStrike, PlayerPrefs.GetInt("counterStrike"));
		Assert.Equal(unlocked, PlayerPrefs.GetInt("unlocked"));
	}
}
