/*
 * Toggling on sets the active state of the object and its children to reverse, and toggling off
 * sets it to the opposite.
 */
using UnityEngine;

public class EnableGameObject : ToggleableScript {
	
    public bool reverse;

    public override void OnToggleOn(int tag) {
        gameObject.SetActiveRecursively(reverse);
    }

    public override void OnToggleOff(int tag) {
        gameObject.SetActiveRecursively(!reverse);
    }

}
