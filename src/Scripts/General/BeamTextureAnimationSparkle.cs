/*
 * Animates a 4 by 8 sprite sheet at 24 frames per second by stepping the texture offset one tile
 * along a row, then down a row. Because it uses the shared material, it affects every renderer
 * that shares that material.
 */
using UnityEngine;

internal class BeamTextureAnimationSparkle : MonoBehaviour {
	int uvTilesX = 4;
	int uvTilesY = 8;
	int spriteFPS = 24;
	int lastShownSprite = -1;
	
	float spriteLineY = 1;
	float spriteRowX;
	
	Vector2 tileScale;
	
	Material sparkleMaterial;

	internal void Awake () {
		tileScale = new Vector2( 1f / uvTilesX, 1f / uvTilesY );
		sparkleMaterial = renderer.sharedMaterial;
		sparkleMaterial.mainTextureScale = tileScale;
	}

	internal void Update () {
		// The index cycles 0..31; each change advances exactly one tile.
		int index = (int)(Time.timeSinceLevelLoad * spriteFPS) % ( uvTilesX * uvTilesY);
		if ( index != lastShownSprite ) {
			// With spriteRowX 2 and spriteLineY 1, the offset is (0.5, 0.875).
			Vector2 uvOffset = new Vector2( spriteRowX * tileScale.x, 1f - ( tileScale.y * spriteLineY ) );
			sparkleMaterial.mainTextureOffset = uvOffset;
			
			spriteRowX++;
			if ( spriteRowX == uvTilesX ) {
				spriteLineY++;
				spriteRowX = 0f;
				
				if ( spriteLineY == uvTilesY ) {
					spriteLineY = 0;
				}
			}
			lastShownSprite = index;
		}
	}
}
