/*
 * A contact on Clark's layer closes the trigger, raises Clark's elevator block and starts a
 * coroutine that waits for Clark to stop, parents him to the elevator and tweens it; finishRide
 * then unparents him and lowers the block. isArrived and isClosed are live state;
 * updateRespawnSetup copies them into the stored pair, which respawn and the save methods read.
 */
using UnityEngine;
using System.Collections;

// Clark steps into the trigger: his controls are blocked and the elevator carries him by moveDistance
public class ElevatorTrigger : MonoBehaviour
{
	public GameObject elevator_move;
	public Vector3 moveDistance = new Vector3(0, 0, 10);
	public float moveTime = 3.0f;

	private Transform elevator_trans;
	/// <summary>
	/// World start position taken in Awake; both ends of the ride are derived from it, so respawn
	/// never drifts.
	/// </summary>
	private Vector3 elevatorStart;
	private Transform clarkParent;
	private bool isRiding = false;
	private bool isArrived = false;
	private bool isClosed = false;
	private bool storedArrived = false;
	private bool storedClosed = false;
	private Hashtable moveHT = new Hashtable();

	void Awake()
	{
		elevator_trans = elevator_move.transform;
		elevatorStart = elevator_trans.position;
	}

	public void respawn()
	{
		StopAllCoroutines();
		iTween.Stop(elevator_move);
		// A ride in progress is ended first, so Clark's elevator block count drops back.
		if (isRiding)
			releaseClark();

		isArrived = storedArrived;
		isClosed = storedClosed;
		if (isArrived)
			elevator_trans.position = elevatorStart + moveDistance;
		else
			elevator_trans.position = elevatorStart;
		collider.enabled = !isClosed;
	}

	/// <summary>
	/// Call this before translateToFileData, which saves only the stored copies;
	/// restoreFromFileData fills those copies for the next respawn.
	/// </summary>
	public void updateRespawnSetup()
	{
		storedArrived = isArrived;
		storedClosed = isClosed;
	}

	public void translateToFileData(LevelSaveData levelData, int index)
	{
		levelData.elevatorsArrived[index] = storedArrived;
		levelData.elevatorsClosed[index] = storedClosed;
	}

	public void restoreFromFileData(LevelSaveData levelData, int index)
	{
		storedArrived = levelData.elevatorsArrived[index];
		storedClosed = levelData.elevatorsClosed[index];
	}

	public void activateTrigger(bool triggerActive)
	{
		collider.enabled = triggerActive;
	}

	void OnTriggerEnter(Collider enteringCollider)
	{
		// isRiding keeps a second contact during a ride from starting another ride.
		if (enteringCollider.gameObject.layer == Common.LAYER_CLARK && !isRiding)
		{
			collider.enabled = false;
			isClosed = true;
			isRiding = true;
			clarkParent = Common.clarkFigure_trans.parent;
			Common.clarkBrainControl.adjustElevatorBlock(1);
			StartCoroutine(waitForClarkArrival());
		}
	}

	// the ride starts once Clark stands on the grid cell of the elevator
	private IEnumerator waitForClarkArrival()
	{
		while (Common.clarkBaseControl.getMoveDirection() != GridDirection.None)
			yield return null;

		Common.clarkFigure_trans.parent = elevator_trans;

		moveHT.Clear();
		// The target is absolute: a start at z 5 with the default moveDistance ends at z 15.
		moveHT.Add("x", elevatorStart.x + moveDistance.x);
		moveHT.Add("y", elevatorStart.y + moveDistance.y);
		moveHT.Add("z", elevatorStart.z + moveDistance.z);
		moveHT.Add("time", moveTime);
		moveHT.Add("easetype", iTween.EaseType.easeInOutQuad);
		// iTween calls finishRide by name on this object when the move completes.
		moveHT.Add("oncomplete", "finishRide");
		moveHT.Add("oncompletetarget", gameObject);
		iTween.MoveTo(elevator_move, moveHT);
	}

	void finishRide()
	{
		isArrived = true;
		releaseClark();
		// Clark's controls restart from where the elevator left him.
		Common.clarkBaseControl.resetInitialComponentStatus(Common.clarkFigure_trans.position);
		Common.clarkTowelControl.resetInitialComponentStatus(Common.clarkFigure_trans.position);
	}

	private void releaseClark()
	{
		Common.clarkFigure_trans.parent = clarkParent;
		Common.clarkBrainControl.adjustElevatorBlock(-1);
		isRiding = false;
	}
}
