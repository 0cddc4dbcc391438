/*
 * Toggling on fades the field's color alpha and audio volume out over fadeDuration, then applies
 * the base toggle-on, which sets active to reverse; toggling off cancels that pending call and
 * restores the field. Collisions flash it toward white over flashDuration. For example, if it is
 * toggled at 10 s with fadeDuration 2, alpha is 0.5 at 11 s.
 */
using UnityEngine;

public class EnableForceField : EnableGameObject {


    public float fadeDuration = 2f;

    public float flashDuration = 0.5f;

    private AudioSource al;
    private float fadeTime, flashTime;
    private Color baseColor;

    public override void OnToggleOn(int tag) {

        fadeTime = Time.time;
        Invoke("FinishTurnOff", fadeDuration);
    }

    private void FinishTurnOff()
    {
        base.OnToggleOn(0);
    }

    public override void OnToggleOff(int tag) {

        // Infinity makes the fade term clamp to full opacity.
        fadeTime = float.PositiveInfinity;
        base.OnToggleOff(tag);
        CancelInvoke();

    }



    void Start() {

        baseColor = renderer.material.color;

        flashTime = float.NegativeInfinity;
        fadeTime = float.PositiveInfinity;

        AudioSource s = GetComponent<AudioSource>();
        if (s != null) {
            al = s;
        }
        // A parent AudioSource takes precedence over one on this object.
        AudioSource s2 = transform.parent.GetComponent<AudioSource>();
        if (s2 != null) {
            al = s2;
        }
    }

    void Update() {

        float time = Time.time;
        Color color = Color.Lerp(baseColor, Color.white, Mathf.Clamp01(1-(time - flashTime) / flashDuration));
        color.a = Mathf.Clamp01(1-(time - fadeTime) / fadeDuration);
        al.volume = color.a;
        renderer.material.color = color;
    }

    void OnCollisionEnter(Collision c) {
        flashTime = Time.time;
    }


}
