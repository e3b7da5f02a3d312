/*
 * Builds and shows one speech bubble for a level dialog. Awake settles an identifier key and pulls
 * the bubble's text, speaker, alignment, box style and text style for that key from
 * DialogBoxManager. It then lays out three box sprites and one or two GUI text rectangles from
 * those values. The sprites are placed in native screen units against the shared static borders,
 * while the text rectangles are scaled by the ratio of the set screen width to the native width.
 * The bubble starts hidden and disabled, and setMessageActivity switches the mesh and the OnGUI
 * drawing on or off together.
 */
using UnityEngine;

public class CUIMessageBox : CUIManagerSprites
{
    /// <summary>
    /// Lookup key for the dialog data; when left empty, Awake builds it from the scene name and
    /// this object's name.
    /// </summary>
    public string identifierKey = string.Empty;
    /// <summary>
    /// When set, replaces the text style from the dialog data with TextStyle.Scream, which brings
    /// the scream font and the largest font adjustment in createSprites.
    /// </summary>
    public bool scream = false;
    /// <summary>
    /// The Standard default is replaced in Awake by the value from the dialog data, before
    /// createSprites reads it.
    /// </summary>
    protected BoxStyle boxStyle = BoxStyle.Standard;
    protected AlignDialog alignDialog;
    protected TextStyle textStyle;
    protected Figure speaker;
    protected string speachTextA = string.Empty;
    protected string speachTextB = string.Empty;
    
    private GUIStyle styleA;
    private Rect textBoxA;

    private GUIStyle styleB;
    private Rect textBoxB;

    /// <summary>
    /// Static, so every message box shares one set of borders; createSprites reads them during
    /// Awake, so values set after an instance's Awake do not move that instance.
    /// </summary>
    internal static float bottomBorder = 0;
    internal static float leftBorder;
    internal static float rightBorder;

    internal virtual void Awake()
    {
        setUp();
        if (this.identifierKey == string.Empty)
        {
            // Takes the first three-digit run of the scene name and the first "d.d.d" pattern of
            // the object name, e.g. scene "Level012" and object "Box_1.2.3" give key "012_1.2.3";
            // a failed match yields an empty part.
            string levelID = System.Text.RegularExpressions.Regex.Match(Application.loadedLevelName, @"\d{3}").ToString();
            string dialogFragment = System.Text.RegularExpressions.Regex.Match(name, @"(\d\.){2}\d").ToString();
            this.identifierKey = levelID + "_" + dialogFragment;
        }
        //Get this.identifierKey from DialogManager
        DialogBoxInfo textDialogInfo = DialogBoxManager.Instance.GetDialogInfo(this.identifierKey);
        // Every field copied here (and textStyle below) is read by createSprites, so these
        // assignments must come before that call.
        this.speachTextA = textDialogInfo.speachTextA;
        this.speachTextB = textDialogInfo.speachTextB;
        this.speaker = textDialogInfo.speaker;
        this.alignDialog = textDialogInfo.alignDialog;
        this.boxStyle = textDialogInfo.boxStyle;

        if (!scream)
            this.textStyle = textDialogInfo.textStyle;
        else
            this.textStyle = TextStyle.Scream;

        // The bubble's transform sits at the origin at layerDepth; all placement is done in the
        // sprite areas' own coordinates.
        transform.position = new Vector3(0f, 0f, layerDepth);
        transform.rotation = Quaternion.identity;

        createSprites(this.alignDialog, this.speaker);

        // Hidden and not updated until setMessageActivity(true) is called.
        meshRenderer.enabled = false;
        enabled = false;
    }

    internal void OnGUI()
    {
        // The second line is drawn only for DoubleLiner, the one style for which createSprites
        // sets textBoxB.
        GUI.Label(textBoxA, speachTextA, styleA);
        if (textStyle == TextStyle.DoubleLiner)
            GUI.Label(textBoxB, speachTextB, styleA);
    }

    internal void setMessageActivity(bool active)
    {
        if (active)
        {
            meshRenderer.enabled = true;
            enabled = true;
        }
        else
        {
            meshRenderer.enabled = false;
            enabled = false;

        }
    }

    /// <summary>
    /// Lays out icon-sized pieces of the bubble (pointer, stretched middle, right cap) side by side
    /// in one row, adds them to the mesh, then derives the text rectangles and font from textStyle.
    /// </summary>
    private void createSprites(AlignDialog align, Figure character)
    {
        //Boxes : 1 Pointer, 1 Middle, 1 Right.
        int spriteIndex = 3;

        string iconFile = string.Empty;
        string pointerFile = string.Empty;
        string middleFile = string.Empty;
        string rightFile = string.Empty;

        // Only Figure.Scrap is mapped to sprite file names here.
        switch (character)
        {
            case Figure.Scrap:
                iconFile = "Scrap_Icon.png";
                pointerFile = "Scrap_DiaBox_Pointer.png";
                middleFile = "Scrap_DiaBox_Middle.png";
                rightFile = "Scrap_DiaBox_Right.png";
                break;
        }
        textures = Common.textureManager.tex_shop;

        CUISpriteInfo spriteIcon_Info = textures[iconFile];
        CUISpriteInfo spritePointer_Info = textures[pointerFile];
        CUISpriteInfo spriteMiddle_Info = textures[middleFile];
        CUISpriteInfo spriteRight_Info = textures[rightFile];

        //Sprite A
        float iconW = (Common.nativeScreenW / 10.0f);
        // Icon width is a tenth of the native width, and its height keeps the icon frame's aspect;
        // e.g. nativeScreenW 1280 gives iconW 128, gapWidth 12.8 and halfGap 6.4.
        float iconH = (spriteIcon_Info.frameH / spriteIcon_Info.frameW) * iconW;

        //Area between Sprites
        float gapWidth = iconW / 10.0f;
        float halfGap = gapWidth / 2.0f;

        float anchorX = 0.0f;

        //Used for sprite matrix Y
        float boxTopBorder = bottomBorder - iconH * 1.2f;

        switch (align)
        {
            case AlignDialog.Left:
                // Left bubbles start 1.6 icon widths to the left of leftBorder, right bubbles end
                // at rightBorder; any other alignment leaves the anchor at 0.
                anchorX = leftBorder - iconW * 1.6f;
                break;
            case AlignDialog.Right:
                anchorX = rightBorder;
                break;
        }

        float boxHeight = iconH;

        // Pointer and right cap keep their frame aspect at the shared box height, so only the
        // middle piece stretches.
        float pointerBoxWidth = (spritePointer_Info.frameW / spritePointer_Info.frameH) * boxHeight;
        float rightBoxWidth = (spriteRight_Info.frameW / spriteRight_Info.frameH) * boxHeight;

        //standard size 
        float middleFactor = 3.0f;

        // A larger factor subtracts more icon widths from the screen width, so the middle piece
        // gets narrower: Long is the widest bubble, Short the narrowest.
        switch (boxStyle)
        {
            case BoxStyle.Long:
                middleFactor = 1.6f;
                break;
            case BoxStyle.Standard:
                middleFactor = 3.0f;
                break;
            case BoxStyle.Middle:
                middleFactor = 4.5f;
                break;
            case BoxStyle.Short:
                middleFactor = 6.5f;
                break;
        }

        // E.g. with nativeScreenW 1280 and factor 3: 1280 − (25.6 + 384 + 6.4 + pointer + right
        // cap) leaves 864 minus the two end pieces for the middle.
        float middleBoxWidth = Common.nativeScreenW - (gapWidth * 2 + iconW * middleFactor + halfGap + pointerBoxWidth + rightBoxWidth);

        float yMinusSide = boxTopBorder;

        float pointerLeft = 0.0f;
        float pointerRight = 0.0f;
        float rightSpriteLeft = 0.0f;

        // Left bubbles are laid out rightward from the anchor, right bubbles leftward from it; in
        // both cases the three pieces touch edge to edge.
        switch (align)
        {
            case AlignDialog.Left:
                pointerLeft = anchorX + iconW + halfGap;
                pointerRight = pointerLeft + pointerBoxWidth;
                rightSpriteLeft = pointerRight + middleBoxWidth;
                break;
            case AlignDialog.Right:
                rightSpriteLeft = anchorX - halfGap - rightBoxWidth;
                pointerRight = rightSpriteLeft - middleBoxWidth;
                pointerLeft = pointerRight - pointerBoxWidth;
                break;
        }

        spriteAreas = new CUISpriteArea[spriteIndex];

        int index = 0;

        // The texture rectangles are nudged: the pointer frame starts 2 units left, the middle is
        // trimmed 10 units on each side, the right cap starts 2 units right.
        spriteAreas[index] = new CUISpriteArea(index, pointerLeft, yMinusSide, pointerBoxWidth, boxHeight, spritePointer_Info.frameX - 2f, spritePointer_Info.frameY, spritePointer_Info.frameW, spritePointer_Info.frameH, textureSize);

        index++;

        spriteAreas[index] = new CUISpriteArea(index, pointerRight, yMinusSide, middleBoxWidth, boxHeight, spriteMiddle_Info.frameX + 10f, spriteMiddle_Info.frameY, spriteMiddle_Info.frameW - 20f, spriteMiddle_Info.frameH, textureSize);
        
        index++;

        spriteAreas[index] = new CUISpriteArea(index, rightSpriteLeft, yMinusSide, rightBoxWidth, boxHeight, spriteRight_Info.frameX + 2f, spriteRight_Info.frameY, spriteRight_Info.frameW, spriteRight_Info.frameH, textureSize);

        // All three areas are added before a single updateMesh builds the mesh.
        foreach (CUISpriteArea dS_Area in spriteAreas)
        {
            addSprite(dS_Area);
        }
        updateMesh();
        
        float fontAdj = 0;
        // Converts native layout units to GUI units; e.g. setScreenW 1920 over nativeScreenW 1280
        // gives 1.5.
        float multiplier = Common.setScreenW / Common.nativeScreenW;

        // Single-line styles centre the text vertically and lift it by two thirds of fontAdj;
        // DoubleLiner instead uses an upper rectangle and a lower one starting at half the box
        // height, further right.
        switch (textStyle)
        {
            case TextStyle.SingleLiner:
                fontAdj = Common.nativeScreenW / 50f;
                textBoxA = new Rect((pointerRight + rightBoxWidth) * multiplier, (yMinusSide + boxHeight / 2 - (fontAdj * 2 / 3)) * multiplier, (rightSpriteLeft - rightBoxWidth) * multiplier, (yMinusSide + boxHeight - rightBoxWidth) * multiplier);
                break;
            case TextStyle.DoubleLiner:
                fontAdj = Common.nativeScreenW / 55f;
                textBoxA = new Rect((pointerRight + rightBoxWidth * 2) * multiplier, (yMinusSide + rightBoxWidth) * multiplier, (rightSpriteLeft - rightBoxWidth) * multiplier, (yMinusSide + boxHeight - rightBoxWidth) * multiplier);
                textBoxB = new Rect((pointerRight + rightBoxWidth * 6) * multiplier, (yMinusSide + boxHeight / 2) * multiplier, (rightSpriteLeft - rightBoxWidth) * multiplier, (yMinusSide + boxHeight - rightBoxWidth) * multiplier);
                break;
            case TextStyle.ShortLiner:
                fontAdj = Common.nativeScreenW / 45f;
                textBoxA = new Rect((pointerRight + rightBoxWidth) * multiplier, (yMinusSide + boxHeight / 2 - (fontAdj * 2 / 3)) * multiplier, (rightSpriteLeft - rightBoxWidth) * multiplier, (yMinusSide + boxHeight - rightBoxWidth) * multiplier);
                break;
            case TextStyle.Scream:
                fontAdj = Common.nativeScreenW / 30f;
                textBoxA = new Rect((pointerRight + rightBoxWidth) * multiplier, (yMinusSide + boxHeight / 2 - (fontAdj * 2 / 3)) * multiplier, (rightSpriteLeft - rightBoxWidth) * multiplier, (yMinusSide + boxHeight - rightBoxWidth) * multiplier);
                break;
        }
        
        styleA = new GUIStyle();

        // The font follows the same textStyle as the rectangles above.
        switch (textStyle)
        {
            case TextStyle.DoubleLiner:
                styleA.font = Common.fontDouble; 
                break;
            case TextStyle.SingleLiner:
                styleA.font = Common.fontSingle;
                break;
            case TextStyle.ShortLiner:
                styleA.font = Common.fontShort;
                break;
            case TextStyle.Scream:
                styleA.font = Common.fontScream;
                break;
        }

        styleA.alignment = TextAnchor.UpperLeft;
        styleA.wordWrap = true;
    }
}
