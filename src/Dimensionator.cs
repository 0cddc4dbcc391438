/*
 * Runs a portal that grows when opened, shrinks when closed, and sends the player to the other
 * dimension on entry. Activate and Deactivate flip toggle and pass the call on to the pair. Update
 * eases scale toward toggle and turns the coronas toward the camera. After a close,
 * CheckReactivate reopens the portal three seconds later if the trigger's status holds. Enabled
 * instances are registered in a shared static list.
 */
using UnityEngine;
using System.Collections.Generic;

// Attached to Dimensionator prefab, controls orbiting sphere visual effect.
public class Dimensionator : ToggleableScript
{
	[HideInInspector]
	public Transform trans;
	public Transform coronaTrans;
	public Transform corona1Trans;
	public Transform corona2Trans;
	
	public GameObject sparks;
	public PortalTrigger trigger;
	public Renderer statusRenderer;
	
	protected Material statusMaterial;
	protected Vector3 nativeScale;
	protected bool toggle;
	
	public AudioCrumb openSound;
	public AudioCrumb closeSound;
	public AudioCrumb transSound;

	public static List<Dimensionator> list = new List<Dimensionator>();

	protected float scale;
	public float scaleRate = 5;
	
	protected void Start ()
	{
		trans = transform;
		nativeScale = trans.localScale;
		
		// Apply a custom material shared by all Dimensionators
		renderer.sharedMaterial = SingletonScript<CameraController>.i.dimensionatorMaterial;
		
		// This uses the second material, so statusRenderer needs at least two.
		statusMaterial = statusRenderer.materials[1];
		SetStatus();
	}
	
	protected void SetStatus ()
	{
		// Green means open; while closed, the color is red or yellow depending on trigger.status.
		if(toggle) statusMaterial.color = Color.green;
		else statusMaterial.color = trigger.status ? Color.red : Color.yellow;
	}
	
	protected void OnTriggerEnter(Collider other)
	{
		if(toggle && other.gameObject == SingletonScript<PlayerController>.i.gameObject)
		{

			Debug.Log("Transporting player to other dimension");
			SingletonScript<LevelManager>.i.SwapDimensions();

			transSound.Play();
			Deactivate();
		}
		
		SetStatus();
	}

	public override void OnToggleOn (int tag)
	{	Activate();	}
	
	public override void OnToggleOff (int tag)
	{	Deactivate();	}
	
	protected void OnEnable ()
	{ list.Add(this); }
	
	protected void OnDisable ()
	{ list.Remove(this); }
	
	protected void ActivateRenderers (bool value)
	{
		// Show or hide all child renderers.
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = value;
	}

	public void Activate ()
	{
		// The scale check refuses to reopen until a closing shrink has fully finished.
		if(!toggle && scale == 0)
		{
			enabled = true;
			ActivateRenderers(true);
			openSound.Play();
			CancelInvoke("CheckReactivate");
			toggle = true;
			// toggle is already true when the pair calls back, so the mutual calls stop after one
			// round.
			if(pair) ((Dimensionator)pair).Activate();
		}
		
		SetStatus();
	}
	
	protected void CheckReactivate ()
	{
		if(trigger.status) Activate();
	}

	public void Deactivate()
	{
		if(toggle)
		{
			toggle = false;
			// toggle is cleared before the pair is called, so the pair's call back does nothing
			// here.
			Invoke("CheckReactivate", 3f);
			closeSound.Play();
			if(pair) ((Dimensionator)pair).Deactivate();
		}
		
		SetStatus();
	}

	protected void Update()
	{
		scale = Mathf.MoveTowards(scale, toggle ? 1f : 0f, scaleRate * Time.deltaTime);
		// Squaring eases the growth: at scale .5 the object is a quarter of nativeScale.
		trans.localScale = scale * scale * nativeScale;
		if(scale == 0)
		{
			enabled = false;
			ActivateRenderers(false);
			// The time check skips sparks on the very first frame, when Time.time is still zero.
			if(Time.time != 0) Instantiate(sparks, trans.position, Quaternion.identity);
			return;
		}
		
		Quaternion corona1Rot = Quaternion.Euler(0, 0, Time.time * 150f);
		Quaternion corona2Rot = Quaternion.Euler(0, 0, Time.time * -100f);
		
		//Handle scaling of portal coronas
		Vector3 cameraPosition = SingletonScript<CameraController>.i.transform.position;
		Vector3 sphereCenter = trans.position;
		coronaTrans.rotation=Quaternion.LookRotation(sphereCenter - cameraPosition);
		corona1Trans.localRotation= corona1Rot;
		corona2Trans.localRotation= corona2Rot;
		
		Vector3 scaleVector = trans.localScale;
		
		float realRadius = scaleVector.x * .5f;
		// This is the radius over the camera distance, capped at 1: radius 1 at distance 4 gives
		// .25.
		float percentVisible = Mathf.Min(1f, realRadius / Vector3.Distance(sphereCenter, cameraPosition));
		corona2Trans.localPosition = corona1Trans.localPosition= Vector3.forward*(-.5f)*percentVisible;
		// The coronas shrink by sqrt(1 - p*p): at p .6 they are .8 of coronaScale, and they reach
		// zero once the camera is within the radius.
		corona2Trans.localScale= corona1Trans.localScale= Vector3.one*(coronaScale)*(Mathf.Sqrt(1-percentVisible*percentVisible));
	}
	
	private static float coronaScale = 1.372426f;
	
	public void OnDrawGizmos()
	{ Gizmos.DrawIcon(transform.position, "portal.png"); }
}
