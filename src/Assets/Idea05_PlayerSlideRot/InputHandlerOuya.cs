/*
 * Turns gamepad input, read through ControlFreak, or keyboard input, read through Unity's Input,
 * into PlayerInput containers for grapple, rotation and grid movement. Each fetch method takes a
 * container from InputRecyclePool and fills it only while scanning is active. A connected
 * controller is used first, and the keyboard only when none is connected. The caller hands the
 * container back through recyclePlayerInput. Private direction flags persist between calls, so
 * that an analog stick or d-pad reports a press only once until it returns to neutral.
 */
using UnityEngine;

public class InputHandlerOuya : MonoBehaviour, InputHandlerInterface {
	/// <summary>
	/// Gate for every fetch method: while false, each returns an obtained container with no input
	/// fields set.
	/// </summary>
	internal bool isScanning;

	/// <summary>
	/// Controller-only record of which screen direction was active on the previous fetchMoveInput
	/// call; each is cleared when its opposite direction or the neutral position is read.
	/// </summary>
	private bool							forwardDown 	= false;
	private bool							backDown 		= false;
	private bool							rightDown		= false;
	private bool							leftDown		= false;
	
	/// <summary>
	/// Controller-only record of the rotation direction read on the previous fetchRotationInput
	/// call.
	/// </summary>
	private bool							clockDown 		= false;
	private bool							cclockDown		= false;

	/// <summary>
	/// Degrees subtracted from every sector boundary when the left stick, not the d-pad, supplies
	/// the move angle.
	/// </summary>
	private float							joystickRotation = 20.0f;

	/// <summary>
	/// ControlFreak player slot passed to every controller query.
	/// </summary>
	private Player	player	=	Player.P01;
	private enum MainAxis {Move, Side}

	/// <summary>
	/// Keyboard bindings used only when no controller is connected.
	/// </summary>
	private KeyCode							KEY_MOVE_UP				= KeyCode.W;
	private KeyCode							KEY_MOVE_DOWN			= KeyCode.S;
	private KeyCode							KEY_MOVE_RIGHT			= KeyCode.D;
	private KeyCode							KEY_MOVE_LEFT			= KeyCode.A;

	private KeyCode							KEY_ROT_CLOCK			= KeyCode.RightArrow;
	private KeyCode							KEY_ROT_COUNTERCLOCK	= KeyCode.LeftArrow;
	
	/// <summary>
	/// Arrow-key alternatives for up and down; left and right arrows are taken by rotation.
	/// </summary>
	private KeyCode							KEY_MOVE_UP2			= KeyCode.UpArrow;
	private KeyCode							KEY_MOVE_DOWN2			= KeyCode.DownArrow;

	private KeyCode							KEY_GRAPPLE				= KeyCode.Space;

	/// <summary>
	/// Armed only by a neutral read. A new press is reported only while armed, and reporting one
	/// disarms it, so sweeping between directions without releasing gives no second press.
	/// </summary>
	private bool							passMoveZero 			= true;
	private bool							passTurnZero 			= true;

	public bool debug = true;

	// Magic Functions
	
	internal void Awake() {
		if (Common.usesOuyaSDK) {
		}
	}

	internal void OnDestroy() {
		if (Common.usesOuyaSDK) {
		}
	}

	// Public function(s)
	
	public void setScanActive(bool active) {
		isScanning = active;
	}


	public bool getScanActive() {
		return isScanning;
	}

	/// <summary>
	/// Clears scanning and every controller edge flag so the next press after a reset is reported
	/// fresh.
	/// </summary>
	public bool resetInput() {
		isScanning 			= false;

		forwardDown 	= false;
		backDown 		= false;
		rightDown		= false;
		leftDown		= false;
				
		clockDown 		= false;
		cclockDown		= false;
		passMoveZero 	= true;
		passTurnZero 	= true;

		// Lets ControlFreak drop its own held-button state as well.
		ControlFreak.ResetInput ();

		bool status		= isScanning;		
		isScanning		= false;
		return status;
	}
		
	public void scanInput() {
		
	}

	/// <summary>
	/// Hands a container from any fetch method back to the pool it came from.
	/// </summary>
	public void recyclePlayerInput(PlayerInput playerInput) {
		InputRecyclePool.recycleInputContainer (playerInput);
	}
	
	
	#region Grapple Input
	/// <summary>
	/// Sets grappleInputDown only on the frame a button goes down; holding it does not repeat. Any
	/// of A, X, R3 or RB counts on a controller.
	/// </summary>
	public PlayerInput fetchGrappleInput() {
		PlayerInput playerInput	=	InputRecyclePool.obtainInputContainer ();

		if (isScanning == true) {
			if (ControlFreak.GetControllerConnection() == true) {
				if (ControlFreak.GetButtonDown(ControllerButton.A, player) == true || ControlFreak.GetButtonDown(ControllerButton.X, player) == true || ControlFreak.GetButtonDown (ControllerButton.R3, player) == true || ControlFreak.GetButtonDown (ControllerButton.RB, player) == true)
						playerInput.grappleInputDown = true;
			} else {
				// Space is the only keyboard grapple key.
				if (Input.GetKeyDown(KEY_GRAPPLE))
						playerInput.grappleInputDown = true;
			}
		}
		
		return playerInput;
	}
	#endregion

	#region Rotation Input
	/// <summary>
	/// Reports held rotation through rotationIntent and receivedRotationInput, and the first frame
	/// of a press through rotationInputDown.
	/// </summary>
	public PlayerInput fetchRotationInput() {
		PlayerInput playerInput	=	InputRecyclePool.obtainInputContainer ();

		if (isScanning == true) {
			if (ControlFreak.GetControllerConnection() == true) {
				// Fetch inputs
				float	input		=	ControlFreak.GetJoystick(ControllerStick.RightStick, player).x;
				// The triggers count only above 0.2, while any nonzero right-stick x counts. The
				// clockwise test runs first, so stick right with the left trigger held still turns
				// clockwise.
				float	clutch_l	=	ControlFreak.GetAxis (ControllerAxis.LT, player);
				float	clutch_r	=	ControlFreak.GetAxis(ControllerAxis.RT, player);

				// Clockwise
				if (input > 0.0f || clutch_r > 0.2f) {
					playerInput.rotationIntent = RotationDirection.Clock;
					playerInput.receivedRotationInput = true;

					// Switching straight to clockwise clears the counterclockwise flag, so a later
					// switch back is seen as a new direction.
					cclockDown	=	false;
					
					if (clockDown == false) {
						clockDown	=	true;
						
						
						// Example: stick pushed right gives a press; swung to the left without
						// crossing zero, cclockDown becomes true but passTurnZero is still false,
						// so no second press.
						if (passTurnZero == true) {
							playerInput.rotationInputDown	=	true;
							passTurnZero					=	false;
						}
					}
				}
				// Counter Clock
				else if (input < 0.0f || clutch_l > 0.2f) {
					playerInput.rotationIntent = RotationDirection.Counterclock;
					playerInput.receivedRotationInput = true;

					clockDown 	= 	false;
					
					if (cclockDown == false) {
						cclockDown	=	true;

						if (passTurnZero == true) {
							playerInput.rotationInputDown	=	true;
							passTurnZero					=	false;
						}
					}
				}

				// Reset Controls
				else {
					// Neutral stick and triggers: the only place passTurnZero is re-armed.
					clockDown 	= 	false;
					cclockDown	=	false;
					
					passTurnZero 	= 	true;
				}
			} else {
				// Clockwise
			if (Input.GetKey(KEY_ROT_CLOCK)) {
					playerInput.rotationIntent = RotationDirection.Clock;
					playerInput.receivedRotationInput = true;
					
					// The keyboard needs no edge flags; Unity's GetKeyDown already reports only
					// the press frame.
					if (Input.GetKeyDown(KEY_ROT_CLOCK))	{
						playerInput.rotationInputDown = true;
					}
				}
				// Counter Clock
				else if (Input.GetKey(KEY_ROT_COUNTERCLOCK)) {
					playerInput.rotationIntent = RotationDirection.Counterclock;
					playerInput.receivedRotationInput = true;
					
					if (Input.GetKeyDown(KEY_ROT_COUNTERCLOCK))	{
						playerInput.rotationInputDown = true;
					}
				}
			}
		}
		
		
		return playerInput;
	}
	#endregion
	
	#region Move Input
	/// <summary>
	/// Turns a screen-relative direction into a grid direction relative to heading. Up keeps
	/// heading, down gives its opposite, and right and left give the two perpendicular directions.
	/// </summary>
	public PlayerInput fetchMoveInput(GridDirection heading) {
		PlayerInput playerInput	=	InputRecyclePool.obtainInputContainer ();
		
		if (isScanning == true) {
			if (ControlFreak.GetControllerConnection() == true) {
				// Get Raw joystick angle
				float	angle	=	ControlFreak.GetJoystickAngle(ControllerStick.DPad, player);
				// A negative angle is read as no d-pad input, and the left stick is tried instead.
				bool	d_pad	=	true;

				if (angle < 0.0f)
					d_pad	=	false;

				float	rotation	=	0.0f;

				if (d_pad == false) {
					angle		=	ControlFreak.GetJoystickAngle(ControllerStick.LeftStick, player);
					rotation	=	joystickRotation;
				}

				// Do NOTHING
				if (angle < 0.0f) {
					forwardDown 	= false;
					backDown 		= false;
					leftDown		= false;
					rightDown		= false;

					passMoveZero 	= true;
				}
				// Move Forward
				else if (angle < 135.0f - rotation && angle >= 45.0f - rotation) {
					// Sectors are 90 degrees wide. With the d-pad, forward is 45 to 135. With the
					// left stick, rotation 20 shifts it to 25 to 115, so a stick angle of 120
					// reads as left while a d-pad angle of 120 reads as forward.
					playerInput.receivedMoveInput = true;
					playerInput.moveIntent = heading;
					playerInput.screenRelativeMove = RelativeDirection.Up;

					// Only the opposite direction's flag is cleared here; the same pattern holds
					// in the other three sectors.
					backDown	=	false;

					if (forwardDown == false) {
						forwardDown 	= true;

						// A press is reported only when this direction was not already held and
						// the stick has passed through neutral since the last reported press.
						if (passMoveZero == true) {
							playerInput.moveInputDown	=	true;
							passMoveZero				=	false;
						}
					}
				}
				// Move Right
				else if (angle < 45.0f - rotation || angle >= 315.0f - rotation) {
					playerInput.receivedMoveInput = true;
					playerInput.screenRelativeMove = RelativeDirection.Right;
					
					// Right is a quarter turn from heading, for example ZPositiv to XPositiv, and
					// ZNegativ to XNegativ.
					switch (heading) {
					case GridDirection.ZPositiv:
						playerInput.moveIntent	=	GridDirection.XPositiv;
						break;
					case GridDirection.XPositiv:
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						break;
					case GridDirection.ZNegativ:
						playerInput.moveIntent	=	GridDirection.XNegativ;
						break;
					case GridDirection.XNegativ:
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						break;
					}
					
					leftDown	=	false;
					
					if (rightDown == false) {
						rightDown	=	true;
						
						if (passMoveZero == true) {
							playerInput.moveInputDown	= true;
							passMoveZero				= false;
						}
					}
				}
				// Move Down
				else if (angle < 315.0f - rotation && angle >= 225.0f - rotation) {
					playerInput.receivedMoveInput = true;
					playerInput.screenRelativeMove = RelativeDirection.Down;
					
					// Down is the opposite of heading on the same axis.
					switch (heading) {
					case GridDirection.ZPositiv:
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						break;
					case GridDirection.XPositiv:
						playerInput.moveIntent	=	GridDirection.XNegativ;
						break;
					case GridDirection.ZNegativ:
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						break;
					case GridDirection.XNegativ:
						playerInput.moveIntent	=	GridDirection.XPositiv;
						break;
					}
					
					forwardDown	=	false;
					
					if (backDown == false) {
						backDown	=	true;
						
						if (passMoveZero == true) {
							playerInput.moveInputDown	=	true;
							passMoveZero				=	false;
						}
					}
				}
				// Move Left
				else if (angle < 225.0f - rotation && angle >= 135.0f - rotation) {
					playerInput.receivedMoveInput = true;
					playerInput.screenRelativeMove = RelativeDirection.Left;
						
					// Left is the quarter turn opposite to the right mapping, for example ZPositiv
					// to XNegativ.
					switch (heading) {
					case GridDirection.ZPositiv:
						playerInput.moveIntent	=	GridDirection.XNegativ;
						break;
					case GridDirection.XPositiv:
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						break;
					case GridDirection.ZNegativ:
						playerInput.moveIntent	=	GridDirection.XPositiv;
						break;
					case GridDirection.XNegativ:
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						break;
					}
						
					rightDown	=	false;

					if (leftDown == false) {
						leftDown	=	true;
						
						if (passMoveZero == true) {
							playerInput.moveInputDown	= true;
							passMoveZero				= false;
						}
					}
				}
			} else {
				// Each heading case repeats the same up, down, right and left mapping as the
				// controller path. Keys are checked in the order up, down, right, left, so the
				// first held key wins.
				switch(heading) {
				case GridDirection.ZNegativ:
					// The non-short-circuit | queries both bindings; either key held counts.
					if (Input.GetKey(KEY_MOVE_UP) | Input.GetKey(KEY_MOVE_UP2)) {
						playerInput.moveIntent = GridDirection.ZNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Up;
						playerInput.receivedMoveInput	=	true;

						if (Input.GetKeyDown(KEY_MOVE_UP) | Input.GetKeyDown(KEY_MOVE_UP2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_DOWN) | Input.GetKey(KEY_MOVE_DOWN2)) {
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Down;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_DOWN) | Input.GetKeyDown(KEY_MOVE_DOWN2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_RIGHT)) {
						playerInput.moveIntent	=	GridDirection.XNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Right;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_RIGHT)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_LEFT)) {
						playerInput.moveIntent	=	GridDirection.XPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Left;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_LEFT)) {
							playerInput.moveInputDown = true;
						}
					}
					
					break;
					
				case GridDirection.ZPositiv:
					if (Input.GetKey(KEY_MOVE_UP) | Input.GetKey(KEY_MOVE_UP2)) {
						playerInput.moveIntent = GridDirection.ZPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Up;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_UP) | Input.GetKeyDown(KEY_MOVE_UP2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_DOWN) | Input.GetKey(KEY_MOVE_DOWN2)) {
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Down;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_DOWN) | Input.GetKeyDown(KEY_MOVE_DOWN2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_RIGHT)) {
						playerInput.moveIntent	=	GridDirection.XPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Right;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_RIGHT)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_LEFT)) {
						playerInput.moveIntent	=	GridDirection.XNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Left;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_LEFT)) {
							playerInput.moveInputDown = true;
						}
					}
					
					break;
					
				case GridDirection.XNegativ:
					if (Input.GetKey(KEY_MOVE_UP) | Input.GetKey(KEY_MOVE_UP2)) {
						playerInput.moveIntent = GridDirection.XNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Up;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_UP) | Input.GetKeyDown(KEY_MOVE_UP2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_DOWN) | Input.GetKey(KEY_MOVE_DOWN2)) {
						playerInput.moveIntent	=	GridDirection.XPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Down;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_DOWN) | Input.GetKeyDown(KEY_MOVE_DOWN2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_RIGHT)) {
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Right;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_RIGHT)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_LEFT)) {
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Left;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_LEFT)) {
							playerInput.moveInputDown = true;
						}
					}
					
					break;
					
				case GridDirection.XPositiv:
					if (Input.GetKey(KEY_MOVE_UP) | Input.GetKey(KEY_MOVE_UP2)) {
						playerInput.moveIntent = GridDirection.XPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Up;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_UP) | Input.GetKeyDown(KEY_MOVE_UP2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_DOWN) | Input.GetKey(KEY_MOVE_DOWN2)) {
						playerInput.moveIntent	=	GridDirection.XNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Down;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_DOWN) | Input.GetKeyDown(KEY_MOVE_DOWN2)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_RIGHT)) {
						playerInput.moveIntent	=	GridDirection.ZNegativ;
						playerInput.screenRelativeMove = RelativeDirection.Right;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_RIGHT)) {
							playerInput.moveInputDown = true;
						}
					}
					else if (Input.GetKey(KEY_MOVE_LEFT)) {
						playerInput.moveIntent	=	GridDirection.ZPositiv;
						playerInput.screenRelativeMove = RelativeDirection.Left;
						playerInput.receivedMoveInput	=	true;
						
						if (Input.GetKeyDown(KEY_MOVE_LEFT)) {
							playerInput.moveInputDown = true;
						}
					}
					
					break;
				}
			}
		}
		
		return playerInput;
	}		
	#endregion
}
