/// <summary>
/// A simple container class for human control inputs
/// </summary>
public class PlayerInput
{
  /// <summary>
  /// received flags mark a held intent, while the InputDown flags mark a single press delivered
  /// once.
  /// </summary>
  public bool receivedMoveInput           = false;
  public bool receivedRotationInput       = false;

  public bool rotationInputDown           = false;
  public bool moveInputDown               = false;
  public bool grappleInputDown            = false;

  public bool narratedInput               = false;

  /// <summary>
  /// Grid-space move direction, with the screen-relative direction it came from.
  /// </summary>
  public GridDirection moveIntent         = GridDirection.None;
  public RelativeDirection screenRelativeMove = RelativeDirection.None;

  public RotationDirection rotationIntent = RotationDirection.Fixed;
}
