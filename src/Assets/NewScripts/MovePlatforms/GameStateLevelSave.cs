/*
 * Keeps one level's puzzle state so the player can be put back either at the last in-memory
 * checkpoint or at a state stored on disk. Awake caches the scene's object arrays and their
 * lengths, builds a LevelSaveData sized from them, picks a file path and format, and reads any
 * existing file into that shared data object. Start then applies that result through loadLevel.
 * During play, captureClarkState snapshots Clark and, on request, each object's respawn setup,
 * while resetPuzzleRoom runs a black GUI fade-out, calls loadLevel and fades back in. On quit or
 * pause, saveLevel copies the snapshot and each object's state into data and writes it as binary
 * or XML, where the binary writer and reader must walk the fields in exactly the same order.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using System.Xml;
using System.Xml.Serialization;

class GameStateLevelSave : MonoBehaviour
{
		/// <summary>
		/// Full path of this level's save file. It stays empty until Awake builds it from the
		/// platform, the scene index and fileEnding, and both resetLevelSave and the read and write
		/// methods use it.
		/// </summary>
		private string filePath = string.Empty;
		//the fade speed of the gui overlay when changing levels
		private const float fadeLevelSpeed = 2.0f;
		//storage variable for the main manager reference
		private CUIManagerMain mainManager;




        /// <summary>
        /// Scene index taken from Application.loadedLevel in Awake. It names the save file through
        /// the path helpers and is passed to the main manager when saving.
        /// </summary>
        private int levelNumber;

		//locking variable for when quitting the game, lock all further save options, as the state will be different
		private bool locked = false;

		//storage variables for Clarks transforms
		private Transform clarkFigure_trans;
		private Transform clarkTurret_trans;
		private Transform clarkVisuals_trans;

		//fast and easy acess to clarks components
		private ClarkControlBrain controlBrain;
		private ClarkControlBase controlWalkbase;
		private ClarkControlTurret controlTurret;
		private ClarkControlGrapple controlGrapple;
		private ClarkControlTowel controlTowel;
		private ClarkDamageBeam controlDamage;
		private ManagerClarkLife clarkLife;

		//storage variables for the current save state of clark
		private Vector3 storedClarkPosition;
		/// <summary>
		/// Set by captureClarkState from a heading or from the turret, or from file in loadLevel.
		/// respawnClark applies it to both the turret and the camera dolly.
		/// </summary>
		private Quaternion storedClarkRotation;
		/// <summary>
		/// When true, respawnClark starts the grapple again shortly after Clark has been moved
		/// back.
		/// </summary>
		private bool storedIsGrappling;

		//the LevelSaveData object reference
		private LevelSaveData data;

		//bool to set if the saved mode to load
		private bool loadFromFile = false;

		//strings that define the path string for the file to save/load
		private string fileEnding;
		
		//the save type for this save state
		private SaveDataType saveType;
		//the deployment platform holder
		private DeployPlatform platform;

		//bools that control the fade in and fade out functionality
		private bool drawFade = false;
		/// <summary>
		/// fadeIn lowers the overlay alpha from 1 to 0. loadLevel sets it after a reset, but not on
		/// the first load from Start.
		/// </summary>
		private bool fadeIn = false;
		/// <summary>
		/// fadeOut raises the overlay alpha until it is opaque and then runs loadLevel.
		/// resetPuzzleRoom or respawnTimer sets it together with drawFade.
		/// </summary>
		private bool fadeOut = false;
		//bool to check if the fade should happen all the way to black, otherwise fade till lowered alpha layer inverts visibility
		private bool blackOut = false;

		//float to mark the current timer for fading
		private float fadeLevelStartTime = 0.0f;
		//aquired texture pixels to handly solid materials for the alpha overlay
		private Texture2D levelCover;


		//all the references of object controls in the level
		public GameStateTriggerLevelExit exitTrigger;
		/// <summary>
		/// Inspector-assigned object arrays. The position of an object in its array is the index of
		/// its slot in LevelSaveData, so a saved file only matches while the arrays keep the same
		/// order and length.
		/// </summary>
		public GameStateTriggerRespawnPoint[] respawnPoints;
		/// <summary>
		/// Each count below caches its array's Length in Awake. Most are also passed to the
		/// LevelSaveData constructor to size that type's slots, and they bound every save, load and
		/// capture loop.
		/// </summary>
		private int respawnCount;

		public GameStateTriggerRespawnDrone[] droneRespawnTriggers;
		private int droneRespawnCount;
		public GameStateTriggerRespawnEnemy[] enemyRespawnTriggers;
		private int enemyRespawnCount;

		public NPCDroneStateSave[] droneStates;
		private int droneCount;
		public NPCCraneControlBrain[] npcControls;
		private int npcsCount;
		public EnemySaveData[] enemyStates;
		private int enemiesCount;
		public ItemBoxStateSave[] boxStates;
		private int boxCount;
	
		public SwitchCommandConductor[] conductorControls;
		private int conductorCount;
		public SwitchCommandAccumulator[] accumulatorControls;
		private int accumulatorCount;
		public SwitchableDoorSlideUp[] slideUpDoorLeafs;
		private int slideUpCount;
		public SwitchableDoorSlideSide[] slideSideTripleDoors;
		private int slideTripleCount;
		public SwitchableDoorForceField[] forceFieldDoors;
		private int forceFieldCount;
		public SwitchableBridgeRaise[] bridgeRaiseControls;
		private int bridgeRaiseCount;
		public SwitchOscillatorRotate[] oscillatorControls;
		private int oscillatorCount;
		public SwitchTouchOne[] switchTouchOneControls;
		private int touchCount;
		public SwitchTouchInvisible[] switchTouchInvisibleControls;
		private int invisibleTouchCount;
		public SwitchDroneGate[] switchDroneGateControls;
		private int gateCount;
		public SwitchWeight[] switchWeightControls;
		private int weightCount;
		public SwitchableBeamEmitter[] emitterControls;
		private int emitterCount;
		public SwitchableBeamEmitterRotate[] emitterRotateControls;
		private int emitterRotCount;
		public SwitchableBeamEmitterMove[] emitterMoveControls;
		private int emitterMoveCount;
		public SwitchableBeamEmitterCharger[] emitterChargerControls;
		private int emitterChargerCount;
		/// <summary>
		/// Receivers are typed as conductors. loadLevel blocks their conducting while the level is
		/// rebuilt, and delayTriggerActivation releases it, but they have no slots in the save
		/// data.
		/// </summary>
		public SwitchCommandConductor[] receiverControls;
		private int receiverCount;
		/// <summary>
		/// Portals have their own slots and also share emittersPowered: portal i uses slot
		/// emitterCount + i, after the independent emitters.
		/// </summary>
		public SwitchableBeamPortal[] portalControls;
		private int portalCount;

		public UtilityConditionCarryDroneBlock[] droneBlockers;
		private int blockerCount;
		public SwitchDroneSocket[] droneSocketControls;
		private int socketCount;
		public SwitchableDroneProgrammer[] dronePrgrammerControls;
		private int programmerCount;
		public SwitchableDroneRepair[] droneRepairControls;
		private int repairCount;
		public SwitchableDroneBarrier[] droneBarrierControls;
		private int barrierCount;
		
		public ElevatorTrigger[] elevatorControls;
		private int elevatorCount;
		
		public NarrativeTimeline[] narrativeTimelines;
		private int narrativeCount;
		public UtilityPerformanceTrigger[] performanceTriggers;
		private int performanceTriggerCount;
		public NarrativeSpeachBubble[] speachBubbles;
		private int bubblesCount;
		/// <summary>
		/// No count is cached for these. loadLevel calls reset on each entry, and nothing about
		/// them is saved.
		/// </summary>
		public GameStateResetMiscPattern[] miscResets;
		public NPCActionTrigger[] npcActionTriggers;
		private int npcTriggerCount;
		
		public ItemBoxSpawner[] boxSpawnerControls;
		private int boxSpawnerCount;
		
		/// <summary>
		/// Optional single objects. Juggernaut, grinder and mother use index 0 in the save data,
		/// while the father is only respawned and never saved.
		/// </summary>
		public JuggernautControl juggernautControl;
		public NPCFatherControl fatherControl; 
		public MotherControlHeart motherControl;
		/// <summary>
		/// Set in Awake when motherControl is assigned, and passed to LevelSaveData.
		/// </summary>
		private bool mother = false;
		
		public SwitchableGrinder grinderControl;
		public NPCHopterControlBrain[] hopterControls;
		private int hopterCount;
		

		/// <summary>
		/// The order of steps matters here. The counts must exist before LevelSaveData is built,
		/// and data must exist before readLevelManually fills its arrays. fileEnding must also be
		/// set before the path helpers append it, and the path must be set before the file is read.
		/// </summary>
		internal void Awake()
		{
				controlBrain = Common.clarkBrainControl;
				controlWalkbase = Common.clarkBaseControl;
				controlTurret = Common.clarkTurretControl;
				controlGrapple = Common.clarkGrappleControl;
				controlTowel = Common.clarkTowelControl;
				controlDamage = Common.clarkDamageControl;
				clarkFigure_trans = Common.clarkFigure_move.transform;
				clarkTurret_trans = Common.clarkTurret_move.transform;


				// A 1×1 texture that OnGUI recolors and stretches over the whole screen as the
				// fade overlay. It starts as opaque black.
				levelCover = new Texture2D(1, 1);
				levelCover.SetPixels(new Color[] { Color.black, Color.black });
				levelCover.Apply();

				respawnCount = this.respawnPoints.Length;
				
				droneRespawnCount = this.droneRespawnTriggers.Length;
				enemyRespawnCount = this.enemyRespawnTriggers.Length;
				
				droneCount = this.droneStates.Length;
				npcsCount = this.npcControls.Length;
				enemiesCount = this.enemyStates.Length;
				boxCount = this.boxStates.Length;
				conductorCount = this.conductorControls.Length;
				accumulatorCount = this.accumulatorControls.Length;
				slideUpCount = this.slideUpDoorLeafs.Length;
				slideTripleCount = this.slideSideTripleDoors.Length;
				forceFieldCount = this.forceFieldDoors.Length;
				bridgeRaiseCount = this.bridgeRaiseControls.Length;
				oscillatorCount = this.oscillatorControls.Length;
				touchCount = this.switchTouchOneControls.Length;
				invisibleTouchCount = this.switchTouchInvisibleControls.Length;
				gateCount = this.switchDroneGateControls.Length;
				weightCount = this.switchWeightControls.Length;
				emitterCount = this.emitterControls.Length;
				emitterRotCount = this.emitterRotateControls.Length;
				emitterMoveCount = this.emitterMoveControls.Length;
				emitterChargerCount = this.emitterChargerControls.Length;
				receiverCount = receiverControls.Length;
				portalCount = portalControls.Length;
				blockerCount = droneBlockers.Length;
				socketCount = droneSocketControls.Length;
				programmerCount = dronePrgrammerControls.Length;
				repairCount = droneRepairControls.Length;
				barrierCount = droneBarrierControls.Length;
				
				elevatorCount = elevatorControls.Length;
				
				narrativeCount = narrativeTimelines.Length;
				performanceTriggerCount = performanceTriggers.Length;
				bubblesCount = speachBubbles.Length;
				npcTriggerCount = npcActionTriggers.Length;
				
				boxSpawnerCount = boxSpawnerControls.Length;
				
				hopterCount = hopterControls.Length;
				
				if(motherControl != null)
				{
						mother = true;
				}

				// Tells each portal how many independent emitters exist, which matches the
				// emitterCount + i offset that the save data uses for portal emitters.
				if (portalCount > 0)
				{
						foreach (SwitchableBeamPortal portal in portalControls)
						{
								portal.setIndependentEmiiterCount(emitterCount);
						}
				}
				
				// Every count is used here for sizing, so a binary file written for other array
				// lengths would be read with shifted fields.
				data = new LevelSaveData(droneCount, npcsCount, enemiesCount, boxCount, conductorCount, slideUpCount, slideTripleCount,
                        forceFieldCount, bridgeRaiseCount, oscillatorCount, touchCount, invisibleTouchCount, gateCount, weightCount,
                        emitterCount, emitterRotCount, emitterMoveCount, emitterChargerCount, portalCount, accumulatorCount,
                        respawnCount, droneRespawnCount, enemyRespawnCount, blockerCount, socketCount, programmerCount, repairCount, barrierCount, elevatorCount,
                        narrativeCount, performanceTriggerCount, bubblesCount, npcTriggerCount, hopterCount, mother);
				

				// Gives each respawn point a reference back to this saver.
				foreach (GameStateTriggerRespawnPoint respawn in respawnPoints)
				{
						respawn.setUp(this);
				}

				// First in-memory checkpoint: Clark's current position and turret rotation, with
				// no grapple and no object snapshot.
				captureClarkState(GridDirection.None, false, false, false, Vector3.zero);
				
				levelNumber = Application.loadedLevel;
				
				// With a LevelManager, the save type and platform come from it, and it learns
				// about this saver and the level index. Without one, binary files in the generic
				// location are used, and mainManager stays null.
				GameObject loadingHolder = GameObject.FindGameObjectWithTag("LevelManager");
				if (loadingHolder != null)
				{
						mainManager = loadingHolder.GetComponent<CUIManagerMain>();
						mainManager.setLevelSaver(this);
						
						this.saveType = mainManager.saveType;
						this.platform = mainManager.platform;
						
						mainManager.levelCurrentIndex = levelNumber;
						
						exitTrigger.setManager(mainManager);
				}
				else
				{
							Debug.Log("no holder");
							this.saveType = SaveDataType.ManualBinary;
							this.platform = DeployPlatform.Generic;
				}
				
				// fileEnding has to be chosen before the path switch below, because every path
				// helper appends it.
				switch (this.saveType)
				{
						case SaveDataType.ManualBinary:
								fileEnding = ".csg";
								break;
						case SaveDataType.XML:
								fileEnding = ".xml";
								break;
				}
				// The save path depends on the platform. Each helper turns the scene index into a
				// file number one lower.
				switch (this.platform)
				{
						case DeployPlatform.Generic:
								filePath = getPathGeneric(levelNumber);
								break;
						case DeployPlatform.iOS:
								filePath = getPathIOSDocuments(levelNumber);
								break;
						case DeployPlatform.MacOSTest:
								filePath = getPathMacOSDesk(levelNumber);
								break;
				}
				
				// Reads the file now into data. The result is left in Common.savedFileLoad for
				// Start's loadLevel, so the startup load does not read the file twice. A missing
				// file gives false.
				bool load = false;
				switch (this.saveType)
				{
						case SaveDataType.ManualBinary:
								load = readLevelManually();
								break;
						case SaveDataType.XML:
								load = readLevelXML();
								break;
				}
				Common.savedFileLoad = load;
		}

		internal void Start()
		{
				// Turns on the menu camera before the first level load.
				Common.menuCamera.enabled = true;
				// With fromFile and fromStart both true, loadLevel applies the data read in Awake
				// only if that read succeeded, and it starts no fade-in.
				loadLevel(true, true);
				// Cleared so that later loads do not depend on the startup read result.
				Common.savedFileLoad = false;
				// Disabling the component stops OnGUI until resetPuzzleRoom or respawnTimer
				// enables it again.
				this.enabled = false;
		}


		/// <summary>
		/// Drives the reset fade. The fade-out reaches full black and then reloads the level, and
		/// the fade-in then clears the overlay and hands control back. drawFade decides whether the
		/// overlay is painted in this call.
		/// </summary>
		internal void OnGUI()
		{

				if (fadeOut)
				{
						// Zero marks an unset timer, so the first frame of each fade records its
						// start time.
						if (fadeLevelStartTime == 0)
						{
								fadeLevelStartTime = Time.time;
						}
						float timePassed = Time.time - fadeLevelStartTime;

						float alpha = 1.0f;

						// Without blackOut, alpha grows by fadeLevelSpeed per second: 0.25 s in
						// gives 0.5, and it is opaque at 0.5 s. With blackOut, alpha stays 1 and
						// the level reloads on the first frame.
						if (!blackOut)
						{
								alpha = 0.0f + (timePassed * fadeLevelSpeed);
						}

						if (alpha > 1.0f)
						{
								alpha = 1.0f;
						}
						Color fade = new Color(0.0f, 0.0f, 0.0f, alpha);
						levelCover.SetPixels(new Color[] { fade, fade });
						levelCover.Apply();

						// Once opaque, the fade state is cleared and the level is rebuilt. Because
						// this call to loadLevel sets fadeIn, the fade-in block below begins in
						// the same OnGUI call with a fresh timer.
						if (alpha == 1)
						{
								
								fadeOut = false;
								blackOut = false;
								fadeLevelStartTime = 0;
								
								loadLevel(loadFromFile, false);
						}
				}

				if (fadeIn)
				{
						if (fadeLevelStartTime == 0)
						{
								fadeLevelStartTime = Time.time;
						}
						float timePassed = Time.time - fadeLevelStartTime;

						// Alpha falls from 1 at 2 per second. For example, 0.4 s in gives 0.2, and
						// it is clamped to 0 from 0.5 s onward.
						float alpha = 1.0f - (timePassed * fadeLevelSpeed);
						if (alpha < 0.0f)
						{
								alpha = 0;
						}
						Color fade = new Color(0.0f, 0.0f, 0.0f, alpha);
						levelCover.SetPixels(new Color[] { fade, fade });
						levelCover.Apply();

						// When the fade-in finishes, controls are re-enabled only if they are off
						// and HUD input is unblocked. The component is then disabled so OnGUI
						// stops, and clearing drawFade keeps the overlay from being drawn in this
						// last call.
						if (alpha == 0)
						{
								fadeLevelStartTime = 0;
								if (!controlBrain.controlsActive)
								{
										controlBrain.setControllerActivity(true, false);
								}

								Common.mainManager.menuHud.blockInput(false);
								this.enabled = false;
								fadeIn = false;
								drawFade = false;
						}
				}

				// Drawn after the alpha updates, so each frame shows the newest alpha.
				if (drawFade)
				{
						GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), levelCover);
				}
		}

		/// <summary>
		/// Saves on quit unless lockLevel has been called.
		/// </summary>
		public void OnApplicationQuit()
		{
				if (!locked)
				{
						saveGameState();
				}
		}
		
		/// <summary>
		/// Only entering a pause (pause true) saves, and only while the level is not locked.
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
				if (pause && !locked)
				{
						saveGameState();
				}
		}

		/// <summary>
		/// Writes this level's file, then asks the main manager to store its own state for this
		/// level index. mainManager is only assigned when Awake found a LevelManager.
		/// </summary>
		private void saveGameState()
		{

				saveLevel();
				mainManager.saveCurrentState(levelNumber);
		}

		/// <summary>
		/// Once set, the quit and pause saves are skipped for the rest of this scene.
		/// </summary>
		internal void lockLevel()
		{
				locked = true;
		}

		/// <summary>
		/// fromFile chooses the file state over the in-memory checkpoint when the fade-out
		/// completes, and fromBlack skips the gradual fade-out. Controls are switched off in both
		/// branches, with a different second argument.
		/// </summary>
		internal void resetPuzzleRoom(float delay, bool fromFile, bool fromBlack)
		{
				blackOut = fromBlack;
				loadFromFile = fromFile;

				if (delay == 0)
				{
						this.controlBrain.setControllerActivity(false, true);
						drawFade = true;
						fadeOut = true;
						this.enabled = true;
				}
				else
				{
						this.controlBrain.setControllerActivity(false, false);

						// After delay seconds, respawnTimer starts the same fade-out that the
						// zero-delay branch starts at once.
						StartCoroutine(respawnTimer(delay));
				}
		}

		internal IEnumerator respawnTimer(float delay)
		{
				yield return new WaitForSeconds(delay);

				drawFade = true;
				fadeOut = true;
				this.enabled = true;
		}

		/// <summary>
		/// Updates the in-memory checkpoint for Clark: position, facing and grapple state. With
		/// captureLevel it also snapshots the level objects, which an in-memory reset restores.
		/// saveLevel writes this checkpoint, not Clark's live transform.
		/// </summary>
		internal void captureClarkState(GridDirection respawnHeading, bool checkGrapple, bool captureLevel, bool isSpawnPoint, Vector3 spawnPoint)
		{
				// With isSpawnPoint the given point is used. Otherwise Clark's current position is
				// used.
				if (!isSpawnPoint)
				{
						storedClarkPosition = this.clarkFigure_trans.position;
				}
				else
				{
						storedClarkPosition = spawnPoint;
				}

				// None keeps the turret's current rotation. Each other heading is a pure yaw:
				// ZPositiv 0, XPositiv 90, ZNegativ 180, XNegativ 270 degrees.
				switch (respawnHeading)
				{
						case GridDirection.None:
								storedClarkRotation = this.clarkTurret_trans.rotation;
								break;

						case GridDirection.ZPositiv:
								storedClarkRotation = Quaternion.identity;
								break;

						case GridDirection.XPositiv:
								storedClarkRotation = Quaternion.identity;
								storedClarkRotation.eulerAngles = new Vector3(0, 90, 0);
								break;

						case GridDirection.ZNegativ:
								storedClarkRotation = Quaternion.identity;
								storedClarkRotation.eulerAngles = new Vector3(0, 180, 0);
								break;

						case GridDirection.XNegativ:
								storedClarkRotation = Quaternion.identity;
								storedClarkRotation.eulerAngles = new Vector3(0, 270, 0);
								break;
				}

				// The grapple is stored only when checkGrapple is set, so captures without it
				// always respawn ungrappled.
				if (checkGrapple)
				{
						storedIsGrappling = this.controlGrapple.getGrappleStatus();
				}
				else
				{
						storedIsGrappling = false;
				}

				// Asks the level objects to remember their present setup, which loadLevel uses
				// when it respawns without reading a file.
				if (captureLevel)
				{
						captureLevelState();
				}
		}

		/// <summary>
		/// Deletes only the current level's file, with the current format's ending. Nothing happens
		/// if the file is missing.
		/// </summary>
		internal void resetLevelSave()
		{

				if (File.Exists(filePath))
				{
						File.Delete(filePath);
				}

		}

		/// <summary>
		/// Loops from 0 to levelCount inclusive, and because the path helpers subtract one,
		/// levelCount 2 removes SaveLevel-1, SaveLevel0 and SaveLevel1. Only files with the current
		/// fileEnding are touched.
		/// </summary>
		internal void deleteAllSaves(int levelCount)
		{
				for (int i = 0; i <= levelCount; i++)
				{
						string currentPath = string.Empty;
						switch (platform)
						{
								case DeployPlatform.iOS:
										currentPath = getPathIOSDocuments(i);
										break;
								case DeployPlatform.Generic:
										currentPath = getPathGeneric(i);
										break;
								case DeployPlatform.MacOSTest:
										currentPath = getPathMacOSDesk(i);
										break;
						}
						if (File.Exists(currentPath))
						{
								File.Delete(currentPath);
						}
				}
		}

		/// <summary>
		/// Puts Clark back at the stored checkpoint and resets his movement, turret, towel and
		/// damage components from it.
		/// </summary>
		private void respawnClark()
		{

				// An active grapple is released before Clark is moved. If the checkpoint was
				// grappling, delayRegrapple attaches again afterwards.
				if (this.controlGrapple.getGrappleStatus())
				{
						this.controlGrapple.releaseGrapple(true);
				}

				// Figure and visuals both move to the stored position, and turret and camera dolly
				// both take the stored rotation. The turret component receives only the yaw in
				// degrees.
				Common.clarkFigure_trans.position = storedClarkPosition;
				Common.clarkVisuals_trans.position = storedClarkPosition;
				Common.clarkTurret_trans.rotation = storedClarkRotation;
				Common.cameraDolly_trans.rotation = storedClarkRotation;
				this.controlWalkbase.resetInitialComponentStatus(storedClarkPosition);
				this.controlTurret.resetInitialComponentStatus(storedClarkRotation.eulerAngles.y);
				this.controlTowel.resetInitialComponentStatus(storedClarkPosition);
				this.controlDamage.resetTrigger(true);

				if (storedIsGrappling)
				{
						StartCoroutine(delayRegrapple());
				}
		}

		/// <summary>
		/// Waits 0.2 s after respawnClark before starting the grapple, running as a coroutine so
		/// respawnClark returns first.
		/// </summary>
		private IEnumerator delayRegrapple()
		{
				yield return new WaitForSeconds(0.2f);
				this.controlGrapple.grapple();
		}



		/// <summary>
		/// Asks boxes, NPCs, switches, doors, drone devices, emitters, portals, elevators,
		/// narrative items and the juggernaut, grinder and mother to store their current setup.
		/// Drones, enemies, hopters, box spawners, receivers and the father are not called here.
		/// </summary>
		private void captureLevelState()
		{
				if (boxCount > 0)
				{
						for (int i = 0; i < boxCount; i++)
						{
								boxStates[i].updateRespawn();
						}
				}
				if (npcsCount > 0)
				{
						for (int i = 0; i < npcsCount; i++)
						{
								npcControls[i].updateRespawnSetup();
						}
				}
				if (conductorCount > 0)
				{
						for (int i = 0; i < conductorCount; i++)
						{
								conductorControls[i].updateRespawnSetup();
						}
				}
				if (accumulatorCount > 0)
				{
						for (int i = 0; i < accumulatorCount; i++)
						{
								accumulatorControls[i].updateRespawnSetup();
						}
				}
				if (slideUpCount > 0)
				{
						for (int i = 0; i < slideUpCount; i++)
						{
								slideUpDoorLeafs[i].updateRespawnSetup();
						}
				}
				if (slideTripleCount > 0)
				{
						for (int i = 0; i < slideTripleCount; i++)
						{
								slideSideTripleDoors[i].updateRespawnSetup();
						}
				}
				if (forceFieldCount > 0)
				{
						for (int i = 0; i < forceFieldCount; i++)
						{
								forceFieldDoors[i].updateRespawnSetup();
						}
				}
				if (bridgeRaiseCount > 0)
				{
						for (int i = 0; i < bridgeRaiseCount; i++)
						{
								bridgeRaiseControls[i].updateRespawnSetup();
						}
				}
				if (oscillatorCount > 0)
				{
						for (int i = 0; i < oscillatorCount; i++)
						{
								oscillatorControls[i].updateRespawnSetup();
						}
				}
				if (touchCount > 0)
				{
						for (int i = 0; i < touchCount; i++)
						{
								switchTouchOneControls[i].updateRespawnSetup();
						}
				}
				if (invisibleTouchCount > 0)
				{
						for (int i = 0; i < invisibleTouchCount; i++)
						{
								switchTouchInvisibleControls[i].updateRespawnSetup();
						}
				}
				if (gateCount > 0)
				{
						for (int i = 0; i < gateCount; i++)
						{
								switchDroneGateControls[i].updateRespawnSetup();
						}
				}
				if (weightCount > 0)
				{
						for (int i = 0; i < weightCount; i++)
						{
								switchWeightControls[i].updateRespawnSetup();
						}
				}
				if (blockerCount > 0)
				{
						for (int i = 0; i < blockerCount; i++)
						{
								droneBlockers[i].updateRespawnSetup();
						}
				}
				if (socketCount > 0)
				{
						for (int i = 0; i < socketCount; i++)
						{
								droneSocketControls[i].updateRespawnSetup();
						}
				}
				if (programmerCount > 0)
				{
						for (int i = 0; i < programmerCount; i++)
						{
								dronePrgrammerControls[i].updateRespawnSetup();
						}
				}
				if (repairCount > 0)
				{
						for (int i = 0; i < repairCount; i++)
						{
								droneRepairControls[i].updateRespawnSetup();
						}
				}
				if (barrierCount > 0)
				{
						for (int i = 0; i < barrierCount; i++)
						{
								droneBarrierControls[i].updateRespawnSetup();
						}
				}
				if (emitterCount > 0)
				{
						for (int i = 0; i < emitterCount; i++)
						{

								emitterControls[i].updateRespawnSetup();
						}
				}
				if (emitterRotCount > 0)
				{
						for (int i = 0; i < emitterRotCount; i++)
						{

								emitterRotateControls[i].updateRespawnSetup();
						}
				}
				if (emitterMoveCount > 0)
				{
						for (int i = 0; i < emitterMoveCount; i++)
						{

								emitterMoveControls[i].updateRespawnSetup();
						}
				}
				if (emitterChargerCount > 0)
				{
						for (int i = 0; i < emitterChargerCount; i++)
						{

								emitterChargerControls[i].updateRespawnSetup();
						}
				}
				if (portalCount > 0)
				{
						for (int i = 0; i < portalCount; i++)
						{

								portalControls[i].updateRespawnSetup();
						}
				}
				if (elevatorCount > 0)
				{
						for (int i = 0; i < elevatorCount; i++)
						{
								elevatorControls[i].updateRespawnSetup();
						}
				}
				if (narrativeCount > 0)
				{
						for (int i = 0; i < narrativeCount; i++)
						{
								narrativeTimelines[i].updateRespawnSetup();
						}
				}
				if (performanceTriggerCount > 0)
				{
						for (int i = 0; i < performanceTriggerCount; i++)
						{
								performanceTriggers[i].updateRespawnSetup();
						}
				}
				if (bubblesCount > 0)
				{
						for (int i = 0; i < bubblesCount; i++)
						{
								speachBubbles[i].updateRespawnSetup();
						}
				}
				if (npcTriggerCount > 0)
				{
						for (int i = 0; i < npcTriggerCount; i++)
						{
								npcActionTriggers[i].updateRespawnSetup();
						}
				}
				if (juggernautControl != null)
				{
						juggernautControl.updateRespawnSetup();
				}
				if (grinderControl != null)
				{
						grinderControl.updateRespawnSetup();
				}
				if (motherControl != null)
				{
						motherControl.updateRespawnSetup();
				}
		}

		/// <summary>
		/// Three cases. fromFile after start reads the file again. fromFile at start uses the Awake
		/// result. Without fromFile, the level respawns from the in-memory snapshot. If the file
		/// cannot be read, objects stay as they are, but a reset still fades back in.
		/// </summary>
		private void loadLevel(bool fromFile, bool fromStart)
		{
				// Cleared so that the choice made in resetPuzzleRoom applies to one reload only.
				loadFromFile = false;
				// Stays true for an in-memory respawn, so that path always rebuilds the level.
				bool fileStatusReadable = true;
				
				// if from file resetroom, read the save state of the level from the according file
				if (fromFile && !fromStart)
				{
						switch (saveType)
						{
								case SaveDataType.ManualBinary:
										fileStatusReadable = this.readLevelManually();
										break;
								case SaveDataType.XML:
										fileStatusReadable = this.readLevelXML();
										break;
						}
				}
				else if (fromFile)
				{
						// At startup the file was already read in Awake, and its result is reused
						// here.
						fileStatusReadable = Common.savedFileLoad;
				}

				// if the level could be read - or from respawn
				if (fileStatusReadable)
				{
						// reset the level state by (re)moving all level objects to their according save state
						#region reset level
						//switchTouchOneControls
						if (touchCount > 0)
						{
								// Touch, gate, weight, elevator and box triggers are switched off
								// first, and receivers and portals are blocked, so objects moving
								// back into place do not fire them. delayTriggerActivation
								// switches most of these back on 0.5 s later.
								for (int i = 0; i < touchCount; i++)
								{
										switchTouchOneControls[i].activateTrigger(false);
								}
						}
						//switchDroneGateControls
						if (gateCount > 0)
						{
								for (int i = 0; i < gateCount; i++)
								{
										switchDroneGateControls[i].activateTrigger(false);
								}
						}
						//switchWeightControls
						if (weightCount > 0)
						{
								for (int i = 0; i < weightCount; i++)
								{
										switchWeightControls[i].activateTrigger(false);
								}
						}
						//receiverControls
						if (receiverCount > 0)
						{
								for (int i = 0; i < receiverCount; i++)
								{
										receiverControls[i].BlockConducting(true);
								}
						}
						//portalControls
						if (portalCount > 0)
						{
								for (int i = 0; i < portalCount; i++)
								{
										portalControls[i].blockConductors(true);
								}
						}
						//elevatorControls
						if (elevatorCount > 0)
						{
								for (int i = 0; i < elevatorCount; i++)
								{
										elevatorControls[i].activateTrigger(false);
								}
						}
						//boxs states
						if (boxCount > 0)
						{
								for (int i = 0; i < boxCount; i++)
								{
										boxStates[i].activateTrigger(false);
								}
						}
						
						// For each object, fromFile first copies slot i of data into it, and then
						// respawn places it. Without fromFile, only respawn is called.
						if (boxCount > 0)
						{
								for (int i = 0; i < boxCount; i++)
								{
										if (fromFile)
										{
												// store level data into objects save info
												boxStates[i].restoreFromFileData(data, i);
										}

										boxStates[i].respawn();
								}
						}
						if (boxSpawnerCount > 0)
						{
								for (int i = 0; i < boxSpawnerCount; i++)
								{
									boxSpawnerControls[i].respawn();
								}
						}
						
						if (npcsCount > 0)
						{
								for (int i = 0; i < npcsCount; i++)
								{
										if (fromFile)
										{

												// NPCs are restored through their saveData member
												// rather than the brain itself.
												npcControls[i].saveData.restoreFromFileData(data, i);
										}

										npcControls[i].respawn();
								}
						}
						if (droneCount > 0)
						{
								for (int i = 0; i < droneCount; i++)
								{
										if (fromFile)
										{
												// store level data into objects save info
												droneStates[i].restoreFromFileData(data, i);
										}
										// Drones respawn through their brain control, with true as
										// the argument.
										droneStates[i].brainControl.respawn(true);
								}
						}
						if (enemiesCount > 0)
						{
								for (int i = 0; i < enemiesCount; i++)
								{
										if (fromFile)
										{
												// store level data into objects save info
												enemyStates[i].restoreFromFileData(data, i);
										}
										// Enemies respawn through their heart control.
										enemyStates[i].heartControl.respawn();
								}
						}
						
						if (receiverCount > 0)
						{
								for (int i = 0; i < receiverCount; i++)
								{
								}
						}
						//emitterControls
						if (emitterCount > 0)
						{
								for (int i = 0; i < emitterCount; i++)
								{
										if (fromFile)
										{
												emitterControls[i].restoreFromFileData(data, i);
										}

										emitterControls[i].respawn();
								}
						}
						//emitterRotateControls
						if (emitterRotCount > 0)
						{
								for (int i = 0; i < emitterRotCount; i++)
								{
										if (fromFile)
										{
												emitterRotateControls[i].restoreFromFileData(data, i);
										}

										emitterRotateControls[i].respawn();
								}
						}
						//emitterMoveControls
						if (emitterMoveCount > 0)
						{
								for (int i = 0; i < emitterMoveCount; i++)
								{
										if (fromFile)
										{
												emitterMoveControls[i].restoreFromFileData(data, i);
										}

										emitterMoveControls[i].respawn();
								}
						}
						//emitterChargerControls
						if (emitterChargerCount > 0)
						{
								for (int i = 0; i < emitterChargerCount; i++)
								{
										if (fromFile)
										{
												emitterChargerControls[i].restoreFromFileData(data, i);
										}

										emitterChargerControls[i].respawn();
								}
						}
						//portalControls
						if (portalCount > 0)
						{
								for (int i = 0; i < portalCount; i++)
								{
										if (fromFile)
										{
												portalControls[i].restoreFromFileData(data, i);
										}

										portalControls[i].respawn();
								}
						}
						//switchTouchOneControls
						if (touchCount > 0)
						{
								for (int i = 0; i < touchCount; i++)
								{
										if (fromFile)
										{
												switchTouchOneControls[i].restoreFromFileData(data, i);
										}

										switchTouchOneControls[i].respawn();
								}
						}
						//switchTouchInvisibleControls
						if (invisibleTouchCount > 0)
						{
								for (int i = 0; i < invisibleTouchCount; i++)
								{
										if (fromFile)
										{
												switchTouchInvisibleControls[i].restoreFromFileData(data, i);
										}

										switchTouchInvisibleControls[i].respawn();
								}
						}
						//switchDroneGateControls
						if (gateCount > 0)
						{
								for (int i = 0; i < gateCount; i++)
								{
										if (fromFile)
										{
												switchDroneGateControls[i].restoreFromFileData(data, i);
										}
										switchDroneGateControls[i].respawn();

								}
						}
						//switchWeightControls
						if (weightCount > 0)
						{
								for (int i = 0; i < weightCount; i++)
								{
										if (fromFile)
										{
												switchWeightControls[i].restoreFromFileData(data, i);
										}
										switchWeightControls[i].respawn();
								}
						}
						//droneBlockers
						if (blockerCount > 0)
						{
								for (int i = 0; i < blockerCount; i++)
								{
										if (fromFile)
										{
												droneBlockers[i].restoreFromFileData(data, i);
										}
										droneBlockers[i].respawn();
								}

						}
						//droneSocketControls
						if (socketCount > 0)
						{
								for (int i = 0; i < socketCount; i++)
								{
										if (fromFile)
										{
												droneSocketControls[i].restoreFromFileData(data, i);
										}
										droneSocketControls[i].respawn();
								}
						}
						//dronePrgrammerControls
						if (programmerCount > 0)
						{
								for (int i = 0; i < programmerCount; i++)
								{
										if (fromFile)
										{
												dronePrgrammerControls[i].restoreFromFileData(data, i);
										}
										dronePrgrammerControls[i].respawn();
								}
						}
						//droneRepairControls
						if (repairCount > 0)
						{
								for (int i = 0; i < repairCount; i++)
								{
										if (fromFile)
										{
												droneRepairControls[i].restoreFromFileData(data, i);
										}
										droneRepairControls[i].respawn();
								}
						}
						//droneBarrierControls
						if (barrierCount > 0)
						{
								for (int i = 0; i < barrierCount; i++)
								{
										if (fromFile)
										{
												droneBarrierControls[i].restoreFromFileData(data, i);
										}
										droneBarrierControls[i].respawn();
								}
						}
						
						//oscillatorControls
						if (oscillatorCount > 0)
						{
								for (int i = 0; i < oscillatorCount; i++)
								{
										if (fromFile)
										{
												oscillatorControls[i].restoreFromFileData(data, i);
										}
										oscillatorControls[i].respawn();
								}
						}
						//conductorControls
						if (conductorCount > 0)
						{
								for (int i = 0; i < conductorCount; i++)
								{
										if (fromFile)
										{
												conductorControls[i].restoreFromFileData(data, i);
										}
										conductorControls[i].respawn();
								}
						}
						//accumulatorControls
						if (accumulatorCount > 0)
						{
								for (int i = 0; i < accumulatorCount; i++)
								{
										if (fromFile)
										{
												accumulatorControls[i].restoreFromFileData(data, i);
										}
										accumulatorControls[i].respawn();
								}
						}
						//elevatorControls
						if (elevatorCount > 0)
						{
								for (int i = 0; i < elevatorCount; i++)
								{
										if (fromFile)
										{
												elevatorControls[i].restoreFromFileData(data, i);
										}
										elevatorControls[i].respawn();
								}
						}
						//narrativeTimelines
						if (narrativeCount > 0)
						{
								for (int i = 0; i < narrativeCount; i++)
								{
										if (fromFile)
										{
												narrativeTimelines[i].restoreFromFileData(data, i);
										}
										narrativeTimelines[i].respawn();
								}
						}
						//performanceTriggers
						if (performanceTriggerCount > 0)
						{
								for (int i = 0; i < performanceTriggerCount; i++)
								{
										if (fromFile)
										{
												performanceTriggers[i].restoreFromFileData(data, i);
										}
										performanceTriggers[i].respawn();
								}
						}
						//speachBubbles
						if (bubblesCount > 0)
						{
								for (int i = 0; i < bubblesCount; i++)
								{
										if (fromFile)
										{
												speachBubbles[i].restoreFromFileData(data, i);
										}
										speachBubbles[i].respawn();
								}
						}
						//miscResets
						foreach (GameStateResetMiscPattern miscReset in miscResets)
						{
								// Every misc reset runs on each reload, whether or not it came
								// from file.
								miscReset.reset();
						}
						//slideUpDoorLeafs
						if (slideUpCount > 0)
						{
								for (int i = 0; i < slideUpCount; i++)
								{
										if (fromFile)
										{
												slideUpDoorLeafs[i].restoreFromFileData(data, i);
										}
										slideUpDoorLeafs[i].respawn();
								}
						}
						//slideSideTripleDoors
						if (slideTripleCount > 0)
						{
								for (int i = 0; i < slideTripleCount; i++)
								{
										if (fromFile)
										{
												slideSideTripleDoors[i].restoreFromFileData(data, i);
										}
										slideSideTripleDoors[i].respawn();
								}
						}
						//forceFieldDoors
						if (forceFieldCount > 0)
						{
								for (int i = 0; i < forceFieldCount; i++)
								{
										if (fromFile)
										{
												forceFieldDoors[i].restoreFromFileData(data, i);
										}
										forceFieldDoors[i].respawn();
								}
						}
						//bridgeRaiseControls
						if (bridgeRaiseCount > 0)
						{
								for (int i = 0; i < bridgeRaiseCount; i++)
								{
										if (fromFile)
										{
												bridgeRaiseControls[i].restoreFromFileData(data, i);
										}
										bridgeRaiseControls[i].respawn();
								}
						}
						//npcActionTriggers
						if (npcTriggerCount > 0)
						{
								for (int i = 0; i < npcTriggerCount; i++)
								{
										if (fromFile)
										{
												npcActionTriggers[i].restoreFromFileData(data, i);
										}
										npcActionTriggers[i].respawn();
								}
						}
						//juggernautControl
						if (juggernautControl != null)
						{
								if (fromFile)
								{
										// Single objects always use slot 0.
										juggernautControl.restoreFromFileData(data, 0);
								}
								juggernautControl.respawn();
						}
						//fatherControl
						if(fatherControl != null)
						{
								// The father is only respawned and has no saved state.
								fatherControl.respawn();
						}
						//grinderControl
						if (grinderControl != null)
						{
								if (fromFile)
								{
										grinderControl.restoreFromFileData(data, 0);
								}
								grinderControl.respawn();
						}
						//hopterControls
						if (hopterCount > 0)
						{
								for (int i = 0; i < hopterCount; i++)
								{
										if (fromFile)
										{
												hopterControls[i].restoreFromFileData(data, i);
										}
										hopterControls[i].respawn();
								}
						}
						//motherControl
						if (motherControl != null)
						{
								if (fromFile)
								{
										motherControl.restoreFromFileData(data, 0);
								}
								motherControl.respawn();
						}


						#endregion

						// overwrite the clark transfrom info at the respawn point
						if (fromFile)
						{
								// overwrite the clark transform info at the respawn point
								storedClarkPosition = new Vector3(data.clarkXYZPositions[0], data.clarkXYZPositions[1], data.clarkXYZPositions[2]);
								// Rebuilt from the four stored components in x, y, z, w order, the
								// same order saveLevel stores them in. For example, stored values
								// (0, 0.7071, 0, 0.7071) give a 90 degree yaw.
								storedClarkRotation = new Quaternion(data.clarkXYZWRotations[0], data.clarkXYZWRotations[1], data.clarkXYZWRotations[2], data.clarkXYZWRotations[3]);
								storedIsGrappling = data.clarkGrappling;
						}
						// respawn clark (positions, turret heading, base orientation and mech speed / health)
						respawnClark();
						// Respawn trigger activity comes only from the file. In-memory respawns
						// leave these triggers as they are.
						if (fromFile)
						{
								// reset the player control boxes' status
								if (respawnCount > 0)
								{
										for (int i = 0; i < respawnCount; i++)
										{
												respawnPoints[i].setTriggerActivity(data.respawnPointsActive[i]);
										}
								}
								if (droneRespawnCount > 0)
								{
										for (int i = 0; i < droneRespawnCount; i++)
										{
												droneRespawnTriggers[i].setTriggerActivity(data.respawnDroneActive[i]);
										}
								}
								if (enemyRespawnCount > 0)
								{
										for (int i = 0; i < enemyRespawnCount; i++)
										{
												enemyRespawnTriggers[i].setTriggerActivity(data.respawnEnemyActive[i]);
										}
								}
						}
						// fade the scene back in
						StartCoroutine(delayTriggerActivation());

				}

				// Only resets fade back in, because the startup load draws no overlay. This also
				// runs when the file could not be read.
				if (!fromStart)
				{
						fadeIn = true;
				}
		}

		/// <summary>
		/// Re-enables touch, gate and weight switches, releases receivers and portals, and re-arms
		/// boxes. Waiting 0.5 s gives the objects moved by loadLevel time to settle first.
		/// </summary>
		internal IEnumerator delayTriggerActivation()
		{
				yield return new WaitForSeconds(0.5f);
				
				if (touchCount > 0)
				{
						for (int i = 0; i < touchCount; i++)
						{
								switchTouchOneControls[i].activateTrigger(true);
						}
				}
				if (gateCount > 0)
				{
						for (int i = 0; i < gateCount; i++)
						{
								switchDroneGateControls[i].activateTrigger(true);
						}
				}
				if (weightCount > 0)
				{
						for (int i = 0; i < weightCount; i++)
						{
								switchWeightControls[i].activateTrigger(true);
						}
				}
				if (receiverCount > 0)
				{
						for (int i = 0; i < receiverCount; i++)
						{
								receiverControls[i].BlockConducting(false);
						}
				}
				if (portalCount > 0)
				{
						for (int i = 0; i < portalCount; i++)
						{
								portalControls[i].blockConductors(false);
						}
				}
				if (boxCount > 0)
				{
						for (int i = 0; i < boxCount; i++)
						{
								boxStates[i].activateTrigger(true);
						}
				}
				
				
		}

		/// <summary>
		/// Fills data from the checkpoint and from each object, then writes it in the configured
		/// format. It returns whether the write succeeded.
		/// </summary>
		private bool saveLevel()
		{
				// Clark's part comes from the last captured checkpoint, not from his live
				// transform, so a load puts him back at that checkpoint.
				bool success = false;
				#region store level state
				//store clarks translation data
				data.clarkXYZPositions[0] = storedClarkPosition.x;
				data.clarkXYZPositions[1] = storedClarkPosition.y;
				data.clarkXYZPositions[2] = storedClarkPosition.z;
				data.clarkXYZWRotations[0] = storedClarkRotation.x;
				data.clarkXYZWRotations[1] = storedClarkRotation.y;
				data.clarkXYZWRotations[2] = storedClarkRotation.z;
				data.clarkXYZWRotations[3] = storedClarkRotation.w;
				data.clarkGrappling = storedIsGrappling;




				if (respawnCount > 0)
				{
						for (int i = 0; i < respawnCount; i++)
						{
								// A respawn trigger counts as still active while its collider is
								// enabled. loadLevel later hands this flag back through
								// setTriggerActivity.
								data.respawnPointsActive[i] = respawnPoints[i].collider.enabled;
						}
				}
				if (droneRespawnCount > 0)
				{
						for (int i = 0; i < droneRespawnCount; i++)
						{
								data.respawnDroneActive[i] = droneRespawnTriggers[i].collider.enabled;
						}
				}
				if (enemyRespawnCount > 0)
				{
						for (int i = 0; i < enemyRespawnCount; i++)
						{
								data.respawnEnemyActive[i] = enemyRespawnTriggers[i].collider.enabled;
						}
				}

				// Each object writes its own state into slot i of the shared data object.
				if (droneCount > 0)
				{
						for (int i = 0; i < droneCount; i++)
						{
								droneStates[i].translateToFileData(data, i);
						}
				}
				if (enemiesCount > 0)
				{
						for (int i = 0; i < enemiesCount; i++)
						{
								enemyStates[i].translateToFileData(data, i);
						}
				}
				if (npcsCount > 0)
				{
						for (int i = 0; i < npcsCount; i++)
						{

								// NPCs go through their saveData member, as in loadLevel.
								npcControls[i].saveData.translateToFileData(data, i);
						}
				}
				if (boxCount > 0)
				{
						for (int i = 0; i < boxCount; i++)
						{
								boxStates[i].translateToFileData(data, i);
						}
				}

				if (emitterCount > 0)
				{
						for (int i = 0; i < emitterCount; i++)
						{
								emitterControls[i].translateToFileData(data, i);
						}
				}
				if (emitterRotCount > 0)
				{
						for (int i = 0; i < emitterRotCount; i++)
						{
								emitterRotateControls[i].translateToFileData(data, i);
						}
				}
				if (emitterMoveCount > 0)
				{
						for (int i = 0; i < emitterMoveCount; i++)
						{
								emitterMoveControls[i].translateToFileData(data, i);
						}
				}
				if (emitterChargerCount > 0)
				{
						for (int i = 0; i < emitterChargerCount; i++)
						{
								emitterChargerControls[i].translateToFileData(data, i);
						}
				}
				if (portalCount > 0)
				{
						for (int i = 0; i < portalCount; i++)
						{
								portalControls[i].translateToFileData(data, i);
						}
				}

				if (conductorCount > 0)
				{
						for (int i = 0; i < conductorCount; i++)
						{
								conductorControls[i].translateToFileData(data, i);
						}
				}
				if (accumulatorCount > 0)
				{
						for (int i = 0; i < accumulatorCount; i++)
						{
								accumulatorControls[i].translateToFileData(data, i);
						}
				}
				if (slideUpCount > 0)
				{
						for (int i = 0; i < slideUpCount; i++)
						{
								slideUpDoorLeafs[i].translateToFileData(data, i);
						}
				}
				if (slideTripleCount > 0)
				{
						for (int i = 0; i < slideTripleCount; i++)
						{
								slideSideTripleDoors[i].translateToFileData(data, i);
						}
				}
				if (forceFieldCount > 0)
				{
						for (int i = 0; i < forceFieldCount; i++)
						{
								forceFieldDoors[i].translateToFileData(data, i);
						}
				}
				if (bridgeRaiseCount > 0)
				{
						for (int i = 0; i < bridgeRaiseCount; i++)
						{
								bridgeRaiseControls[i].translateToFileData(data, i);
						}
				}
				if (oscillatorCount > 0)
				{
						for (int i = 0; i < oscillatorCount; i++)
						{
								oscillatorControls[i].translateToFileData(data, i);
						}
				}
				if (touchCount > 0)
				{
						for (int i = 0; i < touchCount; i++)
						{
								switchTouchOneControls[i].translateToFileData(data, i);
						}
				}
				if (invisibleTouchCount > 0)
				{
						for (int i = 0; i < invisibleTouchCount; i++)
						{
								switchTouchInvisibleControls[i].translateToFileData(data, i);
						}
				}
				if (gateCount > 0)
				{
						for (int i = 0; i < gateCount; i++)
						{
								switchDroneGateControls[i].translateToFileData(data, i);
						}
				}
				if (weightCount > 0)
				{
						for (int i = 0; i < weightCount; i++)
						{
								switchWeightControls[i].translateToFileData(data, i);
						}
				}
				if (blockerCount > 0)
				{
						for (int i = 0; i < blockerCount; i++)
						{
								droneBlockers[i].translateToFileData(data, i);
						}
				}
				if (socketCount > 0)
				{
						for (int i = 0; i < socketCount; i++)
						{
								droneSocketControls[i].translateToFileData(data, i);
						}
				}
				if (programmerCount > 0)
				{
						for (int i = 0; i < programmerCount; i++)
						{
								dronePrgrammerControls[i].translateToFileData(data, i);
						}
				}
				if (repairCount > 0)
				{
						for (int i = 0; i < repairCount; i++)
						{
								droneRepairControls[i].translateToFileData(data, i);
						}
				}
				if (barrierCount > 0)
				{
						for (int i = 0; i < barrierCount; i++)
						{
								droneBarrierControls[i].translateToFileData(data, i);
						}
				}
				if(elevatorCount > 0)
				{
						for(int i = 0; i < elevatorCount; i++)
						{
							elevatorControls[i].translateToFileData(data, i);
						}
				}
				if(narrativeCount > 0)
				{
						for(int i = 0; i < narrativeCount; i++)
						{
							narrativeTimelines[i].translateToFileData(data, i);
						}
				}
				if(performanceTriggerCount > 0)
				{
						for(int i = 0; i < performanceTriggerCount; i++)
						{
							performanceTriggers[i].translateToFileData(data, i);
						}
				}
				if(bubblesCount > 0)
				{
						for(int i = 0; i < bubblesCount; i++)
						{
							speachBubbles[i].translateToFileData(data, i);
						}
				}
				if(npcTriggerCount > 0)
				{
						for(int i = 0; i < npcTriggerCount; i++)
						{
							npcActionTriggers[i].translateToFileData(data, i);
						}
				}
				if (juggernautControl != null)
				{
						juggernautControl.translateToFileData(data, 0);
				}
				if (grinderControl != null)
				{
						grinderControl.translateToFileData(data, 0);
				}
				if (hopterCount > 0)
				{
						for (int i = 0; i < hopterCount; i++)
						{
								hopterControls[i].translateToFileData(data, i);
						}
				}
				if (motherControl != null)
				{
						motherControl.translateToFileData(data, 0);
				}
				#endregion



				// Only the two known formats write a file. success stays false otherwise.
				switch (saveType)
				{
						case SaveDataType.ManualBinary:
								success = writeLevelManually();
								break;

						case SaveDataType.XML:
								success = writeLevelXML();
								break;
				}

				return success;
		}

		/// <summary>
		/// Strips the last five characters of the data path, then cuts back to the last slash. For
		/// example, /a/b/App.app/Data becomes /a/b/App.app and then /a/b, and level index 3 then
		/// yields /a/b/Documents/SaveLevel2 plus the ending.
		/// </summary>
		private string getPathIOSDocuments(int levelIndex)
		{
				// get the project main path directory without the sub directory information
				string documentsPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
				documentsPath = documentsPath.Substring(0, documentsPath.LastIndexOf('/'));
				// return complete path to Document folder with saving point for current level and suffix
				return (documentsPath + "/Documents/SaveLevel" + (levelIndex - 1) + fileEnding);
		}

		private string getPathGeneric(int levelIndex)
		{
				// For example, level index 3 with the binary format gives persistentDataPath
				// followed by /SaveLevel2.csg.
				string savePath = Application.persistentDataPath + "/SaveLevel" + (levelIndex - 1) + fileEnding;
				return savePath;
		}
		
		private string getPathMacOSDesk(int levelIndex)
		{
				// A fixed desktop folder, with the same file naming as the other helpers.
				string savePath = "/Users/developer/Desktop/SaveLevel" + (levelIndex - 1) + fileEnding;
				return savePath;
		}

		#region serialization methods

		/// <summary>
		/// Writes data field by field without tags or counts, so the layout is defined only by this
		/// order and by the array lengths in this scene. readLevelManually must match it exactly.
		/// Sections for empty arrays or missing single objects are left out.
		/// </summary>
		private bool writeLevelManually()
		{
				bool success = true;
				try
				{
						// FileMode.Create replaces any existing file for this level.
						FileStream saveFile = new FileStream(filePath, FileMode.Create);
						BinaryWriter binaryWriter = new BinaryWriter(saveFile);

						// Header of 3 position floats, 4 rotation floats and the grapple flag,
						// which is 29 bytes as read back.
						for (int i = 0; i < 3; i++)
						{
								binaryWriter.Write(data.clarkXYZPositions[i]);
						}
						for (int i = 0; i < 4; i++)
						{
								binaryWriter.Write(data.clarkXYZWRotations[i]);
						}
						binaryWriter.Write(data.clarkGrappling);

						if (droneCount > 0)
						{
								// Per drone, read back as seven floats, two ints and two bools,
								// which is 38 bytes.
								for (int i = 0; i < droneCount; i++)
								{
										binaryWriter.Write(data.dronesXPositions[i]);
										binaryWriter.Write(data.dronesYPositions[i]);
										binaryWriter.Write(data.dronesZPositions[i]);
										binaryWriter.Write(data.dronesXRotations[i]);
										binaryWriter.Write(data.dronesYRotations[i]);
										binaryWriter.Write(data.dronesZRotations[i]);
										binaryWriter.Write(data.dronesWRotations[i]);
										binaryWriter.Write(data.droneModes[i]);
										binaryWriter.Write(data.droneColors[i]);
										binaryWriter.Write(data.targetDrone[i]);
										binaryWriter.Write(data.narratedDrone[i]);
								}
						}

						if (enemiesCount > 0)
						{
								for (int i = 0; i < enemiesCount; i++)
								{
										binaryWriter.Write(data.enemiesXPositions[i]);
										binaryWriter.Write(data.enemiesYPositions[i]);
										binaryWriter.Write(data.enemiesZPositions[i]);
										binaryWriter.Write(data.enemiesTurretHeadingInt[i]);
										binaryWriter.Write(data.enemiesBaseHeadingInt[i]);
										binaryWriter.Write(data.enemiesModeInt[i]);
								}
						}
						if (npcsCount > 0)
						{
								for (int i = 0; i < npcsCount; i++)
								{
										binaryWriter.Write(data.npcsXPositions[i]);
										binaryWriter.Write(data.npcsYPositions[i]);
										binaryWriter.Write(data.npcsZPositions[i]);
										binaryWriter.Write(data.npcsBaseHeadingInt[i]);
										binaryWriter.Write(data.npcsTurretHeadingInt[i]);
										binaryWriter.Write(data.npcsModes[i]);
										binaryWriter.Write(data.npcsBehaviours[i]);
								}
						}
						if (boxCount > 0)
						{
								for (int i = 0; i < boxCount; i++)
								{
										binaryWriter.Write(data.boxesXPositions[i]);
										binaryWriter.Write(data.boxesYPositions[i]);
										binaryWriter.Write(data.boxesZPositions[i]);
										binaryWriter.Write(data.boxesXRotations[i]);
										binaryWriter.Write(data.boxesYRotations[i]);
										binaryWriter.Write(data.boxesZRotations[i]);
										binaryWriter.Write(data.boxesWRotations[i]);
								}
						}
						if (touchCount > 0)
						{
								for (int i = 0; i < touchCount; i++)
								{
										binaryWriter.Write(data.touchPowered[i]);
										binaryWriter.Write(data.touchConnecting[i]);
										binaryWriter.Write(data.objectOnTouch[i]);
								}
						}
						if (invisibleTouchCount > 0)
						{
								for (int i = 0; i < invisibleTouchCount; i++)
								{
										binaryWriter.Write(data.invisibleActive[i]);
								}
						}
						if (gateCount > 0)
						{
								for (int i = 0; i < gateCount; i++)
								{
										binaryWriter.Write(data.gatePowered[i]);
										binaryWriter.Write(data.gateConnecting[i]);
										binaryWriter.Write(data.objectOnGate[i]);
								}
						}
						if (weightCount > 0)
						{
								for (int i = 0; i < weightCount; i++)
								{
										binaryWriter.Write(data.weightPowered[i]);
										binaryWriter.Write(data.objectOnWeight[i]);
								}
						}
						if (conductorCount > 0)
						{
								for (int i = 0; i < conductorCount; i++)
								{
										binaryWriter.Write(data.conductorsPowered[i]);
								}
						}
						if (accumulatorCount > 0)
						{
								for (int i = 0; i < accumulatorCount; i++)
								{
										binaryWriter.Write(data.accumulatedOns[i]);
								}
						}
						if (slideUpCount > 0)
						{
								for (int i = 0; i < slideUpCount; i++)
								{
										binaryWriter.Write(data.slideUpOpen[i]);
								}
						}
						if (slideTripleCount > 0)
						{
								for (int i = 0; i < slideTripleCount; i++)
								{
										binaryWriter.Write(data.slideTripleOpen[i]);
								}
						}
						if (forceFieldCount > 0)
						{
								for (int i = 0; i < forceFieldCount; i++)
								{
										binaryWriter.Write(data.forceFieldsOpen[i]);
								}
						}
						if (bridgeRaiseCount > 0)
						{
								for (int i = 0; i < bridgeRaiseCount; i++)
								{
										binaryWriter.Write(data.bridgesRaiseClosed[i]);
										binaryWriter.Write(data.bridgeRaiseBlocked[i]);
								}
						}
						if (oscillatorCount > 0)
						{
								for (int i = 0; i < oscillatorCount; i++)
								{
										binaryWriter.Write(data.oscillatorsPowered[i]);
										binaryWriter.Write(data.oscillatorContacting[i]);
										binaryWriter.Write(data.oscillatorAngles[i]);
								}
						}
						if (emitterCount > 0)
						{
								for (int i = 0; i < emitterCount; i++)
								{
										binaryWriter.Write(data.emittersPowered[i]);
								}
						}
						if (emitterRotCount > 0)
						{
								for (int i = 0; i < emitterRotCount; i++)
								{
										binaryWriter.Write(data.emittersRotPowered[i]);
								}
						}
						if (emitterMoveCount > 0)
						{
								for (int i = 0; i < emitterMoveCount; i++)
								{
										binaryWriter.Write(data.emittersMovePowered[i]);
										binaryWriter.Write(data.emittersMoveDirection[i]);
										binaryWriter.Write(data.emittersMoveAxisPos[i]);
								}
						}
						if (emitterChargerCount > 0)
						{
								for (int i = 0; i < emitterChargerCount; i++)
								{
										binaryWriter.Write(data.emittersChargerPowered[i]);
										binaryWriter.Write(data.emittersCharged[i]);
								}
						}
						// Portal emitters follow the independent emitters. With emitterCount 3,
						// portal 0 writes emittersPowered[3].
						if (portalCount > 0)
						{
								for (int i = 0; i < portalCount; i++)
								{
										binaryWriter.Write(data.emittersPowered[i + emitterCount]);
										binaryWriter.Write(data.portalsPowered[i]);
								}
						}
						if (respawnCount > 0)
						{
								for (int i = 0; i < respawnCount; i++)
								{
										binaryWriter.Write(data.respawnPointsActive[i]);
								}
						}
						if (droneRespawnCount > 0)
						{
								for (int i = 0; i < droneRespawnCount; i++)
								{
										binaryWriter.Write(data.respawnDroneActive[i]);
								}
						}
						if (enemyRespawnCount > 0)
						{
								for (int i = 0; i < enemyRespawnCount; i++)
								{
										binaryWriter.Write(data.respawnEnemyActive[i]);
								}
						}
						if (blockerCount > 0)
						{
								for (int i = 0; i < blockerCount; i++)
								{
										binaryWriter.Write(data.blockersPassed[i]);
								}
						}
						if (socketCount > 0)
						{
								for (int i = 0; i < socketCount; i++)
								{
										binaryWriter.Write(data.socketsPowered[i]);
								}
						}
						if (programmerCount > 0)
						{
								for (int i = 0; i < programmerCount; i++)
								{
										binaryWriter.Write(data.programmerPowered[i]);
								}
						}
						if (repairCount > 0)
						{
								for (int i = 0; i < repairCount; i++)
								{
										binaryWriter.Write(data.repairsAOpen[i]);
										binaryWriter.Write(data.repairsBOpen[i]);
										binaryWriter.Write(data.repairsPowered[i]);
								}
						}
						if (barrierCount > 0)
						{
								for (int i = 0; i < barrierCount; i++)
								{
										binaryWriter.Write(data.barriersOpen[i]);
								}
						}
						if (elevatorCount > 0)
						{
								for(int i = 0; i < elevatorCount; i++)
								{
										binaryWriter.Write(data.elevatorsArrived[i]);
										binaryWriter.Write(data.elevatorsClosed[i]);
								}
						}
						if (narrativeCount > 0)
						{
								for(int i = 0; i < narrativeCount; i++)
								{
										binaryWriter.Write(data.narrativeActive[i]);
										binaryWriter.Write(data.narrativePlayedAlready[i]);
										binaryWriter.Write(data.narrativeCurrentEvent[i]);
								}
						}
						if (bubblesCount > 0)
						{
								for(int i = 0; i < bubblesCount; i++)
								{
										binaryWriter.Write(data.bubblesActive[i]);
								}
						}
						if (performanceTriggerCount > 0)
						{
								for(int i = 0; i < performanceTriggerCount; i++)
								{
										binaryWriter.Write(data.performanceZonesEntered[i]);
										binaryWriter.Write(data.performanceZonesComplete[i]);
										binaryWriter.Write(data.performanceTriggersActive[i]);
								}
						}
						if (npcTriggerCount > 0)
						{
								for(int i = 0; i < npcTriggerCount; i++)
								{
										binaryWriter.Write(data.npcTriggersActive[i]);
								}
						}
						if (juggernautControl != null)
						{
								binaryWriter.Write(data.juggernautPowered);
								binaryWriter.Write(data.juggernautGoal);
								binaryWriter.Write(data.juggernautCalledForHit);
								binaryWriter.Write(data.juggernautCompleteHit);
								binaryWriter.Write(data.juggernautXPos);
								binaryWriter.Write(data.juggernautYPos);
								binaryWriter.Write(data.juggernautZPos);
						}
						if (grinderControl != null)
						{
								binaryWriter.Write(data.grinderPowered);
						}
						if (hopterCount > 0)
						{
								for (int i = 0; i < hopterCount; i++)
								{
										binaryWriter.Write(data.hoptersStep[i]);
										binaryWriter.Write(data.hoptersGrapple[i]);
										binaryWriter.Write(data.hoptersXPosition[i]);
										binaryWriter.Write(data.hoptersYPosition[i]);
										binaryWriter.Write(data.hoptersZPosition[i]);
										binaryWriter.Write(data.hoptersXRotation[i]);
										binaryWriter.Write(data.hoptersYRotation[i]);
										binaryWriter.Write(data.hoptersZRotation[i]);
										binaryWriter.Write(data.hoptersWRotation[i]);

										binaryWriter.Write(data.hopObjectXPosition[i]);
										binaryWriter.Write(data.hopObjectYPosition[i]);
										binaryWriter.Write(data.hopObjectZPosition[i]);
										binaryWriter.Write(data.hopObjectXRotation[i]);
										binaryWriter.Write(data.hopObjectYRotation[i]);
										binaryWriter.Write(data.hopObjectZRotation[i]);
										binaryWriter.Write(data.hopObjectWRotation[i]);
								}
						}
						// Eye and ring counts come from LevelSaveData's array lengths, not from a
						// scene count.
						if (motherControl != null)
						{
								binaryWriter.Write(data.motherSectorIndex);
								for (int i = 0; i < data.motherEyesDamaged.Length; i++)
								{
										binaryWriter.Write(data.motherEyesDamaged[i]);
								}
								for (int i = 0; i < data.motherRingsDamaged.Length; i++)
								{
										binaryWriter.Write(data.motherRingsDamaged[i]);
								}
						}
						
						
						// Closing the writer flushes and closes the file stream as well.
						binaryWriter.Close();
				}
				catch (IOException e)
				{
						// Only IOException is caught, and it turns into a false result for
						// saveLevel.
						Debug.Log("File writing error!");
						Debug.Log(e.Message);
						success = false;
				}
				return success;
		}

		/// <summary>
		/// Reads a binary save into the existing data arrays in exactly the order
		/// writeLevelManually used. It returns false when the file is missing or an IOException
		/// occurs.
		/// </summary>
		private bool readLevelManually()
		{
				bool success = true;

				if (File.Exists(filePath))
				{
						// Opened before the try block, so only failures while reading are caught
						// below.
						FileStream saveFile = new FileStream(filePath, FileMode.Open);
						BinaryReader binaryReader = new BinaryReader(saveFile);
						try
						{
								for (int i = 0; i < 3; i++)
								{
										// Values go into arrays that Awake allocated, so the
										// scene's counts decide how much is read.
										data.clarkXYZPositions[i] = binaryReader.ReadSingle();
								}
								for (int i = 0; i < 4; i++)
								{
										data.clarkXYZWRotations[i] = binaryReader.ReadSingle();
								}
								data.clarkGrappling = binaryReader.ReadBoolean();

								if (droneCount > 0)
								{
										for (int i = 0; i < droneCount; i++)
										{
												data.dronesXPositions[i] = binaryReader.ReadSingle();
												data.dronesYPositions[i] = binaryReader.ReadSingle();
												data.dronesZPositions[i] = binaryReader.ReadSingle();
												data.dronesXRotations[i] = binaryReader.ReadSingle();
												data.dronesYRotations[i] = binaryReader.ReadSingle();
												data.dronesZRotations[i] = binaryReader.ReadSingle();
												data.dronesWRotations[i] = binaryReader.ReadSingle();
												data.droneModes[i] = binaryReader.ReadInt32();
												data.droneColors[i] = binaryReader.ReadInt32();
												data.targetDrone[i] = binaryReader.ReadBoolean();
												data.narratedDrone[i] = binaryReader.ReadBoolean();
										}
								}

								if (enemiesCount > 0)
								{
										for (int i = 0; i < enemiesCount; i++)
										{
												data.enemiesXPositions[i] = binaryReader.ReadSingle();
												data.enemiesYPositions[i] = binaryReader.ReadSingle();
												data.enemiesZPositions[i] = binaryReader.ReadSingle();
												data.enemiesTurretHeadingInt[i] = binaryReader.ReadInt32();
												data.enemiesBaseHeadingInt[i] = binaryReader.ReadInt32();
												data.enemiesModeInt[i] = binaryReader.ReadInt32();
										}
								}
								if (npcsCount > 0)
								{
										for (int i = 0; i < npcsCount; i++)
										{
												data.npcsXPositions[i] = binaryReader.ReadSingle();
												data.npcsYPositions[i] = binaryReader.ReadSingle();
												data.npcsZPositions[i] = binaryReader.ReadSingle();
												data.npcsBaseHeadingInt[i] = binaryReader.ReadInt32(); ;
												data.npcsTurretHeadingInt[i] = binaryReader.ReadInt32();
												data.npcsModes[i] = binaryReader.ReadInt32();
												data.npcsBehaviours[i] = binaryReader.ReadInt32();
										}
								}
								if (boxCount > 0)
								{
										for (int i = 0; i < boxCount; i++)
										{
												data.boxesXPositions[i] = binaryReader.ReadSingle();
												data.boxesYPositions[i] = binaryReader.ReadSingle();
												data.boxesZPositions[i] = binaryReader.ReadSingle();
												data.boxesXRotations[i] = binaryReader.ReadSingle();
												data.boxesYRotations[i] = binaryReader.ReadSingle();
												data.boxesZRotations[i] = binaryReader.ReadSingle();
												data.boxesWRotations[i] = binaryReader.ReadSingle();
										}
								}
								if (touchCount > 0)
								{
										for (int i = 0; i < touchCount; i++)
										{
												data.touchPowered[i] = binaryReader.ReadBoolean();
												data.touchConnecting[i] = binaryReader.ReadBoolean();
												data.objectOnTouch[i] = binaryReader.ReadBoolean();
										}
								}
								if (invisibleTouchCount > 0)
								{
										for (int i = 0; i < invisibleTouchCount; i++)
										{
												data.invisibleActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (gateCount > 0)
								{
										for (int i = 0; i < gateCount; i++)
										{
												data.gatePowered[i] = binaryReader.ReadBoolean();
												data.gateConnecting[i] = binaryReader.ReadBoolean();
												data.objectOnGate[i] = binaryReader.ReadBoolean();
										}
								}
								if (weightCount > 0)
								{
										for (int i = 0; i < weightCount; i++)
										{
												data.weightPowered[i] = binaryReader.ReadBoolean();
												data.objectOnWeight[i] = binaryReader.ReadBoolean();
										}
								}
								if (conductorCount > 0)
								{
										for (int i = 0; i < conductorCount; i++)
										{
												data.conductorsPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (accumulatorCount > 0)
								{
										for (int i = 0; i < accumulatorCount; i++)
										{
												data.accumulatedOns[i] = binaryReader.ReadInt32();
										}
								}
								if (slideUpCount > 0)
								{
										for (int i = 0; i < slideUpCount; i++)
										{
												data.slideUpOpen[i] = binaryReader.ReadBoolean();
										}
								}
								if (slideTripleCount > 0)
								{
										for (int i = 0; i < slideTripleCount; i++)
										{
												data.slideTripleOpen[i] = binaryReader.ReadBoolean();
										}
								}
								if (forceFieldCount > 0)
								{
										for (int i = 0; i < forceFieldCount; i++)
										{
												data.forceFieldsOpen[i] = binaryReader.ReadBoolean();
										}
								}
								if (bridgeRaiseCount > 0)
								{
										for (int i = 0; i < bridgeRaiseCount; i++)
										{
												data.bridgesRaiseClosed[i] = binaryReader.ReadBoolean();
												data.bridgeRaiseBlocked[i] = binaryReader.ReadBoolean();
										}
								}
								if (oscillatorCount > 0)
								{
										for (int i = 0; i < oscillatorCount; i++)
										{
												data.oscillatorsPowered[i] = binaryReader.ReadBoolean();
												data.oscillatorContacting[i] = binaryReader.ReadBoolean();
												data.oscillatorAngles[i] = binaryReader.ReadInt32();
										}
								}
								if (emitterCount > 0)
								{
										for (int i = 0; i < emitterCount; i++)
										{
												data.emittersPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (emitterRotCount > 0)
								{
										for (int i = 0; i < emitterRotCount; i++)
										{
												data.emittersRotPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (emitterMoveCount > 0)
								{
										for (int i = 0; i < emitterMoveCount; i++)
										{
												data.emittersMovePowered[i] = binaryReader.ReadBoolean();
												data.emittersMoveDirection[i] = binaryReader.ReadInt32();
												data.emittersMoveAxisPos[i] = binaryReader.ReadSingle();
										}
								}
								if (emitterChargerCount > 0)
								{
										for (int i = 0; i < emitterChargerCount; i++)
										{
												data.emittersChargerPowered[i] = binaryReader.ReadBoolean();
												data.emittersCharged[i] = binaryReader.ReadBoolean();
										}
								}
								if (portalCount > 0)
								{
										for (int i = 0; i < portalCount; i++)
										{
												// Same emitterCount + i offset as in the writer.
												data.emittersPowered[i + emitterCount] = binaryReader.ReadBoolean();
												data.portalsPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (respawnCount > 0)
								{
										for (int i = 0; i < respawnCount; i++)
										{
												data.respawnPointsActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (droneRespawnCount > 0)
								{
										for (int i = 0; i < droneRespawnCount; i++)
										{
												data.respawnDroneActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (enemyRespawnCount > 0)
								{
										for (int i = 0; i < enemyRespawnCount; i++)
										{
												data.respawnEnemyActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (blockerCount > 0)
								{
										for (int i = 0; i < blockerCount; i++)
										{
												data.blockersPassed[i] = binaryReader.ReadBoolean();
										}
								}
								if (socketCount > 0)
								{
										for (int i = 0; i < socketCount; i++)
										{
												data.socketsPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (programmerCount > 0)
								{
										for (int i = 0; i < programmerCount; i++)
										{
												data.programmerPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (repairCount > 0)
								{
										for (int i = 0; i < repairCount; i++)
										{
												data.repairsAOpen[i] = binaryReader.ReadBoolean();
												data.repairsBOpen[i] = binaryReader.ReadBoolean();
												data.repairsPowered[i] = binaryReader.ReadBoolean();
										}
								}
								if (barrierCount > 0)
								{
										for (int i = 0; i < barrierCount; i++)
										{
												data.barriersOpen[i] = binaryReader.ReadBoolean();
										}
								}
								if (elevatorCount > 0)
								{
										for (int i = 0; i < elevatorCount; i++)
										{
												data.elevatorsArrived[i] = binaryReader.ReadBoolean();
												data.elevatorsClosed[i] = binaryReader.ReadBoolean();
										}
								}
								if (narrativeCount > 0)
								{
										for (int i = 0; i < narrativeCount; i++)
										{
												data.narrativeActive[i] = binaryReader.ReadBoolean();
												data.narrativePlayedAlready[i] = binaryReader.ReadBoolean();
												data.narrativeCurrentEvent[i] = binaryReader.ReadInt32();
										}
								}
								if (bubblesCount > 0)
								{
										for (int i = 0; i < bubblesCount; i++)
										{
												data.bubblesActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (performanceTriggerCount > 0)
								{
										for (int i = 0; i < performanceTriggerCount; i++)
										{
												data.performanceZonesEntered[i] = binaryReader.ReadBoolean();
												data.performanceZonesComplete[i] = binaryReader.ReadBoolean();
												data.performanceTriggersActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (npcTriggerCount > 0)
								{
										for (int i = 0; i < npcTriggerCount; i++)
										{
												data.npcTriggersActive[i] = binaryReader.ReadBoolean();
										}
								}
								if (juggernautControl != null)
								{
										data.juggernautPowered = binaryReader.ReadBoolean();
										data.juggernautGoal = binaryReader.ReadBoolean();
										data.juggernautCalledForHit = binaryReader.ReadBoolean();
										data.juggernautCompleteHit = binaryReader.ReadBoolean();
										data.juggernautXPos = binaryReader.ReadSingle();
										data.juggernautYPos = binaryReader.ReadSingle();
										data.juggernautZPos = binaryReader.ReadSingle();
								}
								if (grinderControl != null)
								{
										data.grinderPowered = binaryReader.ReadBoolean();
								}
								if (hopterCount > 0)
								{
										for (int i = 0; i < hopterCount; i++)
										{
												data.hoptersStep[i] = binaryReader.ReadInt32();
												data.hoptersGrapple[i] = binaryReader.ReadBoolean();
												data.hoptersXPosition[i] = binaryReader.ReadSingle();
												data.hoptersYPosition[i] = binaryReader.ReadSingle();
												data.hoptersZPosition[i] = binaryReader.ReadSingle();
												data.hoptersXRotation[i] = binaryReader.ReadSingle();
												data.hoptersYRotation[i] = binaryReader.ReadSingle();
												data.hoptersZRotation[i] = binaryReader.ReadSingle();
												data.hoptersWRotation[i] = binaryReader.ReadSingle();
												data.hopObjectXPosition[i] = binaryReader.ReadSingle();
												data.hopObjectYPosition[i] = binaryReader.ReadSingle();
												data.hopObjectZPosition[i] = binaryReader.ReadSingle();
												data.hopObjectXRotation[i] = binaryReader.ReadSingle();
												data.hopObjectYRotation[i] = binaryReader.ReadSingle();
												data.hopObjectZRotation[i] = binaryReader.ReadSingle();
												data.hopObjectWRotation[i] = binaryReader.ReadSingle();
										}
								}
								if (motherControl != null)
								{
										data.motherSectorIndex = binaryReader.ReadInt32();
										for (int i = 0; i < data.motherEyesDamaged.Length; i++)
										{
												data.motherEyesDamaged[i] = binaryReader.ReadBoolean();
										}
										for (int i = 0; i < data.motherRingsDamaged.Length; i++)
										{
												data.motherRingsDamaged[i] = binaryReader.ReadBoolean();
										}
								}
								
								
								binaryReader.Close();
						}
						catch (IOException e)
						{
								// A file that ends too early throws EndOfStreamException, an
								// IOException, and lands here. Fields read before that point keep
								// their new values.
								Debug.Log("File reading error!");
								Debug.Log(e.Message);
								success = false;
						}
				}
				else
				{
						success = false;
				}
				return success;
		}

		/// <summary>
		/// Serializes the whole LevelSaveData, including its arrays, so the XML file carries its
		/// own lengths.
		/// </summary>
		private bool writeLevelXML()
		{
				bool success = true;
				try
				{
						// create xml serializer to serialize to text version
						XmlSerializer textSerializer = new XmlSerializer(typeof(LevelSaveData));
						// create file
						FileStream saveFile = new FileStream(filePath, FileMode.Create);
						// serialize current level save data object to file
						textSerializer.Serialize(saveFile, this.data);
						// close file
						saveFile.Close();
				}
				catch (IOException e)
				{
						Debug.Log("File writing error!");
						Debug.Log(e.Message);
						success = false;
				}
				return success;
		}
        /// <summary>
        /// Replaces data with a deserialized object. It returns false when the file is missing or
        /// cannot be parsed.
        /// </summary>
        private bool readLevelXML()
        {
                bool success = true;
                if (File.Exists(filePath))
                {
                        try
                        {
                                // create xml serializer to serialize to text version
                                XmlSerializer textSerializer = new XmlSerializer(typeof(LevelSaveData));
                                // open file
                                FileStream saveFile = new FileStream(filePath, FileMode.Open);
                                XmlReaderSettings readerSettings = new XmlReaderSettings();
                                // With no resolver, the reader does not fetch external resources
                                // the document refers to.
                                readerSettings.XmlResolver = null;
                                XmlReader xmlReader = XmlReader.Create(saveFile, readerSettings);
                                // The new object's arrays come from the file, not from this
                                // scene's counts.
                                data = (LevelSaveData)textSerializer.Deserialize(xmlReader);
                                xmlReader.Close();
                                saveFile.Close();
                        }
                        catch (IOException e)
                        {
                                Debug.Log("File reading error!");
                                Debug.Log(e.Message);
                                success = false;
                        }
                        catch (System.InvalidOperationException e)
                        {
                                // XmlSerializer wraps errors in the XML content in
                                // InvalidOperationException, so malformed files also give false.
                                Debug.Log("File reading error!");
                                Debug.Log(e.Message);
                                success = false;
                        }
                }
                else
                {
                        success = false;
                }
                return success;
        }

		#endregion
}
