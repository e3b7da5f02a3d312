/// <summary>
/// Six values; All is 0 and None is 1, so default is All.
/// </summary>
public enum RelativeDirection
{
    All,
    None,
    Up,
    Down,
    Left,
    Right
}
