/*
 * Static stack-style pool of PlayerInput containers. obtainInputContainer pops the last stored
 * container or creates one when the pool is empty. recycleInputContainer resets every field to its
 * default and pushes the container back, storing at most 50.
 */
using System.Collections.Generic;


/// <summary>
/// static input recycling pool
/// </summary>
public static class InputRecyclePool
{
  /// <summary>
  /// Upper bound on stored containers; further recycled ones are not kept.
  /// </summary>
  private const int capacityMax = 50;
  private static List<PlayerInput> inputList;


  static InputRecyclePool()
  {
    inputList = new List<PlayerInput>();
    // Preallocated so adding up to capacityMax entries never grows the list.
    inputList.Capacity = capacityMax;
  }


  public static PlayerInput obtainInputContainer()
  {
    PlayerInput playerInput;

    if (inputList.Count == 0)
    {
      playerInput = new PlayerInput();
    }
    else
    {
      // Taking from the end avoids shifting the remaining elements.
      playerInput = inputList[inputList.Count - 1];
      inputList.RemoveAt(inputList.Count - 1);
    }

    return playerInput;
  }

  public static void recycleInputContainer(PlayerInput playerInput) //pass reference
  {
    //reset fields for next use
    playerInput.rotationInputDown = false;
    playerInput.moveInputDown = false;
    playerInput.grappleInputDown = false;

    playerInput.receivedRotationInput = false;
    playerInput.receivedMoveInput = false;
    playerInput.narratedInput = false;

    playerInput.moveIntent = GridDirection.None;
    playerInput.screenRelativeMove = RelativeDirection.None;
    playerInput.rotationIntent = RotationDirection.Fixed;

    //limit storage size
    if (inputList.Count < capacityMax)
    {
      inputList.Add(playerInput);
    }
  }





  /// <summary>
  /// Stays at capacityMax, because adds are capped at that count.
  /// </summary>
  public static int getCapacity()
  {
    return inputList.Capacity;
  }

  public static int getStorageCount()
  {
    return inputList.Count;
  }

}
