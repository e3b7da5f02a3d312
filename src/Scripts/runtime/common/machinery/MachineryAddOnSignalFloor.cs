/*
 * Moves up to three floor signal transforms so that only the one matching a machinery state sits
 * at height 0, while the others are parked at heights 1000, 2000 and 3000; x and z stay unchanged
 * and null signals are skipped. State -1 parks all of them at once. States 0 to 2 start a
 * coroutine that waits signalDelay seconds and then applies whatever state is stored at that
 * moment. A later call therefore overrides a pending one, and a -1 that arrives during the wait
 * cancels the switch-on.
 */
using UnityEngine;
using System.Collections;

internal class MachineryAddOnSignalFloor : MachineryAddOnPattern {

	public Transform floorSignalA;
	public Transform floorSignalB;
	public Transform floorSignalC;
	public float signalDelay = 0.8f;

	/// <summary>
	/// Latest state passed to reactOnState; the coroutine reads it after its delay rather than
	/// capturing it at the start.
	/// </summary>
	private int storedState;

	internal override void reactOnState(int state){
		storedState = state;
		switch(state){
			case -1://All off
				if(floorSignalA != null)
					floorSignalA.position = new Vector3(floorSignalA.position.x,1000.0f,floorSignalA.position.z);
				if(floorSignalB != null)
					floorSignalB.position = new Vector3(floorSignalB.position.x,2000.0f,floorSignalB.position.z);
				if(floorSignalC != null)
					floorSignalC.position = new Vector3(floorSignalC.position.x,3000.0f,floorSignalC.position.z);
				break;
			case 0://A to on
				StartCoroutine(switchDelayTimer());
				break;
			case 1://B to on
				StartCoroutine(switchDelayTimer());
				break;
			case 2://C to on
				StartCoroutine(switchDelayTimer());
				break;
			// Any other state is still stored but moves nothing, and a pending coroutine that
			// later reads it also does nothing.
			default:
				break;
		}
	}
	
	//Delay timer
	internal IEnumerator switchDelayTimer(){
		yield return new WaitForSeconds(signalDelay);
		//Check we're not off again
		if(storedState != -1){
			switch(storedState){
				case 0://A on
					if(floorSignalA != null)
						floorSignalA.position = new Vector3(floorSignalA.position.x,0.0f,floorSignalA.position.z);
					if(floorSignalB != null)
						floorSignalB.position = new Vector3(floorSignalB.position.x,2000.0f,floorSignalB.position.z);
					if(floorSignalC != null)
						floorSignalC.position = new Vector3(floorSignalC.position.x,3000.0f,floorSignalC.position.z);
					break;
				case 1://B on
					if(floorSignalA != null)
						floorSignalA.position = new Vector3(floorSignalA.position.x,1000.0f,floorSignalA.position.z);
					if(floorSignalB != null)
						floorSignalB.position = new Vector3(floorSignalB.position.x,0.0f,floorSignalB.position.z);
					if(floorSignalC != null)
						floorSignalC.position = new Vector3(floorSignalC.position.x,3000.0f,floorSignalC.position.z);
					break;
				case 2://C on
					if(floorSignalA != null)
						floorSignalA.position = new Vector3(floorSignalA.position.x,1000.0f,floorSignalA.position.z);
					if(floorSignalB != null)
						floorSignalB.position = new Vector3(floorSignalB.position.x,2000.0f,floorSignalB.position.z);
					if(floorSignalC != null)
						floorSignalC.position = new Vector3(floorSignalC.position.x,0.0f,floorSignalC.position.z);
					break;
				default:
					break;
			}
		}
	}
}
