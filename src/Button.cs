/*
 * Slides a button between its start and the end transform while blending its color from upColor to
 * downColor; toggling on pushes it down and toggling off lets it up, each with a sound. The
 * component disables itself at either end, so Update runs only while it moves.
 */
using UnityEngine;

public class Button : ToggleableScript {

    public Transform end;
	public bool inverted;

	protected Vector3 APos;
	protected Vector3 BPos;
	protected float alpha;
	protected bool switchDirection = true;
	
	public Color upColor;
	public Color downColor;

	public float duration = 0.1f;

	public void Start() {
		// Stored in the parent's local space so the button stays in place on a moving parent.
		APos = transform.parent.InverseTransformPoint(transform.position);
        BPos = transform.parent.InverseTransformPoint(end.position);
		// Inverted starts at alpha 1 and draws 1 - alpha, so the button rests at its start until
		// toggled off, which moves it to end.
		if (inverted) {
			alpha = 1.0f;
			switchDirection = false;
		}
	}
	
	public override void OnToggleOn(int tag) {
        AudioSource.PlayClipAtPoint(SingletonScript<GameManager>.i.buttonDownSound, transform.position);
	    enabled = true;
        switchDirection = false;
	}
	
	public override void OnToggleOff(int tag) {
        AudioSource.PlayClipAtPoint(SingletonScript<GameManager>.i.buttonUpSound, transform.position);
	    enabled = true;
		switchDirection = true;
	}

	protected void ReachedA() {
        switchDirection = false;
        alpha = 0;
        this.enabled = false;
	}

	protected void ReachedB() {
        switchDirection = true;
        alpha = 1;
        this.enabled = false;
	}


	public void Update() {
		float temp = alpha + (Time.deltaTime / duration) * (switchDirection ? -1 : 1);
		alpha = Mathf.Clamp01(temp);
		
		float diff = temp-alpha;
		alpha -= diff;

		if (diff > 0.0f) {
			ReachedB();
		} else if (diff < 0.0f) {
			ReachedA();
		}

		transform.localPosition = Vector3x.Hermite(APos, BPos, inverted ? 1-alpha : alpha);
		
		renderer.material.color = Color.Lerp (upColor, downColor, inverted ? 1-alpha : alpha);
	}

}
