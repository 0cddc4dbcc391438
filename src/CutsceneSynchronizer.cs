using UnityEngine;

// Add to objects that control frame rate-based cutscenes.
public class CutsceneSynchronizer: ToggleableScript
{
	public Transform cameraRig;
	public float frameDelta;
	public Animation[] animations;
	
	public bool playAutomatically = true;
	public WrapMode wrapMode = WrapMode.Once;

	protected Vector3 cameraTarget;
	
	protected void Start ()
	{
		cameraTarget = cameraRig.position;
		ShowFrame(0, playAutomatically);
	}
	
	protected void Update ()
	{ cameraRig.position = Vector3.Lerp(cameraRig.position, cameraTarget, 1 - Mathf.Pow(cameraRate, Time.deltaTime)); }
	private static float cameraRate = .005f;
	
	public void ShowFrame (int tag, bool animate)
	{
		// Only X is driven; each frame tag sits frameDelta further along.
		cameraTarget.x = frameDelta * tag;
		
		// Tags beyond the animations array only move the camera.
		if(tag < animations.Length)
		{
			Animation anim = animations[tag];
			anim.Play();
			AnimationState animState = anim[anim.clip.name];
			// A speed of 0 holds the clip on its first frame without playing it.
			animState.speed = animate ? 1 : 0;
			animState.wrapMode = wrapMode;
		}
	}
	
	public override void OnToggleOn (int tag)
	{ ShowFrame(tag, true); }

	public override void OnToggleOff (int tag)
	{ // Don't stop animating, may interrupt fancy effect, or a pair may eclipse this
	}
}
