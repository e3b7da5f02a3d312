/*
 * Draws one or two fixed rectangles as a single sprite mesh and toggles their visibility.
 */
using UnityEngine;

public class CUIImageSprite : CUIManagerSprites 
{
	

	
	
	
	internal void setUp(float x, float y, float w, float h) 
	{
		setUp();
		
		CUISpriteArea panel = new CUISpriteArea(0, x, y, w, h);
        addSprite(panel);
		
		updateMesh();
	}
	
	
	/// <summary>
	/// Both rectangles share sprite index 0 and are built into the same mesh by updateMesh.
	/// </summary>
	internal void setUp(float x, float y, float w, float h, float x2, float y2, float w2, float h2) 
	{
		setUp();
		
		CUISpriteArea panel = new CUISpriteArea(0, x, y, w, h);
        addSprite(panel);
		
		CUISpriteArea panel2 = new CUISpriteArea(0, x2, y2, w2, h2);
        addSprite(panel2);
		
		updateMesh();
	}

	internal void showSprite(bool show) 
	{
		meshRenderer.enabled = show;
	}
}
