/*
 * Fourteen achievement identifiers, numbered zero to thirteen in declared order.
 */
using UnityEngine;


public enum Achievement
{
    Strangelove,
    Mechanic,
    Grave,
    Survivor,
    Nothing,
    Sokobot,
    Cannon,
    Racer,
    Twins,
    Syringe,
    Mothership,
    Portals,
    Motherkill,
    Delivery
}
