using UnityEngine;

public class NarrativeSpeachBubble : MonoBehaviour, SwitchRespawnInterface
{
    private const float zLayer = 25f;

    // bubble plane on screen is al ways 50 times smaller than screen resolution,
    // or 50 in screen units
    private const float bubbleScale = 50f;

    // ajust vertical space of speach bubble relative to screen height, else we have to
    // be in the center of the screen to be happy
    private const float yOffset = 0.16f;

    private Transform bubble_trans;
    private float yPositionShift;

    public Transform speaker;

    public bool showAfterRespawn = false;

    private bool storedActive = false;

    void Awake ()
    {
        bubble_trans = transform;

        // This equals -0.84 of the screen height; at 1080 the bubble sits 907.2 units below the
        // speaker's projected point.
        yPositionShift = Common.nativeScreenH * yOffset - Common.nativeScreenH;

        // to keep relative screen with the same in all device resolutions
        float scale = Common.nativeScreenW / bubbleScale;
        bubble_trans.localScale = new Vector3(scale, scale, scale);

        // Renderer and component are toggled together, so Update tracks the speaker only while the
        // bubble shows.
        renderer.enabled = false;

        enabled = false;

        storedActive = false;
    }

    public void respawn()
    {
        // After a respawn the bubble returns only if it was shown at the last setup and
        // showAfterRespawn is set.
        if ((storedActive == true) && (showAfterRespawn == true))
            displaySpeachBubble(true);
        else
            displaySpeachBubble(false);
    }

    public void updateRespawnSetup()
    {
        // The component's enabled flag serves as the shown state.
        storedActive = enabled;
    }

    public void translateToFileData(LevelSaveData levelData, int index)
    {
        levelData.bubblesActive[index] = storedActive;
    }

    public void restoreFromFileData(LevelSaveData levelData, int index)
    {
        storedActive = levelData.bubblesActive[index];
    }

    internal void displaySpeachBubble(bool display)
    {
        if (display == true)
        {
            renderer.enabled = true;
            enabled = true;

        }
        else
        {
            renderer.enabled = false;
            enabled = false;
        }



    }
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 vp = Camera.main.WorldToViewportPoint(speaker.position);
        Vector3 p = new Vector3((Common.nativeScreenW) * vp.x, Common.nativeScreenH * vp.y + yPositionShift, zLayer);
        
        bubble_trans.position = p;
	}
}
