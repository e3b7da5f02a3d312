/*
 * Replays one named animation clip for testing. Each frame while isAnimating is false, it applies
 * the chosen wrap mode to every state, sets the clip's speed by direction, and calls Play.
 */
using UnityEngine;

public class UntilityTestAnimation : MonoBehaviour {
	
	public string testedAnimation;
	public float animSpeed = 1;
	public enum Wrap {preset, loop, once, clampForever, pingPong};
	public Wrap wrapMode = Wrap.loop;
	public enum AnimPlayDirection {forward, back, pause}
	public AnimPlayDirection animPlayDirection;
	
	private Animation anim;
	private bool isAnimating = false;
	
	public void Awake()
	{
		anim = gameObject.animation;
	}
	
	public void Update()
	{
		if(isAnimating == false)
		{
			// preset maps to WrapMode.Default, so each state uses the clip's own wrap setting.
			switch(wrapMode)
			{
			case Wrap.loop:
				foreach(AnimationState state in anim)
				{
					state.wrapMode = WrapMode.Loop;
				}
				break;
			case Wrap.once:
				foreach(AnimationState state in anim)
				{
					state.wrapMode = WrapMode.Once;
				}
				break;
			case Wrap.preset:
				foreach(AnimationState state in anim)
				{
					state.wrapMode = WrapMode.Default;
				}
				break;
			case Wrap.pingPong:
				foreach(AnimationState state in anim)
				{
					state.wrapMode = WrapMode.PingPong;
				}
				break;
			case Wrap.clampForever:
				foreach(AnimationState state in anim)
				{
					state.wrapMode = WrapMode.ClampForever;
				}
				break;
			}
			
			// back negates animSpeed to run the clip in reverse, and pause sets the speed to 0,
			// holding the current frame.
			switch(animPlayDirection)
			{
			case AnimPlayDirection.forward:
				anim[testedAnimation].speed = animSpeed;
				break;
			case AnimPlayDirection.back:
				anim[testedAnimation].speed = -animSpeed;
				break;
			case AnimPlayDirection.pause:
				anim[testedAnimation].speed = 0;
				break;
			}
			anim.Play(testedAnimation);
		}
	}
}
