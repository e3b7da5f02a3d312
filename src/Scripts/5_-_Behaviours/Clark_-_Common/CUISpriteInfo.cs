/// <summary>
/// A frame rectangle held as four floats: frameX, frameY, frameW, frameH.
/// </summary>
public struct CUISpriteInfo
{
    public float frameX;
    public float frameY;
    public float frameW;
    public float frameH;
}
