// Clark in tests/scenes/clark/1_Level001.scene: he starts at 0,0 facing +z (W steps along his heading, A/D sideways,
// S back; the arrows turn him). Around him: wall 0,15; box 5,5 over its spawner; pit 5,0; beam -5,5; blocker 0,-10;
// respawn points 0,-5 and -10,-15; exit -10,0; terminal -5,10; Clara 10,-5; elevator -5,-5 to -5,-15; endless spawner -5,-20.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ClarkTests
{
	// boots, plays level 1 and presses the keys a second apart
	static Game play(string keys, bool keepSave = false)
	{
		return press(new Game("clark", keepSave: keepSave).run("wait 12", "key Return", "wait 3"), keys);
	}

	static Game press(Game g, string keys)
	{
		foreach (string k in keys.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			g.run("key " + k, "wait 1");
		return g;
	}

	// the grid cell "x,z" an object stands on, and its height
	static string cell(Game g, string name)
	{
		Vector3 p = (Vector3)g.get(name, "Transform.position");
		return (int)Math.Round(p.x) + "," + (int)Math.Round(p.z);
	}

	static float y(Game g, string name)
	{
		return ((Vector3)g.get(name, "Transform.position")).y;
	}

	static bool grappling(Game g)
	{
		return (bool)g.get("Clark", "ClarkControlBrain.controlGrapple.isGrappling");
	}

	[Theory]
	[InlineData("W", "0,5")]        // one cell, stopped on the grid
	[InlineData("W W W", "0,10")]   // the wall
	[InlineData("W D", "0,5")]      // the box
	[InlineData("D", "0,0")]        // the pit
	[InlineData("S S", "0,-5")]     // the blocker
	public void stepMovesOneCellUnlessSomethingIsAhead(string keys, string at)
	{
		Game g = play(keys);
		Assert.Equal(at, cell(g, "Clark"));
		Assert.Equal(0f, ((Vector3)g.get("Clark", "Transform.position")).z % 5);
		g.noErrors();
	}

	[Fact]
	public void turnChangesHeadingNextStepAndCamera()
	{
		Game g = play("LeftArrow W");
		Assert.Equal(GridDirection.XNegativ, g.get("Clark", "ClarkControlTurret.turretHeading"));
		Assert.Equal("-5,0", cell(g, "Clark"));
		Assert.Equal(270f, ((Vector3)g.get("CameraDolly", "Transform.eulerAngles")).y, 0);
	}

	// grab the box at 5,5 from 0,5 facing +x, then:
	[Theory]
	[InlineData("LeftArrow Space", "0,5", "0,10", false)]  // it turns with him and is put down ahead
	[InlineData("A LeftArrow", "0,10", "5,10", true)]      // a turn that would sweep it into the wall is stopped
	[InlineData("LeftArrow W", "0,5", "0,10", true)]       // a step that would push it into the wall is stopped
	[InlineData("D Space", "0,0", "5,0", true)]            // it is not let go over the pit
	public void grappleCarriesTheBoxWithinItsChecks(string keys, string clark, string box, bool held)
	{
		Game g = play("W RightArrow Space " + keys);
		Assert.Equal(clark, cell(g, "Clark"));
		Assert.Equal(box, cell(g, "Box1"));
		Assert.Equal(held, grappling(g));
		Assert.Equal(held ? 1.9f : 1.3f, y(g, "Box1Lift"), 3);
		g.noErrors();
	}

	[Fact]
	public void claraIsGrappledAndNotLetGo()
	{
		Game g = play("S D RightArrow Space Space");
		Assert.Equal(ClarkControlGrapple.GrappableType.clara, g.get("Clark", "ClarkControlBrain.controlGrapple.grabType"));
		Assert.True(grappling(g));
		Assert.Equal(0.9f, y(g, "Clara"), 3);
	}

	// the hopter flies down x=10 after 4 s; Clark holding the box at 10,5 keeps it out, and the box out of its cell
	[Theory]
	[InlineData("W RightArrow Space W A", "10,10", "5,5")]
	[InlineData("W RightArrow W A", "10,5", "0,10")]
	public void towelsKeepTheHopterAndClarkApart(string keys, string hopter, string clark)
	{
		Game g = play(keys).run("wait 2");
		Assert.Equal(hopter, cell(g, "Hopter"));
		Assert.Equal(clark, cell(g, "Clark"));
	}

	[Fact]
	public void checkpointCapturesClarkAndTheLevel()
	{
		Game g = play("W RightArrow Space D D");
		Assert.Equal(new Vector3(0, 0, -5), g.get("Clark", "GameStateLevelSave.storedClarkPosition"));
		Assert.True((bool)g.get("Clark", "GameStateLevelSave.storedIsGrappling"));
		Assert.Equal(new Vector3(5, 0, -5), g.get("Box1", "ItemBoxStateSave.respawnPosition"));
		Assert.False((bool)g.get("Respawn1", "BoxCollider.enabled"));
		Assert.Equal(0, g.get("Clark", "ClarkControlBrain.narrativeBlock"));
	}

	// checkpoint with the box at 5,-5, walk on, drop it on the way into the beam at -5,5
	[Fact]
	public void beamKillsClarkAndTheCheckpointComesBack()
	{
		Game g = play("W RightArrow Space D D A S A");
		Assert.Equal(1000f, y(g, "ClarkVisuals"), 0);
		Assert.Equal("0,5", cell(g, "Box1"));
		g.run("wait 3");
		Assert.True(g.printed("GUI DrawTexture"));
		Assert.Equal("0,-5", cell(g, "Clark"));
		Assert.Equal(0f, y(g, "ClarkVisuals"));
		Assert.Equal(GridDirection.XPositiv, g.get("Clark", "ClarkControlTurret.turretHeading"));
		Assert.True(grappling(g));
		Assert.Equal("5,-5", cell(g, "Box1"));
		Assert.Equal("5,-5", cell(g, "TowelBox"));
		press(g, "A");
		Assert.Equal("0,0", cell(g, "Clark"));
		g.noErrors();
	}

	[Theory]
	[InlineData(SaveDataType.ManualBinary, "SaveLevel0.csg")]
	[InlineData(SaveDataType.XML, "SaveLevel0.xml")]
	public void quitSavesTheCheckpointAndTheLevelLoadsIt(SaveDataType type, string file)
	{
		Game g = new Game("clark").run("wait 12");
		Common.mainManager.saveType = type;
		press(g.run("key Return", "wait 3"), "W RightArrow Space D D A").run("quit");
		Assert.True(File.Exists(Path.Combine("persistent", file)));
		g = new Game("clark", keepSave: true).run("wait 12");
		Common.mainManager.saveType = type;
		g.run("key Return", "wait 3");
		Assert.Equal("0,-5", cell(g, "Clark"));
		Assert.Equal(90f, ((Vector3)g.get("ClarkTurret", "Transform.eulerAngles")).y, 0);
		Assert.True(grappling(g));
		Assert.Equal("5,-5", cell(g, "Box1"));
		Assert.False((bool)g.get("Respawn1", "BoxCollider.enabled"));
		g.noErrors();
	}

	[Fact]
	public void aTruncatedXmlSaveIsReadAsNoSave()
	{
		Game g = new Game("clark").run("wait 12");
		Directory.CreateDirectory("persistent");
		File.WriteAllText(Path.Combine("persistent", "SaveLevel0.xml"), "<?xml version=\"1.0\"?><LevelSaveData>");
		Common.mainManager.saveType = SaveDataType.XML;
		g.run("key Return", "wait 3");
		Assert.True(g.printed("File reading error!"));
		Assert.Equal("0,0", cell(g, "Clark"));
		g.noErrors();
	}

	// ride the elevator to the second checkpoint and quit; the level loads it, then Clark leaves by the exit
	[Fact]
	public void elevatorAndJuggernautAreSavedAndTheExitDeletesTheSave()
	{
		Game g = play("S A");
		Assert.Equal("LiftFloor", ((Transform)g.get("Clark", "Transform.parent")).name);
		Assert.Equal(1, g.get("Clark", "ClarkControlBrain.elevatorBlock"));
		g.run("wait 2");
		Assert.Equal("-5,-15", cell(g, "TowelSelf"));
		press(g, "A").run("quit");
		g = play("", true);
		Assert.Equal("-10,-15", cell(g, "Clark"));
		Assert.Equal("-5,-15", cell(g, "LiftFloor"));
		Assert.False((bool)g.get("Lift", "BoxCollider.enabled"));
		Assert.Equal("-25,40", cell(g, "Juggernaut"));
		Assert.True((bool)g.get("Juggernaut", "JuggernautControl.completeHit"));
		press(g, "W W W").run("wait 2", "quit");
		Assert.True((bool)g.get("NextMenu", "CUINextMenu.enabled"));
		Assert.False(File.Exists(Path.Combine("persistent", "SaveLevel0.csg")));
		g.noErrors();
	}

	// checkpoint, ride, walk back into the beam: the elevator and the juggernaut go back to the checkpoint
	[Fact]
	public void elevatorAndJuggernautRespawnWithTheCheckpoint()
	{
		Game g = press(play("S A").run("wait 2"), "W W W W");
		Assert.True((bool)g.get("Juggernaut", "JuggernautControl.completeHit"));
		g.run("wait 3");
		Assert.Equal("0,-5", cell(g, "Clark"));
		Assert.Equal("-5,-5", cell(g, "LiftFloor"));
		Assert.True((bool)g.get("Lift", "BoxCollider.enabled"));
		Assert.InRange(((Vector3)g.get("Juggernaut", "Transform.position")).x, -30f, -25.5f);
		Assert.False((bool)g.get("Juggernaut", "JuggernautControl.completeHit"));
		g.noErrors();
	}

	// turned twice, the carried box sweeps through the beam: it drops and its spawner raises it again
	[Fact]
	public void beamDestroysTheBoxAndItsSpawnerRaisesIt()
	{
		Game g = play("W RightArrow Space LeftArrow LeftArrow");
		Assert.False(grappling(g));
		Assert.Equal("5,5", cell(g, "Box1"));
		Assert.True(y(g, "Box1") < 0);
		g.run("wait 3");
		Assert.Equal(0f, y(g, "Box1"));
		Assert.Equal(4f, ((Vector3)g.get("Door1A", "Transform.position")).x, 3);
		g.noErrors();
	}

	[Fact]
	public void endlessSpawnerRaisesANewBoxWhenOneIsCarriedOut()
	{
		Game g = press(play("S A").run("wait 2"), "RightArrow RightArrow Space D").run("wait 3");
		Assert.Equal("-10,-20", cell(g, "Box2"));
		Assert.Equal("-5,-20", cell(g, "BoxTemplate(Clone)"));
		Assert.Equal(0f, y(g, "BoxTemplate(Clone)"));
		// full: carrying the new box out too raises no more
		press(g, "Space A Space A").run("wait 2");
		Assert.Equal("0,-20", cell(g, "BoxTemplate(Clone)"));
		g.noErrors();
	}

	// Space at the terminal: the camera looks at it and back, Clark is driven two cells back, then the cannon hides him
	[Fact]
	public void terminalLooksThenDrivesClarkIntoTheCannon()
	{
		Game g = play("W W LeftArrow").run("key Space", "wait 1.2");
		Assert.Equal("-5,10", cell(g, "CameraFX"));
		Assert.True(g.printed("Played Event"));
		g.run("wait 4");
		Assert.Equal(GridDirection.ZNegativ, g.get("Clark", "ClarkControlTurret.turretHeading"));
		Assert.Equal("0,0", cell(g, "Clark"));
		Assert.Equal(1000f, y(g, "ClarkVisuals"), 0);
		Assert.Equal(0f, y(g, "CannonScene"));
		Assert.False((bool)g.get("Clark", "BoxCollider.enabled"));
		g.noErrors();
	}
}
