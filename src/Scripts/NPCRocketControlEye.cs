using UnityEngine;
using System.Collections;

/**
 * NOTE
 * This class controls the eye of the rocket and the actions like moving the head and using the eyelids
 * or moving the eye itself. its used in big narrated events to have a more human appearance.
 */
 
internal class NPCRocketControlEye : MonoBehaviour {
	
	private const float	timeHeadShake		= 0.35f;
	private const float	timeHeadRestUp		= 2.0f;
	private const float	timeHeadRestDown		= 0.01f;
	
	private const float	timeLidTransition 	= 0.7f;
	private const float	timeLidClosed 		= 0.05f;
	private const float	timeLidOpen 			= 4.0f;
	
	// basic stuff
	public GameObject eyeLidLower;
	public GameObject eyeLidUpper;
	public GameObject head;	
	
	private Transform clark;
	private Transform eye;
	private Transform localWorld;
	

	// state management
	public bool isBlinking = true;
	public bool isShaking = true;
	public bool isFollowing = true;
	public int shakesInRow = 3;

	EyeState eyeState = EyeState.Closed;
	float shakeCount = 1.0f;
	/// <summary>
	/// Defaults to Up, the first enum value.
	/// </summary>
	HeadState headState;
	bool waitingEye;
	bool waitingHead;
	
	
	// Eye Lid Rotation
	Hashtable rotationHTLidA;
	Hashtable rotationHTLidB;
	
	// Head Rotation
	Hashtable rotHTHeadA;
	Hashtable rotHTHeadB;
	
	
	// enums
	public enum EyeState {
		Open,
		Closing,
		Closed,
		Opening
	}
	
	public enum HeadState {
		
		Up,				// stands alone: resting
		GoingDown,		// sequence: up->goingDown->down->goingUp->up
		Down,			// stands alone: resting
		GoingUp
	}
	
	
	// Use this for initialization
	internal void Awake () {
		
		// Set references
		eye = transform;
		localWorld = eye.parent;
		// Common.clarkFigure_move must already exist when this Awake runs.
		clark = Common.clarkFigure_move.transform;
		
		// Initialize iTween for use
		iTween.Init( eyeLidLower );
		iTween.Init( eyeLidUpper );
		iTween.Init( head );
		
		/********************
		HashTable setup
		********************/
		
		// eyelid lower rotation
		float eyeLidRotation = 0.125f; // (45f/360f)
		
		// RotateBy amounts are in full turns. A and B are equal and opposite, so each opening
		// undoes the matching closing and the lids return to rest.
		rotationHTLidA = new Hashtable();
		rotationHTLidA.Add( "x", -eyeLidRotation );
		rotationHTLidA.Add( "time", timeLidTransition );
		
		rotationHTLidB = new Hashtable();
		rotationHTLidB.Add( "x", eyeLidRotation );
		rotationHTLidB.Add( "time", timeLidTransition );
		
		
		// Head rotation
		
		// calc amount of degrees
		float headRotUpDown = 0.022222223f; // (8f/360f)		

		// go to -8 degree
		rotHTHeadA = new Hashtable();
		// A and B cancel, so every dip is followed by an equal rise back.
		rotHTHeadA.Add( "x", -headRotUpDown );
		rotHTHeadA.Add( "time", timeHeadShake );
		rotHTHeadA.Add( "easetype", iTween.EaseType.easeInBounce );
		
		// go back to 0 degree
		rotHTHeadB = new Hashtable();
		rotHTHeadB.Add( "x", headRotUpDown );
		rotHTHeadB.Add( "time", timeHeadShake );
		rotHTHeadB.Add( "easetype", iTween.EaseType.easeInBounce );
	}
	// end Awake
	
	
	internal void setRocketGestures( bool following, bool blinking, bool shaking ) {
		
		isFollowing = following;
		isBlinking = blinking;
		isShaking = shaking;
	}
	
	
	
	
	/***********************
	 * UPDATE
	 ************************/
	
	internal void Update() {
		
		// check following
		if ( isFollowing ) {
			Vector3 clarkPos = clark.position;
			// Using the eye's own height keeps LookAt turning about the parent's up axis only, so
			// the eye never tilts.
			Vector3 localEyePos = new Vector3( clarkPos.x, eye.position.y, clarkPos.z );
			eye.LookAt( localEyePos, localWorld.up );
		}
		
		
		// Eyelid states
		if ( isBlinking && !waitingEye ) {
			// waitingEye blocks this switch until waitEye advances the state, so each state acts
			// only once.
			switch ( eyeState ) {
				
				case EyeState.Opening:
					// Open the eye
					iTween.RotateBy( eyeLidLower, rotationHTLidA );
					iTween.RotateBy( eyeLidUpper, rotationHTLidB );
					
					// Setup a new wait
					StartCoroutine( waitEye( 0.75f ) );
					waitingEye = true;
					break;
				
				
				case EyeState.Closing:
					// Close the eye
					iTween.RotateBy( eyeLidLower, rotationHTLidB );
					iTween.RotateBy( eyeLidUpper, rotationHTLidA );
					
					// Setup a new wait
					StartCoroutine( waitEye( 0.75f ) );
					waitingEye = true;
					break;
				
				
				case EyeState.Open:
					// Stop the eye from moving and wait for a bit
					StartCoroutine( waitEye( timeLidOpen ) );
					waitingEye = true;
					break;
				
				
				case EyeState.Closed:
					// Stop the eye from moving and wait for a bit
					StartCoroutine( waitEye( timeLidClosed ) );
					waitingEye = true;
					break;
			}
		}
		
		
		// Head States
		if ( isShaking && !waitingHead ) {
			switch ( headState ) {
				
				
				case HeadState.GoingDown:
					
					// go down
					iTween.RotateBy( head, rotHTHeadA );
					// The 0.36 s wait outlasts the 0.35 s head tween.
					StartCoroutine ( waitHead( 0.36f ));
					waitingHead = true;
					break;
				
				
				case HeadState.Down:
					StartCoroutine( waitHead( timeHeadRestDown ) );
					waitingHead = true;
					break;
				
				
				case HeadState.GoingUp:
					
					// go up
					iTween.RotateBy( head, rotHTHeadB );
					StartCoroutine ( waitHead( 0.36f ));
					waitingHead = true;
					break;
				
				
				case HeadState.Up:
					if ( shakeCount >= shakesInRow ) {
						// Resting leaves the state Up; waitHead then moves it to GoingDown, whose
						// case makes the next dip.
						shakeCount = 1.0f;
						StartCoroutine ( waitHead( timeHeadRestUp ) );
					}
					else {
						// Setting GoingDown before the wait makes waitHead move on to Down, so
						// this dip is not tweened twice. With count 1 the wait is 0.62 s and with
						// count 2 it is 0.49 s; at shakesInRow 3 the head then rests for 2 s.
						headState = HeadState.GoingDown;
						iTween.RotateBy( head, rotHTHeadA );
						StartCoroutine ( waitHead( 0.75f - shakeCount * 0.13f ));
						shakeCount++;
					}
					waitingHead = true;
					break;
			}
		}
	}

	
	
	
	
	// Eye wait functions
	// note: these do not work right when time is paused... scaled time would be best
	internal IEnumerator waitEye(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		switch (eyeState) {
			
			case EyeState.Opening:
				eyeState = EyeState.Open;
				break;
			
			case EyeState.Open:
				eyeState = EyeState.Closing;
				break;
			
			case EyeState.Closing:
				eyeState = EyeState.Closed;
				break;
			
			case EyeState.Closed:
				eyeState = EyeState.Opening;
				break;
		}
		waitingEye = false;
	}
	
	
	// HEAD states
	internal IEnumerator waitHead(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		switch (headState) {
			
			case HeadState.Up:
				headState = HeadState.GoingDown;
				break;
			
			case HeadState.GoingDown:
				headState = HeadState.Down;
				break;
			
			case HeadState.Down:
				headState = HeadState.GoingUp;
				break;
			
			case HeadState.GoingUp:
				headState = HeadState.Up;
				break;
		}
		waitingHead = false;
	}

}
