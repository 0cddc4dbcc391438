/*
 * Toggling on stops the particle emitter from emitting, and toggling off starts it again.
 */
using UnityEngine;

public class EnableEmitter : ToggleableScript
{
    public ParticleEmitter emitter;

    public override void OnToggleOn(int tag)
    {
        emitter.emit = false;
    }

    public override void OnToggleOff(int tag)
    {
        emitter.emit = true;
    }
}
