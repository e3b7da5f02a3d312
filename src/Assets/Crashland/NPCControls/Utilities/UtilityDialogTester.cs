/*
 * Cycles through the test dialogs every displayTime, hiding the previous one, showing the next,
 * and wrapping to the first. The first dialog appears after two intervals, so at 3 s it shows at 6
 * s and the next at 9 s.
 */
using UnityEngine;
using System.Collections;

public class UtilityDialogTester : MonoBehaviour {
	
	public CUIDialogBox[] testDialogs;
	public float displayTime = 3f;
	private int currentDialog = -1;
	
	private void Start()
	{
		if(testDialogs != null && testDialogs.Length > 0)
		{
			StartCoroutine(timeStart());
		}
	}
	
	private IEnumerator timeStart()
	{
		yield return new WaitForSeconds(displayTime);
		StartCoroutine(timeDialog());
	}
	
	private IEnumerator timeDialog()
	{
		yield return new WaitForSeconds(displayTime);
		if(currentDialog >= 0)
		{
			testDialogs[currentDialog].setDialogActivity(false);	
		}
		currentDialog ++;
		if(currentDialog >= testDialogs.Length)
		{
			currentDialog = 0;
		}
		testDialogs[currentDialog].setDialogActivity(true);	
		StartCoroutine(timeDialog());
	}
}
