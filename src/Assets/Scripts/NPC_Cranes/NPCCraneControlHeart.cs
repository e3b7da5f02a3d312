using UnityEngine;

public class NPCCraneControlHeart : MonoBehaviour {

    public bool isVulnerable = false;

    // gesture labeling
    public bool doesFly = false;
    public string gesture01Name;
    public string gesture02Name;
    public string gesture03Name;
    public NPCCraneItemAnimation gesture01Item;

    // level script start up mode to set
    public NPCMode initialMode = NPCMode.Off;
    public NPCNarrativeBehaviour initialBehaviour = NPCNarrativeBehaviour.None;

    //machine objects and start up values (settable by editor) - see getters, this is only for local acces
    internal Transform crane_trans;
    public Transform base_trans, turret_trans, towel_trans;
    public Animation base_anim, turret_anim;
    public NPCCraneControlDamageBeam damageControl;
    //sub controls to fill up
    internal NPCCraneControlBrain brainControl;
    internal NPCCraneControlBase baseControl;
    internal NPCCraneControlTurret turretControl;
    internal NPCCraneControlAnimation animationControl;
    internal NPCCraneManagerSound soundManager;
    internal NPCCraneSaveData saveData;

    //change machine numbers for moving fast in vulgären ausmaßen
    public float turretRotationSpeed = 1.8f;
    /// <summary>
    /// Units per second. At 10, one 5-unit grid step takes half a second.
    /// </summary>
    public float baseMoveSpeed = 10.0f;
    public float delayShort = 0.4f;
    public float delayLong = 1.0f;
    public int danceStylesCount = 1;
    public bool doRespawn = true;

    public float gesture00Time = 2.0f;
    public float gesture01Time = 2.0f;
    public float gesture02Time = 2.0f;
    public float gesture03Time = 2.0f;

    /// <summary>
    /// AddComponent runs the added components' Awake at once. The brain must already be on the
    /// GameObject, since it is fetched, not added.
    /// </summary>
    internal void Awake() {

        ////get all sub controls and satisfy their dependencies

        //object
        crane_trans = gameObject.transform;

        //subscripts
        animationControl = gameObject.AddComponent<NPCCraneControlAnimation>();
        soundManager = gameObject.AddComponent<NPCCraneManagerSound>();
        turretControl = gameObject.AddComponent<NPCCraneControlTurret>();
        brainControl = gameObject.GetComponent<NPCCraneControlBrain>();

        // init respawn save instance - no editor access
        saveData = new NPCCraneSaveData();
        
        //setup control class
        baseControl = new NPCCraneControlBase(baseMoveSpeed);

        //setup controls
        if (damageControl != null) {
            // Needs brainControl, which is fetched above.
            damageControl.setUp(this);
        }
        animationControl.setUp(this);
        baseControl.setUp(this, saveData);
        turretControl.setUp(this, saveData, turretRotationSpeed);
        // Must come after base and turret setUp, because the brain's initialize aligns the base to
        // the turret.
        brainControl.setUp(this);

    }

}
