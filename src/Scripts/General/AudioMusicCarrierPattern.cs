/*
 * Holds 20 slots of music containers, keyed by carrier index. Trigger plates store a container in
 * an empty slot, check whether a slot is filled, and release a slot, which empties it.
 */
using UnityEngine;

internal class AudioMusicCarrierPattern : MonoBehaviour {
	Transform[] carriedMusic; // music can be transported from one tunnel to another
	int carrierCapacity = 20; // storage place
	
	internal void Awake () {
		carriedMusic = new Transform[carrierCapacity]; // array with storage place
		for (int a = 0; a < carrierCapacity; a++) {
			carriedMusic[a] = null;
		}
	}
	
	/// <summary>
	/// Returns false and leaves the slot unchanged when it already holds a container, so a second
	/// store never overwrites the first.
	/// </summary>
	internal bool storeMusic ( int carrierIndex, Transform soundContainer ) {
		bool someoneCarriedMusic = false;
		
		if ( carriedMusic[carrierIndex] == null ) {
			carriedMusic[carrierIndex] = soundContainer;
			
			someoneCarriedMusic = true;
		}
		
		return someoneCarriedMusic;
	}
	
	/// <summary>
	/// Returns whatever the slot held, possibly null, and always empties it.
	/// </summary>
	internal Transform releaseMusic ( int carrierIndex ) {
		Transform releasedContainer = carriedMusic[carrierIndex];
		carriedMusic[carrierIndex] = null;
		
		return releasedContainer;
	}
	
	internal bool checkMusic ( int carrierIndex ) {
		bool hasMusic = false;
		
		if ( carriedMusic[carrierIndex] != null ) {
			hasMusic = true;
		}
		
		return hasMusic;
	}
}
