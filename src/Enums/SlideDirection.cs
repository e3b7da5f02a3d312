/// <summary>
/// Three values; None is last (2), so the default is Left (0).
/// </summary>
public enum SlideDirection
{
    Left,
    Right,
    None
}
