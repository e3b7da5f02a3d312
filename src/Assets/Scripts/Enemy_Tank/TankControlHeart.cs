/*
 * Builds the tank's base, turret and weapon controllers and adds its sound and animation managers
 * in Awake, then runs the shared heart setup. It also holds the scene references (base transform,
 * chain and head animations, audio sources) that those parts read. The turret and animation
 * manager rely on the same TankManagerAnimation instance being stored in both fields.
 */
using UnityEngine;

public class TankControlHeart : EnemyPatternHeart {

    public Transform base_trans;
    public Animation chains_anim;
    public Animation head_anim;

    public AudioSource soundHolderTurretTurn;
    public AudioSource soundHolderBaseTurn;
    public AudioSource soundHolderBaseMove;
    public AudioSource soundHolderSpeechSeek;
    public AudioSource soundHolderSpeechSeekShort;
    public AudioSource soundHolderSpeechKill;
    public AudioSource soundHolderSpeechKillShort;
    public AudioSource soundHolderSpeechLostTarget;
    public AudioSource soundHolderSpeechLostTargetShort;

    internal TankManagerAnimation tankAnimationManager;


    public float baseRotationSpeed = 1.4f;
    public float baseReactionLag = 0.2f;

    public override void Awake() {

        // baseRotationSpeed also sets the chain turn clip duration in TankManagerAnimation.setUp,
        // so changing it changes both the turn speed and the animation length.
        baseControl = new TankControlBase(acceleration, maxMoveSpeed, baseRotationSpeed, patrolMoveSpeed, patrolAcceleration, baseReactionLag);
        turretControl = new TankControlTurret(turretRotationSpeed);
        weaponControl = new TankControlWeapon();
        emitterControl = GetComponent<BeamEmitterControl>();

        baseControl.forceInit = forceInit;

        soundManager = gameObject.AddComponent<TankManagerSound>();
        tankAnimationManager = gameObject.AddComponent<TankManagerAnimation>();
        // The shared animationManager field points at this same component, which lets
        // TankControlTurret cast it back to TankManagerAnimation.
        animationManager = tankAnimationManager;

        // Called last, once every controller and manager field has been assigned.
        base.Awake();
    }

    public override void freezeEnemy(bool freeze) {
        // Only acts while stunned: it stores the flag and stops the chains, because a speed of
        // zero makes setChainAnimationSpeed stop the clip.
        if (isStunned) {

            this.freeze = freeze;

            tankAnimationManager.setChainAnimationSpeed(0f);
        }
    }

}
