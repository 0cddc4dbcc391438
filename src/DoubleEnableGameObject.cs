using UnityEngine;

/// <summary>
/// Each toggle flips its tag's flag, so on and off act alike; the object changes only while both
/// flags are true.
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
        if (one && two) {
            gameObject.SetActiveRecursively(true);
        }

    }

}
