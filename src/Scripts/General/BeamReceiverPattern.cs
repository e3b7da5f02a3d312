/*
 * Empty abstract base for beam receivers such as BeamReceiverBender.
 */
using UnityEngine;

internal abstract class BeamReceiverPattern : MonoBehaviour {
}
