/*
 * Holds program-wide constants and static slots shared by the Clark controllers and other scripts:
 * key bindings, a five-unit grid, physics layer numbers and the bit masks built from them,
 * interaction codes, and references to scene objects, fonts and UI managers. The object and
 * manager slots start as null here and are filled at runtime. Code that copies them, such as
 * ClarkControlTurret.setUp, has to run after they are assigned. One helper tests whether a
 * position lies exactly on the grid.
 */
using UnityEngine;

static class Common {
	
	//constants
	//new keys;
	internal const KeyCode KEY_MOVE_UP = KeyCode.W;
	internal const KeyCode KEY_MOVE_DOWN = KeyCode.S;
	internal const KeyCode KEY_MOVE_RIGHT = KeyCode.D;
	/// <summary>
	/// RightArrow is bound both here and to KEY_ROT_CLOCK below, and LeftArrow both to
	/// KEY_MOVE_LEFT2 and KEY_ROT_COUNTERCLOCK, so one press matches a move constant and a rotation
	/// constant at once.
	/// </summary>
	internal const KeyCode KEY_MOVE_RIGHT2 = KeyCode.RightArrow;
	internal const KeyCode KEY_MOVE_LEFT = KeyCode.A;
	internal const KeyCode KEY_MOVE_LEFT2 = KeyCode.LeftArrow;
	//clockwise rotation (main)
	internal const KeyCode KEY_ROT_CLOCK = KeyCode.RightArrow;
	//counter clockwise rotation (main)
	internal const KeyCode KEY_ROT_COUNTERCLOCK = KeyCode.LeftArrow;
	//new keys;
	internal const KeyCode KEY_MOVE_UP2 = KeyCode.UpArrow;
	internal const KeyCode KEY_MOVE_DOWN2 = KeyCode.DownArrow;
	internal const KeyCode KEY_INTERACT = KeyCode.Space;
	internal const KeyCode KEY_CONFIRM = KeyCode.Return;

	internal const KeyCode KEY_MENU_BACK = KeyCode.Escape;

	/// <summary>
	/// One grid cell is 5 units and GRID_HALF is half a cell. ClarkControlTowel keeps its own
	/// private 5.0f, so changing GRID_FLOAT does not change the towel offset.
	/// </summary>
	internal const int GRID_INT = 5;
	internal const float GRID_FLOAT = 5.0f;
	internal const float GRID_HALF = 2.5f;
	internal const float COLLISION_HEIGHT = 0.7f;
	
	internal const float INFINITY = 100.0f;

	/// <summary>
	/// These are Unity physics layer indices (0 to 31); the masks below set bit 1&lt;&lt;n for
	/// each, so the numbers have to match the layers the scene objects are placed on.
	/// </summary>
	internal const int LAYER_MASS = 8;
	internal const int LAYER_BOXES = 9;
	internal const int LAYER_RECEIVER = 10;
	internal const int LAYER_CLARK = 11;
	internal const int LAYER_SWITCHES = 12;
	internal const int LAYER_MOVING = 13;
	internal const int LAYER_ENEMY = 14;
	internal const int LAYER_BULLETS = 15;
	internal const int LAYER_PITS = 16;
	internal const int LAYER_SONDEN = 17;
	internal const int LAYER_DRONES = 18;
	internal const int LAYER_GUIDES = 19;
	internal const int LAYER_INVISIBLE_BLOCK = 20;
	internal const int LAYER_CLARK_BLOCK = 21;
	internal const int LAYER_TACTICAL_BLOCK = 22;
	internal const int LAYER_INTERACTIVE = 25;
	internal const int LAYER_GRAVITY = 26;
	internal const int LAYER_SENSOR = 27;
	internal const int LAYER_NPC = 28;
	internal const int LAYER_CLARA = 29;

	/// <summary>
	/// Distinct interaction codes, with 0 meaning no interaction.
	/// </summary>
	internal const int INTERACTION_NONE = 0;
	internal const int INTERACTION_GRAPPLE_UP = 1;
	internal const int INTERACTION_GRAPPLE_DOWN = 2;
	internal const int INTERACTION_CONSOLE = 3;
	internal const int INTERACTION_KICK = 4;
	
	//globals;
	internal static InputDevice inputDevice;
    internal static bool scale720p = false;
    internal static float nativeScreenW = 0;
    internal static float nativeScreenH = 0;
    internal static float setScreenW = 0;
    internal static float setScreenH = 0;
	internal static bool saveTVFrame = false;

	//fonts;
	public static Font fontPrice = null;
	public static Font fontRussian = null;
	public static Font fontDouble = null;
	public static Font fontSingle = null;
	public static Font fontShort = null;
	public static Font fontScream = null;
	public static Font fontGiant = null;
	
	//UGUI script links;
    internal static CUIManagerMain mainManager = null;
    internal static CUITextureManager textureManager = null;
	internal static InputHandlerInterface inputHandler = null;
	internal static CUIPadInputHandler padInput = null;
	
	//OUYA check;
	internal static bool usesOuyaSDK = false;
	
	//universal menu "screen scale" attribute;
	//module dependant;
	internal static float screenScale = 1f;

	//universal camera for all UGUI canvas;
	internal static Camera menuCamera = null;
	
	//dialog language;
	public static DialogLanguage language = DialogLanguage.None;

	//saved game load override;
	internal static bool savedFileLoad = false;
	//pause override;
	internal static bool pauseGame = false;
	
	//game objects;
	internal static ClarkControlBrain clarkBrainControl = null;
	internal static ClarkControlBase clarkBaseControl = null;
	internal static ClarkControlTurret clarkTurretControl = null;
	internal static ClarkControlGrapple clarkGrappleControl = null;
	internal static ClarkControlTowel clarkTowelControl = null;
	internal static ManagerClarkLife clarkLifeManager = null; 
	internal static ClarkDamageBeam clarkDamageControl = null;

	internal static CameraSmoothRotate cameraControl = null;
	
	internal static GameObject clarkFigure_move = null;
	internal static Transform clarkFigure_trans = null;
	internal static Transform clarkVisuals_trans = null;
	internal static GameObject clarkTurret_move = null;
	internal static Transform clarkTurret_trans = null;
	
	internal static GameObject cameraDolly_move = null;
	internal static Transform cameraDolly_trans = null;
	
	internal static GameObject clarkBase_anim = null;
	internal static GameObject clarkTurret_anim = null;

	internal static Renderer grappleBeam_glow = null;
	
	internal static GameObject clarkTowelBox_move = null;
	internal static GameObject clarkTowelSelf_move = null;

	internal static Transform positionGrappleSnap = null;
	internal static Transform boxesZerospace = null;

	internal static AudioSource audioCannotMove = null;
	internal static AudioSource audioGrappleUp = null;
	internal static AudioSource audioGrappleDown = null;
	
	//Layer masks;
	internal static LayerMask layerGeneralMoveCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_PITS|1<<LAYER_SONDEN|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_NPC);
	/// <summary>
	/// Same as layerGeneralMoveCollision except LAYER_PITS is left out.
	/// </summary>
	internal static LayerMask layerJuggernautMoveCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_SONDEN|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_NPC);
	/// <summary>
	/// Unlike the general mask this leaves out LAYER_CLARK, LAYER_SONDEN and LAYER_NPC, and adds
	/// LAYER_CLARK_BLOCK and LAYER_CLARA.
	/// </summary>
	internal static LayerMask layerClarkMoveCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_MOVING|1<<LAYER_PITS|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_CLARK_BLOCK|1<<LAYER_CLARA);
	internal static LayerMask layerSolidCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_RECEIVER|1<<LAYER_CLARK|1<<LAYER_MOVING);
	internal static LayerMask layerGrappable = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_MOVING|1<<LAYER_DRONES|1<<LAYER_INTERACTIVE|1<<LAYER_CLARA);
	internal static LayerMask layerPitMoveCollision = (1<<LAYER_PITS);
	internal static LayerMask layerGrappleCutCollision = (1<<LAYER_MASS|1<<LAYER_MOVING);

	internal static LayerMask layerClarkBoxCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_MOVING|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_CLARK_BLOCK);

	/// <summary>
	/// layerSolidCollision plus LAYER_SENSOR.
	/// </summary>
	internal static LayerMask layerTargetCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_RECEIVER|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_SENSOR);

	internal static LayerMask layerTacticsMoveCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_MOVING|1<<LAYER_PITS|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_TACTICAL_BLOCK);
	/// <summary>
	/// The tactics move mask without LAYER_PITS.
	/// </summary>
	internal static LayerMask layerTacticsFlyingCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_MOVING|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_TACTICAL_BLOCK);
	internal static LayerMask layerTacticsFireCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_RECEIVER|1<<LAYER_MOVING);
	internal static LayerMask layerEnemyMoveCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_PITS|1<<LAYER_SONDEN|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_TACTICAL_BLOCK|1<<LAYER_NPC);
	/// <summary>
	/// The enemy move mask without LAYER_PITS.
	/// </summary>
	internal static LayerMask layerEnemyFlyingCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_SONDEN|1<<LAYER_INVISIBLE_BLOCK|1<<LAYER_TACTICAL_BLOCK|1<<LAYER_NPC);
	/// <summary>
	/// The enemy flying mask without LAYER_TACTICAL_BLOCK and LAYER_NPC.
	/// </summary>
	internal static LayerMask layerDroneFlyingCollision = (1<<LAYER_MASS|1<<LAYER_BOXES|1<<LAYER_CLARK|1<<LAYER_MOVING|1<<LAYER_SONDEN|1<<LAYER_INVISIBLE_BLOCK);

	//zero position holders;
	internal static float clarkDestX = 0.0f;
	internal static float clarkDestZ = 0.0f;
	
	//outside boolean for grapple gaps;
	internal static bool grappleGap = false;

	//custom functions;
	public static bool checkGridArrival(Vector3 transformPos){
		bool output = false;
		if((transformPos.x % GRID_FLOAT) == 0 && (transformPos.z % GRID_FLOAT) == 0){
			output = true;
		}
		return output;
	}
} //end class Common;
