/*
 * Checks how keys, the mouse, touches and game pads reach the menus and Clark in the input test
 * scenes, and how ControlFreak picks a pad's key map. Tests send key, axis, joystick, touch and
 * drag commands through a Game. They then read Clark's position, turret yaw, grapple state and the
 * pause menu through Host paths, or query ControlFreak's static state directly. level waits for
 * boot and can plug in a pad. It then starts the level with Return, or with a touch on Android,
 * and waits six seconds.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class InputTests
{
	// level 1 of tests/scenes/input: Clark at 0,0,0 facing +z, a box at 5,0,5
	static Game level(string pad = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string main = null)
	{
		// main adds members to the boot scene's CUIManagerMain, such as targetDevice and windows.
		Game g = new Game("input", platform, main: main).run("wait 11");
		// The pad is plugged in and two frames pass before the press that starts the level.
		if (pad != null) g.run("joystick " + pad, "frames 2");
		return g.run(platform == RuntimePlatform.Android ? "touch 640 630" : "key Return", "wait 6");
	}

	static object pos(Game g, string name = "Clark") { return g.get(name, "Transform.position"); }
	/// <summary>
	/// eulerAngles.y is in degrees from 0 to 360. Callers compare it with precision 1, which rounds
	/// to one decimal place, not a tolerance of one degree.
	/// </summary>
	static float turret(Game g) { return ((Vector3)g.get("ClarkTurret", "Transform.eulerAngles")).y; }
	static bool grappling(Game g) { return (bool)g.get("Clark", "ClarkControlBrain.controlGrapple.isGrappling"); }
	static bool paused(Game g) { return (bool)g.get("GameMenu", "CUIGameMenu.enabled"); }

	static ControllerMapType padMap()
	{
		// maps is a private static field, so it is read by reflection. Element 0 is the first pad,
		// and an empty or null array makes this throw.
		FieldInfo f = typeof(ControlFreak).GetField("maps", BindingFlags.NonPublic | BindingFlags.Static);
		return ((Map_CommonController[])f.GetValue(null))[0].GetControllerType();
	}

	[Fact]
	public void keysAndMouseDriveMenusAndClark()
	{
		Game g = new Game("input").run("wait 11", "key DownArrow", "frames 2", "key UpArrow", "frames 2", "key Return", "wait 6");
		Assert.Equal("Level001", Application.loadedLevelName);
		// W and S cancel each other, so only D's step is left: 0,0,0 to 0,0,5, back to 0,0,0, then
		// to 5,0,0.
		g.run("key W", "wait 1", "key S", "wait 1", "key D", "wait 1");
		Assert.Equal(new Vector3(5, 0, 0), pos(g));
		g.run("key Space", "wait 2");
		Assert.True(grappling(g));
		g.run("key Space", "wait 2", "key RightArrow", "wait 2", "key W", "wait 2");
		Assert.Equal(new Vector3(10, 0, 0), pos(g));
		g.run("key Escape", "wait 2");
		Assert.True(paused(g));
		g.run("key Escape", "wait 2");
		Assert.False(paused(g));
		g.noErrors();

		// on a PC the finger is the mouse: a click on the main menu's Levels button
		g = new Game("input").run("wait 11", "touch 640 524", "wait 2");
		Assert.True((bool)g.get("LevelMenuA", "CUILevelMenu.enabled"));
	}

	[Fact]
	public void aPadIsPluggedInDrivesMenusAndClarkAndIsUnplugged()
	{
		Game g = new Game("input").run("wait 11", "joystick Xbox 360 Controller", "frames 2");
		Assert.Equal(InputDevice.Controller, Common.inputDevice);
		// Plugging in a pad switches Common.inputDevice to Controller, and the HUD's first sprite
		// area to its pad texture.
		Assert.Equal("MMenuUp_Y.png", ((CUISpriteArea[])g.get("HudMenu", "CUIHudMenu.spriteAreas"))[0].upTexture);
		g.run("key Joystick1Button0", "wait 6");
		Assert.Equal("Level001", Application.loadedLevelName);
		// Axis 5 is held at 1 for three frames and then set to 0, which gives one press and one
		// release from an axis.
		g.run("axis Joy1 Axis 5 1", "frames 3", "axis Joy1 Axis 5 0", "wait 2", "key Joystick1Button0", "wait 2");
		Assert.Equal(new Vector3(5, 0, 0), pos(g));
		Assert.True(grappling(g));
		g.run("key Joystick1Button7", "wait 2", "axis Joy1 Axis 8 1", "frames 3", "axis Joy1 Axis 8 0", "wait 2");
		Assert.False(grappling(g));
		Assert.Equal(90f, turret(g), 1);
		g.run("key Joystick1Button11", "wait 2");
		Assert.True(paused(g));
		g.run("key Joystick1Button1", "wait 2");
		Assert.False(paused(g));
		// "joystick -" unplugs the pad, so input falls back to MouseKey and W moves Clark again.
		g.run("joystick -", "frames 2", "key W", "wait 2");
		Assert.Equal(InputDevice.MouseKey, Common.inputDevice);
		Assert.Equal(new Vector3(10, 0, 0), pos(g));
		g.noErrors();
	}

	// an OUYA pad on Windows 8 (as on OSX, or Android outside the OUYA): no right stick, its triggers are axes
	[Fact]
	public void anOuyaPadOnTheGenericMapStepsGrapplesTurnsAndPauses()
	{
		Game g = level("OUYA Game Controller", RuntimePlatform.WindowsPlayer, "targetDevice=Console windows=Win8");
		Assert.Equal(ControllerMapType.GENERIC_OuyaController, padMap());
		g.run("key Joystick1Button10", "wait 1", "key Joystick1Button0", "wait 1");
		Assert.Equal(new Vector3(5, 0, 0), pos(g));
		Assert.True(grappling(g));
		// Axis 5 goes to 1 and then to -1 with no zero between, and the turret still ends at 90
		// degrees.
		g.run("axis Joy1 Axis 5 1", "frames 3", "axis Joy1 Axis 5 -1", "wait 2");
		Assert.Equal(90f, turret(g), 1);
		g.run("key Joystick1Button9", "wait 2");
		Assert.True(paused(g));
		g.noErrors();
	}

	[Fact]
	public void touchesOnTheHudDriveClark()
	{
		Game g = level(null, RuntimePlatform.Android, "targetDevice=Mobile");
		Assert.Equal("Level001", Application.loadedLevelName);
		g.run("touch 300 230 3", "wait 2", "touch 1126 179 3", "wait 2");
		Assert.Equal(new Vector3(5, 0, 0), pos(g));
		Assert.True(grappling(g));
		g.run("drag 880 150 1000 400 10", "wait 2");
		Assert.Equal(90f, turret(g), 1);
		g.run("touch 640 700 3", "wait 2");
		Assert.True(paused(g));
		g.noErrors();
	}

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, WindowsVersion.Win7, AndroidEnvironment.Ouya, "OUYA Game Controller", ControllerMapType.OUYA_OuyaController)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.NVidiaShield, "OUYA Game Controller", ControllerMapType.GENERIC_OuyaController)]
	[InlineData(RuntimePlatform.WindowsPlayer, WindowsVersion.Win7, AndroidEnvironment.Ouya, "OUYA Game Controller", ControllerMapType.WIN7_OuyaController)]
	[InlineData(RuntimePlatform.WindowsPlayer, WindowsVersion.Win8, AndroidEnvironment.Ouya, "Controller (XBOX 360 For Windows)", ControllerMapType.WIN78_XBox360)]
	[InlineData(RuntimePlatform.OSXPlayer, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Xbox 360 Wired Controller", ControllerMapType.OSX_TattieBogle)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Xbox 360 Wireless Receiver", ControllerMapType.OUYA_XBox360w)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Xbox 360 Controller", ControllerMapType.OUYA_XBox360)]
	[InlineData(RuntimePlatform.OSXPlayer, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Sony PLAYSTATION(R)3 Controller", ControllerMapType.OSX_PS3_DS)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Sony PLAYSTATION(R)3 Controller", ControllerMapType.OUYA_PS3_DS)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Moga Pro HID", ControllerMapType.OSX_MogaProB)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.NVidiaShield, "NVIDIA Controller v01.01", ControllerMapType.ANDROID_nVidiaShield)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "GameStick Controller", ControllerMapType.GSTICK_GamestickController)]
	[InlineData(RuntimePlatform.Android, WindowsVersion.Win7, AndroidEnvironment.Ouya, "Logitech Dual Action", ControllerMapType.UnknownController)]
	public void thePadsNameAndPlatformChooseItsKeyMap(RuntimePlatform platform, WindowsVersion windows, AndroidEnvironment environment, string name, ControllerMapType map)
	{
		// One frame runs before SetPlatformParameters, and the pad is plugged in only afterward,
		// so its name is matched under these parameters. A name with no match, as in the last row,
		// gives UnknownController.
		Game g = new Game("input", platform).run("frames 1");
		ControlFreak.SetPlatformParameters(windows, environment, AndroidBTHD.MogaProB);
		g.run("joystick " + name, "frames 2");
		Assert.Equal(map, padMap());
		g.noErrors();
	}

	// the right stick turns Clark only outside the 0.25 dead zone
	[Theory]
	[InlineData(0.2f, 0f)]
	[InlineData(0.3f, 90f)]
	public void aStickInsideTheDeadZoneIsIdle(float x, float turn)
	{
		// 0.2 is inside the 0.25 dead zone, so the turret stays at 0. 0.3 is outside it and turns
		// the turret to 90.
		Game g = level("Xbox 360 Controller").run("axis Joy1 Axis 3 " + x, "frames 3", "axis Joy1 Axis 3 0", "wait 2");
		Assert.Equal(turn, turret(g), 1);
	}

	// a pressed button, an axis trigger and an axis D-pad each give one down edge and one up edge
	[Theory]
	[InlineData("key Joystick1Button0 2", "frames 0", ControllerButton.A)]
	[InlineData("axis Joy1 Axis 8 1", "axis Joy1 Axis 8 0", ControllerButton.RT)]
	[InlineData("axis Joy1 Axis 6 -1", "axis Joy1 Axis 6 0", ControllerButton.DU)]
	public void buttonsGiveOneEdgeEachWay(string press, string release, ControllerButton button)
	{
		Game g = new Game("input").run("joystick Xbox 360 Controller", "frames 1", press, "frames 1");
		// GetButtonDown is true on the frame after the press and false on the next, so it reports
		// an edge, not a held state.
		Assert.True(ControlFreak.GetButtonDown(button, Player.P01));
		g.run("frames 1");
		Assert.False(ControlFreak.GetButtonDown(button, Player.P01) || ControlFreak.GetButtonUp(button, Player.P01));
		g.run(release, "frames 1");
		Assert.True(ControlFreak.GetButtonUp(button, Player.P01));
	}

	// angles count counterclockwise from right; the left stick's sectors are turned 20 degrees clockwise
	[Theory]
	[InlineData("5", "6", 120, 0, 5)]
	[InlineData("1", "2", 120, -5, 0)]
	[InlineData("5", "6", 300, 0, -5)]
	[InlineData("1", "2", 300, 5, 0)]
	public void stickAnglesPickTheStep(string xAxis, string yAxis, float angle, float x, float z)
	{
		float r = angle * Mathf.Deg2Rad;
		// At 120 degrees, cos is -0.5 and sin is 0.866, so the axes get -0.5 and -0.866; the y
		// value is negated. The same angle gives 0,0,5 on axes 5 and 6 but -5,0,0 on axes 1 and 2.
		Game g = level("Xbox 360 Controller").run("axis Joy1 Axis " + xAxis + " " + (float)System.Math.Cos(r), "axis Joy1 Axis " + yAxis + " " + -(float)System.Math.Sin(r),
			"frames 3", "axis Joy1 Axis " + xAxis + " 0", "axis Joy1 Axis " + yAxis + " 0", "wait 2");
		Assert.Equal(new Vector3(x, 0, z), pos(g));
	}
}
