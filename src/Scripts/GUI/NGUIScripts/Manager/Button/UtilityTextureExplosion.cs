/*
 * Plays an 8×6 sprite sheet once. Awake sets the tile scale on the shared material and disables
 * the component. explode resets the counters, enables the component and calls Update at once.
 * Update moves one tile each time the time-based index changes and disables itself after 48
 * changes.
 */
using UnityEngine;


public class UtilityTextureExplosion : MonoBehaviour
{
    public int spriteFPS = 20;
    private int uvTilesX = 8;
    private int uvTilesY = 6;

    private float spriteLineY = 1f;
    private float spriteRowX;
    private int lastShownSprite = -1;
    private Vector2 tileScale;

    private Material explosionMaterial;
    private int shownSprites;
    private float explosionStartTime;
    private Transform followClarkCamera;

    internal void Awake()
    {
        tileScale = new Vector2(1f / uvTilesX, 1f / uvTilesY);
        explosionMaterial = renderer.sharedMaterial;
        explosionMaterial.mainTextureScale = tileScale;
        this.enabled = false;
     }

    public void explode()
    {
        enabled = true;
        shownSprites = 0;
        lastShownSprite = -1;
        spriteRowX = 0f;
        spriteLineY = 1f;
        explosionStartTime = Time.time;
        // Called directly so the first tile appears in the same frame.
        Update();
    }


    // Update is called once per frame
    internal void Update()
    {
        

        int currentSprite = ((int)((Time.time - explosionStartTime) * spriteFPS) % (uvTilesX * uvTilesY));
        
        if (currentSprite != lastShownSprite)
        {
            shownSprites++;
            // At the 49th change the component disables itself, but this call still writes an
            // offset. At spriteFPS 20, the 48 tiles take 2.4 s.
            if (shownSprites > uvTilesX * uvTilesY)
            {
                this.enabled = false;
            }

            // spriteLineY starts at 1, so the first tile's y is 1 − 1/6 ≈ 0.833. After the line
            // counter wraps to 0, y becomes 1.
            Vector2 offset = new Vector2(spriteRowX * tileScale.x, 1f - tileScale.y * spriteLineY);
            explosionMaterial.mainTextureOffset = offset;

            spriteRowX++;

            if (spriteRowX == uvTilesX)
            {
                spriteLineY++;
                spriteRowX = 0f;
                if (spriteLineY == uvTilesY)
                {
                    spriteLineY = 0f;
                }
            }

            lastShownSprite = currentSprite;
        }

    }
}
