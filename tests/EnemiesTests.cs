// Enemies (tests/scenes/enemies/1_Level001.scene): Clark at 0,0 facing +z; the hunter tank at 20,20 sees him at 0,10;
// the railer at -25,0; the hoverbot below at -15,-20 with its alarm at 0,-10; the fatty at -40,5; the patroller in a
// corridor of pits at x=-40; the narrated tank at -25,-30, whose timeline starts at 5,0.
using System;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	static Game level(params string[] commands)
	{
		return new Game("enemies").run("wait 12", "key Return", "wait 1").run(commands);
	}

	static EnemyPatternHeart heart(string name)
	{
		return Host.find(name).GetComponent<EnemyPatternHeart>();
	}

	static EnemyMode mode(string name)
	{
		return heart(name).strategicData.mode;
	}

	static Vector3 at(string name)
	{
		return Host.find(name).transform.position;
	}

	static float yaw(string name)
	{
		// Rounds so a yaw of 179.99 still compares equal to 180.
		return (float)Math.Round(Host.find(name).transform.eulerAngles.y);
	}

	static bool shows(string name)
	{
		return Host.find(name).GetComponent<Renderer>().enabled;
	}

	// job 1: each kind's heart builds its parts and starts in its initial mode
	[Fact]
	public void eachKindAssemblesAndStartsInItsMode()
	{
		Game g = level();
		string[] expected = {
			"Tank TankControlBase TankControlTurret TankControlWeapon EnemyControlTactics null Guard",
			"Railer TankControlBase TankControlTurret TankControlWeapon TankControlTacticsRail null Guard",
			"Hover HoverControlBase HoverControlTurret HoverControlWeapon EnemyControlTactics EnemyPatternFly Below",
			"Fatty null null HoverControlWeapon null null Guard",
			"Patroller TankControlBase TankControlTurret TankControlWeapon EnemyControlTactics null Patrol",
			"Narr TankControlBase TankControlTurret TankControlWeapon EnemyControlTactics null Narrated" };
		foreach (string line in expected)
		{
			string name = line.Split(' ')[0];
			EnemyPatternHeart h = heart(name);
			object[] parts = { h.baseControl, h.turretControl, h.weaponControl, h.tacticsControl, h.flyControl, h.strategicData.mode };
			// Each part shows as "null", an enum name or a component type name. Since the line
			// starts with the name, one string compare checks every part and the mode.
			Assert.Equal(line, name + " " + string.Join(" ", Array.ConvertAll(parts, p => p == null ? "null" : p is Enum ? p.ToString() : p.GetType().Name)));
		}
		// The hoverbot starts 20 below the floor, in its Below mode.
		Assert.Equal(-20f, at("HoverSpace").y);
		g.noErrors();
	}

	// job 2: the fatty (simple brain) kills on sight and guards again when Clark is out of range; the patroller sees him
	// but cannot reach him: Kill, Search, then Randomly (trapped), and after its cool-down Patrol again
	[Fact]
	public void seeingClarkStartsTheHuntAndLosingHimEndsIt()
	{
		Game g = level("key A", "wait 2");
		Assert.Equal(EnemyMode.Kill, mode("Fatty"));
		Assert.True(shows("FattyGun"));
		Assert.Equal(EnemyMode.Randomly, mode("Patroller"));
		Assert.True(heart("Patroller").strategicData.enemyTrapped);
		g.run("key D", "wait 0.5");
		Assert.Equal(EnemyMode.Guard, mode("Fatty"));
		Assert.False(shows("FattyGun"));
		Assert.Equal(EnemyMode.Randomly, mode("Patroller"));
		g.run("wait 3.5");
		Assert.Equal(EnemyMode.Patrol, mode("Patroller"));
		g.noErrors();
	}

	// job 3: the railer shadows Clark along z; the hunter sees him at 0,10, turns its chassis to -z before it leaves
	// its axis and drives to the corner 20,10 in line with him
	[Fact]
	public void theTankTurnsItsChassisThenDrivesInLineAndTheRailerShadowsClark()
	{
		Game g = level("key W", "wait 1");
		// Assert.Equal on Vector3 uses the stub's ==, so positions pass within about 1e-5 (square
		// root of the 1e-10 squared-distance tolerance).
		Assert.Equal(new Vector3(-25, 0, 5), at("Railer"));
		Assert.Equal(EnemyMode.Guard, mode("Tank"));
		g.run("key W", "wait 1.6");
		Assert.Equal(EnemyMode.Kill, mode("Tank"));
		Assert.True(shows("TankTurret"));
		Assert.Equal(new Vector3(20, 0, 20), at("Tank"));
		// A yaw of 180 faces -z; this is checked before the tank has left 20,20.
		Assert.Equal(180f, yaw("TankBase"));
		g.run("wait 1.5");
		Assert.Equal(new Vector3(20, 0, 10), at("Tank"));
		Assert.Equal(new Vector3(-25, 0, 10), at("Railer"));
		g.noErrors();
	}

	// job 4: the patroller walks its waypoints 2, 1, 0, 1, 2... (PingPong) and scans 60 degrees at the first one
	[Fact]
	public void thePatrollerWalksItsRouteAndScansAtItsWaypoint()
	{
		Game g = level();
		string route = "";
		bool scanned = false;
		for (int i = 0; i < 60; i++)
		{
			g.run("wait 0.1");
			// An index is added only when it changes, so the 60 samples over 6 s collapse to the
			// visits: 2,1,0,1,2,1,0.
			string index = Host.format(g.get("Patroller", "TankControlHeart.tacticsControl.tacticsWaypoint.currentWaypointIndex"));
			if (!route.EndsWith(index)) route += index;
			// Counts as a scan only while standing on the waypoint row z = -5 with the head within
			// 1 degree of 60.
			scanned |= at("Patroller").z == -5 && Mathf.Abs(Host.find("PatHead").transform.localEulerAngles.y - 60) < 1;
		}
		Assert.Equal("2101210", route);
		Assert.True(scanned);
		Assert.Equal(EnemyMode.Patrol, mode("Patroller"));
		g.noErrors();
	}

	// job 5: the turret turns in quarter steps, and once it stands toward Clark the beam hits and kills him
	[Fact]
	public void theTurretTurnsInQuarterStepsAndTheBeamKillsClark()
	{
		Game g = level("key W", "wait 0.5", "key W", "wait 1.6");
		// Turning from 180 to 270 in the next 2.1 s is one quarter step of 90 degrees; the beam
		// stays off until then.
		Assert.Equal(180f, yaw("TankTurret"));
		Assert.False(Host.find("Tank").GetComponent<BeamEmitterControl>().enabled);
		g.run("wait 2.1");
		Assert.Equal(270f, yaw("TankTurret"));
		Assert.True(Host.find("Tank").GetComponent<BeamEmitterControl>().enabled);
		Assert.Equal(new Vector3(2, 1.5f, 10), at("TankBullet"));
		g.run("wait 0.5");
		Assert.Equal(1000f, at("ClarkVisuals").y);
		g.run("wait 3");
		Assert.Equal(Vector3.zero, at("ClarkVisuals"));
		Assert.Equal(EnemyMode.Guard, mode("Tank"));
		g.noErrors();
	}

	// job 6: Clark near the alarm: the hoverbot below rises, hunts him in Kill and shoots him
	[Fact]
	public void theAlarmRaisesTheHoverbotWhichHuntsClark()
	{
		Game g = level("key S", "wait 0.5");
		Assert.True(heart("Hover").flyControl.alert);
		// Strictly between the start at -20 and the floor at 0, so the hoverbot is still rising
		// but has begun.
		Assert.InRange(at("HoverSpace").y, -19f, -1f);
		Assert.Equal(EnemyMode.Below, mode("Hover"));
		g.run("wait 2");
		// Once it reaches 0 it leaves Below for Kill.
		Assert.Equal(0f, at("HoverSpace").y);
		Assert.Equal(EnemyMode.Kill, mode("Hover"));
		g.run("wait 0.5");
		Assert.True(at("Hover").x > -15);
		Assert.Equal(1000f, at("ClarkVisuals").y);
		g.noErrors();
	}

	// job 7: the narrated tank's beam drains the railer's shield, it recharges between the bursts; at zero the railer
	// leaves the scene and its dead timeline plays
	[Fact]
	public void aBeamHeldOnAnEnemyDrainsItsShieldUntilItExplodes()
	{
		Game g = level("key D", "wait 2.5");
		float hit = (float)g.get("RailBody", "EnemyPatternDamage.hitPoints");
		// Drained but not destroyed; the next reading being higher shows recharge between bursts.
		Assert.InRange(hit, 1f, 99f);
		g.run("wait 0.5");
		Assert.True((float)g.get("RailBody", "EnemyPatternDamage.hitPoints") > hit);
		Assert.False(g.printed("Played Event"));
		g.run("wait 3");
		Assert.Equal(new Vector3(0, 1000, 0), at("Railer"));
		Assert.Equal(EnemyMode.Off, mode("Railer"));
		Assert.True(g.printed("Played Event"));
		g.noErrors();
	}

	// job 8: the killed railer comes back when Clark respawns; the hunter, which passed its respawn trigger, comes back
	// there facing -z; the level save keeps that, and the narrated tank's first respawn mode, for the next start
	[Fact]
	public void killedEnemiesComeBackAtRespawnAndTheSaveKeepsModeAndHeading()
	{
		Game g = level("key D", "wait 6", "key A", "wait 0.5", "key W", "wait 0.5", "key W", "wait 7");
		Assert.Equal(new Vector3(-25, 0, 0), at("Railer"));
		Assert.Equal(EnemyMode.Guard, mode("Railer"));
		Assert.Equal(new Vector3(20, 0, 15), at("Tank"));
		Assert.Equal(180f, yaw("TankBase"));
		g.run("quit");
		g = new Game("enemies", keepSave: true).run("wait 12", "key Return", "wait 1");
		Assert.Equal(new Vector3(20, 0, 15), at("Tank"));
		Assert.Equal(180f, yaw("TankBase"));
		Assert.Equal(EnemyMode.Guard, mode("Narr"));
		g.noErrors();
	}

	// job 9: stepping right of Clark starts the timeline: the narrated tank talks (head animation), moves a cell,
	// fires, turns and is handed to its AI on guard
	[Fact]
	public void aTimelineDrivesTheNarratedTank()
	{
		Game g = level("key D", "wait 0.5");
		Assert.Equal(EnemyMode.Narrated, mode("Narr"));
		Assert.Equal(NPCNarrativeBehaviour.Talk, g.get("Narr", "TankControlBrain.narrativeBehaviour"));
		Assert.True(Host.find("NarrTurret").GetComponent<Animation>().isPlaying);
		g.run("wait 1.5");
		Assert.Equal(new Vector3(-25, 0, -25), at("Narr"));
		Assert.True(Host.find("Narr").GetComponent<BeamEmitterControl>().enabled);
		g.run("wait 6");
		Assert.Equal(270f, yaw("NarrTurret"));
		Assert.Equal(EnemyMode.Guard, mode("Narr"));
		g.noErrors();
	}

	// rules: the simple brain (fatty) goes Guard <-> Kill by sight within alert range; the pattern brain (tank) turns
	// Guard/Patrol into Kill on sight and keeps Kill when it loses him
	[Theory]
	[InlineData("Fatty", EnemyMode.Guard, true, true, EnemyMode.Kill)]
	[InlineData("Fatty", EnemyMode.Kill, false, true, EnemyMode.Guard)]
	[InlineData("Fatty", EnemyMode.Kill, true, false, EnemyMode.Guard)]
	[InlineData("Tank", EnemyMode.Patrol, true, true, EnemyMode.Kill)]
	[InlineData("Tank", EnemyMode.Guard, true, false, EnemyMode.Guard)]
	[InlineData("Tank", EnemyMode.Kill, false, false, EnemyMode.Kill)]
	public void brainModes(string name, EnemyMode from, bool visible, bool alertRange, EnemyMode to)
	{
		level();
		EnemyStrategicData d = heart(name).strategicData;
		// The data is set by hand and one heartBeat runs, so only one decision step of the brain
		// is tested.
		d.mode = from;
		d.targetVisible = visible;
		d.targetAlertRange = alertRange;
		heart(name).brainControl.heartBeat();
		Assert.Equal(to, d.mode);
	}

	// rules: the tactics leave Kill for Search when no lane leads to Clark, Search for Randomly (trapped) when no trace
	// point can be reached, come back to Kill from Search over a clear lane, and patrol randomly without waypoints
	[Theory]
	[InlineData("Tank", EnemyMode.Kill, 20, 20, 0, 10, EnemyMode.Kill)]
	[InlineData("Tank", EnemyMode.Search, 20, 10, 0, 10, EnemyMode.Kill)]
	[InlineData("Tank", EnemyMode.Patrol, 20, 20, 0, 0, EnemyMode.Randomly)]
	[InlineData("Patroller", EnemyMode.Kill, -40, -5, -5, 0, EnemyMode.Randomly)]
	public void tacticsModes(string name, EnemyMode from, float x, float z, float clarkX, float clarkZ, EnemyMode to)
	{
		level();
		EnemyStrategicData d = heart(name).strategicData;
		d.mode = from;
		// With baseReady set, the tactics decide on this beat; the base destination stands in for
		// the enemy's cell and Common.clarkDest for Clark's.
		d.baseReady = true;
		d.baseDestX = x;
		d.baseDestZ = z;
		Common.clarkDestX = clarkX;
		Common.clarkDestZ = clarkZ;
		heart(name).tacticsControl.heartBeat();
		Assert.Equal(to, d.mode);
		// Only the patroller, boxed in by pits, may end up trapped.
		Assert.Equal(name == "Patroller", d.enemyTrapped);
	}

	// rules: the corner lanes: a corner whose fire lane a wall blocks loses; a tie goes to the chassis' axis and the
	// longer lane; in line with Clark the tank heads straight at him; a flank cut by a pit ends on the cell before it;
	// boxed in by pits there is no corner (y 1000)
	[Theory]
	[InlineData(0, 10, 20, 20, 20, 0, 10)]
	[InlineData(10, 10, 20, 20, 10, 0, 20)]
	[InlineData(20, 0, 20, 20, 20, 0, 0)]
	[InlineData(-5, 0, -40, -15, -40, 0, -5)]
	[InlineData(-5, 0, -40, -5, 0, 1000, 0)]
	public void cornerChoice(float clarkX, float clarkZ, float x, float z, float toX, float toY, float toZ)
	{
		level();
		Host.find("Patroller").transform.position = at("Hide"); // out of its corridor
		AITacticCornerLanes lanes = new AITacticCornerLanes(heart("Tank"));
		Vector3 to = lanes.findDestination(new Vector3(clarkX, 0, clarkZ), new Vector3(x, 0, z), TacticalMode.Attack);
		// Example: Clark at 0,10 and the tank at 20,20 gives the corner 20,0,10, on the tank's
		// axis and in Clark's row.
		Assert.Equal(new Vector3(toX, toY, toZ), to);
	}

	// rules: the next waypoint after waypoint 0 in each mode (Randomly: one in line, never the same twice running)
	[Theory]
	[InlineData(WaypointMode.Loop, "^1201$")]
	[InlineData(WaypointMode.PingPong, "^1210$")]
	[InlineData(WaypointMode.Randomly, "^(?!.*(.)\\1)[012]{4}$")]
	public void waypointModes(WaypointMode waypointMode, string route)
	{
		level();
		AIHelperWaypoints helper = Host.find("PatRoute").GetComponent<AIHelperWaypoints>();
		helper.waypointMode = waypointMode;
		helper.waypointDirection = WaypointDirection.HigherNumber;
		Host.find("Patroller").transform.position = at("WP1"); // standing on waypoint 0, as when it picks the next
		int index = 0;
		string visited = "";
		for (int i = 0; i < 4; i++)
		{
			// index is updated in place, and each call starts from the previous answer.
			helper.getNextWaypoint(Vector3.zero, ref index, true);
			visited += index;
		}
		Assert.Matches(route, visited);
	}

	// rules: the shield drains 40 a second while a bullet stays in the trigger and recharges 60 a second after it leaves
	[Theory]
	[InlineData(1f, 0f, 60f)]
	[InlineData(1f, 1f, 100f)]
	public void shieldDrainsAndRecharges(float hold, float rest, float hitPoints)
	{
		// From a full 100: holding 1 s drains 40 to 60, and resting 1 s adds 60, which would give
		// 120 but ends at 100.
		Game g = level();
		Transform bullet = Host.find("NarrBullet").transform;
		// The same offset as the tank's beam hit (2 ahead, 1.5 up) puts the bullet inside the
		// railer's trigger.
		bullet.position = at("Railer") + new Vector3(0, 1.5f, -2);
		g.run("wait " + hold);
		bullet.position = at("Hide");
		g.run("wait " + rest);
		// Frame timing makes the drain and recharge inexact, so a range of ±1 is allowed.
		Assert.InRange((float)g.get("RailBody", "EnemyPatternDamage.hitPoints"), hitPoints - 1, hitPoints + 1);
	}

	// rules: a killed enemy comes back at a respawn unless doRespawn is off
	[Theory]
	[InlineData(true, 0f)]
	[InlineData(false, 1000f)]
	public void respawnUnlessOff(bool doRespawn, float y)
	{
		level();
		// The railer is removed first so respawn has something to bring back; with doRespawn off
		// it stays at y 1000.
		heart("Railer").brainControl.removeFromScene();
		heart("Railer").doRespawn = doRespawn;
		heart("Railer").respawn();
		Assert.Equal(y, at("Railer").y);
	}

	// rules: the level save's codes for the respawn mode and headings, and back (Off is saved as Idle)
	[Theory]
	[InlineData(EnemyMode.Kill, 1, EnemyMode.Kill, GridDirection.XPositiv, 2)]
	[InlineData(EnemyMode.Off, 0, EnemyMode.Idle, GridDirection.ZPositiv, 1)]
	public void saveCodes(EnemyMode respawnMode, int modeCode, EnemyMode restored, GridDirection heading, int headingCode)
	{
		Game g = level();
		LevelSaveData data = (LevelSaveData)g.get("Clark", "GameStateLevelSave.data");
		EnemySaveData save = Host.find("Tank").GetComponent<EnemySaveData>();
		save.respawnMode = respawnMode;
		save.baseRespwanHeading = heading;
		save.turretRespawnHeading = heading;
		// Slot 0 holds the codes: Kill is 1 and Off is 0; heading XPositiv is 2 and ZPositiv is 1.
		save.translateToFileData(data, 0);
		Assert.Equal(new[] { modeCode, headingCode, headingCode }, new[] { data.enemiesModeInt[0], data.enemiesBaseHeadingInt[0], data.enemiesTurretHeadingInt[0] });
		// Both fields are reset to None first, so the asserts below can only pass if the restore
		// wrote them.
		save.respawnMode = EnemyMode.None;
		save.baseRespwanHeading = GridDirection.None;
		save.restoreFromFileData(data, 0);
		Assert.Equal(restored, save.respawnMode);
		Assert.Equal(heading, save.baseRespwanHeading);
	}
}
