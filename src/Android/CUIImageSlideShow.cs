/*
 * Plays an ordered list of image faders as a slideshow. Each fader's fade-in is given
 * continueSlideShow as its callback, so every finished slide starts the next one. After the last
 * slide it wraps to the first when looping, or signals completion through showDoneCallback. When
 * interruptable, Update is turned on and any key, click or touch cuts the current slide short.
 */
using UnityEngine;

internal class CUIImageSlideShow : MonoBehaviour 
{
	public bool loop = true;
	
	public float imageStayTime = 3.0f;
	public float fadeInSpeed = 1.0f;
	public float fadeOutSpeed = 1.0f;
	
	public CUIImageFader[] imageFaders;
	
	public bool interruptable;
	
	/// <summary>
	/// -1 means no slide is showing; the first advance moves it to 0.
	/// </summary>
	private int currentSlideIndex = -1;
	private int imageCount;
	
	private GenericCallback showDoneCallback;
	
	
	/// <summary>
	/// Each fader is set up with a slide count of 1. Update stays off until an interruptable show
	/// starts.
	/// </summary>
	internal void setUp(CUIManagerMain manager, GenericCallback showDoneCallback)
	{
		enabled = false;
		
		imageCount = imageFaders.Length;
		
		for(int i=0; i<imageCount; i++)
		{
			imageFaders[i].setUp(manager, 1);
		}
		
		this.showDoneCallback = showDoneCallback;
	}
	
	
	/// <summary>
	/// The first slide gets its own fade-in speed and stay time; later slides use the configured
	/// values via continueSlideShow.
	/// </summary>
	internal void startSlideshow(float firstFadeSpeed, float firstSlideStay)
	{
		
		if(interruptable)
		{
			enabled = true;
		}
		
		currentSlideIndex++;
		if(currentSlideIndex >= imageCount)
		{
			if(loop)
			{
				currentSlideIndex = 0;
			}
			else
			{
				currentSlideIndex = -1;
			}
		}
		
		if(currentSlideIndex >= 0)
		{
			imageFaders[currentSlideIndex].startFadeIn(continueSlideShow, firstSlideStay, firstFadeSpeed, fadeOutSpeed);
		}
		else if(showDoneCallback != null)
		{
			showDoneCallback();
		}
	}
	
	
	
	internal void continueSlideShow()
	{
		currentSlideIndex++;
		if(currentSlideIndex >= imageCount)
		{
			if(loop)
			{
				currentSlideIndex = 0;
			}
			else
			{
				currentSlideIndex = -1;
			}
		}
		
		if(currentSlideIndex >= 0)
		{
			imageFaders[currentSlideIndex].startFadeIn(continueSlideShow, imageStayTime, fadeInSpeed, fadeOutSpeed);
		}
		else if(showDoneCallback != null)
		{
			showDoneCallback();
		}
	}
	
	/// <summary>
	/// Requires a slide to be showing (index 0 or above). Resetting the index makes the next start
	/// begin again at slide 0.
	/// </summary>
	internal void stopSlideShow()
	{
		if(interruptable)
		{
			enabled = false;
		}
		imageFaders[currentSlideIndex].stopFading(false);
		imageFaders[currentSlideIndex].startFadeOut(null, 3.0f);
		
		currentSlideIndex = -1;
		
		if(showDoneCallback != null)
		{
			showDoneCallback();
		}
	}
	
	
	
	/// <summary>
	/// Interrupted slides fade out at twice the normal speed.
	/// </summary>
	private void Update()
	{
        if(Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
			if(currentSlideIndex >= 0)
			{
				imageFaders[currentSlideIndex].interruptFade(fadeOutSpeed * 2.0f);
			}
        }
	}
}
