/*
 * Turns the camera to this object for lookDuration and pauses the game clock meanwhile; Update
 * counts the elapsed time and then unpauses. By default toggling on triggers it; with invert,
 * toggling off does.
 */
using UnityEngine;

public class LookAtMe : ToggleableScript
{
    public bool invert;

    public float lookDuration = 1;

    private float timer = 0;

    private bool isTimerOn = false;

    protected void LookAt(bool toggle)
    {
        // Ignores the toggle whose value equals invert.
        if (toggle == invert) return;
        
        SingletonScript<CameraController>.i.LookAt(this.transform, lookDuration);
        isTimerOn = true;
        SingletonScript<GameManager>.i.clockPaused = true;


    }

    public override void OnToggleOn(int tag)
    {
        LookAt(true);
    }

    public override void OnToggleOff(int tag)
    {
        LookAt(false);
    }

    void Update()
    {
        if (isTimerOn)
        {
            if (timer <= lookDuration)
            {
                timer += Time.deltaTime;
            }
            else
            {
                isTimerOn = false;
                SingletonScript<GameManager>.i.clockPaused = false;
                timer = 0;
            }
        }
    }

}
