/*
 * Passes when the grapple is holding something, and when checkClara is set it must be holding
 * clara. Otherwise it triggers hintTimeline, at most once per 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class UtilityConditionCarryDrone : UtilityConditionPattern
{
	private ClarkControlGrapple grappleControl;
	public NarrativeTimeline hintTimeline;
	private bool justGaveHint = false;
	public bool checkClara;
	
	public void Awake()
	{
		grappleControl = Common.clarkGrappleControl;
	}
	
	public override bool checkCondition()
	{
		bool needHint = false;
		if(grappleControl.getGrappleStatus())
		{
			if(!checkClara)
			{
				return true;
			}
			if(grappleControl.grabType == ClarkControlGrapple.GrappableType.clara)
			{
				return true;
			}
			else
			{
				needHint = true;
			}
		}
		else
		{
			needHint = true;
		}
		
		if(needHint)
		{
			// justGaveHint rate-limits the hints. pauseHinting clears it after 5 seconds.
			if(!justGaveHint)
			{
				justGaveHint = true;
				StartCoroutine(pauseHinting());
				hintWithClark();
			}
			return false;
		}
		return false;
	}
	
	IEnumerator pauseHinting()
	{
		yield return new WaitForSeconds(5f);
		justGaveHint = false;
	}
	
	private void hintWithClark()
	{
		hintTimeline.switchOn();
	}
}
