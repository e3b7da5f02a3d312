/*
 * Drives the NPCs in three scenes through the game's own input and checks what they do by reading
 * transforms, brain fields and animation state by object name. Each test starts a Game with play,
 * which boots the scene and picks Play on the main menu, then sends keys and waits and asserts on
 * what follows. The save tests quit one Game and start another with keepSave, so the second one
 * must read back what the first stored at its checkpoint.
 */
using UnityEngine;
using Xunit;

// NPCs: tests/scenes/npcs (drones round Clark at 0,0,0), npcs/cranes (cranes, father, rocket, hopter, effects), npcs/mother (the fight, tentacles)
public class NpcsTests
{
	// the level from the main menu's Play, then the given commands
	static Game play(string scenes, params string[] commands)
	{
		// Twelve seconds covers the boot scene up to the main menu, and Return picks its first
		// item, Play; the test's own commands only run after the level has had a second to start.
		return new Game(scenes).run("wait 12", "key Return", "wait 1").run(commands);
	}

	/// <summary>
	/// The cast throws if the object has no Transform.position that comes back as a Vector3.
	/// </summary>
	static Vector3 pos(Game g, string name) { return (Vector3)g.get(name, "Transform.position"); }

	/// <summary>
	/// Returns the boxed value, so Assert.Equal compares it with an enum value such as
	/// DroneMode.Docked without a cast.
	/// </summary>
	static object brain(Game g, string drone, string member) { return g.get(drone, "NPCDroneControlBrain." + member); }

	// Clark's steps: a key, then the frames a step takes
	static string[] steps(string key, int n)
	{
		// Two entries per step, a key and then 25 frames: for example, steps("D", 4) gives eight
		// commands, which walk Clark four cells.
		string[] c = new string[2 * n];
		for (int i = 0; i < n; i++) { c[2 * i] = "key " + key; c[2 * i + 1] = "frames 25"; }
		return c;
	}

	/// <summary>
	/// Looks the clip up by name on the object's Animation component and reports only whether that
	/// clip is playing now.
	/// </summary>
	static bool playing(Game g, string name, string clip) { return ((Animation)g.get(name, "Animation"))[clip].playing; }

	[Fact]
	public void droneWalksTheFreeCorridorCellByCellAndTurnsShortOfClark()
	{
		// After three seconds D1 is still on the z=0 row between x 10 and 17; 5.8 seconds later it
		// has stopped at x=5, short of Clark at the origin, and heads south, with its turret's yaw
		// at 270.
		Game g = play("npcs", "wait 3");
		Vector3 p = pos(g, "D1Move");
		Assert.True(p.x < 17 && p.x > 10 && p.z == 0, p.ToString());
		g.run("wait 5.8");
		p = pos(g, "D1Move");
		Assert.True(p.x == 5 && p.z < 0 && p.z > -5, p.ToString());
		Assert.Equal(270f, ((Vector3)g.get("D1Turret", "Transform.eulerAngles")).y, 1);
		g.noErrors();
	}

	[Fact]
	public void programmedDroneFollowsItsColourAndClimbsTheRamp()
	{
		// D2 follows the GuideColorA path along z=30; five seconds later it is partway up the ramp
		// (y between 1 and 4.7) with its lift tilted 28.1 degrees, and three seconds after that it
		// is level again at y 4.7.
		Game g = play("npcs", "wait 6");
		Assert.Equal(DroneMode.Program, brain(g, "D2", "droneMode"));
		Assert.Equal(DroneColor.GuideColorA, brain(g, "D2", "droneColor"));
		Vector3 p = pos(g, "D2Move");
		Assert.True(p.x > 40 && p.z == 30, p.ToString());
		g.run("wait 5");
		p = pos(g, "D2Move");
		Assert.True(p.y > 1 && p.y < 4.7f, p.ToString());
		Assert.Equal(28.1f, ((Vector3)g.get("D2Lift", "Transform.eulerAngles")).z, 1);
		g.run("wait 3");
		p = pos(g, "D2Move");
		Assert.True(p.x > 55 && p.z == 30 && Mathf.Abs(p.y - 4.7f) < 0.01f, p.ToString());
		Assert.Equal(0f, ((Vector3)g.get("D2Lift", "Transform.eulerAngles")).z, 1);
		g.noErrors();
	}

	[Fact]
	public void droneDocksInTheSocketToPowerItAndScrewsOutWhenItIsSwitchedOff()
	{
		// After eighteen seconds D2 sits in the socket, so the grinder is powered and grinding; S
		// flips the switch, which frees the drone, and three seconds later it has left the docked
		// position and the socket reads disconnected.
		Game g = play("npcs", "wait 18");
		Assert.Equal(DroneMode.Docked, brain(g, "D2", "droneMode"));
		Assert.True((bool)g.get("Grinder", "SwitchableGrinder.isPowered"));
		Assert.True(playing(g, "Grinder", "grind"));
		Assert.True((bool)g.get("D2Grab", "MeshRenderer.enabled"));
		g.run("key S", "wait 1");
		Assert.False((bool)g.get("Grinder", "SwitchableGrinder.isPowered"));
		Assert.Equal(DroneMode.Free, brain(g, "D2", "droneMode"));
		g.run("wait 3");
		Assert.NotEqual(new Vector3(60, 4.7f, 30), pos(g, "D2Move"));
		Assert.Equal(SwitchStatus.disconnected, g.get("Socket", "SwitchDroneSocket.switchState"));
		g.noErrors();
	}

	[Fact]
	public void droneCarriedByClarkStopsAndFloundersThenWalksOnAfterRelease()
	{
		// RightArrow turns Clark toward D1's path, and Space at 6.5 seconds grabs it: the drone
		// stops in the Grappled behaviour and flounders, lifted to y 1.9. The second Space sets it
		// down at (5, 0, 0), and one second later it has finished releasing and walks on.
		Game g = play("npcs", "key RightArrow", "wait 6.5", "key Space", "frames 2");
		Assert.Equal(PatternDroneControlBrain.DroneBehaviour.Grappled, brain(g, "D1", "behaviour"));
		Assert.True(playing(g, "D1Lift", "floundering"));
		g.run("wait 2");
		Assert.Equal(new Vector3(5, 1.9f, 0), pos(g, "D1Lift"));
		g.run("key Space", "frames 2");
		Assert.Equal(new Vector3(5, 0, 0), pos(g, "D1Move"));
		Assert.Equal(PatternDroneControlBrain.DroneBehaviour.ReleasingGrapple, brain(g, "D1", "behaviour"));
		g.run("wait 1");
		Assert.Equal(PatternDroneControlBrain.DroneBehaviour.None, brain(g, "D1", "behaviour"));
		Assert.NotEqual(new Vector3(5, 0, 0), pos(g, "D1Move"));
		g.noErrors();
	}

	[Fact]
	public void poweredStationRepairsTheBrokenDroneClarkSetsInAndLetsItOut()
	{
		// Space picks up the broken D3, LeftArrow turns Clark, and the second Space sets the drone
		// into the powered station. The drone repairs for under 4.5 seconds, then is Free with
		// StationB's collider off, and three seconds later it has walked west past x=-5.
		Game g = play("npcs", "wait 1", "key Space", "frames 3", "key LeftArrow", "wait 1", "key Space", "wait 1");
		Assert.Equal(DroneMode.Repairing, brain(g, "D3", "droneMode"));
		Assert.True((bool)g.get("StationA", "CapsuleCollider.enabled"));
		g.run("wait 4.5");
		Assert.Equal(DroneMode.Free, brain(g, "D3", "droneMode"));
		Assert.False((bool)g.get("StationB", "CapsuleCollider.enabled"));
		g.run("wait 3");
		Assert.True(pos(g, "D3Move").x < -5);
		g.noErrors();
	}

	[Fact]
	public void darkDroneLostToABeamLeavesAndSilencesItsAlertZone()
	{
		// S sets off the siren; 2.2 seconds later the dark drone has been parked at y 10000 and
		// the alert is over.
		Game g = play("npcs", "key S", "wait 3");
		Assert.True((bool)g.get("Siren", "EnemyAlertZone.inAlert"));
		g.run("wait 2.2");
		Assert.Equal(10000f, pos(g, "DDMove").y);
		Assert.False((bool)g.get("Siren", "EnemyAlertZone.inAlert"));
		g.noErrors();
	}

	[Fact]
	public void droneHeldInABeamMeltsAndRespawnsAtItsStart()
	{
		// At 9.3 seconds D1 is caught in a beam south of z=-2; one second later it is back at its
		// start (20, 0, 0) and Free again.
		Game g = play("npcs", "wait 9.3");
		Assert.True(pos(g, "D1Move").z < -2);
		g.run("wait 1");
		Assert.Equal(new Vector3(20, 0, 0), pos(g, "D1Move"));
		Assert.Equal(DroneMode.Free, brain(g, "D1", "droneMode"));
		g.noErrors();
	}

	[Fact]
	public void losingTheMissionDroneKillsClarkAndResetsTheLevel()
	{
		// Clark picks up D3 and steps north, where the drone is lost (parked at y 10000) and
		// Clark's controls are switched off. Two seconds later the level has reset: Clark is back
		// at the origin and D3 at (0, 0, 5).
		Game g = play("npcs", "wait 1", "key Space", "frames 3", "key W", "wait 1");
		Assert.Equal(10000f, pos(g, "D3Move").y);
		Assert.False((bool)g.get("Clark", "ClarkControlBrain.controlsActive"));
		g.run("wait 2");
		Assert.Equal(Vector3.zero, pos(g, "Clark"));
		Assert.Equal(new Vector3(0, 0, 5), pos(g, "D3Move"));
		g.noErrors();
	}

	[Fact]
	public void missionDroneKeepsItsRespawnPointAndModeInTheSaveFile()
	{
		// This is the same repair sequence as above, then eight more seconds and a quit. The
		// restarted game has to put D3 at (-10, 0, 0) in Free mode from the save alone.
		play("npcs", "wait 1", "key Space", "frames 3", "key LeftArrow", "wait 1", "key Space", "wait 8", "quit");
		Game g = new Game("npcs", keepSave: true).run("wait 12", "key Return", "wait 1");
		Assert.Equal(new Vector3(-10, 0, 0), pos(g, "D3Move"));
		Assert.Equal(DroneMode.Free, brain(g, "D3", "droneMode"));
		g.noErrors();
	}

	[Fact]
	public void clarkCannotStepIntoTheCellADroneReserves()
	{
		// The cell north of Clark is held for a drone, so the W step leaves him at the origin.
		Game g = play("npcs", "key W", "wait 1");
		Assert.Equal(Vector3.zero, pos(g, "Clark"));
		g.noErrors();
	}

	[Fact]
	public void cellTriggerPowersWhileTheDroneIsInsideIt()
	{
		// The Stay pattern is unpowered at the start, powered while the drone is in the trigger at
		// three seconds, and unpowered again once it has left, three seconds after that.
		Game g = play("npcs");
		Assert.False((bool)g.get("Stay", "SwitchablePattern.isPowered"));
		g.run("wait 3");
		Assert.True((bool)g.get("Stay", "SwitchablePattern.isPowered"));
		g.run("wait 3");
		Assert.False((bool)g.get("Stay", "SwitchablePattern.isPowered"));
	}

	[Theory]
	[InlineData(false, -10f)]
	[InlineData(true, -15f)]
	public void carryGateLetsClarkThroughOnlyWithADrone(bool carry, float stop)
	{
		// "wait 0" keeps the command list the same length when Clark carries nothing. Without a
		// drone the gate stops him at z=-10 and plays its event; with one he reaches z=-15.
		Game g = play("npcs", "wait 1", carry ? "key Space" : "wait 0", "frames 3", "key S", "wait 1", "key S", "wait 1", "key S", "wait 1");
		Assert.Equal(new Vector3(0, 0, stop), pos(g, "Clark"));
		Assert.Equal(!carry, g.printed("Played Event"));
		g.noErrors();
	}

	// Clark carries the drone through, loses it in the beam north of him and must be let through again after the reset
	[Fact]
	public void carryGateChecksClarkAgainAfterARespawn()
	{
		// After the carried drone is lost in the beam north of the origin, four seconds bring the
		// respawn. Clark then picks the drone up again and must pass the gate to z=-15 a second
		// time.
		Game g = play("npcs", "wait 1", "key Space", "frames 3", "key S", "wait 1", "key S", "wait 1", "key S", "wait 1",
			"key W", "wait 1", "key W", "wait 1", "key W", "wait 1", "key W", "wait 4");
		Assert.Equal(Vector3.zero, pos(g, "Clark"));
		g.run("key Space", "frames 3", "key S", "wait 1", "key S", "wait 1", "key S", "wait 1");
		Assert.Equal(new Vector3(0, 0, -15), pos(g, "Clark"));
		g.noErrors();
	}

	[Fact]
	public void craneNarrationMovesTurnsPausesAndActs()
	{
		// C1's narration, traced in time: it is on its cell (10, 0, 15) at 0.5 seconds, turned to
		// 90 in a short pause at 2.1, waving at 3.1 and dancing at 5.1.
		Game g = play("npcs/cranes", "wait 0.5");
		Assert.Equal(new Vector3(10, 0, 15), pos(g, "C1"));
		g.run("wait 1.6");
		Assert.Equal(90f, ((Vector3)g.get("C1Turret", "Transform.eulerAngles")).y, 1);
		Assert.Equal(NPCNarrativeBehaviour.PauseShort, g.get("C1", "NPCCraneControlBrain.narrativeBehaviour"));
		g.run("wait 1");
		Assert.True(playing(g, "C1Turret", "wave"));
		g.run("wait 2");
		Assert.True(playing(g, "C1Turret", "dance"));
		g.noErrors();
	}

	[Fact]
	public void craneTalksWhenClarkStepsIntoItsActionTrigger()
	{
		// Stepping north into C2's action trigger starts its talk animation, and the trigger's
		// collider is switched off.
		Game g = play("npcs/cranes", "key W", "wait 1");
		Assert.True(playing(g, "C2Turret", "talk"));
		Assert.False((bool)g.get("C2Talk", "BoxCollider.enabled"));
	}

	[Fact]
	public void craneWalkingIntoABeamExplodesAndPlaysItsDeathTimeline()
	{
		// A sends C2 into a beam: the crane is parked at y 1000 and turned Off, its death event
		// plays, and the explosion clone is set to clean up. Eight seconds later that clone is
		// gone, so looking it up throws ArgumentException.
		Game g = play("npcs/cranes", "key A", "wait 1.5");
		Assert.Equal(1000f, pos(g, "C2").y);
		Assert.Equal(NPCMode.Off, g.get("C2", "NPCCraneControlBrain.mode"));
		Assert.True(g.printed("Played Event"));
		Assert.True((bool)g.get("Boom(Clone)", "NPCExplosion.cleanUpExplosion"));
		g.run("wait 8");
		Assert.Throws<System.ArgumentException>(() => g.get("Boom(Clone)", "NPCExplosion.enabled"));
		g.noErrors();
	}

	[Fact]
	public void craneCheckpointIsSavedAndRestored()
	{
		// Five seconds into the narration, S reaches the checkpoint and the game quits; the
		// restart must restore C1's cell and its dance.
		play("npcs/cranes", "wait 5", "key S", "wait 1", "quit");
		Game g = new Game("npcs/cranes", keepSave: true).run("wait 12", "key Return", "wait 1");
		Assert.Equal(new Vector3(10, 0, 15), pos(g, "C1"));
		Assert.True(playing(g, "C1Turret", "dance"));
		g.noErrors();
	}

	[Fact]
	public void rocketStartedBySwitchWalksItsMovesCellByCellWithItsEyeOnClark()
	{
		// The yaw expected for the eye is atan2(x, z) of the vector from the eye to Clark, in
		// degrees and brought into 0 to 360: for a vector (-1, 0, 0), atan2 gives -90, and (-90 +
		// 360) % 360 = 270. After seven more seconds the rocket has finished its moves at (30, 0,
		// -15) and its brain is disabled.
		Game g = play("npcs/cranes", "key D", "wait 1.5");
		Vector3 p = pos(g, "Rocket");
		Assert.True(p.x == 20 && p.z < -10.5f && p.z > -15, p.ToString());
		Vector3 look = pos(g, "Clark") - pos(g, "RocketEye");
		Assert.Equal((Mathf.Atan2(look.x, look.z) * Mathf.Rad2Deg + 360) % 360, ((Vector3)g.get("RocketEye", "Transform.eulerAngles")).y, 0);
		g.run("wait 7");
		Assert.Equal(new Vector3(30, 0, -15), pos(g, "Rocket"));
		Assert.False((bool)g.get("Rocket", "NPCRocketControlBrain.enabled"));
	}

	[Fact]
	public void rocketStopsWhenSwitchedOff()
	{
		// The second D switches the rocket off mid-move; its position then stays the same for a
		// second, still north of z=-15.
		Game g = play("npcs/cranes", "key D", "wait 1.5", "key D", "wait 0.5");
		Vector3 p = pos(g, "Rocket");
		g.run("wait 1");
		Assert.Equal(p, pos(g, "Rocket"));
		Assert.True(p.z > -15);
	}

	[Fact]
	public void hopterStartedByItsEventRunsItsSteps()
	{
		// At four seconds the hopter flies at y 5 between x -20 and -15, turned to 90, with the
		// box at its own position. By 8.5 seconds it has landed at (-30, 0, -30) after dropping
		// the box at (-15, 0, -15), with moveStep at 10 and its brain disabled.
		Game g = play("npcs/cranes", "wait 4");
		Vector3 p = pos(g, "Hopter");
		Assert.True(p.x > -20 && p.x < -15 && p.y == 5 && p.z == -15, p.ToString());
		Assert.Equal(90f, ((Vector3)g.get("Hopter", "Transform.eulerAngles")).y, 1);
		Assert.Equal(p, pos(g, "HopterBox"));
		g.run("wait 4.5");
		Assert.Equal(new Vector3(-30, 0, -30), pos(g, "Hopter"));
		Assert.Equal(new Vector3(-15, 0, -15), pos(g, "HopterBox"));
		Assert.Equal(10, g.get("Hopter", "NPCHopterControlBrain.moveStep"));
		Assert.False((bool)g.get("Hopter", "NPCHopterControlBrain.enabled"));
	}

	[Fact]
	public void motherFightUnfoldsRunsItsFourStagesAndExtendsTheBridge()
	{
		// The heart is still off at 13 seconds. By 17.5 seconds E0, E1 and R0 have been parked at
		// y 1000 and F0's collider is off; the first walk of four cells east and four south brings
		// the fight to sector 1.
		Game g = play("npcs/mother", "wait 13");
		Assert.False((bool)g.get("Mother", "MotherControlHeart.enabled"));
		g.run("wait 4.5");
		Assert.Equal(1000f, pos(g, "E0").y);
		Assert.Equal(1000f, pos(g, "E1").y);
		Assert.Equal(1000f, pos(g, "R0").y);
		Assert.False((bool)g.get("F0", "CapsuleCollider.enabled"));
		g.run(steps("D", 4)).run(steps("S", 4));
		Assert.Equal(1, g.get("Mother", "MotherControlStage.currentSectorIndex"));
		// Six seconds later the base has turned to 90 and E3 is parked; the next four walks and
		// wait lead to sector 3.
		g.run("wait 6");
		Assert.Equal(90f, ((Vector3)g.get("MotherBase", "Transform.eulerAngles")).y, 1);
		Assert.Equal(1000f, pos(g, "E3").y);
		g.run(steps("S", 4)).run(steps("A", 4)).run("wait 6").run(steps("A", 4)).run(steps("W", 4));
		Assert.Equal(3, g.get("Mother", "MotherControlStage.currentSectorIndex"));
		// Twelve seconds later E7 and the core are parked and the bridge has extended north of
		// z=-25.
		g.run("wait 12");
		Assert.Equal(1000f, pos(g, "E7").y);
		Assert.Equal(1000f, pos(g, "MotherCore").y);
		Assert.True(pos(g, "Bridge").z > -25);
		g.noErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void tentacleHeldDownByABoxRisesWhenItIsTakenZapsClarkInRangeAndFalls(bool walkAway)
	{
		// At 17.5 seconds the box holds the arm down at y -10. Clark turns, picks the box up with
		// Space, and then either walks two cells south, out of range, or turns right twice and
		// stays.
		Game g = play("npcs/mother", "wait 17.5");
		Assert.Equal(-10f, pos(g, "TentacleArm").y);
		g.run("key LeftArrow", "wait 0.6", "key Space", "frames 5").run(steps(walkAway ? "S" : "RightArrow", 2));
		// top starts at the held height and low at the raised height, so that over twenty samples
		// 0.25 seconds apart they record the highest and lowest positions the arm reached.
		float top = -10, low = 0;
		for (int i = 0; i < 20; i++)
		{
			g.run("wait 0.25");
			top = Mathf.Max(top, pos(g, "TentacleArm").y);
			low = Mathf.Min(low, pos(g, "TentacleArm").y);
		}
		Assert.Equal(0f, top);
		if (walkAway)
		{
			Assert.True(low < -5);
			Assert.True((bool)g.get("Clark", "ClarkControlBrain.controlsActive"));
		}
		else
		{
			// Clark zapped: the fight is reset to its first stage
			Assert.True(g.printed("GUI DrawTexture"));
			Assert.Equal(new Vector3(0, 0, 20), pos(g, "Clark"));
			Assert.Equal(new Vector3(-5, 0, 20), pos(g, "Lid"));
			Assert.Equal(new Vector3(0, 3, 0), pos(g, "R0"));
			Assert.True((bool)g.get("F0", "CapsuleCollider.enabled"));
		}
	}

	[Fact]
	public void motherFightResumesFromTheSaveFile()
	{
		// The game quits sixteen seconds into the fight; the restart must resume it with the heart
		// on, sector 0, and MotherAnimated at y 2000.
		play("npcs/mother", "wait 16", "quit");
		Game g = new Game("npcs/mother", keepSave: true).run("wait 12", "key Return", "wait 1");
		Assert.True((bool)g.get("Mother", "MotherControlHeart.enabled"));
		Assert.Equal(0, g.get("Mother", "MotherControlStage.currentSectorIndex"));
		Assert.Equal(2000f, pos(g, "MotherAnimated").y);
		g.noErrors();
	}

	[Fact]
	public void fatherTalksGesturesAndIdlesAsHisNarrationAsks()
	{
		// Father's narration, traced in time: talking at the start, idling at 3.5 seconds, and at
		// 6 seconds on the idle without the yawn, with his mode Idle.
		Game g = play("npcs/cranes");
		Assert.True(playing(g, "Father", "FatherTalk"));
		g.run("wait 3.5");
		Assert.True(playing(g, "Father", "FatherIdle"));
		g.run("wait 2.5");
		Assert.True(playing(g, "Father", "FatherIdle_NoYawn"));
		Assert.Equal(NPCMode.Idle, g.get("Father", "NPCFatherControl.mode"));
	}

	[Fact]
	public void decorationsAndTestScriptsRunAsWired()
	{
		// Over two seconds the dancer's rotation and the sparkle's texture offset must both
		// change; after another second Dialog1 has given way to Dialog2.
		Game g = play("npcs/cranes");
		Assert.True(playing(g, "Dancer", "idleStand"));
		Assert.True(playing(g, "AnimTest", "spin"));
		Vector3 turn = (Vector3)g.get("Dancer", "Transform.eulerAngles");
		Vector2 sheet = (Vector2)g.get("Sparkle", "MeshRenderer.sharedMaterial.mainTextureOffset");
		g.run("wait 2");
		Assert.NotEqual(turn, g.get("Dancer", "Transform.eulerAngles"));
		Assert.NotEqual(sheet, g.get("Sparkle", "MeshRenderer.sharedMaterial.mainTextureOffset"));
		Assert.True((bool)g.get("Dialog1", "CUIDialogBox.enabled"));
		g.run("wait 1");
		Assert.False((bool)g.get("Dialog1", "CUIDialogBox.enabled"));
		Assert.True((bool)g.get("Dialog2", "CUIDialogBox.enabled"));
		g.noErrors();
	}
}
