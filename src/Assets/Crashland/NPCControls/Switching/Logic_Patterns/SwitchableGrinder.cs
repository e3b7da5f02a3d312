/*
 * Plays a grinder animation tied to power. Awake snaps the grinder to its end pose, grind if
 * powered and idle if not, using speed 1000 with WrapMode.Once. switchOn plays grind slowly, at
 * speed 0.7. Respawn and file methods keep one stored power flag.
 */
using UnityEngine;

public class SwitchableGrinder : SwitchablePattern {
	
	public Animation grinder_anim;
	
	private bool storedIsPowered;
	
	// Use this for initialization
	public void Awake () {
		storedIsPowered = isPowered;
		
		initialize(isPowered);
	}
	
	/// <summary>
	/// Reads isPowered, not powered. Both callers pass isPowered, so the two agree.
	/// </summary>
	void initialize(bool powered)
	{
		grinder_anim.wrapMode = WrapMode.Once;
		if(isPowered)
		{
			grinder_anim["grind"].speed = 1000;
			grinder_anim.Play("grind");
		}
		else
		{
			grinder_anim["idle"].speed = 1000;
			grinder_anim.Play("idle");
		}
	}
	
	public void respawn()
	{
		isPowered = storedIsPowered;
		initialize(isPowered);
	}
	
	public void updateRespawnSetup()
	{
		storedIsPowered = isPowered;
	}
	
	/// <summary>
	/// Writes one level-wide flag, and index is unused.
	/// </summary>
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.grinderPowered = storedIsPowered;
	}
	
	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedIsPowered = levelData.grinderPowered;
	}
	
	override internal void switchOn()
	{
		// Ignored while already powered or while an animation is still playing, so a finishing
		// grind cannot be restarted.
		if(!isPowered && !grinder_anim.isPlaying)
		{
			grinder_anim["grind"].speed = 0.7f;
			grinder_anim.Play("grind");
			base.switchOn();
		}
	}
}
