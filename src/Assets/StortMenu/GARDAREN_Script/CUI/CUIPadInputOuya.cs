/*
 * Reads one controller through ControlFreak for the menus. Update runs each frame and uses the
 * D-pad unless it sits inside the 0.25 dead zone, in which case it uses the left stick. The
 * filtered axis goes to setAxisEvents, and getStick then hands out each resulting direction once
 * by clearing its flag. getButton maps menu actions straight to physical buttons, without that
 * latch.
 */
using UnityEngine;

public class CUIPadInputOuya : CUIPadInputHandler
{
	private Player player = Player.P01;

	internal void Awake()
	{
	}

	internal void OnDestroy()
	{
	}

	internal override bool getButton(PadButton button, ButtonState state, bool fromHud)
	{
		bool result = false;

		switch(button)
		{
			case PadButton.Confirm:
				switch(state)
				{
					case ButtonState.Down:
						if(ControlFreak.GetButtonDown(ControllerButton.A, player) || ControlFreak.GetButtonDown(ControllerButton.X, player))
						{
							result = true;
						}
						break;
					case ButtonState.Up:
						if(ControlFreak.GetButtonUp(ControllerButton.A, player) || ControlFreak.GetButtonUp(ControllerButton.X, player))
						{
							result = true;
						}
						break;
				}
				break;
			case PadButton.Options:
                switch(state)
                {
			        case ButtonState.Down:
				        // && binds tighter than ||, so B counts for Options only when the call is
				        // not from the HUD. Y, SYSTEM and START count either way.
				        if(ControlFreak.GetButtonDown(ControllerButton.Y, player)
                            || ControlFreak.GetButtonDown(ControllerButton.B, player) && !fromHud
					        || ControlFreak.GetButtonDown(ControllerButton.SYSTEM, player)
					        || ControlFreak.GetButtonDown(ControllerButton.START, player))
				        {
					        result = true;
				        }
				        break;
			        case ButtonState.Up:
				        if(ControlFreak.GetButtonUp(ControllerButton.Y, player)
					        || ControlFreak.GetButtonUp(ControllerButton.B, player) && !fromHud
					        || ControlFreak.GetButtonUp(ControllerButton.SYSTEM, player)
					        || ControlFreak.GetButtonUp(ControllerButton.START, player))
				        {
					        result = true;
				        }
				        break;
		        }
		        break;
		}

		return result;
	}

	/// <summary>
	/// Reading a direction clears it, so one stick push yields true a single time.
	/// </summary>
	internal override bool getStick(StickDirection direction)
	{
		bool result = false;

		switch(direction)
		{
			case StickDirection.Up:

				result = upEvent;
				upEvent = false;
				break;

			case StickDirection.Down:

				result = downEvent;
				downEvent = false;
				break;

			case StickDirection.Left:

				result = leftEvent;
				leftEvent = false;
				break;

			case StickDirection.Right:

				result = rightEvent;
				rightEvent = false;
				break;
		}

		return result;
	}

	internal void Update()
	{
		Vector2 filtered = Vector2.zero;

		filtered = convertRawJoystickCoordinates(ControlFreak.GetAxis(ControllerAxis.DX, player), ControlFreak.GetAxis(ControllerAxis.DY, player), 0.25f);

		bool useDpad = true;

		// A D-pad inside the dead zone reads as no input, so the stick is sampled instead.
		if(filtered.x == 0 && filtered.y == 0)
		{
			useDpad = false;
		}

		if(!useDpad)
		{
			filtered = convertRawJoystickCoordinates(ControlFreak.GetAxis(ControllerAxis.LX, player), ControlFreak.GetAxis(ControllerAxis.LY, player), 0.25f);
		}

		setAxisEvents(filtered.x, filtered.y);
	}

	/// <summary>
	/// Values inside the circle are zeroed and others pass through unscaled: (0.2, 0.1) lies 0.224
	/// from centre and becomes (0, 0), while (0.3, 0) is kept as is.
	/// </summary>
	private Vector2 convertRawJoystickCoordinates(float x, float y, float deadRadius)
	{
		Vector2 result = new Vector2(x, y);

		bool inDeadZone = deadzoneTest(x, y, deadRadius);

		if(inDeadZone)
		{
			result.x = 0;
			result.y = 0;
		}

		return result;
	}

	private bool deadzoneTest(float x, float y, float radius)
	{
		float distance = Mathf.Sqrt(x * x + y * y);

		return distance < radius;
	}
}
