/*
 * Walks Clark through the switches scenes with one key per step and checks plates, gates, doors,
 * bridges, beams and the checkpoint by reading component fields by object name. at turns any field
 * into an invariant-culture string, so enum states compare as names such as "open". The save test
 * quits one Game and starts another with keepSave to check restored checkpoint state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The switches in tests/scenes/switches (plates, gates, doors, reset, save) and switches/beams (beams,
// oscillator, duct, performance zone). Clark starts at 0,0,0 facing +z; see the scenes' heads for the layout.
public class SwitchesTests
{
	static Game level(string folder = "switches", bool keepSave = false)
	{
		// After Play, these scenes wait 1.5 seconds before the first key, so every step's timing
		// below counts from there.
		return new Game(folder, keepSave: keepSave).run("wait 12", "key Return", "wait 1.5");
	}

	// one key a step (a move, a turn or the grapple), with the time to finish it
	static Game keys(Game g, params string[] names)
	{
		// Each key gets 0.6 seconds, enough for a move, a turn or the grapple to finish before the
		// next key.
		foreach (string k in names) g.run("key " + k, "wait 0.6");
		return g;
	}

	/// <summary>
	/// With InvariantCulture, a float prints with a dot whatever the machine's culture, and an enum
	/// prints as its name.
	/// </summary>
	static string at(Game g, string name, string path) { return Convert.ToString(g.get(name, path), CultureInfo.InvariantCulture); }
	static bool on(Game g, string name, string path) { return (bool)g.get(name, path); }
	static Vector3 pos(Game g, string name) { return (Vector3)g.get(name, "Transform.position"); }

	[Fact]
	public void platesPowerTheirSwitchablesWhenClarkABoxOrADroneEnters()
	{
		// S then A puts Clark on a plate: Field's collider turns on and Invisible's turns off. W
		// reaches the relay plate, which powers the relay and plays TouchL's sound with its mesh
		// hidden.
		Game g = keys(level(), "S", "A");
		Assert.True(on(g, "Field", "BoxCollider.enabled"));
		Assert.False(on(g, "Invisible", "BoxCollider.enabled"));
		keys(g, "W");
		Assert.True(on(g, "Relay", "SwitchCommandConductor.isPowered"));
		Assert.True(on(g, "TouchL", "AudioSource.isPlaying"));
		Assert.False(on(g, "TouchL", "MeshRenderer.enabled"));
		// Clark carries the box onto the weight, sets it down and walks off: the doors stay open
		keys(g, "D", "D", "Space", "A", "Space", "D", "D");
		Assert.True(on(g, "Weight", "SwitchWeight.objectOnSwitch"));
		Assert.Equal(-3.4f, pos(g, "DoorUp").y, 1);
		Assert.True(on(g, "GateOut", "SwitchCommandConductor.isPowered"));
		g.noErrors();
	}

	[Theory]
	[InlineData("A", "D", "TouchL", "SwitchTouchOne", "connected")]
	[InlineData("W", "S", "Weight", "SwitchWeight", "disconnected")]
	[InlineData("D", "A", "Near", "SwitchWeight", "disconnected")]
	public void aTouchPlateLatchesAndAWeightHoldsOnlyWhileWeighedDown(string onto, string off, string plate, string type, string after)
	{
		// A touch plate stays connected after Clark steps off, while a weight plate goes back to
		// disconnected: TouchL ends connected, but Weight and Near end disconnected.
		Game g = keys(level(), onto);
		Assert.Equal("connected", at(g, plate, type + ".switchState"));
		keys(g, off);
		Assert.Equal(after, at(g, plate, type + ".switchState"));
	}

	[Fact]
	public void theGroundDuctFeedsTheEmitterOfTheBoxSetIntoIt()
	{
		// Clark turns, grabs the box, turns and sets it into the duct: the emitter fires with its
		// bullet at z -405. Picking the box up again and turning unpowers it.
		Game g = keys(level("switches/beams"), "LeftArrow", "Space", "LeftArrow", "Space");
		Assert.True(on(g, "BoxGunLift", "BeamEmitterControl.enabled"));
		Assert.Equal(-405f, pos(g, "BoxGunBullet").z, 1);
		keys(g, "Space", "RightArrow");
		Assert.False(on(g, "BoxGunLift", "SwitchableBeamEmitter.isPowered"));
	}

	[Fact]
	public void theRelayPassesPowerOnAndTheAndGateOpensOnlyWithAllItsInputs()
	{
		// One A powers one of the AND gate's inputs and the door stays closed; the second A powers
		// the other, and with two inputs on it opens.
		Game g = keys(level(), "A");
		Assert.Equal(1, g.get("And", "SwitchCommandAccumulator.powerInputsOn"));
		Assert.Equal("closed", at(g, "DoorAnd", "SwitchableDoorSlideUp.doorState"));
		keys(g, "A");
		Assert.Equal(2, g.get("And", "SwitchCommandAccumulator.powerInputsOn"));
		Assert.Equal("open", at(g, "DoorAnd", "SwitchableDoorSlideUp.doorState"));
	}

	[Fact]
	public void theOscillatorPowersItsConductorsInTurnWithItsFloorSignals()
	{
		Game g = level("switches/beams");
		// Each sample adds C0's and C90's power flags joined, such as "TrueFalse", plus "A" or "B"
		// when a floor signal is down at y 0. With ordinal order the set sorts A, B, F…, T…, and
		// "TrueTrue" must never show up.
		SortedSet<string> seen = new SortedSet<string>(StringComparer.Ordinal);
		for (int i = 0; i < 20; i++)
		{
			g.run("wait 0.25");
			seen.Add(at(g, "C0", "SwitchCommandConductor.isPowered") + at(g, "C90", "SwitchCommandConductor.isPowered"));
			if (pos(g, "SigA").y == 0) seen.Add("A");
			if (pos(g, "SigB").y == 0) seen.Add("B");
		}
		Assert.Equal(new[] { "A", "B", "FalseFalse", "FalseTrue", "TrueFalse" }, seen);
	}

	[Fact]
	public void aBeamPassesThePortalsAndTheBenderToTheReceiverUntilABoxOrAnUnpoweredPortalStopsIt()
	{
		Game g = level("switches/beams");
		Assert.Equal("open", at(g, "DoorB", "SwitchableDoorSlideUp.doorState"));
		keys(g, "RightArrow", "Space", "W").run("wait 0.5");
		Assert.Equal("closed", at(g, "DoorB", "SwitchableDoorSlideUp.doorState"));
		Assert.Equal(2f, pos(g, "BendBullet").z, 1);
		Assert.True(on(g, "BendBullet", "MeshRenderer.enabled"));
		keys(g, "S").run("wait 0.5");
		Assert.Equal("open", at(g, "DoorB", "SwitchableDoorSlideUp.doorState"));
		// the box set down, Clark walks onto the invisible trigger that switches PortalB off
		keys(g, "Space", "D", "S");
		Assert.False(on(g, "PBOut", "BeamEmitterControl.enabled"));
		Assert.Equal("closed", at(g, "DoorB", "SwitchableDoorSlideUp.doorState"));
		g.noErrors();
	}

	[Fact]
	public void theCartMovesTheTurretTurnsAndTheChargerFiresWhatItCharged()
	{
		// Standing on the charger's cell charges it above 0.2 without firing; S releases it, and
		// it fires.
		Game g = keys(level("switches/beams"), "W").run("wait 0.5");
		Assert.True((float)g.get("Charger", "SwitchableBeamEmitterCharger.chargeLevel") > 0.2f);
		Assert.False(on(g, "Charger", "BeamEmitterControl.enabled"));
		keys(g, "S");
		Assert.True(on(g, "Charger", "BeamEmitterControl.enabled"));
		// Sixteen samples 0.5 seconds apart, with cart z and turret yaw rounded: the cart must
		// range from 1 or less to between 9 and 10, and the turret must reach 90 and 180, by which
		// time the charger has stopped firing.
		SortedSet<float> cart = new SortedSet<float>(), turret = new SortedSet<float>();
		for (int i = 0; i < 16; i++)
		{
			g.run("wait 0.5");
			cart.Add((float)Math.Round(pos(g, "Cart").z));
			turret.Add((float)Math.Round(((Vector3)g.get("Turret", "Transform.eulerAngles")).y));
		}
		Assert.True(cart.Min <= 1 && cart.Max >= 9 && cart.Max <= 10, string.Join(" ", cart));
		Assert.Contains(90f, turret);
		Assert.Contains(180f, turret);
		Assert.False(on(g, "Charger", "BeamEmitterControl.enabled"));
	}

	[Fact]
	public void theWeightOpensAndClosesEveryKindOfDoorAndBridge()
	{
		// On the weight every door and bridge is open and none of their blockers stops Clark; off
		// it, all are closed and blocking, and the folding bridge is pitched to 90.
		Game g = keys(level(), "W").run("wait 1");
		doors(g, "open", false);
		keys(g, "S").run("wait 1");
		doors(g, "closed", true);
		Assert.Equal(90f, ((Vector3)g.get("BridgeFold", "Transform.eulerAngles")).x, 1);
	}

	// each door and bridge on the weight: its state and whether its blocker stops Clark
	static void doors(Game g, string state, bool blocks)
	{
		// Each entry is the object, the middle of its state field's name, and its blocker: for
		// example, "DoorUp DoorSlideUp.door DoorUp" reads SwitchableDoorSlideUp.doorState on
		// DoorUp and BoxCollider.enabled on DoorUp.
		foreach (string d in new[] { "DoorUp DoorSlideUp.door DoorUp", "DoorSide DoorSlideSide.door SideR", "Tunnel DoorTunnelBlock.door TunnelBlade",
			"BridgeFold BridgeRaise.bridge FoldBlock", "BridgeMove BridgeRaise.bridge MoveBlock", "BridgeExt BridgeExtend.bridge ExtBlock",
			"Barrier DroneBarrier.barrier BarrierBlock" })
		{
			string[] p = d.Split(' ');
			Assert.Equal(state, at(g, p[0], "Switchable" + p[1] + "State"));
			Assert.Equal(blocks, on(g, p[2], "BoxCollider.enabled"));
		}
	}

	[Theory]
	[InlineData("W", "D", "DoorUp", "SwitchableDoorSlideUp", "DoorUp", "(0.0, 0.0, 10.0)")]
	[InlineData("A", "A", "DoorSide", "SwitchableDoorSlideSide", "SideR", "(1.0, 0.0, 0.0)")]
	public void aDoorDoesNotCloseOnWhatStandsInItAndClosesWhenItLeaves(string into, string outOf, string door, string type, string blade, string closed)
	{
		// Clark powers the weight and steps into the doorway, so the door is closing but its blade
		// has not reached its closed position; a second after he steps out it is closed there.
		Game g = keys(level(), "W", into);
		Assert.Equal("closing", at(g, door, type + ".doorState"));
		Assert.NotEqual(closed, at(g, blade, "Transform.localPosition"));
		keys(g, outOf).run("wait 1");
		Assert.Equal("closed", at(g, door, type + ".doorState"));
		Assert.Equal(closed, at(g, blade, "Transform.localPosition"));
	}

	[Theory]
	[InlineData("BridgeFold", "SwitchableBridgeRaise")]
	[InlineData("BridgeExt", "SwitchableBridgeExtend")]
	public void aSignalThatComesWhileABridgeMovesIsCarriedOutAfter(string bridge, string type)
	{
		// The weight is left 0.45 seconds after stepping on, so the bridge is still opening when
		// the close signal comes; it is kept in cachedBridgeStatus and carried out within two
		// seconds.
		Game g = level().run("key W", "wait 0.45", "key S", "wait 0.4");
		Assert.Equal("opening", at(g, bridge, type + ".bridgeState"));
		Assert.Equal("closed", at(g, bridge, type + ".cachedBridgeStatus"));
		g.run("wait 2");
		Assert.Equal("closed", at(g, bridge, type + ".bridgeState"));
		Assert.Equal(90f, ((Vector3)g.get(bridge, "Transform.eulerAngles")).x, 1);
	}

	[Fact]
	public void atARespawnTheSwitchesReturnToTheirCheckpointState()
	{
		// TouchL latched, the checkpoint at 0,-5, then TouchR opens the AND door; then into the beam at z=-10
		Game g = keys(level(), "A", "D", "S", "W", "A", "A");
		// S, S walks into the beam at z=-10; four seconds later the respawn has put Clark at the
		// checkpoint, with TouchL still latched, TouchR released, one AND input and the door down
		// at y 0.
		Assert.Equal("open", at(g, "DoorAnd", "SwitchableDoorSlideUp.doorState"));
		keys(g, "S", "S").run("wait 4");
		Assert.Equal(new Vector3(0, 0, -5), pos(g, "Clark"));
		Assert.True(on(g, "TouchL", "SwitchTouchOne.connecting"));
		Assert.False(on(g, "TouchR", "SwitchTouchOne.connecting"));
		Assert.Equal(1, g.get("And", "SwitchCommandAccumulator.powerInputsOn"));
		Assert.Equal(0f, pos(g, "DoorAnd").y);
		g.noErrors();
	}

	[Fact]
	public void theCheckpointStateGoesIntoTheSaveFileAndComesBack()
	{
		// The game quits right after the checkpoint at (0, 0, -5); the new game must place Clark
		// there with TouchL latched, the relay powered and one AND input.
		keys(level(), "A", "D", "S").run("quit");
		Game g = level(keepSave: true);
		Assert.Equal(new Vector3(0, 0, -5), pos(g, "Clark"));
		Assert.True(on(g, "TouchL", "SwitchTouchOne.connecting"));
		Assert.True(on(g, "Relay", "SwitchCommandConductor.isPowered"));
		Assert.Equal(1, g.get("And", "SwitchCommandAccumulator.powerInputsOn"));
		g.noErrors();
	}

	[Fact]
	public void leavingThePerformanceZoneWestwardsTurnsItsBehavioursOnAndEastwardsOff()
	{
		// Leaving the zone west (W, A, A) turns on the texture animator and the wheel, whose angle
		// changes within 0.2 seconds; D, D back east turns both off.
		Game g = keys(level("switches/beams"), "W", "A", "A");
		float turn = ((Vector3)g.get("Wheel", "Transform.eulerAngles")).z;
		Assert.True(on(g, "TexAnim", "UtilityTextureAnimator.enabled"));
		g.run("wait 0.2");
		Assert.NotEqual(turn, ((Vector3)g.get("Wheel", "Transform.eulerAngles")).z);
		keys(g, "D", "D");
		Assert.False(on(g, "Wheel", "MachineryWheelRotation.enabled"));
		Assert.False(on(g, "TexAnim", "UtilityTextureAnimator.enabled"));
	}
}
