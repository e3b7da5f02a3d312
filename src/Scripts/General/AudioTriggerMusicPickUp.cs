/*
 * Moves a sound container between a music carrier on the clark collider holder and an audio tunnel
 * when a layer-11 collider leaves this trigger plate. Awake caches the carrier component and the
 * plate transform. OnTriggerExit compares the holder's position with the plate along the axis
 * chosen by tunnelEntryDirection. Depending on that side, it either takes the sound from the
 * carrier into the tunnel or stores the tunnel's sound back on the carrier.
 */
using UnityEngine;

internal class AudioTriggerMusicPickUp : MonoBehaviour {
	public int carrierIndex;
	public Transform soundContainer; // search for sound to play
	public Transform clarkColliderHolder;
	public Transform audioTunnel; // where does the music play then?
	public TunnelDirection tunnelEntryDirection;
	
	AudioMusicCarrierPattern musicCarrier;
	Transform triggerPlate;
	
	public enum TunnelDirection { XPos, XNeg, ZPos, ZNeg };

	internal void Awake () {
		musicCarrier = clarkColliderHolder.GetComponent<AudioMusicCarrierPattern>();
		triggerPlate = gameObject.transform;
	}
	
	internal void OnTriggerExit (Collider leavingCollider) {
		if (leavingCollider.gameObject.layer == 11) {
			bool goingThroughTunnel = false; // got to put the music where it needs to go!
			// Example with XPos: a holder at x = 5 leaving a plate at x = 3 gives true; a holder
			// at x = 1 leaves it false.
			switch (tunnelEntryDirection) {
				case TunnelDirection.XPos:
					if (clarkColliderHolder.position.x > triggerPlate.position.x) { goingThroughTunnel = true; }
					break;
				case TunnelDirection.ZPos:
					if (clarkColliderHolder.position.z > triggerPlate.position.z) { goingThroughTunnel = true; }
					break;
				case TunnelDirection.XNeg:
					if (clarkColliderHolder.position.x < triggerPlate.position.x) { goingThroughTunnel = true; }
					break;
				case TunnelDirection.ZNeg:
					if (clarkColliderHolder.position.z < triggerPlate.position.z) { goingThroughTunnel = true; }
					break;
			}
			
			// hey ho lets go
			if (!goingThroughTunnel && musicCarrier.checkMusic(carrierIndex)) {
				soundContainer = musicCarrier.releaseMusic(carrierIndex);
				soundContainer.parent = audioTunnel; // into jail!
			}
			else if (goingThroughTunnel && soundContainer != null) {
				musicCarrier.storeMusic(carrierIndex, soundContainer);
				soundContainer.parent = clarkColliderHolder; // Release!
			}
		}
	}
}
