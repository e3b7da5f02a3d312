// Runs the game as the README's start command does, in this process: the Player's loader and commands, the output kept.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each instance copies its scenes into a new temporary directory and owns one Host, which reports
/// every line through output.Add.
/// </summary>
class Game
{
	internal readonly List<string> output = new List<string>();
	internal readonly Host host;

	internal static string root
	{
		get
		{
			// Walks up from the test binary's directory to the first one holding Player/scenes,
			// and throws once the parent chain ends.
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Player", "scenes"))) return d.FullName;
			throw new DirectoryNotFoundException("Player/scenes");
		}
	}

	// the scenes of tests/scenes/<levels> (or the boot scene alone), with members given to the boot scene's CUIManagerMain
	internal Game(string levels = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, bool keepSave = false, string main = null)
	{
		// The "N" format gives 32 hex digits without dashes, so every Game gets a directory of its
		// own.
		string dir = Path.Combine(Path.GetTempPath(), "clark-scenes-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(root, "Player", "scenes", "0_Boot.scene"), Path.Combine(dir, "0_Boot.scene"));
		if (levels != null)
			foreach (string f in Directory.GetFiles(Path.Combine(root, "tests", "scenes", levels), "*.scene"))
				File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
		string boot = Path.Combine(dir, "0_Boot.scene");
		// With main "targetDevice=Mobile" the line becomes "  CUIManagerMain targetDevice=Mobile
		// ". If the token is missing, Replace leaves the file unchanged.
		if (main != null) File.WriteAllText(boot, File.ReadAllText(boot).Replace("  CUIManagerMain ", "  CUIManagerMain " + main + " "));
		// persistent is resolved from the current directory, so the save is cleared between runs
		// unless keepSave is set.
		if (!keepSave && Directory.Exists("persistent")) Directory.Delete("persistent", true);
		host = new Host(dir, platform, output.Add);
	}

	internal Game run(params string[] commands)
	{
		foreach (string c in commands) host.command(c);
		return this;
	}

	internal object get(string name, string path) { return Host.get(name, path); }

	internal bool printed(string text) { return output.Exists(l => l.Contains(text)); }

	internal void noErrors()
	{
		// The first line containing "Exception" or "error:" fails the test, and it is shown as the
		// message.
		string bad = output.Find(l => l.Contains("Exception") || l.Contains("error:"));
		Assert.True(bad == null, bad);
	}
}
