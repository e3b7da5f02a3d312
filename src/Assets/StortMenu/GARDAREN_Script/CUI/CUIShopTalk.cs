/*
 * Drives the shop's dialog boxes. Promo talk waits one second, then shows the dialogs array in
 * turn, each for duration seconds, looping back to the first until stopPromoTalk clears talksShop.
 * Each purchase message (moment, waiting, error, thanks) first stops the promo and any earlier
 * message, so currentMessage tracks at most one of them.
 */
using UnityEngine;
using System.Collections;

public class CUIShopTalk : MonoBehaviour
{
	public CUIDialogBox thanksDialog;
	public CUIDialogBox momentDialog;
	public CUIDialogBox waitingDialog;
	public CUIDialogBox errorDialog;

	public CUIDialogBox[] dialogs;

	/// <summary>
	/// Taken from dialogs in Awake, so the array must be filled by then.
	/// </summary>
	private int dialogCount;

	private int currentDialogIndex = -1;

	private CUIDialogBox currentMessage;

	private bool talksShop = false;

	public float duration = 2f;

	public void Awake()
	{
		this.dialogCount = dialogs.Length;
	}
	
	public void startPromoTalk()
	{
		stopIAPMessages();

		if(!talksShop)
		{
			talksShop = true;
			
			StartCoroutine(waitPromoDelay());
		}
	}
	
	public void stopPromoTalk()
	{
		talksShop = false;

		// StopAllCoroutines runs only while a line is on screen; a pending start delay keeps
		// running but finds talksShop false and shows nothing.
		if(currentDialogIndex >= 0)
		{
			StopAllCoroutines();

			dialogs[currentDialogIndex].setDialogActivity(false);

			// -1 means no line is shown, so the next cycle starts at the first dialog.
			currentDialogIndex = -1;
		}
	}
	
	private void nextPromoLine()
	{
		currentDialogIndex++;

		// With three dialogs the index runs 0, 1, 2, 0 and so on.
		if(currentDialogIndex >= dialogCount)
		{
			currentDialogIndex = 0;

		}
		
		dialogs[currentDialogIndex].setDialogActivity(true);
		
		StartCoroutine(waitPromoDuration());
	}

	private IEnumerator waitPromoDelay()
	{
		yield return new WaitForSeconds(1f);

		if(talksShop)
		{
			nextPromoLine();
		}
	}

	private IEnumerator waitPromoDuration()
	{
		yield return new WaitForSeconds(duration);

		dialogs[currentDialogIndex].setDialogActivity(false);
		
		if(talksShop)
		{
			nextPromoLine();
		}
	}



	public void stopIAPMessages()
	{
		if(currentMessage != null)
		{
			currentMessage.setDialogActivity(false);
			
			currentMessage = null;
		}
	}

	public void showMoment(bool show)
	{
		stopPromoTalk();

		stopIAPMessages();
		
		if(show)
		{
			momentDialog.setDialogActivity(true);
			
			currentMessage = momentDialog;
		}
	}
	
	public void showError(bool show)
	{
		stopPromoTalk();

		stopIAPMessages();

		if(show)
		{
			errorDialog.setDialogActivity(true);
			
			currentMessage = errorDialog;
		}
	}

	public void showThanks(bool show)
	{
		stopPromoTalk();

		stopIAPMessages();

		if(show)
		{
			thanksDialog.setDialogActivity(true);
			
			currentMessage = thanksDialog;
		}
	}

	public void showWaiting(bool show)
	{
		stopPromoTalk();

		stopIAPMessages();

		if(show)
		{
			waitingDialog.setDialogActivity(true);
			
			currentMessage = waitingDialog;
		}
	}
}
