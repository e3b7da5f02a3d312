/*
 * Picks a single grid step of 5 units in the direction returned by NPCProcedures.findFreePath, or
 * (0, 1000, 0) when no direction results. The stored direction and straight-field count are passed
 * by reference, so they carry over between calls until reset clears them.
 */
using UnityEngine;

	internal class AITacticRandomMove : IEnemyTactic
	{

private const float changeDecisionBonus = 2f;
private const int GRID_INT = 5;
private const float COLLISION_HEIGHT = 0.7f;

/// <summary>
/// Kept across calls and updated by findFreePath through ref; reset sets it back to None and zero
/// fields.
/// </summary>
private GridDirection storedFreeDirection = GridDirection.None;
private int straightFields;
private LayerMask layerCollision;

public AITacticRandomMove(EnemyPatternHeart heartControl)
{
    if (heartControl.enemyType == EnemyType.Hoverbot)
    {
        layerCollision = Common.layerEnemyFlyingCollision;
    }
    else
    {
        layerCollision = Common.layerEnemyMoveCollision;
    }
}

public void reset()
{
    storedFreeDirection = GridDirection.None;
    straightFields = 0;
}

public Vector3 findDestination(Vector3 targetPos, Vector3 tankPos, TacticalMode tacticalMode)
{
    // The sentinel stays when findFreePath returns a value other than the four axis directions.
    Vector3 movePos = new Vector3(0, 1000f, 0);
    GridDirection tempFreeDirection = NPCProcedures.findFreePath(tankPos, changeDecisionBonus, layerCollision, ref storedFreeDirection, ref straightFields);
    if (tempFreeDirection == GridDirection.ZPositiv)
    {
        movePos = new Vector3(tankPos.x, 0, tankPos.z + GRID_INT);
    }
    else if (tempFreeDirection == GridDirection.XPositiv)
    {
        movePos = new Vector3(tankPos.x + GRID_INT, 0, tankPos.z);
    }
    else if (tempFreeDirection == GridDirection.ZNegativ)
    {
        movePos = new Vector3(tankPos.x, 0, tankPos.z - GRID_INT);
    }
    else if (tempFreeDirection == GridDirection.XNegativ)
    {
        movePos = new Vector3(tankPos.x - GRID_INT, 0, tankPos.z);
    }
    return movePos;
}

	}
