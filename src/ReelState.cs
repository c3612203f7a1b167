/*
 * Reel phases: Start, Spinning, then Stopping. Start is the default value.
 */
using UnityEngine;

public enum ReelState 
{
	Start,
    Spinning,
    Stopping
}
