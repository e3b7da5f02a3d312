using UnityEngine;

// Control the Animations of the Crane Minions, except on monitors
// animated by the Adapt* etc. Classes
class NPCCraneControlAnimation : MonoBehaviour
{
	// true if the Crane can float slightly (like to make dancing
	// look better).
	public bool doesFly = false;
	// The Animation of the Base (only for Crane)
	Animation animationBase;
	// The Animation of the Crane/Arm
	Animation animationTurret;
	// The Animation where the HUD Image is pinned.
	NPCCraneItemAnimation itemControl;
	// The multiplier for a normal walking speed in the Base
	public float animWalkSpeed;
	// The multiplier for a normal dancing speed in the Crane
	public float animDanceSpeed;
	// Different names for bits of the animation
	// how many different dance animations
	int danceStylesCount;
	string gesture01Name;
	string gesture02Name;
	string gesture03Name;
	// a Factor for a faster animation.
	float animFastSpeed;
	
	// multiplies the value of the 'danceMoveChanger'
	// per Dance run of the animation
	int danceRepetitions;
	// increases the chance of changing dances per Dance run:
	public float danceMoveChanger;
	// the last Dance Animation that played. Needed
	// to calculate the chance per repetition.
	int lastDanceMove;
	// the current Dance Move played
	string danceMoveName;
	
	/// <summary>
	/// These are defaults only; Unity overwrites the public fields with their serialized Inspector
	/// values after construction.
	/// </summary>
	public NPCCraneControlAnimation()
	{
		animFastSpeed = 1000f;
		animWalkSpeed = 2.2f;
		animDanceSpeed = 1.0f;
		danceMoveChanger = 0.15f;
	}
	
	// set up the Animation Values via the Monster.
	public void setUp(NPCCraneControlHeart heartControl)
	{
		animationBase = heartControl.base_anim;
		animationTurret = heartControl.turret_anim;
		itemControl = heartControl.gesture01Item;
		gesture01Name = heartControl.gesture01Name;
		gesture02Name = heartControl.gesture02Name;
		gesture03Name = heartControl.gesture03Name;
		doesFly = heartControl.doesFly;
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
		}
		// The Turret animation is required, since every method uses it without a null check. A
		// missing Base is allowed.
		animationTurret.wrapMode = WrapMode.Loop;
		danceStylesCount = heartControl.danceStylesCount;
	}
	
	// true if any animation is playing:
	internal bool getIsAnimating()
	{
		if(animationBase != null && animationBase.isPlaying) {
			return true;
		}
		if(animationTurret.isPlaying) {
			return true;
		}
		return false;
	}
	
	// stop all pending Animations (can be ignored by idle?)
	internal void stopAllAnimations()
	{
		animationTurret.Stop();
		if(animationBase != null) {
			animationBase.Stop();
		}
		if(itemControl != null) {
			itemControl.stopAnimation();	
		}
	}
	
	// Force an instant Idle Position with a Fast Reset.
	internal void resetAnimation()
	{
		if(animationBase != null) {
			animationBase["idle"].wrapMode = WrapMode.Once;
			// A speed of -1000 with WrapMode.Once runs the clip backwards to its start almost at
			// once. A 2 s clip needs 2 ms, well within one frame.
			animationBase["idle"].speed = -animFastSpeed;
			animationBase.Play("idle");
		}
		animationTurret["idle"].wrapMode = WrapMode.Once;
		animationTurret["idle"].speed = -animFastSpeed;
		animationTurret.Play("idle");
		if(itemControl != null) {
			itemControl.resetAnimation(gesture01Name);	
		}
	}
	
	// Set up an idle Animation
	internal void startIdleAnimation()
	{
		enabled = false;
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
			animationBase.CrossFade("idle");
		}
		animationTurret.wrapMode = WrapMode.Loop;
		animationTurret.CrossFade("idle");
	}

	// Set up a talk Animation
	internal void startTalkAnimation()
	{
		enabled = false;
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
			animationBase.CrossFade("talk");
		}
		animationTurret.wrapMode = WrapMode.Loop;
		animationTurret.CrossFade("talk");
	}
	
	// Set up a shake Animation
	internal void startShakeAnimation()
	{
		enabled = false;
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
			animationBase.CrossFade("shake");
		}
		animationTurret.wrapMode = WrapMode.Loop;
		animationTurret.CrossFade("shake");
	}
	
	// Set up one of the player-gesture animations
	internal void startGestureAnimation(int gestureNumber)
	{
		enabled = false;
		string gestureName = string.Empty;
		switch(gestureNumber) {
		case 1: 
			gestureName = gesture01Name;
			if(itemControl != null) {
				// Only the first gesture also animates the pinned HUD item.
				itemControl.startAnimation(gesture01Name);
			}
			break;
		case 2: 
			gestureName = gesture02Name;
			break;
		case 3:
			gestureName = gesture03Name;
			break;	
		}
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
			animationBase.CrossFade(gestureName);
		}
		animationTurret.wrapMode = WrapMode.Loop;
		animationTurret.CrossFade(gestureName);
	}
	
	// Set up the dance animation (uses the its first/main
	// animation if only one huge Dance Animation is places
	// in the model; plays multiple loops with different dance styles otherwise.
	internal void startDanceAnimation()
	{
		if(danceStylesCount > 1) {
			
			if(animationBase != null) {
				animationBase.wrapMode = WrapMode.ClampForever;
			}
			animationTurret.wrapMode = WrapMode.ClampForever;
			float tempRandom = Random.value;
			// The opening move is weighted: 40% for move 1 and 20% each for moves 2 to 4. Move 5
			// is only reached later through Update.
			if(tempRandom < 0.4f) {
				setRandomDanceAnimation(1, false);
			} else if(tempRandom < 0.6f) {
				setRandomDanceAnimation(2, false);
			} else if(tempRandom < 0.8f) {
				setRandomDanceAnimation(3, false);
			} else {
				setRandomDanceAnimation(4, false);
			}
			// Update chains moves only while the component is enabled. The idle, talk, shake,
			// gesture and walk starts all switch it off.
			enabled = true;
		} else {
			setSingleDanceAnimation(false);	
		}
	}
	
	// Control the Animation of the Crane's Base
	// this lets the Crane look like it 'steers' its base like
	// a wheel or tracks.
	internal void adjustWalkAnimation(RelativeHeadDirection walkDirection, bool fastPlay)
	{
		enabled = false;
		float localSpeed = 1f;
		if(fastPlay) {
			// fastPlay multiplies the clip speed, e.g. a walk at 2.2 × 1000 = 2200.
			localSpeed = animFastSpeed;	
		}
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
		}
		animationTurret.wrapMode = WrapMode.Loop;
		switch(walkDirection) {
		case RelativeHeadDirection.None:{
			if(animationBase != null) {
				animationBase["idle"].speed = 1f * localSpeed;
				animationBase.CrossFade("idle");
			}
			animationTurret["idle"].speed = 1f * localSpeed;
			animationTurret.CrossFade("idle");
			break;
		}
		}
		// Flying cranes skip the walk clips and keep whatever clip is playing. Only None still
		// switches them to idle above.
		if(!doesFly) {
			switch(walkDirection) {
			case RelativeHeadDirection.Forward:{
				if(animationBase != null) {
					animationBase["walkA"].speed = animWalkSpeed * localSpeed;
					animationBase.CrossFade("walkA");
				}
				animationTurret["walkA"].speed = animWalkSpeed * localSpeed;
				animationTurret.CrossFade("walkA");
				break;
			}
			case RelativeHeadDirection.Back:{
				if(animationBase != null) {
					// A negative speed plays the same walk clip backwards, so Back and Left reuse
					// walkA and walkB.
					animationBase["walkA"].speed = -animWalkSpeed * localSpeed;
					animationBase.CrossFade("walkA");
				}
				animationTurret["walkA"].speed = -animWalkSpeed * localSpeed;
				animationTurret.CrossFade("walkA");
				break;
			}
			case RelativeHeadDirection.Right:{
				if(animationBase != null) {
					animationBase["walkB"].speed = animWalkSpeed * localSpeed;
					animationBase.CrossFade("walkB");
				}
				animationTurret["walkB"].speed = animWalkSpeed  * localSpeed;
				animationTurret.CrossFade("walkB");
				break;
			}
			case RelativeHeadDirection.Left:{
				if(animationBase != null) {
					animationBase["walkB"].speed = -animWalkSpeed * localSpeed;
					animationBase.CrossFade("walkB");
				}
				animationTurret["walkB"].speed = -animWalkSpeed * localSpeed;
				animationTurret.CrossFade("walkB");
				break;
			}
			}
		}
	}
	
	// Set up an animation that is a single, distinct
	// dance move, unless there is more than one dance move.
	void setSingleDanceAnimation(bool fastPlay)
	{
		float localSpeed = 1f;
		if(fastPlay) {
			localSpeed = animFastSpeed;	
		}
		if(animationBase != null) {
			animationBase.wrapMode = WrapMode.Loop;
			animationBase["dance"].speed = animDanceSpeed  * localSpeed;
			animationBase.CrossFade("dance");
		}
		animationTurret.wrapMode = WrapMode.Loop;
		animationTurret["dance"].speed = animDanceSpeed  * localSpeed;
		animationTurret.CrossFade("dance");
	}
	
	// Set up Crane body and arm to make a single
	// dance move of five different ones.
	void setRandomDanceAnimation(int danceMove, bool fastPlay)
	{
		float localSpeed = 1f;
		if(fastPlay) {
			localSpeed = animFastSpeed;	
		}
		switch(danceMove) {
		case 0: {
			//stop dance. idle animation will follow
			lastDanceMove = 0;
			// Move 0 stops both clips and leaves danceMoveName set, so the CrossFade block below
			// is skipped for it.
			if(animationBase != null) {
				animationBase.Stop();
			}
			animationTurret.Stop();
			break;
		}
		case 1: {
			danceRepetitions++;
			lastDanceMove = 1;
			danceMoveName = "dance1";
			break;
		}
		case 2: {
			danceRepetitions++;
			lastDanceMove = 2;
			danceMoveName = "dance2";
			break;
		}
		case 3: {
			danceRepetitions++;
			lastDanceMove = 3;
			lastDanceMove = 3;
			danceMoveName = "dance3";
			break;
		}
		case 4: {
			danceRepetitions++;
			lastDanceMove = 4;
			danceMoveName = "dance4";
			break;
		}
		case 5: {
			danceRepetitions++;
			lastDanceMove = 5;
			danceMoveName = "dance5";
			break;
		}
		}
		if(danceMove != 0 && danceMoveName != null) {
			if(animationBase != null) {
				animationBase[danceMoveName].time = 0;
				animationBase[danceMoveName].speed = animDanceSpeed  * localSpeed;
				animationBase.CrossFade(danceMoveName);
			}
			// Rewinding to 0 matters when the same move repeats. Without it the time would still
			// exceed length, and Update would pick again on the very next frame.
			animationTurret[danceMoveName].time = 0;
			animationTurret[danceMoveName].speed = animDanceSpeed  * localSpeed;
			animationTurret.CrossFade(danceMoveName);
		}
	}
	
	// Guard the dance Animation per 'Update' because it
	// doesn't like a while-Statement there.
	internal void Update()
	{
		// Only the Base clip's time is tested. With ClampForever the state's time keeps running
		// past its length, so time > length marks the end of one pass of the current move.
		if(danceMoveName != null &&
			animationBase != null &&
		animationBase[danceMoveName].time > animationBase[danceMoveName].length) {
			//finished current dance move, now play next!
			float tempRandom = Random.value;
			float tempThreshold;
			// Repetitions count plays since the last change, and the count is 1 again right after
			// a switch. With danceMoveChanger 0.15, move 4 (threshold 0.2) changes after 2 plays
			// (0.3 > 0.2), move 3 after 3 (0.45), and move 2 after 4 (0.6). Move 5 falls to the
			// default 0 and changes after any play.
			float tempDanceChangeChance = danceMoveChanger * danceRepetitions;
			switch(lastDanceMove) {
			case 1: {
				tempThreshold = 0.6f;
				break;
			}
			case 2: {
				tempThreshold = 0.5f;
				break;
			}
			case 3: {
				tempThreshold = 0.4f;
				break;
			}
			case 4: {
				tempThreshold = 0.2f;
				break;
			}
			default: {
				tempThreshold = 0;
				break;
			}
			}
			//compare change chance to the threshold of the last move
			if(tempDanceChangeChance > tempThreshold) {
				danceRepetitions = 0;
				// The next move is drawn evenly from all five, 20% each, so it can be the same
				// move again. The number is rolled before the change test and only used when the
				// test passes.
				if(tempRandom < 0.2f) {
					setRandomDanceAnimation(1, false);
				} else if(tempRandom < 0.4f) {
					setRandomDanceAnimation(2, false);
				} else if(tempRandom < 0.6f) {
					setRandomDanceAnimation(3, false);
				} else if(tempRandom < 0.8f) {
					setRandomDanceAnimation(4, false);
				} else {
					setRandomDanceAnimation(5, false);
				}
			} else {
				setRandomDanceAnimation(lastDanceMove, false);
			}
		}
	}
}
