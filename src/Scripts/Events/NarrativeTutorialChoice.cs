/*
 * Sets jumpEvent on two groups of timed tutorial events from the current input device. On a touch
 * screen, touch events get false and keypad events get true, and the reverse otherwise. Awake
 * applies this once, and Update repeats it only when Common.inputDevice differs from the value
 * last seen.
 */
using UnityEngine;


public class NarrativeTutorialChoice : MonoBehaviour
{
    public NarrativeEventTimed[] tutorialEventsTouch;
    public NarrativeEventTimed[] tutorialEventsKeyPad;
    private InputDevice currentInputDevice;

    private void Awake()
    {
        currentInputDevice = Common.inputDevice;
        adjustTutorials(currentInputDevice == InputDevice.TouchScreen);
    }

    private void Update()
    {
        // if switched input devices, flip tutorials also
        if (Common.inputDevice != currentInputDevice)
        {
            currentInputDevice = Common.inputDevice;
            adjustTutorials(currentInputDevice == InputDevice.TouchScreen);
        }
    }

    private void adjustTutorials(bool touchTutorial)
    {
        foreach (NarrativeEventTimed tutorialEvent in tutorialEventsTouch)
        {
            tutorialEvent.jumpEvent = !touchTutorial;
        }

        foreach (NarrativeEventTimed tutorialEvent in tutorialEventsKeyPad)
        {
            tutorialEvent.jumpEvent = touchTutorial;
        }
    }

}
