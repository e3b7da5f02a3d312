/*
 * Once its timer starts, switches every listed switchable on, or off when switchOff is set;
 * duration then decides when the timeline continues.
 */
using UnityEngine;

class NarrativeEventSwitch : NarrativeEventTimed {

    public SwitchablePattern[] switchables;

    public bool switchOff = false;

	protected override void completeEvent () {
        foreach (SwitchablePattern switchable in switchables)
        {
            if (!switchOff)
                switchable.switchOn();
            else
                switchable.switchOff();
        }

    }

    internal override void interruptResetEvent()
    {
        base.interruptResetEvent();
    }

}
