using UnityEngine;
using System.Collections;

public class DimensionTwist : SingletonScript<DimensionTwist> {

	//Applied to the Main Camera.  Allows it to apply a shader to flip the current screen while it's bending to the other dimension
	
	public Shader shader;
	public Color flash;
	
	public float scaleAmount = 4f; // How much we shrink and then grow in-game
	public float fadeTime = 3f; // How long until inversion is normal
	
	private Material mat;
	private RenderTexture capture;
	private float time;

	// Use this for initialization
	protected void Start () {
		mat = new Material(shader);
		mat.color = Color.clear;
		mat.SetMatrix("_RotoZoom", Matrix4x4.identity);
	}
	
	// This is the shader application function
	protected void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// The normal frame is drawn first and the captured frame is blended on top of it.
		Graphics.Blit(source, destination);
		
		if(capture)
			Graphics.Blit(capture, destination, mat);
	}
	
	// Call this to start shader effect on both cameras and render.
	public void Flip()
	{
		enabled = true;
		
		// A fade still running is stopped, and its capture and projection given back, first.
		if(capture)
		{
			StopCoroutine("Fade");
			RenderTexture.ReleaseTemporary(capture);
			camera.ResetProjectionMatrix();
		}
		
		//Setup capture of the screen
		var previousTarget = camera.targetTexture;
		// A temporary texture, released when the fade ends.
		capture = RenderTexture.GetTemporary(Screen.width, Screen.height, 32);
		camera.targetTexture = capture;
		camera.Render();
		// The previous target is restored so normal rendering carries on.
		camera.targetTexture = previousTarget;
		
		//Setup fade effect
		time = Time.time;
		StartCoroutine("Fade");
	}
	
	// Triggers the effect when the R key is hit.
	protected void Update()
	{
		if(Input.GetKeyDown(KeyCode.R))
			Flip();
	}
	
	// Saner scaling function
	private float LerpLog(float a, float b, float t)
	{ return a * Mathf.Pow(b/a, t); }
	
	// Matrix for the captured screen overlay.
	private Matrix4x4 Transform(float t)
	{
		// The overlay shrinks toward 1/scaleAmount and turns half a circle as it does.
		float scale = LerpLog(1, 1/scaleAmount, t);
		Vector3 scaleThis = new Vector3(scale, scale, 1);// Scaled for half off center
		Quaternion rotate = Quaternion.AngleAxis(t * 180f, Vector3.forward); // Rotate for half turn
		return (Matrix4x4.TRS(new Vector3(.5f, .5f), rotate, scaleThis) // Rotate and scale about the screen center
				* Matrix4x4.TRS(new Vector3(- .5f, - .5f), Quaternion.identity, Vector3.one)); // Move the screen center to the origin
	}
	// Projection twist applied to both cameras
	private Matrix4x4 Transform2(float t)
	{
		// The projection runs in reverse, from small and turned a half circle back to normal.
		float scale = LerpLog(1/scaleAmount, 1, t);
		Vector3 scaleThis = new Vector3(scale, scale, 1);
		Quaternion rotate = Quaternion.AngleAxis((1-t) * 180f, Vector3.forward); // Halfway, 180
		return Matrix4x4.TRS(Vector3.zero, rotate, scaleThis);
	}
	
	// Iterating effect coroutine
	private IEnumerator Fade()
	{
		// The untouched projection is kept as the base for every frame of the effect.
		Matrix4x4 projection = camera.projectionMatrix;
		Camera altCamera = SingletonScript<CameraController>.i.altCamera;
		
		while(true){
			var t = Mathfx.Hermite(0, 1, (Time.time - time) / fadeTime);
			// Ends once the Hermite curve reaches exactly 1.
			if(t == 1) break;
			
			var color = flash;
			// The flash fades out as t rises.
			color.a = 1 - t;
			mat.color = color;
			mat.SetMatrix("_RotoZoom", Transform(t));
			//camera two
			var m = projection * Transform2(t);
			camera.projectionMatrix = m;
			altCamera.projectionMatrix = m;
			yield return null;
		}
		
		// Tidy up
		RenderTexture.ReleaseTemporary(capture);
		capture = null;
		camera.ResetProjectionMatrix();
		altCamera.ResetProjectionMatrix();
		enabled = false;
	}
}
