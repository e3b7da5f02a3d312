/*
 * Plays an 8 by 6 sprite-sheet explosion on this renderer's material while facing the main camera
 * each frame. It steps one tile per change in the 80 fps frame index and disables itself on the
 * step after the 48th tile.
 */
using UnityEngine;

public class NPCDroneExplosionTextureAnimation : MonoBehaviour
{
	private int uvTilesX = 8;
	private int uvTilesY = 6;
	private int spriteFPS = 80;
	
	private float spriteRowX;
	private float spriteLineY = 1;
	private int lastShownSprite = -1;
	private Vector2 tileScale;
	private Material explosionMaterial;
	
	private bool initialized;
	private int shownSprites;
	
	private float explosionStartTime;
	
	private Transform followClarkCamera;
	
	
	internal void  Awake()
	{
		followClarkCamera = Camera.main.transform;
		
		tileScale = new Vector2(1.0f / uvTilesX, 1.0f / uvTilesY);
		
		explosionMaterial = renderer.material;
		explosionMaterial.mainTextureScale = tileScale;
		
	}

	internal void  Update()
	{
		transform.LookAt(followClarkCamera.position, -Vector3.up);
		
		if(!initialized)
		{
			initialized = true;
			explosionStartTime = Time.time;
		}
		
		// The frame index wraps at 48 tiles; 0.1 s after start gives (int)(0.1 × 80) = 8. Only a
		// change matters, because the shown tile advances by one per change.
		int animGrade = (int)((Time.time - explosionStartTime) * spriteFPS) % (uvTilesX * uvTilesY);
		if(animGrade != lastShownSprite)
		{
			shownSprites++;
			if(shownSprites > (uvTilesX * uvTilesY))
			{
				this.enabled = false;
			}
			
			// Rows count down from the top. The first step uses spriteLineY 1, so x = 0 and y = 1
			// - 1/6.
			Vector2 offset = new Vector2(spriteRowX * tileScale.x, 1 - (tileScale.y * spriteLineY));
			explosionMaterial.mainTextureOffset = offset;
		    
			
			spriteRowX++;
			if(spriteRowX == uvTilesX)
			{
				spriteLineY++;
				spriteRowX = 0;
				
				if(spriteLineY == uvTilesY)
				{
					spriteLineY = 0;
				}
			}
		    
			lastShownSprite = animGrade;
		}
	}

}
