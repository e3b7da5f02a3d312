/// <summary>
/// Four values numbered 0 to 3; None is last, so default is Greenlight.
/// </summary>
public enum PCSeller
{
    Greenlight,
    Desura,
    Gog,
    None
}
