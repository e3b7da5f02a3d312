/*
 * Turns a drone's turret in grid steps with iTween. alignTurretToWalk starts a tween toward the
 * walking direction and sets isTurning, and the tween's completion message clears it. A request
 * made while turning is cached and replayed by Update. turretDirection tracks the target heading,
 * not the current angle, and adjustTurret re-reads it from the transform.
 */
using UnityEngine;
using System.Collections;

internal class NPCDroneControlTurret : MonoBehaviour
{
	internal GameObject turret_turn;
	private Transform turretTrans;
	
	public AudioSource audioTurretServo;
	
	private GridDirection turretDirection = GridDirection.None;
	private GridDirection cachedTurretDirection = GridDirection.None;
	private bool isTurning;
	
	private string rotationName = "turretRotateBy";
	private float rotationSpeed = 0.1f;
	private iTween.EaseType rotationEase = iTween.EaseType.easeOutQuad;
	private string rotationComplete = "fixTurretTurnStatus";
	private float rotationDelay;
	private Hashtable rotationHashTable = new Hashtable();
	
	public void setUp(NPCDroneControlHeart heartControl)
	{
		turret_turn = heartControl.droneTurret_turn;
		turretTrans = turret_turn.transform;
	
		// The yaw is shifted by -90 degrees before conversion; adjustTurret uses the same offset,
		// so both readings agree.
		turretDirection = NPCProcedures.getDirectionFromAngle(turretTrans.eulerAngles.y - 90.0f);
	
		iTween.Init(turret_turn);
	}
	
	internal void adjustRespawn(GridDirection baseDirection)
	{
		turretTrans.localRotation = Quaternion.identity;
		adjustTurret();
	}
	
	internal bool getTurretStatus()
	{
		return isTurning;
	}
	
	internal void adjustTurret()
	{
		turretDirection = NPCProcedures.getDirectionFromAngle(turretTrans.eulerAngles.y - 90.0f);
		cachedTurretDirection = GridDirection.None;
	}
	
	internal void setTurretDirection(GridDirection direction)
	{
		turretDirection = direction;
	}
	
	internal bool alignTurretToWalk(GridDirection moveDirection)
	{
		bool turned = false;
		
		if(!isTurning)
		{
			if(moveDirection != turretDirection)
			{
				// turn turret to movement direction
				turned = true;
				isTurning = true;
				rotateTurret(NPCProcedures.getAngleToAlign(turretDirection, moveDirection));
				// Recorded at once as the target, so repeated calls with the same direction during
				// the turn start nothing new.
				turretDirection = moveDirection;
			}
		}
		else
		{
			if(moveDirection != turretDirection)
			{
				// wait
				cachedTurretDirection = moveDirection;
				// Only the latest request is kept; enabling the component lets Update replay it
				// once isTurning clears.
				this.enabled = true;
			}
		}
		
		return turned;
	}
		
	internal void Update()
	{
		if(!isTurning)
		{
			if(cachedTurretDirection != GridDirection.None)
			{
				alignTurretToWalk(cachedTurretDirection);
				cachedTurretDirection = GridDirection.None;
				// Disabled again so Update runs only while a request waits.
				this.enabled = false;
			}
		}
	}
	
	private void rotateTurret(float rotationAngle)
	

	{
		rotationHashTable.Clear();
		rotationHashTable.Add("name", rotationName);
		// iTween's RotateBy takes turns, not degrees, so a 90 degree alignment becomes 0.25.
		rotationHashTable.Add("y", rotationAngle / 360.0f);
		rotationHashTable.Add("time", rotationSpeed);
		rotationHashTable.Add("delay", rotationDelay);
		rotationHashTable.Add("easetype", rotationEase);
		rotationHashTable.Add("oncomplete", rotationComplete);
		rotationHashTable.Add("oncompletetarget", gameObject);
	
		audioTurretServo.PlayDelayed(rotationDelay);
		iTween.RotateBy(turret_turn, rotationHashTable); 
	}

	
	private void fixTurretTurnStatus()
	{
			isTurning = false;	
	}

}
