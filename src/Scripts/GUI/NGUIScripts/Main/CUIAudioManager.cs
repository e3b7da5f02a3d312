/*
 * Keeps menu music and button sounds across scene loads and moves its own object, which holds the
 * listener, between a scene camera and the main manager's object. Silent mode pauses all audio
 * globally through AudioListener.pause. Music flags stop a looping track from being restarted by
 * repeated calls.
 */
using UnityEngine;

public class CUIAudioManager : MonoBehaviour
{
    public AudioSource musicTheme, musicSupport, sfxButtonOver, sfxButtonUp;
    public AudioListener audio_listener;

    /// <summary>
    /// These flags only track what this class started or stopped. If a source ends on its own, the
    /// flag stays true, and play(true) will not restart it until play(false) has been called.
    /// </summary>
    bool playsTheme, playsSupport;

    internal bool silentMode;
    Transform listener_trans, menu_trans;
	
	
	
	public void Awake ()
    {
		// Awake reads Common.mainManager, so that object must exist before this one wakes.
		DontDestroyOnLoad(gameObject);
		listener_trans = gameObject.transform;
        menu_trans = Common.mainManager.gameObject.transform;
    }

    public void setUp (CUIManagerMain manager)
    {

    }

	/// <summary>
	/// A null camera leaves the listener where it is.
	/// </summary>
	public void glueListenerToClark(Transform currentCam_trans)
    {
		
        if(currentCam_trans != null)
        {
            listener_trans.parent = currentCam_trans;
            listener_trans.position = currentCam_trans.position;
        }
    }

	public void glueListenerToMenu()
    {
		
        // Only re-parents; unlike glueListenerToClark, the position is not reset.
        listener_trans.parent = menu_trans;
    }



	/// <summary>
	/// Toggles the current state. The overload below sets it explicitly.
	/// </summary>
	public void setSilentMode()
    {
        if (!silentMode)
        {
            silentMode = true;
            AudioListener.pause = true;
        }

        else
        {
            silentMode = false;
            AudioListener.pause = false;
        }
    }

    public void setSilentMode(bool silent)
    {
        silentMode = silent;
        AudioListener.pause = silent;
    }

    public void playTheme(bool play)
    {
        if(musicTheme != null)
        {
            if(play && playsTheme == false)
            {
                musicTheme.Play();
                playsTheme = true;
            }

            else
            if (play == false && playsTheme)
            {
                musicTheme.Stop();
                playsTheme = false;
            }
        }
    }

	public void playSupport(bool play)
	{
	if(musicSupport != null)
		{
			if(play && playsSupport == false)
			{
				
				musicSupport.Play();
				playsSupport = true;
			}
			
			else
			if (play == false && playsSupport)
			{
				musicSupport.Stop();
				playsSupport = false;
			}
		}
	}
    /// <summary>
    /// Play restarts the clip from the start on every call, because no flag is kept for the button
    /// sounds.
    /// </summary>
    public void playButtonOver(bool play)
    {
        if (sfxButtonOver != null)
        {
            if (play)
            {

                sfxButtonOver.Play();

            }

            else
                if (play == false)
                {
                    sfxButtonOver.Stop();
                }
        }
    }

    public void playButtonUp(bool play)
    {
        if (sfxButtonUp != null)
        {
            if (play)
            {
                sfxButtonUp.Play();
            }

            else
                if (play == false)
                {
                    sfxButtonUp.Stop();
                }
        }
    }
}
