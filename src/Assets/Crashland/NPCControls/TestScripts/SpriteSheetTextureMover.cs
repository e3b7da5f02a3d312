/*
 * Animates a sprite sheet by moving the shared material's texture offset one cell each time the
 * time-based frame index changes. Because the material is shared, every renderer using it animates
 * together.
 */
using UnityEngine;

internal class SpriteSheetTextureMover : MonoBehaviour {

	public int uvTilesX = 4;
	public int uvTilesY = 8;
	public int spriteFPS = 24;
	float spriteRowX;
	float spriteLineY = 1;
	Vector2 tileScale;
	Material sparkleMaterial;
	int lastShownSprite = -1;
	
	internal void Awake(){
		tileScale = new Vector2 (1.0f / uvTilesX, 1.0f / uvTilesY);
		sparkleMaterial = renderer.sharedMaterial;
		sparkleMaterial.mainTextureScale = tileScale;
	}

	// Update is called once per frame
	internal void Update ()
	{
		// For example, with a 4x8 sheet at 24 fps, 1.5 s gives 36 % 32 = 4.
		int spriteIndex = (int)(Time.timeSinceLevelLoad * spriteFPS) % (uvTilesX * uvTilesY);
		if (spriteIndex != lastShownSprite) {
			// Rows are counted down from the top. spriteLineY starts at 1, so with 8 rows the
			// first offset y is 1 - 0.125 = 0.875.
			Vector2 uvOffset = new Vector2 (spriteRowX * tileScale.x, 1.0f - tileScale.y * spriteLineY);
			sparkleMaterial.mainTextureOffset = uvOffset;
			spriteRowX++;
			if (spriteRowX == uvTilesX) {
				spriteLineY++;
				spriteRowX = 0;
				if (spriteLineY == uvTilesY) {
					spriteLineY = 0;
				}
			}
			lastShownSprite = spriteIndex;
		}
	}
}
