/// <summary>
/// Two values: Win7 is 0, the default, and Win8 is 1.
/// </summary>
public enum WindowsVersion
{
    Win7,
    Win8
}
