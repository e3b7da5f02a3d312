/// <summary>
/// Two values; On is 0, so a default SwitchableStatus is On.
/// </summary>
public enum SwitchableStatus
{
    On,
    Off
}
