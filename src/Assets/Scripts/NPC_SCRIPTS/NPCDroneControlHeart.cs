/*
 * Wires up one drone. Awake looks up the drone's part components on this object and on the
 * serialized child objects, then hands this heart to each part's setUp so the parts can read one
 * another's references from it. Every reference is fetched before any setUp runs, because the
 * brain's setUp reads baseControl, damageControl and saveState from here. Missing parts are
 * skipped, and the brain is enabled last.
 */
using UnityEngine;

public class NPCDroneControlHeart : MonoBehaviour
{
	internal GameObject controlCenter;
	
	public DroneType droneType;
	public GameObject droneBase_move;
	public GameObject droneTowel_move;
	public GameObject droneTurret_turn;
	public GameObject droneAnchor_collider;
	public GameObject droneGrab_collider;
	public GameObject droneAnimBase_anim;
	public GameObject droneAnimTurret_anim;
	public GameObject droneDamage_trigger;
	public GameObject droneRespawnPoint;
	
	internal PatternDroneControlBrain brainControl;
	internal NPCDroneControlTurret turretControl;
	internal NPCDroneControlBase baseControl;
	internal NPCDroneControlPathfinder pathControl;
	internal NPCDroneControlAnchor anchorControl;
	internal NPCDroneControlAnimation animControl;
	internal NPCDroneControlDamageBeam damageControl;
	
	internal NPCControlTowel towelControl;
	internal NPCDroneStateSave saveState;
	
	internal void  Awake()
	{
		controlCenter = Common.clarkBrainControl.gameObject;
	
		brainControl = GetComponent<PatternDroneControlBrain>();
		turretControl = GetComponent<NPCDroneControlTurret>();
		baseControl = GetComponent<NPCDroneControlBase>();
		pathControl = GetComponent<NPCDroneControlPathfinder>();
		animControl = GetComponent<NPCDroneControlAnimation>();
		anchorControl = droneAnchor_collider.GetComponent<NPCDroneControlAnchor>();
		damageControl = droneDamage_trigger.GetComponent<NPCDroneControlDamageBeam>();
		towelControl = droneTowel_move.GetComponent<NPCControlTowel>();
		saveState = GetComponent<NPCDroneStateSave>();
		

		if(animControl != null)	animControl.setUp(this);
		if(brainControl != null) brainControl.setUp(this);
		if(turretControl != null) turretControl.setUp(this);
		if(baseControl != null) baseControl.setUp(this);
		if(pathControl != null) pathControl.setUp(this);
		if(anchorControl != null) anchorControl.setUp(this);
		if(damageControl != null) damageControl.setUp(this);
		
		// saveState is set up after the brain even though the brain's setUp already writes its
		// initial and respawn fields. Those writes don't depend on this call, which only stores
		// the brain reference.
		if(saveState != null) saveState.setUp(this);
		
		if(brainControl != null) brainControl.enabled = true;
	}
}
