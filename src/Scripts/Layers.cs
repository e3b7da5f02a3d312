/*
 * Gives three names the layer numbers held as constants in Common.
 */
using UnityEngine;


public enum Layers
{
    hero = Common.LAYER_CLARK,
    wireCubes = Common.LAYER_BOXES,
    npcDronesBody = Common.LAYER_GUIDES
}
