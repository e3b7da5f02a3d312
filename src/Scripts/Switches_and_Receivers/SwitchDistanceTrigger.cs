/*
 * Turns proximity into SwitchWeight trigger calls. Each frame it checks whether any listed
 * transform is within 2 units of where this object stood at Awake. It calls OnTriggerEnter(null)
 * when the first one arrives and OnTriggerExit(null) when the last one leaves. triggerdOn limits
 * this to one call per change rather than one per frame.
 */
using UnityEngine;


// this works basically like the enemy detection in grapple control
internal class SwitchDistanceTrigger : MonoBehaviour {

    private SwitchWeight switchControl;

    private Vector3 switchCenter_pos;

    public Transform[] switchers;
    private int switchersCount;
    private bool[] switchersOn;

    private bool triggerdOn = false;

    private float triggerDistance = 2f;

    public void Awake()
    {
        switchControl = GetComponent<SwitchWeight>();
        // The centre is captured once, so moving the object later does not move the detection
        // area.
        switchCenter_pos = transform.position;

        switchersCount = switchers.Length;

        switchersOn = new bool[switchersCount];

        for (int i = 0; i < switchersCount; i++)
        {
            switchersOn[i] = false;
        }

    }

    public void Update()
    {
        for (int i = 0; i < switchersCount; i++)
        {
            if (((switchers[i].position) - switchCenter_pos).sqrMagnitude < (triggerDistance * triggerDistance))
                switchersOn[i] = true;
            else
                switchersOn[i] = false;

        
        }

        bool anyOn = false;
        for (int i = 0; i< switchersCount; i++)
        {
            anyOn |= switchersOn[i];
        }

        if(anyOn && !triggerdOn)
        {
            switchControl.OnTriggerEnter(null);
            triggerdOn = true;
        }
        else if (!anyOn && triggerdOn)
        {
            switchControl.OnTriggerExit(null);
            triggerdOn = false;
        }
    }

}
