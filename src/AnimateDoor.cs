/*
 * Plays the door's legacy animation forward when toggled on and backward when toggled off, with a
 * sound each time. In supermarketMode, the player entering or leaving the trigger does the
 * toggling. With useLookAt, either toggle also asks a LookAtMe on the same object to turn the
 * camera.
 */
using UnityEngine;

public class AnimateDoor : ToggleableScript {

    public bool supermarketMode;
    public AudioCrumb soundEffect;
    /// <summary>
    /// Hides the inherited animation member with the component fetched in Start.
    /// </summary>
    new Animation animation;
    public bool useLookAt;

    public void Start()
    {
        animation = GetComponent<Animation>();
        // Holds the last frame and lets normalized time run past 1, which the toggle-off clamp
        // relies on.
        animation.wrapMode = WrapMode.ClampForever;
    }

    public override void OnToggleOn(int tag)
    {
        SetSpeed(1);

        foreach (AnimationState animState in animation)
        {
            // Lifts a time that went negative while reversing back to 0, so forward play starts at
            // the first frame.
            animState.normalizedTime = Mathf.Max(0, animState.normalizedTime);
        }
        animation.Play();
        soundEffect.Play();

        if (useLookAt)
        {
            LookAtMe look = GetComponent<LookAtMe>();
            if (look != null)
            {
                look.OnToggleOn(0);
            }          
        }
    }

    public override void OnToggleOff(int tag)
    {
        SetSpeed(-1);

        foreach (AnimationState animState in animation)
        {
            // Clamps any normalized time past the end to one so playback runs back from the end.
            animState.normalizedTime = Mathf.Min(1, animState.normalizedTime);
        }
        animation.Play();
        soundEffect.Play();

        if (useLookAt)
        {
            LookAtMe look = GetComponent<LookAtMe>();
            if (look != null)
            {
                look.OnToggleOn(0);
            }
        }
    }

    public void SetSpeed(float f)
    {
        foreach (AnimationState animState in animation)
        {
            animState.speed = f;
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        if (supermarketMode && SingletonScript<PlayerController>.i.gameObject == c.gameObject)
        {
            OnToggleOn(0);
        }
    }

    public void OnTriggerExit(Collider c)
    {
        if (supermarketMode && SingletonScript<PlayerController>.i.gameObject == c.gameObject)
        {
            OnToggleOff(0);
        }
    }

}
