/*
 * Draws a black full-screen overlay whose alpha Update animates while the component is enabled,
 * then disables itself when the target is reached. The public methods only set the direction,
 * half-stop and completing flags and enable the component. OnEnable records the start time that
 * each fade is measured from.
 */
using UnityEngine;

public class CUILevelFade : CUIManagerSprites 
{
	private bool fadesLevel = true;
	
	private CUISpriteArea fadeSprite;
	
	private bool fadeIn;
	private bool halfStop;
	private bool completing;
	public float halfAlpha = 0.2f;
	private float fadeInSpeed = 0.8f;
	private float fadeOutSpeed = 0.6f;
	private float fadeTimeStart;



	
	
	internal void setUp(CUIManagerMain manager, bool isLevelFader) 
	{
		setUp();
		
		fadesLevel = isLevelFader;
		
		transform.position = new Vector3(0, 0, 0);
		transform.rotation = Quaternion.identity;
		
		createPlane();
		updateMesh();
		
		meshRenderer.enabled = true;
		enabled = false;
	}
	
	
	/// <summary>
	/// Unity runs this only on a disabled-to-enabled change. A new fade requested while one is
	/// still running therefore keeps the earlier start time.
	/// </summary>
	internal void OnEnable()
	{
		fadeTimeStart = Time.time;
	}
	
	
	/// <summary>
	/// Fading in lowers the overlay alpha at 0.8 per second: a full fade from 1 to 0 takes 1.25 s,
	/// and completing from the default halfAlpha of 0.2 takes 0.25 s. Fading out raises it at 0.6
	/// per second: from 0 to 1 takes about 1.67 s, and from 0 to 0.2 about 0.33 s. Only a full
	/// fade-in hides the renderer at the end.
	/// </summary>
	internal void Update()
	{
		float alpha = 0.0f;
		
		if(fadeIn)
		{
			meshRenderer.enabled = true;
			
			float value;
			if(completing)
			{
				value = halfAlpha;
			}
			else
			{
				value = 1.0f;
			}
			alpha = value - ((Time.time - fadeTimeStart) * fadeInSpeed);
			
			float value2;
			if(halfStop)
			{
				value2 = halfAlpha;
			}
			else
			{
				value2 = 0.0f;
			}
			if(alpha < value2)
			{
				alpha = value2;
				enabled = false;
				
				if(!halfStop)
				{
					meshRenderer.enabled = false;
				}
			}
		}
		else if(!fadeIn)
		{
			meshRenderer.enabled = true;
			
			float value;
			if(completing)
			{
				value = halfAlpha;
			}
			else
			{
				value = 0.0f;
			}
			alpha = value + ((Time.time - fadeTimeStart) * fadeOutSpeed);
			
			float value2;
			if(halfStop)
			{
				value2 = halfAlpha;
			}
			else
			{
				value2 = 1.0f;
			}
			if(alpha > value2)
			{
				alpha = value2;
				enabled = false;
			}
		}

		uiMaterial.SetColor("_TintColor", new Color(0, 0, 0, alpha));
	}
	
	
	
	/// <summary>
	/// Only the instance set up as the level fader fades in automatically, and only for loaded
	/// build indices 1 through 34.
	/// </summary>
	internal void OnLevelWasLoaded()
	{
		bool fadeAutomatic = fadesLevel;
		
		if(Application.loadedLevel < 1 || Application.loadedLevel > 34)
		{
			fadeAutomatic = false;
		}
		
		
		if(fadeAutomatic)
		{
			fadeIn = true;
			halfStop = false;
			completing = false;
			enabled = true;
		}
	}
	
	
	internal void shutDownFade()
	{
		meshRenderer.enabled = false;
	}
	
	
	internal void blackOut()
	{
		uiMaterial.SetColor("_TintColor", new Color(0, 0, 0, 1.0f));
		meshRenderer.enabled = true;
	}
	
	internal void startFadeIn()
	{
		fadeIn = true;
		halfStop = false;
		completing = false;
		enabled = true;
	}
	
	internal void halfFadeIn()
	{
		fadeIn = true;
		halfStop = true;
		completing = false;
		enabled = true;
	}
	
	internal void completeFadeIn()
	{
		fadeIn = true;
		halfStop = false;
		completing = true;
		enabled = true;
	}
	
	internal void startFadeOut()
	{
		fadeIn = false;
		halfStop = false;
		completing = false;
		enabled = true;
	}
	
	internal void halfFadeOut()
	{
		fadeIn = false;
		halfStop = true;
		completing = false;
		enabled = true;
	}
	
	internal void completeFadeOut()
	{
		fadeIn = false;
		halfStop = false;
		completing = true;
		enabled = true;
	}
	
	
	/// <summary>
	/// The plane overhangs every screen edge by 100 units so the overlay covers the whole screen.
	/// </summary>
	private void createPlane()
	{
		fadeSprite = new CUISpriteArea(0, -100, -100, Screen.width+200, Screen.height+200, 0, 0, Screen.width, Screen.height, textureSize);
		addSprite(fadeSprite);
	}
	
}
