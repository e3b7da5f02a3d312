/*
 * Base class for pad input sources. Subclasses report buttons and stick directions, and can feed
 * raw axis values to setAxisEvents. That method turns them into one-shot direction flags, which
 * stay set until they are reset or read.
 */
using UnityEngine;

public class CUIPadInputHandler : MonoBehaviour
{
	protected enum MainAxis { UpDown, RightLeft }

	protected bool upEvent;
	protected bool downEvent;
	protected bool rightEvent;
	protected bool leftEvent;

	/// <summary>
	/// Latch that lets a held stick fire one direction event; it rearms only when the dominant axis
	/// reads exactly zero.
	/// </summary>
	protected bool freshStickEvents = true;

	internal void setActive(bool active)
	{
		this.enabled = active;
	}

	internal virtual bool getButton(PadButton button, ButtonState state, bool fromHud)
	{
		return false;
	}

	internal virtual bool getStick(StickDirection direction)
	{
		return false;
	}

	internal void resetInput()
	{
		upEvent = false;
		downEvent = false;
		leftEvent = false;
		rightEvent = false;
	}

	protected void setAxisEvents(float inputXValue, float inputYValue)
	{
		MainAxis axis = MainAxis.RightLeft;

		// Ties, including both axes at zero, count as horizontal, so a centred stick reaches the
		// RightLeft branch and rearms.
		if(Mathf.Abs(inputYValue) > Mathf.Abs(inputXValue))
		{
			axis = MainAxis.UpDown;
		}

		switch(axis)
		{
			case MainAxis.UpDown:
				if(inputYValue > 0)
				{
					if(freshStickEvents)
					{
						upEvent = true;
						freshStickEvents = false;
					}
				}
				else if(inputYValue < 0)
				{
					if(freshStickEvents)
					{
						downEvent = true;
						freshStickEvents = false;
					}
				}
				else
				{
					freshStickEvents = true;
				}
			
				break;

			case MainAxis.RightLeft:
				if(inputXValue > 0)
				{
					if(freshStickEvents)
					{
						rightEvent = true;
						freshStickEvents = false;
					}
				}
				else if(inputXValue < 0)
				{
					if(freshStickEvents)
					{
						leftEvent = true;
						freshStickEvents = false;
					}
				}
				else
				{
					freshStickEvents = true;
				}
			
				break;
		}

	}
}
