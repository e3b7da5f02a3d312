/*
 * Raises a box from below ground between two sliding doors. respawnBox places the box at
 * spawnPoint, enables the protection collider and opens the doors. Door A's oncomplete calls
 * startRaising, which turns on Update. Update lifts the box to y = 0, then closes the doors. The
 * closing callback reaches startRaising again with opening false and turns the protection collider
 * off. With infiniteSpawner set, a layer-9 collider leaving this trigger creates new boxes up to
 * createCapacity, and respawn destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemBoxSpawner : MonoBehaviour {
	public GameObject doorA;
	public GameObject doorB;
	public Transform spawnedBoxTypePrefab;
	public Collider protectionCollider;
	public bool infiniteSpawner;
	
	Hashtable tweenADoorHT = new Hashtable();
	Hashtable tweenBDoorHT = new Hashtable();

	iTween.EaseType tweenEase = iTween.EaseType.easeInOutCirc;
	string tweenDone = "startRaising";
	
	Vector3 spawnPoint;
	Vector3 doorAClosedPos;
	Vector3 doorBClosedPos;
	/// <summary>
	/// Units per second added in Update: rising from y -3 to 0 takes 3 / 4 = 0.75 s of frame time.
	/// </summary>
	float raiseSpeed = 4f; // 4 = ~ 2 seconds
	float doorSpeed = 1.0f;
	/// <summary>
	/// Caps how many boxes OnTriggerExit may create; it also presizes both lists.
	/// </summary>
	int createCapacity = 10; // LIST IF infiniteSpawner TOO LOW YOU WILL EXPERIENCE FIELD LAGS -> A LOT OF STORED BOXES!
	bool doRespawn = true;
	bool opening;
	
	Transform spawnedBox_trans;
	List<GameObject> createdBoxes;
	List<GameObject> createdHolders;
	
	internal void Awake () {
		if (infiniteSpawner) {
			createdBoxes = new List<GameObject >();
			createdBoxes.Capacity = createCapacity;
			createdHolders = new List<GameObject>();
			createdHolders.Capacity = createCapacity;
			
			collider.enabled = true; // this box triggers the spawn process initally
		}
		else { // otherwise box will be spawned automatically
			collider.enabled = false;
		}
			
		doorAClosedPos = doorA.transform.position;
		doorBClosedPos = doorB.transform.position;
		
		protectionCollider.enabled = false;
		
		spawnPoint = gameObject.transform.position;
		spawnPoint.y = -3f; // Box raises from here!
		
		// Update stays off until startRaising turns it on after the doors have opened.
		enabled = false;
	}
	
	internal void deactivateRespawn () {
		doRespawn = false;
	}
	
	internal void respawn () { // could be called by GameState script
		enabled = false;
		opening = false;
		
		// reset doors
		iTween.Stop(doorA);
		iTween.Stop(doorB);
		doorA.transform.position = doorAClosedPos;
		doorB.transform.position = doorBClosedPos;
		
		spawnedBox_trans = null;
		
		protectionCollider.enabled = false;
		
		// The two lists are filled in step, so one index removes a box together with its holder.
		// Once deactivateRespawn has run, created boxes are kept.
		if (infiniteSpawner && doRespawn ) { // also destroy created boxes
			while (createdBoxes.Count > 0) {
				int lastPos = createdBoxes.Count -1;
				
				GameObject tempBox = createdBoxes[lastPos];
				GameObject tempHolder = createdHolders[lastPos];
				
				createdBoxes.RemoveAt(lastPos);
				createdHolders.RemoveAt(lastPos);
				
				Destroy(tempBox);
				Destroy(tempHolder);
			}
		}
	}
	
	internal void respawnBox ( Transform box_trans, bool createdBox ) {
		protectionCollider.enabled = true;
		
		spawnedBox_trans = box_trans;
		spawnedBox_trans.position = spawnPoint;
		spawnedBox_trans.rotation = Quaternion.identity;
		if (!createdBox) {
			spawnedBox_trans.collider.enabled = true;
		}
		
		animateDoors(true);
	}

	void animateDoors (bool open) {
		// Opening moves door A by +1.5 and door B by -1.5 on x; closing negates both, so the doors
		// move back.
		float value = 1.5f;
		
		if (open) {
			opening = true;
		}
		else {
			value = -value;
		}
		
		tweenADoorHT.Clear();
		tweenBDoorHT.Clear(); // strange: If only using one hashTable,
		// one iTween will move while the other don't/ oncomplete also only fires once
		
		tweenADoorHT.Add("x", value);
		tweenBDoorHT.Add("x", -value);
		tweenADoorHT.Add("time", doorSpeed);
		tweenBDoorHT.Add("time", doorSpeed);
		tweenADoorHT.Add("easetype", tweenEase);
		tweenBDoorHT.Add("easetype", tweenEase);
		// Only door A's tween calls back, so startRaising runs once per door movement.
		tweenADoorHT.Add("oncomplete", tweenDone);
		tweenADoorHT.Add("oncompletetarget", gameObject);
		
		iTween.MoveBy(doorA, tweenADoorHT);
		iTween.MoveBy(doorB, tweenBDoorHT);
	}
	
	internal void startRaising () {
		// After an open tween, opening is true and the raise starts. After a close tween it is
		// false, so only the protection collider is dropped.
		if ( opening ) {
			enabled = true;
			opening = false;
		}
		else {
			protectionCollider.enabled = false;
		}
	}
	
	internal void Update () {
		if ( spawnedBox_trans != null ) {
			bool finished = false;
			
			float yPos = spawnedBox_trans.position.y + raiseSpeed * Time.deltaTime;
			
			// Clamps the box at ground level. Example: y = -0.05 plus 4 * 0.02 gives 0.03, which
			// becomes 0 and finishes the raise.
			if ( yPos >= 0f ) {
				yPos = 0f;
				finished = true;
			}
			
			spawnedBox_trans.position = new Vector3( spawnPoint.x, yPos, spawnPoint.z );
			
			if ( finished ) {
				spawnedBox_trans = null;
				enabled = false;
				
				animateDoors(false);
			}
		}
	}
	
	internal void OnTriggerExit (Collider leavingCollider) {
		if (leavingCollider.gameObject.layer == 9) {
			// This collider is enabled only for infinite spawners, the only case where the lists
			// exist. Child 0 of the new instance is kept as the box and its root as the holder.
			// Passing true leaves the box's own collider untouched.
			if (createdBoxes.Count < createCapacity) {
				spawnedBox_trans = Instantiate(spawnedBoxTypePrefab, spawnPoint, Quaternion.identity) as Transform;
				createdBoxes.Add( spawnedBox_trans.GetChild(0).gameObject );
				createdHolders.Add( spawnedBox_trans.gameObject );
				
				respawnBox( spawnedBox_trans, true );
			}
		}
	}
}
