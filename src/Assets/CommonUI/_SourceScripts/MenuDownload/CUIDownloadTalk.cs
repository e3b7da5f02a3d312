/*
 * Shows one status message box at a time and, while loading, cycles through funMessages on a
 * timer. Each show method first hides the current status message and then shows its own or none.
 * startLoadingFun clears the status message, waits one second, then shows each fun message for
 * duration seconds in turn. This goes on until stopLoadingFun stops every coroutine on the
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CUIDownloadTalk : MonoBehaviour
{
    public CUIMessageBox downloadStartMessage;
    public CUIMessageBox errorNetworkMessage;
    public CUIMessageBox errorStorageMessage;
    public CUIMessageBox errorAndroidMessage;

    public CUIMessageBox[] funMessages;
    /// <summary>
    /// Read once in Awake, so later changes to the length of funMessages are not picked up.
    /// </summary>
    private int funMessageCount = 0;
    public float duration = 2.0f;

    /// <summary>
    /// -1 means no fun message is showing; nextLoadingFun advances from here, so each fresh cycle
    /// starts at index 0.
    /// </summary>
    private int currentMessageIndex = -1;
    private bool loadingFun;

    private CUIMessageBox currentMessage;


    public void Awake()
    {
        funMessageCount = funMessages.Length;
    }


    /// <summary>
    /// loadingFun keeps repeated calls from starting a second cycle.
    /// </summary>
    public void startLoadingFun()
    {
        stopMessages();
        if (loadingFun == false)
        {
            loadingFun = true;
            StartCoroutine(waitDelay());
        }
    }

    public void stopLoadingFun()
    {
        loadingFun = false;
        // Cancels the pending waitDelay or waitDuration, then hides the fun message that was
        // showing.
        StopAllCoroutines();
        if (currentMessageIndex >= 0)
        {
            funMessages[currentMessageIndex].setMessageActivity(false);
            currentMessageIndex = -1;
        }
    }

    

    /// <summary>
    /// Wraps to 0 after the last entry, so with three messages the order is 0, 1, 2, 0 and so on;
    /// each call schedules the next one through waitDuration.
    /// </summary>
    private void nextLoadingFun()
    {
        currentMessageIndex++;
        if (currentMessageIndex >= funMessageCount)
        {
            currentMessageIndex = 0;
        }

        funMessages[currentMessageIndex].setMessageActivity(true);
        StartCoroutine(waitDuration());
    }


    // CoRoutines

    IEnumerator waitDelay()
    {
        yield return new WaitForSeconds(1.0f);
        nextLoadingFun();
    }

    IEnumerator waitDuration()
    {
        yield return new WaitForSeconds(duration);
        funMessages[currentMessageIndex].setMessageActivity(false);
        nextLoadingFun();
    }


    public void stopMessages()
    {
        if (currentMessage != null)
        {
            currentMessage.setMessageActivity(false);
            currentMessage = null;
        }
    }

    /// <summary>
    /// With show false, the current message is hidden and forgotten, leaving nothing shown.
    /// </summary>
    public void showDownloadStart(bool show)
    {

        if (currentMessage != null)
        {
            currentMessage.setMessageActivity(false);
        }

        if (show == true)
        {
            downloadStartMessage.setMessageActivity(true);
            currentMessage = downloadStartMessage;


        }
        else
        {
            currentMessage = null;
        }
    }

    public void showErrorStorage(bool show)
    {

        if (currentMessage != null)
        {
            currentMessage.setMessageActivity(false);
        }

        if (show == true)
        {
            errorStorageMessage.setMessageActivity(true);
            currentMessage = errorStorageMessage;
        }
        else
        {
            currentMessage = null;
        }
    }


    public void showErrorNetwork(bool show)
    {

        if (currentMessage != null)
        {
            currentMessage.setMessageActivity(false);
        }

        if (show == true)
        {
            errorNetworkMessage.setMessageActivity(true);
            currentMessage = errorNetworkMessage;
        }
        else
        {
            currentMessage = null;
        }
    }


    public void showErrorAndroid(bool show)
    {

        if (currentMessage != null)
        {
            currentMessage.setMessageActivity(false);
        }

        if (show == true)
        {
            errorAndroidMessage.setMessageActivity(true);
            currentMessage = errorAndroidMessage;
        }
        else
        {
            currentMessage = null;
        }
    }
}
