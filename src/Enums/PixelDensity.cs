/// <summary>
/// Three levels: High is 0, the default; Medium is 1; Low is 2.
/// </summary>
public enum PixelDensity
{
    High,
    Medium,
    Low
}
