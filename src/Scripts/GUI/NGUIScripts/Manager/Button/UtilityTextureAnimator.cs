/*
 * Animates a renderer's material by writing mainTextureOffset each frame. The offset combines a
 * sprite-sheet tile, stepped by time, with a linear scroll along U or V. Awake sets the tile scale
 * on the shared material, which affects every renderer using it. Start switches to the renderer's
 * own material instance when duplicateMaterial is set.
 */
using UnityEngine;


public class UtilityTextureAnimator : MonoBehaviour
{
    public bool isScrolling = true;
    public float scrollSpeed = 1f;
    public ScrollingDirection scrollingDirection;

    public bool isSpriting = true;
    public int spriteFPS = 14;
    public int spriteLines = 1;
    public int spriteColumns = 1;

    private float spriteStripeHeight;
    private float spriteColumnWidth;

    private int choosenSpriteLine;
    private int choosenSpriteColumn;
    private int lastCountedIndex = -1;
    private float cycleStartTime;
    private Vector2 tileScale;

    private Material animatedMaterial;
    public bool duplicateMaterial;

    public enum ScrollingDirection{
        U, V
    }

    private void Awake()
    {
        animatedMaterial = gameObject.renderer.sharedMaterial;
        tileScale = new Vector2(1f/spriteColumns,1f/spriteLines);
        animatedMaterial.mainTextureScale = tileScale;
    }

	// Use this for initialization
	void Start () {
        if (duplicateMaterial)
        {
            // renderer.material gives this renderer its own instance, so the tile scale is applied
            // again to that copy.
            animatedMaterial = gameObject.renderer.material;
            tileScale = new Vector2(1f / spriteColumns, 1f / spriteLines);
            animatedMaterial.mainTextureScale = tileScale;
        }
        cycleStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        float dynamicOffsetX = 0f;
        float dynamicOffsetY = 0f;

        

        if (isSpriting)
        {
            // The index comes from time since level load and serves only to detect a change. Each
            // change advances exactly one tile, however many indices have passed since the last
            // frame.
            int countedIndex = ((int)(Time.timeSinceLevelLoad * spriteFPS) %
                                         (spriteColumns * spriteLines));

            if (countedIndex != lastCountedIndex)
            {
                // Columns advance first, then rows, with wraparound. For a 2×2 sheet starting at
                // (0,0), the first change gives column 1, then (0,1), (1,1) and back to (0,0).
                choosenSpriteColumn++;
                if (choosenSpriteColumn == spriteColumns)
                {
                    choosenSpriteColumn = 0;
                    choosenSpriteLine++;
                    if (choosenSpriteLine == spriteLines)
                        choosenSpriteLine = 0;
                }
                lastCountedIndex = countedIndex;
            }

            dynamicOffsetX += choosenSpriteColumn * tileScale.x;
            dynamicOffsetY += 1f - choosenSpriteLine * tileScale.y;
        }

            

        if (isScrolling)
        {
            // The offset grows as speed × elapsed time. Past ±1 it is clamped for that frame and
            // the cycle restarts. Example: speed 0.5 reaches 1 after 2 s, then starts again from
            // 0.
            float currentCycle = Time.time - cycleStartTime;
            float scrolledU = 0f, scrolledV = 0f;

            switch (scrollingDirection)
            {
                case ScrollingDirection.U:
                    scrolledU = currentCycle * scrollSpeed;
                    if (scrolledU > 1f)
                    {
                        cycleStartTime = Time.time;
                        scrolledU = 1f;
                    }
                    else
                        if (scrolledU < -1)
                        {
                            cycleStartTime = Time.time;
                            scrolledU = -1f;
                        }

                    break;
                case ScrollingDirection.V:
                    scrolledV = currentCycle * scrollSpeed;
                    if (scrolledV > 1f)
                    {
                        cycleStartTime = Time.time;
                        scrolledV = 1f;
                    }
                    else
                        if (scrolledV < -1)
                        {
                            cycleStartTime = Time.time;
                            scrolledV = -1f;
                        }
                    break;
            }
            dynamicOffsetX += scrolledU;
            dynamicOffsetY += scrolledV;
        }

        animatedMaterial.mainTextureOffset = new Vector2(dynamicOffsetX, dynamicOffsetY);
    }
}
