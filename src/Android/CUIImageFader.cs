/*
 * Shows one image as a sprite plane scaled to the screen height and fades its material alpha up
 * and down with chained coroutines. fadeInCycle raises alpha, then either calls the callback at
 * once or hands off to stayTimer, which in turn starts fadeOutCycle. The shared state field lets
 * interruptFade and stopFading cut a running phase short. In crossFade mode the callback fires as
 * the image starts fading out rather than after it finishes, so the next image can fade in over
 * it. With sliding on, it can also shift sideways by a fixed fraction of its width.
 */
using UnityEngine;
using System.Collections;

public class CUIImageFader : CUIManagerSprites 
{
	
	public float imgW = 1280.0f;
	public float imgH = 720.0f;
	public HorizontalAlign alignH;
	public VerticalAlign alignV;
	/// <summary>
	/// Fraction of the native screen height the image plane takes; the width then follows from
	/// imgW/imgH.
	/// </summary>
	public float screenFillFactor = 1.0f;
	
	public float alphaMin;
	public float alphaMax = 1.0f;
	public bool crossFade;
	
	public bool sliding;
	private float moveSpeedHorizontal = 1.0f;
	private float moveDelay = 0.0f;
	private iTween.EaseType moveEase = iTween.EaseType.easeInOutSine;
	private Hashtable moveLeftHashTable = new Hashtable();
	private Hashtable moveRightHashTable = new Hashtable();
	private CUISpriteArea spriteArea;
	private Vector3 initialPos;
	
	
	
	private float imagePlaneW;
	private float imagePlaneH;
	private float alpha;
	
		
	private FadeState state;
	
	
	/// <summary>
	/// Callback of the current fade-in. interruptFade acts only while it is set, and a
	/// non-crossfade fade-out clears it.
	/// </summary>
	private GenericCallback fadeDoneCallback;
	
	
	
	
	
	/// <summary>
	/// alpha starts from the material's current tint alpha rather than from alphaMin. Each slide
	/// step is the plane width divided by slidesCount+2. For example, a 1280-wide plane with
	/// slidesCount 1 moves about 426.7 units per step.
	/// </summary>
	internal void setUp(CUIManagerMain manager, int slidesCount) 
	{
		setUp();
		
		transform.position = new Vector3(0, 0, 0);
		transform.rotation = Quaternion.identity;
		
		initialPos = transform.position;
		
		createImagePlane();
		updateMesh();
		
		Color c = uiMaterial.GetColor("_TintColor");
		alpha = c.a;
		
		meshRenderer.enabled = false;
		enabled = false;
		
		if(sliding)
		{
			moveLeftHashTable.Add("name", "movePanoramaLeft");
	        moveLeftHashTable.Add("x", -imagePlaneW / (slidesCount+2));
			moveLeftHashTable.Add("time", moveSpeedHorizontal);
			moveLeftHashTable.Add("delay", moveDelay);
			moveLeftHashTable.Add("easetype", moveEase);
			moveLeftHashTable.Add("oncomplete", "finalizeMenuMove");
			moveLeftHashTable.Add("oncompletetarget", this.gameObject);
			
	        moveRightHashTable.Add("name", "movePanoramaRight");
	        moveRightHashTable.Add("x", imagePlaneW / (slidesCount+2));
			moveRightHashTable.Add("time", moveSpeedHorizontal);
			moveRightHashTable.Add("delay", moveDelay);
			moveRightHashTable.Add("easetype", moveEase);
			moveRightHashTable.Add("oncomplete", "finalizeMenuMove");
			moveRightHashTable.Add("oncompletetarget", this.gameObject);
			iTween.Init(this.gameObject);
		}
	}	
	
	

	/// <summary>
	/// Alignment places the plane within the unused width. If the native width is 1280 and the
	/// plane is 960, the leftover 320 gives x = 160 for Center, 80 for HalfLeft, 240 for HalfRight
	/// and 320 for Right.
	/// </summary>
	private void createImagePlane()
	{
		imagePlaneH = Common.nativeScreenH * screenFillFactor;
		imagePlaneW = (imgW / imgH) * imagePlaneH;
		
		float x;
		switch(alignH)
		{
		case HorizontalAlign.Center:
			x = (Common.nativeScreenW - imagePlaneW) / 2.0f;
			break;
		case HorizontalAlign.HalfLeft:
			x = (Common.nativeScreenW - imagePlaneW) / 4.0f;
			break;
		case HorizontalAlign.HalfRight:
			x = (Common.nativeScreenW - imagePlaneW) * (3.0f / 4.0f);
			break;
		case HorizontalAlign.Right:
			x = (Common.nativeScreenW - imagePlaneW);
			break;
		case HorizontalAlign.Left:
		default:
			x = 0;
			break;
		}
		
		float y;
		switch(alignV)
		{
		case VerticalAlign.Top:
			y = 0;
			break;
		case VerticalAlign.Bottom:
			y = Common.nativeScreenH - imagePlaneH;
			break;
		case VerticalAlign.Center:
			y = (Common.nativeScreenH - imagePlaneH) / 2.0f;
			break;
		default:
			y = 0;
			break;
		}
		
		spriteArea = new CUISpriteArea(0, x, y, imagePlaneW, imagePlaneH);
		addSprite(spriteArea);
	}
	
	
	
	
	
	
	/// <summary>
	/// Stops every fade coroutine, including a nested stayTimer or fadeOutCycle, and leaves alpha
	/// wherever it was.
	/// </summary>
	internal void stopFading(bool finalize)
	{
		state = FadeState.Off;
		StopAllCoroutines();
	}
	
	
	internal void startFadeIn(GenericCallback callback, float timeStay, float fadeInSpeed, float fadeOutSpeed)
	{
		fadeDoneCallback = callback;
		
		StartCoroutine(fadeInCycle(fadeInSpeed, timeStay, fadeOutSpeed, callback));
	}
	
	/// <summary>
	/// Stops the running phase and fades out from the current alpha. In crossFade mode the callback
	/// is fired here if the fade-in or stay had not yet reached it, because the fade-out alone will
	/// not call it in that mode.
	/// </summary>
	internal void interruptFade(float fadeOutSpeed)
	{
		if(fadeDoneCallback != null)
		{
			StopAllCoroutines();
			if(crossFade && (state == FadeState.FadeIn || state == FadeState.Stay))
			{
				fadeDoneCallback();
			}
			StartCoroutine(fadeOutCycle(fadeOutSpeed, fadeDoneCallback));
		}
	}
	
	internal void startFadeOut(GenericCallback callback, float fadeOutSpeed)
	{
		StartCoroutine(fadeOutCycle(fadeOutSpeed, callback));
	}

	
	internal void slideLeft()
	{
		iTween.MoveBy(this.gameObject, moveLeftHashTable);
	}
	
	
	internal void slideRight()
	{
		iTween.MoveBy(this.gameObject, moveRightHashTable);
	}
	
	internal void resetSlide()
	{
		iTween.Stop(this.gameObject);
		transform.position = initialPos;
	}
	
	
	private void finalizeSlideMove()
	{
	}
	
	
	
	
	
	/// <summary>
	/// Alpha rises by fadeSpeed per second, so a speed of 1 takes about one second from 0 to 1. The
	/// loop also exits early if another phase changes state; in that case nothing after it runs.
	/// </summary>
	private IEnumerator fadeInCycle(float fadeSpeed, float timeStay, float fadeOutSpeed, GenericCallback callback)
	{
		state = FadeState.FadeIn;
		meshRenderer.enabled = true;
		
		while(alpha < alphaMax && state == FadeState.FadeIn)
		{
			alpha += Time.deltaTime * fadeSpeed;
			uiMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
			yield return null;
		}

		if(alpha >= alphaMax)
		{
			alpha = alphaMax;
			uiMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
			
			if(timeStay > 0)
			{
				StartCoroutine(stayTimer(timeStay, fadeOutSpeed, callback));
			}
			else if(callback != null)
			{
				callback();
			}
		}
	}
	
	
	
	/// <summary>
	/// Waits in real game time, or until state is changed elsewhere, then always continues into the
	/// fade-out.
	/// </summary>
	private IEnumerator stayTimer(float timeStay, float fadeOutSpeed, GenericCallback callback)
	{
		state = FadeState.Stay;
		float timeStart = Time.time;
		while(Time.time - timeStart < timeStay && state == FadeState.Stay)
		{
			yield return null;
		}
		
		if(crossFade && callback != null)
		{
			callback();
		}
		
		StartCoroutine(fadeOutCycle(fadeOutSpeed, callback));
	}
	
	
	
	/// <summary>
	/// Alpha falls by fadeSpeed per second. Only reaching alphaMin hides the renderer. Outside
	/// crossFade mode the callback is still invoked if the loop was left early by a state change.
	/// </summary>
	private IEnumerator fadeOutCycle(float fadeSpeed, GenericCallback callback)
	{
		state = FadeState.FadeOut;
		meshRenderer.enabled = true;
		
		while(alpha > alphaMin && state == FadeState.FadeOut)
		{
			alpha -= Time.deltaTime * fadeSpeed;
			uiMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
			yield return null;
		}

		if(alpha <= alphaMin)
		{
			alpha = alphaMin;
			uiMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
			meshRenderer.enabled = false;
			state = FadeState.Off;
		}
		
		if(!crossFade && callback != null)
		{
			fadeDoneCallback = null;
			callback();
		}
	}
}
