/*
 * Toggling on clears isKinematic and wakes the body so physics takes over; toggling off does
 * nothing.
 */
using UnityEngine;

public class Kinimaticizie : ToggleableScript {

    public Rigidbody rb;

    public override void OnToggleOn(int tag) {

        rb.isKinematic = false;
        rb.WakeUp();


    }

    public override void OnToggleOff(int tag) {

    }

}
