/*
 * Plays the events, npcs, switches and enemies test scenes and checks narrative timelines, events,
 * music stems and achievements through the live members of named objects and through the printed
 * output. Each test builds a Game for a scene set, waits, presses Return to start the level, then
 * feeds it timed key, wait and frame commands; run hands back the same Game, so commands chain.
 * Every assertion holds only for the moment the waits before it leave the game in, so changing a
 * wait can shift what a later line sees.
 */
using UnityEngine;
using Xunit;

// tests/scenes/events/1_Level001.scene: Clark at 0,0,0 facing +z; the intro talks at the start; ahead the step
// trigger, the prize and the mine; right the console; left the touch switch and its show; behind the music triggers
public class EventsTests
{
	/// <summary>
	/// Android is passed only by the achievement tests. Every test's own commands begin one second
	/// after Return.
	/// </summary>
	static Game level(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		return new Game("events", platform).run("wait 12", "key Return", "wait 1");
	}

	/// <summary>
	/// get returns an object, so the cast throws if the member path does not name a Vector3.
	/// </summary>
	static Vector3 at(Game g, string name) { return (Vector3)g.get(name, "Transform.position"); }

	static bool on(Game g, string name, string member) { return (bool)g.get(name, member); }

	/// <summary>
	/// FindIndex gives the first matching line or -1, so a missing "then" line fails as well. With
	/// output ["x", first, then] this gives a = 1 and b = 2, which passes; later repeats of either
	/// line are ignored.
	/// </summary>
	static void before(Game g, string first, string then)
	{
		int a = g.output.FindIndex(l => l.Contains(first)), b = g.output.FindIndex(l => l.Contains(then));
		Assert.True(a >= 0 && a < b, first + " before " + then);
	}

	[Fact]
	public void timelinesStartOnLoadOnTriggerOnActionPressAndOnSwitch()
	{
		// A press one second in leaves Clark at the origin while the intro is running.
		Game g = level().run("key UpArrow", "wait 1");
		Assert.True(at(g, "Clark") == Vector3.zero);
		g.run("wait 4", "key UpArrow", "wait 1");
		Assert.True(g.printed("GUI Label: Grab that box with your grapple"));
		// Back, turn right to face the console, and check the bubble two frames after Space.
		g.run("key DownArrow", "wait 1", "key RightArrow", "wait 1", "key Space", "frames 2");
		Assert.True(on(g, "Bubble", "NarrativeSpeachBubble.enabled"));
		// Two left turns from +x face -x, and the step forward lands on the touch switch.
		g.run("key LeftArrow", "wait 1", "key LeftArrow", "wait 1", "key UpArrow", "wait 0.5");
		Assert.True(on(g, "CameraDolly", "CameraSmoothRotate.isShaking"));
		g.noErrors();
	}

	[Fact]
	public void eventsRunInTurnAndAThreadBlockedEventWaitsForTheEventThatFreesIt()
	{
		// Expects the desktop walking hint and not the swipe one on the Linux platform.
		Game g = level().run("key Space", "wait 1");
		before(g, "Hey Clark, over here!", "Walk with the arrow keys");
		Assert.False(g.printed("Swipe to walk"));
		g.run("key UpArrow", "wait 1");
		Assert.False(on(g, "Keys1.2.1", "CUIDialogBox.enabled"));
		// Both lines are read at the same moment: the text is shown, but the event it blocks has
		// not played yet.
		Assert.True(g.printed("Grab that box") && !g.printed("Played Event"));
		g.run("wait 1.5");
		before(g, "Grab that box", "Played Event");
	}

	[Fact]
	public void timelinesAreResetAtARespawnAndKeptInTheLevelSave()
	{
		// After this sequence Clark is back at the origin with the step trigger armed again, which
		// is the state a respawn sets.
		Game g = level().run("key Space", "wait 0.5", "key UpArrow", "wait 1", "key UpArrow", "wait 4");
		Assert.True(at(g, "Clark") == Vector3.zero);
		Assert.True(on(g, "Step", "BoxCollider.enabled"));
		g.run("quit");
		// The second game keeps the first one's save, so the intro counts as played and is not
		// spoken again.
		Game again = new Game("events", keepSave: true).run("wait 12", "key Return", "wait 2");
		Assert.True(on(again, "Intro", "NarrativeTimeline.playedAlready"));
		Assert.False(again.printed("Hey Clark"));
	}

	[Theory]
	[InlineData(0, "Hey Clark, over here!")]
	[InlineData(1, "Hey Clark, hier drüben!")]
	public void aTalkShowsTheLineOfTheLevelAndObjectInTheChosenLanguage(int languagePresses, string text)
	{
		// Returns after the two DownArrows move the language one step per press; Escape leaves the
		// menu and Return starts the level.
		Game g = new Game("events").run("wait 12", "key DownArrow", "frames 2", "key DownArrow", "frames 2", "key Return", "wait 2");
		for (int i = 0; i < languagePresses; i++) g.run("key Return", "wait 0.5");
		g.run("key Escape", "wait 2", "key Return", "wait 2");
		Assert.True(g.printed("GUI Label: " + text));
	}

	[Fact]
	public void eachEventDoesItsPartWhenItsTurnComes()
	{
		Game g = level();
		Assert.True(on(g, "Talk1.1.1", "AudioSource.isPlaying"));
		Assert.Equal(NPCNarrativeBehaviour.Talk, g.get("Father", "NPCFatherControl.narrativeBehaviour"));
		g.run("key Space", "frames 2");
		Assert.False(on(g, "Talk1.1.1", "CUIDialogBox.enabled"));
		g.run("key RightArrow", "wait 1", "key Space", "frames 2", "key Space", "frames 2");
		Assert.False(on(g, "Bubble", "NarrativeSpeachBubble.enabled"));
		Assert.True(g.printed("GUI Label: Well done!"));
		g.run("wait 1.2", "key LeftArrow", "wait 1", "key LeftArrow", "wait 1", "key UpArrow", "wait 0.5");
		Assert.True(on(g, "Bubble", "NarrativeSpeachBubble.enabled"));
		Assert.True(on(g, "Quake", "AudioSource.isPlaying") && on(g, "CameraDolly", "CameraSmoothRotate.isShaking"));
		Assert.Equal(NPCNarrativeBehaviour.Dance, g.get("Crane", "NPCCraneControlBrain.narrativeBehaviour"));
		// Six seconds later the hopter has landed, the landing timeline is marked played and the
		// shot is under way.
		g.run("wait 6");
		Assert.Equal(-10f, at(g, "Hopter").x);
		Assert.True(on(g, "Landing", "NarrativeTimeline.playedAlready"));
		Assert.True(at(g, "Spark(Clone)") == Vector3.zero && at(g, "Bullet").x < -20f);
		g.run("wait 3");
		Assert.True(at(g, "Clara").y > 0f && on(g, "TractorBeam", "MeshRenderer.enabled"));
		g.run("wait 5");
		Assert.False(on(g, "Touch", "SwitchTouchOne.isPowered"));
		Assert.True(on(g, "NextMenu", "CUINextMenu.enabled"));
		g.noErrors();
	}

	[Fact]
	public void musicStemsStartTogetherAndClarksTriggersPlayCarryAndResetThem()
	{
		Game g = level().run("key Space", "wait 0.5");
		// StemA is compared with itself too, so only the other three stems can fail.
		foreach (string stem in new[] { "StemA", "StemB", "StemC", "StemD" })
			Assert.Equal(g.get("StemA", "AudioSource.time"), g.get(stem, "AudioSource.time"));
		Assert.True(on(g, "StemB", "AudioSource.mute") && on(g, "Wind", "AudioSource.isPlaying"));
		// Checked five frames after the key, while the step sounds are still playing.
		g.run("key DownArrow", "frames 5");
		Assert.True(on(g, "Steps", "AudioSource.isPlaying") && on(g, "Step1", "AudioSource.isPlaying"));
		g.run("wait 0.5");
		Assert.True(on(g, "Jingle", "AudioSource.isPlaying"));
		g.run("key DownArrow", "wait 1");
		// Walking back puts StemD under Clark; walking far enough forward returns it to the Music
		// object.
		Assert.Equal("Clark", ((Transform)g.get("StemD", "Transform.parent")).name);
		g.run("key UpArrow", "wait 1", "key UpArrow", "wait 1", "key UpArrow", "wait 1", "key UpArrow", "wait 1.5");
		Assert.Equal("Music", ((Transform)g.get("StemD", "Transform.parent")).name);
		Assert.False(on(g, "Jingle", "AudioSource.isPlaying"));
		g.run("wait 1");
		// Stepping back onto the trigger at 0,0,-5 plays the jingle again.
		Assert.True(at(g, "Clark") == new Vector3(0, 0, -5) && on(g, "Jingle", "AudioSource.isPlaying"));
	}

	[Fact]
	public void stemsAreMutedAndUnmutedOnlyAtTheEndsOfTheTimerLoop()
	{
		Game g = level().run("key Space", "wait 0.5", "key DownArrow", "wait 0.5");
		bool b = on(g, "StemB", "AudioSource.mute"), c = on(g, "StemC", "AudioSource.mute");
		string changes = "";
		// Watches 240 frames; any change in the StemB or StemC mute state must land within 0.02 s
		// of StemA's loop start.
		for (int i = 0; i < 240; i++)
		{
			g.run("frames 1");
			float time = (float)g.get("StemA", "AudioSource.time");
			bool nb = on(g, "StemB", "AudioSource.mute"), nc = on(g, "StemC", "AudioSource.mute");
			if (nb != b || nc != c)
			{
				Assert.True(time < 0.02f, "changed within the loop at " + time);
				// An upper-case letter means muted. So "bc bC bc " reads: both unmuted, then C
				// muted, then C unmuted again.
				changes += (nb ? "B" : "b") + (nc ? "C" : "c") + " ";
			}
			b = nb; c = nc;
		}
		Assert.Equal("bc bC bc ", changes);
	}

	[Fact]
	public void achievementsReachPlayGamesOnAndroidEachOnlyOnce()
	{
		// Walks onto the achievement triggers twice. Assert.Single then proves the STRANGELOVE
		// unlock was logged only once.
		Game g = level(RuntimePlatform.Android).run("key Space", "wait 0.5", "key UpArrow", "wait 1", "key DownArrow", "wait 1",
			"key UpArrow", "wait 1", "key DownArrow", "wait 1", "key LeftArrow", "wait 1", "key UpArrow", "wait 1");
		Assert.Single(g.output.FindAll(l => l.Contains("unlockAchievement YOUR_GPGS_ACHIEVEMENT_ID_STRANGELOVE")));
		Assert.True(g.printed("unlockAchievement YOUR_GPGS_ACHIEVEMENT_ID_STRANGELOVE (newly unlocked)"));
		Assert.True(g.printed("unlockAchievement YOUR_GPGS_ACHIEVEMENT_ID_SOKOBOT (newly unlocked)"));
	}

	// tests/scenes/npcs: the programmed drone N1 walks its corridor east; from 2 s its narration drives it a cell east,
	// north, east and north, then hands it back to its own walk
	[Fact]
	public void aDroneMoveDrivesTheDroneCellByCellAndThenReleasesIt()
	{
		// Checks the drone after eight seconds, while it is narrated, and again 4.5 s later, once
		// it has been released.
		Game g = new Game("npcs").run("wait 12", "key Return", "wait 8");
		Vector3 p = at(g, "N1Move");
		Assert.True(p.x == -20f && p.z > 30f && p.z < 35f, p.ToString());
		Assert.Equal(PatternDroneControlBrain.DroneBehaviour.Narrated, g.get("N1", "NPCDroneControlBrain.behaviour"));
		g.run("wait 4.5");
		p = at(g, "N1Move");
		Assert.True(p.x == -15f && p.z > 35f && p.z < 40f, p.ToString());
		Assert.Equal(PatternDroneControlBrain.DroneBehaviour.None, g.get("N1", "NPCDroneControlBrain.behaviour"));
	}

	// tests/scenes/enemies: the narrated tank waits above its cell until its timeline drops it in, then talks
	[Fact]
	public void aSceneDropBringsTheEnemyDownBeforeItsTimelineGoesOn()
	{
		// Before the timeline runs, the tank hangs 20 above its cell.
		Game g = new Game("enemies").run("wait 12", "key Return", "wait 1");
		Assert.Equal(20f, at(g, "Narr").y);
		g.run("key D", "wait 0.5");
		Assert.True(at(g, "Narr") == new Vector3(-25, 0, -30) && at(g, "NarrTowel") == new Vector3(-25, 0, -30));
		Assert.Equal(NPCNarrativeBehaviour.Talk, g.get("Narr", "TankControlBrain.narrativeBehaviour"));
	}

	// on Android: the weight switch (on, off, on again), the repair station and the railer shot by the narrated tank
	[Theory]
	[InlineData("switches", "DELIVERY", "key W", "wait 1", "key S", "wait 1", "key W", "wait 1")]
	[InlineData("npcs", "DRONEMECHANIC", "wait 1", "key Space", "frames 3", "key LeftArrow", "wait 1", "key Space", "wait 1")]
	[InlineData("enemies", "ACCIDENTALREVENGE", "key D", "wait 7")]
	public void theWeightTheRepairStationAndAnEnemyDeathUnlockTheirAchievementOnce(string scenes, string id, params string[] commands)
	{
		// The per-case commands run after the level starts. Exactly one unlock line may appear;
		// Split(": ")[1] takes the text after its first ": " for comparison.
		Game g = new Game(scenes, RuntimePlatform.Android).run("wait 12", "key Return", "wait 1").run(commands);
		Assert.Equal("unlockAchievement YOUR_GPGS_ACHIEVEMENT_ID_" + id + " (newly unlocked)",
			Assert.Single(g.output.FindAll(l => l.Contains("unlockAchievement"))).Split(": ")[1]);
	}
}
