using UnityEngine;


internal class SwitchBeamReceiver : BeamReceiverPattern
{
    public bool soundOn;
    public AudioSource audioPowerOn;

    private SwitchCommandConductor commandConductor;
    private Transform hittingBullet;
    private Renderer impactSparkle;

    private float triggerRadius = 1.3f;
    private bool triggered = false;
    private bool receiverBlocked = false;

    // Note !!! the colliders need to be on a 'None' physics layer, to be free of gravity! Else the player knocks
    // into the pole and and the bullet interferes with another flash.
    // and a clean switch on / switch off at the start

    internal void Awake()
    {
        commandConductor = GetComponent<SwitchCommandConductor>();
        // The conductor reads this flag in its Awake so that it initializes even on a saved file
        // load.
        commandConductor.isReceiverConductor = true;
    }

    internal void setReceiverBlock(bool block)
    {
        receiverBlocked = block;
    }

    internal void OnTriggerEnter(Collider enteringCollider)
    {
        if (!receiverBlocked)
        {
            // enter can be called, even if the projectile does not hit the impact seem exactly
            if (enteringCollider.gameObject.layer == 15) //my sphere is hardcoded at the moment
            {
                triggered = true;

                hittingBullet = enteringCollider.gameObject.transform;
                impactSparkle = hittingBullet.gameObject.renderer;
                // The bullet's renderer stays hidden while it sits in the receiver and is shown
                // again when it leaves.
                impactSparkle.enabled = false;
                // Enabling turns on Update, which watches for the bullet leaving.
                enabled = true;

                commandConductor.switchOn();

                // The sound is not restarted while it is still playing.
                if (soundOn && !audioPowerOn.isPlaying)
                    audioPowerOn.Play();
            }
        }
    }

    internal void OnTriggerStay(Collider stayingCollider)
    {
        // Catches a bullet that was already inside when the receiver was unblocked; triggered
        // keeps this from firing every physics step. No sound plays on this path.
        if (!receiverBlocked && !triggered)
        {
            // enter can be called, even if the projectile does not hit the impact seem exactly
            if (stayingCollider.gameObject.layer == 15) //my sphere is hardcoded at the moment
            {
                triggered = true;

                hittingBullet = stayingCollider.gameObject.transform;
                impactSparkle = hittingBullet.gameObject.renderer;
                impactSparkle.enabled = false;
                enabled = true;

                commandConductor.switchOn();
            }
        }
    }

    internal void Update()
    {
        if (hittingBullet != null)
        {
            // watch out the receiver point is at the base of the pipe, the bullets at its center
            // watch out for squared magnitudes 
            if ((((transform.position) - hittingBullet.position).sqrMagnitude) > (triggerRadius * triggerRadius) ||
                (receiverBlocked))
            {
                // A radius of 1.3 compares against 1.69 in squared units. A block releases the
                // bullet at once, whatever its distance.
                triggered = false;

                if (impactSparkle != null)
                {
                    impactSparkle.enabled = true;
                    impactSparkle = null;
                }

                hittingBullet = null;
                commandConductor.switchOff();
                enabled = false;
            }
        }
    }

}
