using UnityEngine;

/// <summary>
/// Each toggle flips its tag's flag, on and off alike; a toggle-on that leaves both flags true
/// deactivates the object, and a toggle-off that leaves them not both true activates it again.
/// </summary>
public class DoubleEnableGameObject : ToggleableScript {

    private bool one, two;

    public override void OnToggleOn(int tag) {

        if (tag == 0) one = !one;
        if (tag == 1) two = !two;
        if (one && two) {
            gameObject.SetActiveRecursively(false);
        }

    }

    public override void OnToggleOff(int tag) {

        if (tag == 0) one = !one;
        if (tag == 1) two = !two;
        if (!(one && two)) {
            gameObject.SetActiveRecursively(true);
        }

    }

}
