/*
 * Base of the on-screen boxes (Messager, Hologram). Activate fades the box in over activateDuration
 * and then calls OnActivated; Deactivate fades it out over deactivateDuration and then calls
 * OnDeactivated. OnDraw runs in OnGUI while the box shows or fades, with the fade in GUI.color's
 * alpha. The fades are timed in Update rather than by Invoke, because subclasses cancel all their
 * invokes with CancelInvoke().
 */
using UnityEngine;

public class Dialog : Script
{
	public Rect windowRect;
	public GUISkin skin;
	public float activateDuration = 0.25f;
	public float deactivateDuration = 0.25f;

	// 0 hidden, 1 fully shown.
	float fade = 0;
	// 1 while fading in, -1 while fading out, 0 otherwise.
	int fading = 0;
	bool shown = false;

	/// <summary>
	/// True from the end of the fade in (just before OnActivated) until Deactivate.
	/// </summary>
	public bool on
	{
		get { return shown; }
	}

	// Subclasses set themselves up here. Not in Start, which Hologram declares for itself.
	protected virtual void OnStart() { }
	protected virtual void OnActivated() { }
	protected virtual void OnDeactivated() { }
	protected virtual void OnDraw() { }

	void Awake()
	{
		OnStart();
	}

	/// <summary>
	/// Starts the fade in, or turns a fade out back; does nothing while shown or fading in.
	/// </summary>
	public void Activate()
	{
		if (shown || fading > 0) return;
		fading = 1;
	}

	/// <summary>
	/// Starts the fade out from wherever the fade is; does nothing while hidden or fading out.
	/// </summary>
	public void Deactivate()
	{
		if (fading < 0 || (!shown && fading == 0)) return;
		shown = false;
		fading = -1;
	}

	void Update()
	{
		if (fading == 0) return;
		float duration = fading > 0 ? activateDuration : deactivateDuration;
		fade = duration > 0 ? Mathf.Clamp01(fade + fading * Time.deltaTime / duration) : (fading > 0 ? 1 : 0);
		// The state is settled before the callback, which may start the next fade at once.
		if (fading > 0 && fade >= 1)
		{
			fading = 0;
			shown = true;
			OnActivated();
		}
		else if (fading < 0 && fade <= 0)
		{
			fading = 0;
			OnDeactivated();
		}
	}

	void OnGUI()
	{
		if (!shown && fading == 0) return;
		Color color = GUI.color;
		Matrix4x4 matrix = GUI.matrix;
		GUI.skin = skin;
		GUI.color = new Color(color.r, color.g, color.b, color.a * fade);
		OnDraw();
		GUI.color = color;
		GUI.matrix = matrix;
	}
}
