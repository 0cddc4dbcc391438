/*
 * Same behaviour as HologramTrigger under a separate type name.
 */
using UnityEngine;

public class HologramTriggeredFromButton : HologramTrigger
{
	
}
