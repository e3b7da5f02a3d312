/*
 * Chooses the five shared UI font slots in Common from the screen width. The two dynamic fonts are
 * assigned whatever the width.
 */
using UnityEngine;

public class UtilityFontCollection : MonoBehaviour {
	
	[HideInInspector]
	public Font fontRussianDynamic;
	[HideInInspector]
	public Font fontRussionDynamicBold;
	
	public Font font08;
	public Font font09;
	public Font font10;
	public Font font14;
	public Font font15;
	public Font font16;
	public Font font17;
	public Font font18;
	public Font font19;
	public Font font20;
	public Font font21;
	public Font font22;
	public Font font23;
	public Font font24;
	public Font font25;
	public Font font26;
	public Font font27;
	public Font font28;
	public Font font29;
	public Font font30;
	public Font font32;
	public Font font34;
	public Font font35;
	public Font font37;
	public Font font38;
	public Font font40;
	public Font font42;
	public Font font45;
	public Font font46;
	public Font font48;
	public Font font51;
	public Font font53;
	public Font font56;
	public Font font60;
	public Font font64;
	public Font font68;
	public Font font85;
	public Font font90;
	public Font font112;
	
	/// <summary>
	/// The tiers use strict greater-than and are checked from widest down, so a width exactly at a
	/// threshold falls into the next lower tier. For example, 1920 is above 1800, which gives
	/// font34, font38, font42, font64 and font85. A width of exactly 2000 also lands in that tier.
	/// Widths of 700 or less, including zero or negative values, get the smallest set, font08 to
	/// font20. Any width above 2400 uses the largest set, which tops out at font112. Within each
	/// tier the order is always fontDouble, then fontSingle, fontShort, fontScream and fontGiant,
	/// with each slot larger than the one before.
	/// </summary>
	internal void setFonts(float screenW)
	{
		Common.fontRussian = fontRussianDynamic;
		Common.fontPrice = fontRussionDynamicBold;
		
		float screenWidth = screenW;
		if(screenWidth > 2400)
		{
			Common.fontDouble = font46;
			Common.fontSingle = font51;
			Common.fontShort = font56;
			Common.fontScream = font85;
			Common.fontGiant = font112;
		}
		else if(screenWidth > 2000)
		{
			Common.fontDouble = font37;
			Common.fontSingle = font40;
			Common.fontShort = font45;
			Common.fontScream = font68;
			Common.fontGiant = font90;
		}
		else if(screenWidth > 1800)
		{
			Common.fontDouble = font34;
			Common.fontSingle = font38;
			Common.fontShort = font42;
			Common.fontScream = font64;
			Common.fontGiant = font85;
		}
		else if(screenWidth > 1500)
		{
			Common.fontDouble = font29;
			Common.fontSingle = font32;
			Common.fontShort = font35;
			Common.fontScream = font53;
			Common.fontGiant = font68;
		}
		else if(screenWidth > 1400)
		{
			Common.fontDouble = font26;
			Common.fontSingle = font28;
			Common.fontShort = font32;
			Common.fontScream = font48;
			Common.fontGiant = font64;
		}
		else if(screenWidth > 1300)
		{
			Common.fontDouble = font24;
			Common.fontSingle = font27;
			Common.fontShort = font30;
			Common.fontScream = font45;
			Common.fontGiant = font60;
		}
		else if(screenWidth > 1200)
		{
			Common.fontDouble = font23;
			Common.fontSingle = font25;
			Common.fontShort = font28;
			Common.fontScream = font42;
			Common.fontGiant = font56;
		}
		else if(screenWidth > 1100)
		{
			Common.fontDouble = font20;
			Common.fontSingle = font22;
			Common.fontShort = font25;
			Common.fontScream = font37;
			Common.fontGiant = font51;
		}
		else if(screenWidth > 1000)
		{
			Common.fontDouble = font18;
			Common.fontSingle = font20;
			Common.fontShort = font22;
			Common.fontScream = font34;
			Common.fontGiant = font48;
		}
		else if(screenWidth > 900)
		{
			Common.fontDouble = font17;
			Common.fontSingle = font19;
			Common.fontShort = font21;
			Common.fontScream = font32;
			Common.fontGiant = font42;
		}
		else if(screenWidth > 820)
		{
			Common.fontDouble = font15;
			Common.fontSingle = font17;
			Common.fontShort = font18;
			Common.fontScream = font28;
			Common.fontGiant = font37;
		}
		else if(screenWidth > 700)
		{
			Common.fontDouble = font14;
			Common.fontSingle = font16;
			Common.fontShort = font17;
			Common.fontScream = font26;
			Common.fontGiant = font34;
		}
		else
		{
			Common.fontDouble = font08;
			Common.fontSingle = font09;
			Common.fontShort = font10;
			Common.fontScream = font16;
			Common.fontGiant = font20;
		}
	}
}
