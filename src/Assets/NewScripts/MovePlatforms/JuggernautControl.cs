/*
 * Update drives this while the component is enabled. When idle and powered, it probes the next
 * cell against layerJuggernautMoveCollision and, if the cell is free, moves one cell with
 * moveOnGrid; on arrival, goal is set by matching goal_trans on x and z. At the goal it disables
 * itself and starts an iTween punch, whose completion calls finishHit. updateRespawnSetup copies
 * live flags and position into stored values, and respawn and the save methods use only those.
 */
using UnityEngine;
using System.Collections;

// heavy ram: powered, it rolls cell by cell towards its goal and waits while anything stands in its way;
// at the goal it hits forward and switches its hitSwitchables on
public class JuggernautControl : SwitchablePattern, SwitchRespawnInterface
{
	public Transform goal_trans;
	public GridDirection moveDirection = GridDirection.XPositiv;
	public float moveSpeed = 2.0f;
	public float hitDistance = 2.0f;
	public SwitchablePattern[] hitSwitchables;

	private bool goal = false;
	private bool calledForHit = false;
	private bool completeHit = false;
	private bool isMoving = false;
	private Vector3 destination;

	private bool storedPowered;
	private bool storedGoal;
	private bool storedCalledForHit;
	private bool storedCompleteHit;
	private Vector3 storedPosition;

	private Hashtable hitHT = new Hashtable();

	void Awake()
	{
		updateRespawnSetup();
		// The start state is the first checkpoint; an unpowered juggernaut stays disabled until
		// switchOn.
		enabled = isPowered;
	}

	public void respawn()
	{
		iTween.Stop(gameObject);
		isMoving = false;
		isPowered = storedPowered;
		goal = storedGoal;
		// a hit that had not finished starts again
		calledForHit = storedCompleteHit;
		completeHit = storedCompleteHit;
		transform.position = storedPosition;
		enabled = isPowered;
	}

	public void updateRespawnSetup()
	{
		storedPowered = isPowered;
		storedGoal = goal;
		storedCalledForHit = calledForHit;
		storedCompleteHit = completeHit;
		// Mid-move, the checkpoint takes the destination cell, since respawn does not resume a
		// move; goal is judged for that cell.
		if (isMoving)
		{
			storedPosition = destination;
			storedGoal = (destination.x == goal_trans.position.x && destination.z == goal_trans.position.z);
		}
		else
			storedPosition = transform.position;
	}

	/// <summary>
	/// index is unused: the save data holds a single set of juggernaut fields.
	/// </summary>
	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.juggernautPowered = storedPowered;
		levelData.juggernautGoal = storedGoal;
		levelData.juggernautCalledForHit = storedCalledForHit;
		levelData.juggernautCompleteHit = storedCompleteHit;
		levelData.juggernautXPos = storedPosition.x;
		levelData.juggernautYPos = storedPosition.y;
		levelData.juggernautZPos = storedPosition.z;
	}

	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedPowered = levelData.juggernautPowered;
		storedGoal = levelData.juggernautGoal;
		storedCalledForHit = levelData.juggernautCalledForHit;
		storedCompleteHit = levelData.juggernautCompleteHit;
		storedPosition = new Vector3(levelData.juggernautXPos, levelData.juggernautYPos, levelData.juggernautZPos);
	}

	internal override void switchOn()
	{
		base.switchOn();
		// Re-enables Update, which Awake or an unpowered frame may have turned off.
		enabled = true;
	}

	void Update()
	{
		if (!Common.pauseGame)
		{
			// A started move always finishes, even if power goes off meanwhile, because this
			// branch runs first.
			if (isMoving)
			{
				if (NPCProcedures.moveOnGrid(moveDirection, destination, moveSpeed, transform))
				{
					isMoving = false;
					// Only x and z are compared, exactly; y is ignored.
					goal = (transform.position.x == goal_trans.position.x && transform.position.z == goal_trans.position.z);
				}
			}
			else if (goal)
			{
				// Reaching the goal is final: Update stops, and calledForHit lets the punch start
				// only once.
				enabled = false;
				if (!calledForHit)
					startHit();
			}
			else if (!isPowered)
			{
				enabled = false;
			}
			else if (!NPCProcedures.checkNearCollision(transform.position, moveDirection, 0, Common.layerJuggernautMoveCollision))
			{
				destination = NPCProcedures.getVirtualGridDestination(transform.position, moveDirection);
				isMoving = true;
			}
		}
	}

	private void startHit()
	{
		calledForHit = true;
		hitHT.Clear();
		// Punch of hitDistance along z, lasting one second; finishHit is called by name when it
		// ends.
		hitHT.Add("z", hitDistance);
		hitHT.Add("time", 1.0f);
		hitHT.Add("oncomplete", "finishHit");
		hitHT.Add("oncompletetarget", gameObject);
		iTween.PunchPosition(gameObject, hitHT);
	}

	void finishHit()
	{
		completeHit = true;
		foreach (SwitchablePattern switchable in hitSwitchables)
			switchable.switchOn();
	}
}
