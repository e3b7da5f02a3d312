/*
 * Static grid-movement helpers for NPCs that walk on square 5-unit cells in the XZ plane. They
 * convert between angles, four-way GridDirection headings, rotations and turn directions, step a
 * transform toward the next cell, test range and sight cones, and raycast for obstacles. The class
 * keeps no state of its own. Callers own the start/dest vectors and the
 * storedFreeDirection/straightFields pair, which are passed by ref so each call carries them
 * forward. EnemyStrategicData, when given, receives range flags and the target angle as side
 * outputs. findFreePath relies on checkNearCollision, and moveOnGrid stops at the same dest that
 * setGridDestination fills in.
 */
using UnityEngine;
using System;

public static class NPCProcedures {
	/// <summary>
	/// Cell size used by the destination helpers and as the full ray length in checkNearCollision;
	/// checkGridArrival uses the literal 5.0f, so both must change together.
	/// </summary>
	private const float GRID_INT = 5.0f;
	/// <summary>
	/// Only used as the maximum distance of the sight raycast in checkEyeContact.
	/// </summary>
	private const float INFINITY = 100f;
	/// <summary>
	/// Added to the origin's y in checkNearCollision, but used as an absolute y in
	/// checkLineCollosion and checkLaneCollision.
	/// </summary>
	private const float COLLISION_HEIGHT = 0.7f;
	#region setValues
	/// <summary>
	/// Wraps by 360 once, then buckets into 90-degree sectors centred on the axes (0 = Z+, 90 = X+,
	/// 180 = Z-, 270 = X-), with lower edges inclusive. Example: -100 becomes 260, which gives
	/// XNegativ; exactly 45 gives XPositiv, and 315 or 360 falls to ZPositiv.
	/// </summary>
	public static GridDirection getDirectionFromAngle(float angle) {
		if(angle < 0) {
			angle = angle + 360;
		} else if(angle > 360) {
			angle = angle - 360;
		}
		if(angle >= 45 && angle < 135) {
			return GridDirection.XPositiv;
		} else if(angle >= 135 && angle < 225) {
			return GridDirection.ZNegativ;
		} else if(angle >= 225 && angle < 315) {
			return GridDirection.XNegativ;
		} else {
			return GridDirection.ZPositiv;
		}
	}
	/// <summary>
	/// Yaw values match the sectors of getDirectionFromAngle; None or any other value returns the
	/// identity rotation.
	/// </summary>
	public static Quaternion getRotationFromDirection(GridDirection direction) {
		Quaternion orientation = Quaternion.identity;
		switch (direction) {
		case GridDirection.ZPositiv: orientation.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f); break;
		case GridDirection.XPositiv: orientation.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f); break;
		case GridDirection.ZNegativ: orientation.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f); break;
		case GridDirection.XNegativ: orientation.eulerAngles = new Vector3(0.0f, 270.0f, 0.0f); break;
		}
		return orientation;
	}
	public static GridDirection getHeadingAfterRotation(GridDirection headingStart, float rotationAngle) {
		// The cast truncates, so 89.9 becomes 89, matches no case and yields None; only ±90 and
		// ±180 are recognised, and 0 also gives None. Positive turns are clockwise seen from
		// above, e.g. ZPositiv + 90 = XPositiv.
		int angle = (int)rotationAngle;
		switch (headingStart) {
		case GridDirection.ZPositiv:
			switch (angle) {
			case 90: return GridDirection.XPositiv;
			case -90: return GridDirection.XNegativ;
			case 180: return GridDirection.ZNegativ;
			case -180: return GridDirection.ZNegativ; }
			break;
		case GridDirection.XPositiv:
			switch (angle) {
			case 90: return GridDirection.ZNegativ;
			case -90: return GridDirection.ZPositiv;
			case 180: return GridDirection.XNegativ;
			case -180: return GridDirection.XNegativ; }
			break;
		case GridDirection.ZNegativ:
			switch (angle) {
			case 90: return GridDirection.XNegativ;
			case -90: return GridDirection.XPositiv;
			case 180: return GridDirection.ZPositiv;
			case -180: return GridDirection.ZPositiv; }
			break;
		case GridDirection.XNegativ:
			switch (angle) {
			case 90: return GridDirection.ZPositiv;
			case -90: return GridDirection.ZNegativ;
			case 180: return GridDirection.XPositiv;
			case -180: return GridDirection.XPositiv; }
			break;
		}
		return GridDirection.None;
	}
	/// <summary>
	/// Inverse of getHeadingAfterRotation: returns the signed angle that turns startHeading into
	/// targetHeading, e.g. XPositiv to ZPositiv gives -90, and getHeadingAfterRotation(XPositiv,
	/// -90) gives ZPositiv back. Half turns come out as 180 or -180 depending on the target; both
	/// map to the same heading. Equal headings or None give 0.
	/// </summary>
	public static float getAngleToAlign(GridDirection startHeading, GridDirection targetHeading) {
		if(startHeading != targetHeading) {
			switch (targetHeading) {
			case GridDirection.ZPositiv: switch(startHeading) {
				case GridDirection.XPositiv: return -90f;
				case GridDirection.ZNegativ: return 180f;
				case GridDirection.XNegativ: return 90f; }
				break;
			case GridDirection.XPositiv: switch(startHeading) {
				case GridDirection.ZPositiv: return 90f;
				case GridDirection.XNegativ: return 180f;
				case GridDirection.ZNegativ: return -90f; }
				break;
			case GridDirection.ZNegativ: switch(startHeading) {
				case GridDirection.XNegativ: return -90f;
				case GridDirection.ZPositiv: return -180f;
				case GridDirection.XPositiv: return 90f; }
				break;
			case GridDirection.XNegativ: switch(startHeading) {
				case GridDirection.ZNegativ: return 90f;
				case GridDirection.XPositiv: return -180f;
				case GridDirection.ZPositiv: return -90f; }
				break;
			}
		}
		return 0.0f;
	}
	/// <summary>
	/// Same table as getAngleToAlign expressed as a turn: Clock pairs with +90, Counterclock with
	/// -90, TurnAround with ±180, and Fixed covers equal headings or None.
	/// </summary>
	public static RotationDirection getRotationToAlign(GridDirection startHeading, GridDirection targetHeading) {
		if(startHeading != targetHeading) {
			switch (targetHeading) {
			case GridDirection.ZPositiv: switch(startHeading) {
					case GridDirection.XPositiv: return RotationDirection.Counterclock;
					case GridDirection.ZNegativ: return RotationDirection.TurnAround;
					case GridDirection.XNegativ: return RotationDirection.Clock; }
				break;
			case GridDirection.XPositiv: switch(startHeading) {
					case GridDirection.ZPositiv: return RotationDirection.Clock;
					case GridDirection.XNegativ: return RotationDirection.TurnAround;
					case GridDirection.ZNegativ: return RotationDirection.Counterclock; }
				break;
			case GridDirection.ZNegativ: switch(startHeading) {
					case GridDirection.XNegativ: return RotationDirection.Counterclock;
					case GridDirection.ZPositiv: return RotationDirection.TurnAround;
					case GridDirection.XPositiv: return RotationDirection.Clock; }
				break;
			case GridDirection.XNegativ: switch(startHeading) {
					case GridDirection.ZNegativ: return RotationDirection.Clock;
					case GridDirection.XPositiv: return RotationDirection.TurnAround;
					case GridDirection.ZPositiv: return RotationDirection.Counterclock; }
				break;
			}
		}
		return RotationDirection.Fixed;
	}
	/// <summary>
	/// A half turn always yields +180 here, even where getAngleToAlign would give -180.
	/// </summary>
	public static float getAngleFromRotationDirection(RotationDirection direction) {
		switch (direction) {
		case RotationDirection.Clock: return 90f;
		case RotationDirection.Counterclock: return -90f;
		case RotationDirection.TurnAround: return 180f;
		default: return 0f;
		}
	}
	//get up/down rotation
	public static Quaternion getRotationToTarget(Transform spectator_trans, Vector3 targetPos, float rotationSpeed) {
		Vector3 targetDir = targetPos - spectator_trans.position;
		// LookRotation needs a non-zero vector; when the spectator sits exactly on the target it
		// turns toward world forward instead.
		if(targetDir.x == 0 && targetDir.y == 0 && targetDir.z == 0) {
			targetDir = Vector3.forward;
		}
		
		Quaternion targetRotation = Quaternion.LookRotation(targetDir);
		// Slerp clamps t to 0..1, so each frame covers a fraction rotationSpeed*deltaTime of the
		// remaining angle rather than a fixed number of degrees, easing out as it nears the
		// target.
		return Quaternion.Slerp(spectator_trans.rotation, targetRotation, rotationSpeed * Time.deltaTime);
	}
	//Kreiswinkel von -180 bis +180
	public static float getQuadrantAdjustAngle(float angleToTarget, float angleThreshold) {
		// Expects 0..360 input such as eulerAngles; one wrap maps 270 to -90.
		if(angleToTarget > 180) {
			angleToTarget = angleToTarget - 360;
		}
		float adjustAngle = 0.0f;
		// Inside ±angleThreshold no turn is needed. Example with threshold 20: 100 gives 90, 150
		// gives 180, 200 becomes -160 and gives -180, -30 gives -90, and 10 gives 0.
		if(angleToTarget > angleThreshold) {
			//target to the right
			if(angleToTarget < 134) {
				adjustAngle = 90;
			} else {
				adjustAngle = 180;
			}
		} else if(angleToTarget < -angleThreshold) {
			//target to the left
			if(angleToTarget > -134) {
				adjustAngle = -90;
			} else {
				adjustAngle = -180;
			}
		}
		return adjustAngle;
	}
	#endregion
	#region grid
	//gets called for each new position. doesn't set the heading because heading will be the same and the length may change from enemy to enemy
	public static Vector3 getVirtualGridDestination(Vector3 currentPos, GridDirection moveDirection) {
		// Only x or z moves by one cell and y is kept; None or an unknown direction returns
		// currentPos unchanged.
		Vector3 newDest = currentPos;
		switch (moveDirection) {
		case GridDirection.ZPositiv:
			newDest.z = currentPos.z + GRID_INT;
			newDest.x = currentPos.x;
			break;
		case GridDirection.XPositiv:
			newDest.x = currentPos.x + GRID_INT;
			newDest.z = currentPos.z;
			break;
		case GridDirection.ZNegativ:
			newDest.z = currentPos.z - GRID_INT;
			newDest.x = currentPos.x;
			break;
		case GridDirection.XNegativ:
			newDest.x = currentPos.x - GRID_INT;
			newDest.z = currentPos.z;
			break;
		}
		return newDest;
	}

	//gets called each time the current grid pos is to be updated
	public static GridDirection setGridDestination(GridDirection moveDirection, ref Vector3 start, ref Vector3 dest, Transform figure_trans, Transform towel_trans) {
		// Takes dest.y from the figure, then places dest one cell from start on the moving axis
		// and copies start's other coordinate. start advances on that axis only, and the marker
		// transform is moved to dest. The return value is the opposite direction. Example: start
		// (10,0,5) with XPositiv gives dest (15,y,5), start.x = 15 and returns XNegativ. For None,
		// only dest.y changes and ZPositiv is returned.
		dest.y = figure_trans.position.y;
		switch (moveDirection) {
		case GridDirection.ZPositiv:
			dest.z = start.z + GRID_INT;
			dest.x = start.x;
			start.z = dest.z;
			towel_trans.position = dest;
			return GridDirection.ZNegativ;
		case GridDirection.XPositiv:
			dest.x = start.x + GRID_INT;
			dest.z = start.z;
			start.x = dest.x;
			towel_trans.position = dest;
			return GridDirection.XNegativ;
		case GridDirection.ZNegativ:
			dest.z = start.z - GRID_INT;
			dest.x = start.x;
			start.z = dest.z;
			towel_trans.position = dest;
			return GridDirection.ZPositiv;
		case GridDirection.XNegativ:
			dest.x = start.x - GRID_INT;
			dest.z = start.z;
			start.x = dest.x;
			towel_trans.position = dest;
			return GridDirection.XPositiv;
		}
		return GridDirection.ZPositiv;
	}

	//updates the position on the current grid
	public static bool moveOnGrid(GridDirection moveDirection, Vector3 dest, float speed, Transform moved_trans) {
		// Advances along one axis by speed*deltaTime and leaves the other axis as it is. Once the
		// strict overshoot test passes, it snaps x and z to dest and keeps y. Landing exactly on
		// dest therefore reports arrival one frame later. A non-positive speed never arrives.
		switch (moveDirection) {
		case GridDirection.ZPositiv:
			moved_trans.position = new Vector3(moved_trans.position.x, moved_trans.position.y, moved_trans.position.z + speed * Time.deltaTime);
			if(moved_trans.position.z > dest.z) {
				moved_trans.position = new Vector3(dest.x, moved_trans.position.y, dest.z);
				return true;
			}
			break;
		case GridDirection.XPositiv:
			moved_trans.position = new Vector3(moved_trans.position.x + speed * Time.deltaTime, moved_trans.position.y, moved_trans.position.z);
			if(moved_trans.position.x > dest.x) {
				moved_trans.position = new Vector3(dest.x, moved_trans.position.y, dest.z);
				return true;
			}
			break;
		case GridDirection.ZNegativ:
			moved_trans.position = new Vector3(moved_trans.position.x, moved_trans.position.y, moved_trans.position.z - speed * Time.deltaTime);
			if(moved_trans.position.z < dest.z) {
				moved_trans.position = new Vector3(dest.x, moved_trans.position.y, dest.z);
				return true;
			}
			break;
		case GridDirection.XNegativ:
			moved_trans.position = new Vector3(moved_trans.position.x - speed * Time.deltaTime, moved_trans.position.y, moved_trans.position.z);
			if(moved_trans.position.x < dest.x) {
				moved_trans.position = new Vector3(dest.x, moved_trans.position.y, dest.z);
				return true;
			}
			break;
		}
		return false;
	}

	public static bool checkGridArrival(Vector3 currentPos) {
		// Exact float modulo: only coordinates that are exact multiples of 5, like the values
		// snapped by moveOnGrid, pass; 12.5 or 10.0001 fail.
		if(currentPos.x % 5.0f == 0 && currentPos.z % 5.0f == 0) {
			return true;
		} else {
			return false;
		}
	}

	public static bool checkDestinationtArrival(Vector3 currentPos, Vector3 dest, float threshold) {
		// Squared lengths avoid a square root; the comparison is inclusive and includes the y
		// difference.
		if((dest - currentPos).sqrMagnitude <= threshold * threshold) {
			return true;
		} else {
			return false;
		}
	}

	#endregion
	#region target range and eye contact
	public static GridAxis convertDirectionToAxis(GridDirection direction) {
		// None and both Z directions map to ParallelZ.
		if(direction == GridDirection.XPositiv || direction == GridDirection.XNegativ) {
			return GridAxis.ParallelX;
		} else {
			return GridAxis.ParallelZ;
		}
	}
	//if false, player is beyound detection range
	public static bool checkTargetRange(Vector3 targetPos, Vector3 sensorPos, float sensorRange, EnemyStrategicData strategicData) {
		// Three nested radii: a strict test against sensorRange gives the return value, range+5
		// sets targetOutRange, and range+15 sets targetAlertRange. Example: range 10 at distance
		// 12 (sqr 144) returns false, while both flags become true because 144 < 225 and 144 <
		// 625.
		float sqrMagnitude = (targetPos - sensorPos).sqrMagnitude;
		if(strategicData != null) {
			if(sqrMagnitude < (sensorRange + 5) * (sensorRange + 5)) {
				strategicData.targetOutRange = true;
			} else {
				strategicData.targetOutRange = false;
			}
			if(sqrMagnitude < (sensorRange + 15) * (sensorRange + 15)) {
				strategicData.targetAlertRange = true;
			} else {
				strategicData.targetAlertRange = false;
			}
		}
		if(sqrMagnitude < sensorRange * sensorRange) {
			return true;
		} else {
			return false;
		}
	}
	
	//checks sight-cone and visibility
	public static bool checkEyeContact(Vector3 targetPos, Transform sensor_trans, float sensorAngle, float testHeight, EnemyStrategicData strategicData) {
		bool targetWithinSight = false;
		Vector3 sensorPos = sensor_trans.position;
		// The ray starts at the absolute height testHeight above the sensor's x/z, not at the
		// sensor's own height.
		Vector3 testOrigin = new Vector3(sensorPos.x, testHeight, sensorPos.z);
		
		//rotation check
		Vector3 targetDir = targetPos - sensorPos;
		// Local space makes the angle relative to the sensor's facing: Atan2(x, z) is 0 straight
		// ahead, positive to the right, and ±180 behind. Example: local (1, 0, 1) gives 45.
		Vector3 targetLocalPos = sensor_trans.InverseTransformPoint(targetPos);
		
		float targetAngle = Mathf.Atan2(targetLocalPos.x, targetLocalPos.z) * Mathf.Rad2Deg;
		
		//line of sight check
		if(targetAngle > -sensorAngle && targetAngle < sensorAngle) {
			// The direction comes from the sensor's position while the origin is moved to
			// testHeight, so the ray runs parallel to the sensor-to-target line.
			Ray lineOfSight = new Ray(testOrigin, targetDir);
			RaycastHit hitinfo;
			bool eyeContact = Physics.Raycast(lineOfSight, out hitinfo, INFINITY, Common.layerTargetCollision);
			// Sight counts only if the first collider hit on the mask is on layer 11; anything
			// nearer on the mask blocks it.
			if(eyeContact && hitinfo.collider.gameObject.layer == 11) {	//11 = player
				targetWithinSight = true;
			}
		}
		// The angle is stored even when the target lies outside the cone.
		if(strategicData != null) {
			strategicData.targetAngle = targetAngle;
		}
		return targetWithinSight;
	}
	#endregion

	#region collision

	//raycasts in the tested direction
	public static bool checkNearCollision(Vector3 testOrigin, GridDirection testDirection, float offset, LayerMask layerCollision) {
		// The ray starts offset ahead on the axis, COLLISION_HEIGHT above the origin, and has
		// length GRID_INT - offset, so it always ends one cell from testOrigin. Example: offset 1
		// starts 1 ahead with length 4. None is tested as Z+.
		Ray forwardRay;
		Vector3 adjustedOrigin;
		switch(testDirection) {
		case GridDirection.ZPositiv:
			//forward
			adjustedOrigin = new Vector3(testOrigin.x, testOrigin.y + COLLISION_HEIGHT, testOrigin.z + offset);
			forwardRay = new Ray(adjustedOrigin, Vector3.forward);
			break;
		case GridDirection.ZNegativ:
			//back
			adjustedOrigin = new Vector3(testOrigin.x, testOrigin.y + COLLISION_HEIGHT, testOrigin.z - offset);
			forwardRay = new Ray(adjustedOrigin, Vector3.back);
			break;
		case GridDirection.XPositiv:
			//right
			adjustedOrigin = new Vector3(testOrigin.x + offset, testOrigin.y + COLLISION_HEIGHT, testOrigin.z);
			forwardRay = new Ray(adjustedOrigin, Vector3.right);
			break;
		case GridDirection.XNegativ:
			//left
			adjustedOrigin = new Vector3(testOrigin.x - offset, testOrigin.y + COLLISION_HEIGHT, testOrigin.z);
			forwardRay = new Ray(adjustedOrigin, Vector3.left);
			break;
		default:
			//forward
			adjustedOrigin = new Vector3(testOrigin.x, testOrigin.y + COLLISION_HEIGHT, testOrigin.z + offset);
			forwardRay = new Ray(adjustedOrigin, Vector3.forward);
			break;
		}
		//the length can be adjusted to a varing enemy speed
		return Physics.Raycast(forwardRay, GRID_INT - offset, layerCollision);
	}

	public static bool checkLineCollosion(Vector3 startPos, Vector3 targetPos, LayerMask layerCollision) {
		// The direction includes any y difference between the points, while the origin's y is
		// fixed at COLLISION_HEIGHT.
		Vector3 rayOrigin = new Vector3(startPos.x, COLLISION_HEIGHT, startPos.z);
		Vector3 ray = targetPos - startPos;
		float rayLength = ray.magnitude;
		Ray lineRay = new Ray(rayOrigin, ray);
		return Physics.Raycast(lineRay, rayLength, layerCollision);
	}

	public static bool checkLaneCollision(Vector3 startPos, Vector3 cornerPos, Vector3 endPos, LaneCorner laneCorner, LayerMask collisionLayer) {
		// Tests an L-shaped path from start via the corner to end and returns true when it is
		// blocked. The first leg counts as free without a ray when start and end already share x
		// (XCorner) or z (ZCorner). The second leg is only cast if the first is free, so a blocked
		// first leg returns true at once.
		bool freeLane = false;
		
		if(laneCorner == LaneCorner.XCorner && startPos.x == endPos.x) {
			freeLane = true;
		} else if(laneCorner == LaneCorner.ZCorner && startPos.z == endPos.z) {
			freeLane = true;
		}
		if(!freeLane) {
			Vector3 rayOrigin = new Vector3(startPos.x, COLLISION_HEIGHT, startPos.z);
			Vector3 ray = cornerPos - startPos;
			float rayLength = ray.magnitude;
			Ray lineRay = new Ray(rayOrigin, ray);
			if(!Physics.Raycast(lineRay, rayLength, collisionLayer)) {
				freeLane = true;
			}
		}
		if(freeLane) {
			Vector3 rayOrigin = new Vector3(cornerPos.x, COLLISION_HEIGHT, cornerPos.z);
			Vector3 ray = endPos - cornerPos;
			float rayLength = ray.magnitude;
			Ray lineRay = new Ray(rayOrigin, ray);
			if(Physics.Raycast(lineRay, rayLength, collisionLayer)) {
				freeLane = false;
			}
		}
		return !freeLane;
	}

	/// <summary>
	/// Picks the next free direction and updates the caller's stored direction and straight-run
	/// counter. With no stored direction the order is one of four random rotations; otherwise it
	/// tries straight first, a random side next, and reversal last. Each candidate is ray-tested
	/// for a full cell with offset 0, and the first unblocked one wins. If all four are blocked it
	/// returns None.
	/// </summary>
	public static GridDirection findFreePath(Vector3 currentPos, float changeDecisionBonus, LayerMask collisionLayers, ref GridDirection storedFreeDirection, ref int straightFields) {
		//storedFreeDirection: store last free direction, check first
		GridDirection lastFreeDirection = storedFreeDirection;
		// straightFields: avoids scanning patterns.
		int newStraightFields = straightFields;
		//one way will be preferred each time when at a crossing
		GridDirection checkDirection01 = GridDirection.ZPositiv;
		GridDirection checkDirection02 = GridDirection.XPositiv;
		GridDirection checkDirection03 = GridDirection.XNegativ;
		GridDirection checkDirection04 = GridDirection.ZNegativ;

		switch (lastFreeDirection) {
		case GridDirection.None:
			//first: forward, second (random) choose side, third: other side
			float tempRandom1 = UnityEngine.Random.value;
			if(tempRandom1 <= 0.25f) {
				checkDirection01 = GridDirection.ZPositiv;
				checkDirection02 = GridDirection.XPositiv;
				checkDirection03 = GridDirection.XNegativ;
				checkDirection04 = GridDirection.ZNegativ;
			} else if(tempRandom1 > 0.75f) {
				checkDirection01 = GridDirection.ZNegativ;
				checkDirection02 = GridDirection.XNegativ;
				checkDirection03 = GridDirection.XPositiv;
				checkDirection04 = GridDirection.ZPositiv;
			} else if(tempRandom1 <= 0.5f) {
				checkDirection01 = GridDirection.XPositiv;
				checkDirection02 = GridDirection.ZNegativ;
				checkDirection03 = GridDirection.ZPositiv;
				checkDirection04 = GridDirection.XNegativ;
			} else if(tempRandom1 > 0.5f) {
				checkDirection01 = GridDirection.XNegativ;
				checkDirection02 = GridDirection.ZPositiv;
				checkDirection03 = GridDirection.ZNegativ;
				checkDirection04 = GridDirection.XPositiv;
			}
			break;
		case GridDirection.ZPositiv:
			//first: forward O back? second (random) choose side, third: other side
			checkDirection01 = GridDirection.ZPositiv;
			checkDirection04 = GridDirection.ZNegativ;
			if(UnityEngine.Random.value > 0.5f) {
				checkDirection02 = GridDirection.XPositiv;
				checkDirection03 = GridDirection.XNegativ;
			} else {
				checkDirection02 = GridDirection.XNegativ;
				checkDirection03 = GridDirection.XPositiv;
			}
			break;
		case GridDirection.XPositiv:
			//first: forward O back? second (random) choose side, third: other side
			checkDirection01 = GridDirection.XPositiv;
			checkDirection04 = GridDirection.XNegativ;
			//random side:
			if(UnityEngine.Random.value > 0.5f) {
				checkDirection02 = GridDirection.ZPositiv;
				checkDirection03 = GridDirection.ZNegativ;
			} else {
				checkDirection02 = GridDirection.ZNegativ;
				checkDirection03 = GridDirection.ZPositiv;
			}
			break;
		case GridDirection.ZNegativ:
			//first: forward O back? second (random) choose side, third: other side
			checkDirection01 = GridDirection.ZNegativ;
			checkDirection04 = GridDirection.ZPositiv;
			//random side:
			if(UnityEngine.Random.value > 0.5f) {
				checkDirection02 = GridDirection.XPositiv;
				checkDirection03 = GridDirection.XNegativ;
			} else {
				checkDirection02 = GridDirection.XNegativ;
				checkDirection03 = GridDirection.XPositiv;
			}
			break;
		case GridDirection.XNegativ:
			//first: forward O back? second (random) choose side, third: other side
			checkDirection01 = GridDirection.XNegativ;
			checkDirection04 = GridDirection.XPositiv;
			//random side:
			if(UnityEngine.Random.value > 0.5f) {
				checkDirection02 = GridDirection.ZPositiv;
				checkDirection03 = GridDirection.ZNegativ;
			} else {
				checkDirection02 = GridDirection.ZNegativ;
				checkDirection03 = GridDirection.ZPositiv;
			}
			break;
		}
		//randomly swap the first two directions, more likely after many straight fields
		bool randomChange = false;
		// Random.value is at most 1, so with straightFields 0 no swap happens unless
		// changeDecisionBonus scales past 0.3. Example with bonus 0.1 and 5 straight fields: a
		// swap needs value > 0.8, a 20% chance.
		float tempRandom = UnityEngine.Random.value + newStraightFields * changeDecisionBonus;
		if(tempRandom > 1.3f) {
			GridDirection tempGridDirection = checkDirection01;
			checkDirection01 = checkDirection02;
			checkDirection02 = tempGridDirection;
			randomChange = true;
		}
		//start with 01, default is Z+ in first case
		GridDirection newDirection = GridDirection.None;
		//check directions in order
		if(!NPCProcedures.checkNearCollision(currentPos, checkDirection01, 0.0f, collisionLayers)) {
			newDirection = checkDirection01;
		} else {
			//if none found, upgrade New Straight Field to favor a turn
			if(randomChange) {
				// This bonus only lasts if the chosen direction ends up equal to the stored one;
				// otherwise the reset below clears it.
				newStraightFields += 2;
			}
		}
		
		if(newDirection == GridDirection.None && !NPCProcedures.checkNearCollision(currentPos, checkDirection02, 0.0f, collisionLayers)) {
			newDirection = checkDirection02;
		}
		if(newDirection == GridDirection.None && !NPCProcedures.checkNearCollision(currentPos, checkDirection03, 0.0f, collisionLayers)) {
			newDirection = checkDirection03;
		}
		if(newDirection == GridDirection.None && !NPCProcedures.checkNearCollision(currentPos, checkDirection04, 0.0f, collisionLayers)) {
			newDirection = checkDirection04;
		}
		
		//increment straightfields counter but set it to 0 on a new direction
		if(newDirection == lastFreeDirection) {
			// When everything is blocked and the stored direction was already None, None equals
			// None and the counter still increments.
			newStraightFields++;
		} else {
			newStraightFields = 0;
		}
		// Runs after the reset, so after a reversal the next call starts with 4 straight fields;
		// with bonus 0.1 a swap then needs value > 0.9.
		if(newDirection == checkDirection04) {
			//allow 180 twice as often
			newStraightFields += 4;
		}
		//store new values
		storedFreeDirection = newDirection;
		straightFields = newStraightFields;
		return newDirection;
	}

	//avoids positions too near to eachother while teleporting after thrust
	public static bool checkPointOverlay(Vector3 pointA, Vector3 pointB) {
		// Needs exact x/z equality and a height gap under 3 units; points 0.01 apart in x never
		// overlap.
		if(pointA.x == pointB.x && pointA.z == pointB.z && Mathf.Abs(pointA.y - pointB.y) < 3) {
			return true;
		} else {
			return false;
		}
	}

	#endregion
	
}
