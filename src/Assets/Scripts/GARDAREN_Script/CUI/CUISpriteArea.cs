/*
 * Describes one textured quad for the menu sprite managers. It holds a screen rectangle stored as
 * vertex bounds with Y negated, and the texture coordinates of its frame in a square atlas. It
 * also carries optional state texture names and a touch flag. The constructors fill these values,
 * and updateUVs rewrites only the texture coordinates.
 */
using UnityEngine;

public class CUISpriteArea
{
	public int spriteIndex;
	public float veXMin;
	public float veXMax;
	public float veYMin;
	public float veYMax;
	public float uvXMin;
	public float uvXMax;
	public float uvYMin;
	public float uvYMax;

	public string upTexture;
	public string downTexture;
	public string overTexture;

	public bool touchable = true;

	/// <summary>
	/// Covers the whole texture, with V running from 1 at the top edge down to 0, matching the
	/// negated vertex Y.
	/// </summary>
	public CUISpriteArea(int index, float scX, float scY, float scWidth, float scHeight)
	{
		this.spriteIndex = index;
		this.veXMin = scX;
		// Screen Y grows downward, so it is negated: a rect at scY 100 with height 50 spans vertex
		// Y -100 to -150.
		this.veYMin = -scY;
		this.veXMax = scX + scWidth;
		this.veYMax = -(scY+scHeight);
		
		this.uvXMin = 0;
		this.uvXMax = 1;
		this.uvYMin = 1;
		this.uvYMax = 0;
	}

	public CUISpriteArea(int index, float scX, float scY, float scWidth, float scHeight, float tpX, float tpY, float tpWidth, float tpHeight, float tpSize)
	{
		this.spriteIndex = index;
		this.veXMin = scX;
		this.veYMin = -scY;
		this.veXMax = scX + scWidth;
		this.veYMax = -(scY+scHeight);

		// Atlas pixels become 0..1 coordinates with V flipped: tpX 256, tpY 0, tpWidth 128,
		// tpHeight 64 and tpSize 1024 give U 0.25..0.375 and V 1..0.9375.
		this.uvXMin = tpX/tpSize;
		this.uvYMin = (tpSize - tpY)/tpSize;
		this.uvXMax = (tpX + tpWidth)/tpSize;
		this.uvYMax = (tpSize - tpY - tpHeight)/tpSize;
	}

	public CUISpriteArea(int index, float scX, float scY, float scWidth, float scHeight, float tpX, float tpY, float tpWidth, float tpHeight, float tpSize, string upTex, string downTex)
		: this(index, scX, scY, scWidth, scHeight, tpX, tpY, tpWidth, tpHeight, tpSize)
	{
		this.upTexture = upTex;
		this.downTexture = downTex;
	}

	public CUISpriteArea(int index, float scX, float scY, float scWidth, float scHeight, float tpX, float tpY, float tpWidth, float tpHeight, float tpSize, string upTex, string downTex, string overTex)
		: this(index, scX, scY, scWidth, scHeight, tpX, tpY, tpWidth, tpHeight, tpSize)
	{
		this.upTexture = upTex;
		this.downTexture = downTex;
		this.overTexture = overTex;
	}
	
	/// <summary>
	/// Uses the same pixel-to-UV conversion as the atlas constructors and leaves the screen
	/// rectangle unchanged.
	/// </summary>
	public void updateUVs(float tpX, float tpY, float tpWidth, float tpHeight, float tpSize)
	{
		this.uvXMin = tpX/tpSize;
		
		this.uvYMin = (tpSize - tpY)/tpSize;
		
		this.uvXMax = (tpX + tpWidth)/tpSize;
		
		this.uvYMax = (tpSize - tpY - tpHeight)/tpSize;
	}
}
