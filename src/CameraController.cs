using UnityEngine;

/// <summary>
/// This is the class that controls the main camera.
/// </summary>
public class CameraController : SingletonScript<CameraController> {
	
	/// <summary>
	/// This is how fast the horizontal input turns the camera.
	/// </summary>
	private const float keyHorizSpeed=200;
	
	/// <summary>
	/// Extra Properties
	/// </summary>
	public float turnAcceleration=1;
	
	public Camera altCamera;
	[HideInInspector]public Camera mainCamera;
	public Camera threeDCamera;
	public Shader threeDShader;
	protected Material threeDMaterial;
	public float threeDAmount;
	public float threeDNeutralDepth;
	/// <summary>
	/// If the dimensionator is in effect, the old camera's texture will be stretched across a billboard using this material.
	/// </summary>
	public Material dimensionatorMaterial;
	
	
	private float x=0;
	
	private LayerMask layerMask;
	public GlowEffect glowEffect;
	
	public float fixedCameraRotation=25;
	public float distance=7.5f;
	public float lookUpAmount=-.25f;
	public float jumpLookSmoothing=.005f;
	public float jumpLookUpAmount=.1f;
	public float jumpZoomOutAmount=1.5f;
	public float jumpGlideCoef=.5f;
	
	private float jumpLookCoef=0;
	
	private float maxRotationCoef=.1f;
	private float distanceCoef=1;
	
	/// <summary>
	/// before it does anything else -- the camera slerps to looking directly at the target
	/// </summary>
	public float lookAtRotationDuration=1;
	private static float shoulderOffset=0;
	
	/// <summary>
	/// the percentage of the looking at cycle for looking at
	/// </summary>
	public float lookAtSlerpTimePercentage=1f/3;
	public float lookAtLookDownDegrees=45;
	
	private Quaternion lastLookAtRotation=Quaternion.identity;
	
	private Transform _lookAt;
	
	/// <summary>
	/// For choreographed camera events.
	/// When LookAt is set, the old info is saved and interpolated toward the new LookAt
	/// over lookAtRotationDuration
	/// </summary>
	public Transform lookAt{
		get{return _lookAt;}
		set{
			// The current free-look rotation is captured, so the scripted look blends away from
			// where the camera was. Setting a target also blocks player input until it clears.
			lastLookAtRotation=Quaternion.Euler(fixedCameraRotation,x,0);
			lastLookAtRotationNeedsReset=true;
			lookAtAmount=0;
			
			_lookAt=value;
			InputManager.blocked=value!=null;
		}
	}
	
	private float lookAtAmount;
	
	public bool lookingAtSomething{
		get{return lookAtAmount>0;}
	}
	
	private float lookAtAmountAlpha{
		get{
			// whole rises 0→1→0 as lookAtAmount goes 0→1. With the default percentage of 1/3, the
			// blend reaches full when lookAtAmount is between 1/6 and 5/6, then eases back.
			float whole=1-Mathf.Abs(2*lookAtAmount-1);
			return Mathfx.Hermite(0,1,Mathf.Clamp01(whole/lookAtSlerpTimePercentage));
		}
	}
	
	/// <summary>
	/// set when a LookAt starts, cleared once the rotation to blend from has been reset halfway through
	/// </summary>
	private bool lastLookAtRotationNeedsReset;
	
	private CameraShake shake;
	
	private Camera lastWatcher;
	
	private void Start(){
		ResetRotation(transform.rotation);

		shake=GetComponent<CameraShake>();
		mainCamera=GetComponent<Camera>();
		
		// Camera collision ignores these layers, so the player, robots and dimensionator geometry
		// never push the camera in.
		layerMask= ~(
			1<<LayerMask.NameToLayer("Player")|
			1<<LayerMask.NameToLayer("Ignore Raycast")|
			1<<LayerMask.NameToLayer("Robot")|
			1<<LayerMask.NameToLayer("RobotBlocker")|
			1<<LayerMask.NameToLayer("Dimensionator")
		);
		
		//since there's no way to set this in inspector due to race conditions, here's
		//a layer => distance override for the camera
		float[] cullDistances=new float[32];
		// Index 12 is assigned twice and the second value wins. Layers left at 0 use the far clip
		// plane.
		cullDistances[9]=150;
		cullDistances[12]=75;
		cullDistances[12]=125;
		// All three cameras share the same table, so objects cull identically across the main, alt
		// and stereo views.
		camera.layerCullDistances=cullDistances;
		altCamera.layerCullDistances=cullDistances;
		threeDCamera.layerCullDistances=cullDistances;
		if (transform.parent!=null){
			Debug.LogError("CameraController must be at the root of the hierarchy! It's wrong in "+Application.loadedLevelName);
			Debug.Break();
		}
		threeDMaterial=new Material(threeDShader);
		threeDCamera.enabled=SingletonScript<GameManager>.i.threeD;
	}
	
	/// <summary>
	/// X is the camera's y rotation - we record that here
	/// </summary>
	public Quaternion inputRotation{
		get{return Quaternion.Euler(0,x,0);}
		set{x=value.eulerAngles.y;}
	}
	
	public void YieldToWatcher(Camera watcherCamera,float forTime){
		lastWatcher=watcherCamera;
		InputManager.blocked=true;
		if (watcherCamera){
			GameObject wco=watcherCamera.gameObject;
			wco.active=true;
			wco.camera.enabled=true;
			wco.transform.LookAt(SingletonScript<PlayerController>.i.transform);
			mainCamera.enabled=false;
		}
		this.Invoke("StopWatcher",forTime);
	}
	public void StopWatcher(){
		if (lastWatcher){
			lastWatcher.gameObject.active=false;
			lastWatcher.gameObject.camera.enabled=false;
			mainCamera.enabled=true;
			lastWatcher=null;
		}
		InputManager.blocked=false;
	}
	
	private float RaycastCamera(Vector3 start,Vector3 end){
		Vector3 diff=end-start;
		RaycastHit hit;
		if (Physics.Raycast(start,diff,out hit,Mathf.Infinity,layerMask)){
			float min=camera.nearClipPlane;
			// The hit fraction is pulled back by the near clip distance divided by how head-on the
			// surface is met, then clamped to 0–1, so the near plane stays clear of walls.
			float output=Mathf.Clamp01(hit.distance/diff.magnitude+min/Vector3.Dot(hit.normal,diff));
			Debug.DrawLine(start,Vector3.Lerp(start,end,output),Color.red);
			return output;
		}else{
			Debug.DrawLine(start,end,Color.green);
			return 1;
		}
	}
	
	private float JumpLookCoefTarget(){
		PlayerController.FallingState state=SingletonScript<PlayerController>.i.fallingState;
		
		// The zoom-out for freefall waits 0.1 s, so short drops don't make the camera pump.
		if (state==PlayerController.FallingState.Freefall && Time.time-SingletonScript<PlayerController>.i.startFallTime>.1f){
			return 1;
		}
		if (state==PlayerController.FallingState.Gliding){
			return jumpGlideCoef;
		}
		return 0;
	}
	
	public void UpdateCamera(){
		PlayerController player=SingletonScript<PlayerController>.i;
		
		Vector3 playerPosition=player.transform.position;
		//do a bunch of somewhat predicated things, getting the camera to the right palce
		switch(player.playerType){
			case PlayerController.PlayerType.candace:
				playerPosition.y+=1.25f;
				break;
			case PlayerController.PlayerType.Perry:
				playerPosition.y+=.15f;
				break;
			case PlayerController.PlayerType.Ferb:
				playerPosition.y+=.6f;
				break;
			case PlayerController.PlayerType.Phineas:
				playerPosition.y=playerPosition.y;
				break;			
		}
		
		float fcr=fixedCameraRotation;
		if (lookAtAmount>0){
			Quaternion lookFrom=Quaternion.LookRotation(lookAt.position-playerPosition,Vector3.up)*
				Quaternion.Euler(lookAtLookDownDegrees,0,0);
			Quaternion blended=Quaternion.Slerp(lastLookAtRotation,lookFrom,lookAtAmountAlpha);
			Vector3 lookAtRotation=blended.eulerAngles;
			x=lookAtRotation.y;
			fcr=lookAtRotation.x;
			
			Debug.DrawLine(transform.position,lookAt.position-playerPosition,Color.green);
		}
		
		
		// Frame-rate-independent smoothing: lerp weight = smoothing^deltaTime, e.g. 0.005^0.016 ≈
		// 0.92 keeps most of the old value each frame.
		jumpLookCoef=Mathf.Lerp(JumpLookCoefTarget(),jumpLookCoef,Mathf.Pow(jumpLookSmoothing,Time.deltaTime));
		
		
		float goalDistance=Mathf.Lerp(distance,distance*jumpZoomOutAmount,jumpLookCoef);

		Quaternion cameraRotation=Quaternion.Euler(fcr,x,0);

		Vector3 lookAtPoint=cameraRotation*new Vector3(shoulderOffset,0,-goalDistance)+playerPosition;
		
		float lookUp=camera.fieldOfView*.5f*
			Mathf.Lerp(lookUpAmount,jumpLookUpAmount,jumpLookCoef);
		
		transform.rotation=cameraRotation*
			Quaternion.AngleAxis(lookUp,Vector3.right);
		
		float newCoef=RaycastCamera(playerPosition,lookAtPoint);
		// The camera snaps inward at once when blocked but eases back outward, so it never clips
		// through walls.
		distanceCoef=newCoef<distanceCoef?newCoef:Mathf.Lerp(newCoef,distanceCoef,Mathf.Pow(.1f,Time.deltaTime));
		transform.position=Vector3.Lerp(playerPosition,lookAtPoint,distanceCoef);
		
		SingletonScript<PlayerController>.i.ApplyRotation(inputRotation);
	}
	
	static float ConstantLerp(float a, float b, float clamp){
		return a+Mathf.Clamp(b-a,-clamp,clamp);
	}
	
	public void LookAt(Transform target,float time){
		lookAtRotationDuration=time;
		lookAt=target;
	}
	
	private void LateUpdate(){
		if (lookAt){
			lookAtAmount=Mathf.Clamp01(lookAtAmount+Time.deltaTime/lookAtRotationDuration);
			if (lookAtAmount>=1){
				lookAt=null;
			}else if (lookAtAmount>=.5f&&lastLookAtRotationNeedsReset){
				lastLookAtRotationNeedsReset=false;
				lastLookAtRotation=Quaternion.Euler(fixedCameraRotation,x,0);
			}
		}		
		float goal=InputManager.blocked?0:Input.GetAxisRaw("Horizontal")*keyHorizSpeed*Time.deltaTime;
		
		// Turning speed builds from 0.1 up to 1 while a key is held and drops back to 0.1 when
		// input stops.
		maxRotationCoef=Mathf.Abs(goal)<.1?.1f:ConstantLerp(maxRotationCoef,1,turnAcceleration*Time.deltaTime);
		x+=goal*maxRotationCoef;
		
		UpdateCamera();
		
		//match it up every frame, and give it our nice two copied properties to work with, plus a y offset
		Transform trans=transform;
		
		Transform altTrans=altCamera.transform;
		altTrans.position=trans.position+(Vector3.up*SingletonScript<LevelManager>.i.dimensionOffset);
		altTrans.rotation=trans.rotation;
		
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		
		Vector3 camPos=transform.position;
		Vector3 camForward=transform.forward;
		float camDist=Vector3.Dot(camForward,camPos);
		float min=altCamera.farClipPlane;
		
		foreach(var ding in Dimensionator.list){
			Vector3 dim=ding.trans.position;
			float offset=0;
			// Each dimensionator's depth along the view direction, measured from the camera plane.
			float dist=(Vector3.Dot(camForward,dim))-camDist-offset;
			if (dist<min && GeometryUtility.TestPlanesAABB(planes,ding.renderer.bounds)){
				min=dist;
			}
		}
		float camNear=camera.nearClipPlane;
		if (min<altCamera.farClipPlane){
			// The alt camera's near plane moves out to the nearest visible dimensionator, but
			// never closer than the main camera's near plane.
			altCamera.nearClipPlane=Mathf.Max(camNear,min);
		}else{
			altCamera.nearClipPlane=camNear;
		}
		
		if (shake){
			shake.LaterUpdate();
		}
	}
	
	public void Toggle3D(){
		threeDCamera.enabled=!threeDCamera.enabled;
	}
	
	protected void OnPostRender(){
		if (threeDCamera.enabled){
			if (threeDCamera.targetTexture){
				// Temporary textures from the previous frame are released before new ones are
				// fetched, so the pool doesn't grow.
				RenderTexture.ReleaseTemporary(threeDCamera.targetTexture);
				threeDCamera.targetTexture=null;
			}
			RenderTexture rt3=RenderTexture.GetTemporary(Screen.width,Screen.height,32);
			threeDCamera.targetTexture=rt3;
				
			Matrix4x4 translate=Matrix4x4.identity;
			float xdist=threeDAmount/10;
			// Shifts the projection sideways for the second eye. The [0,2] term sets the depth at
			// which the two views coincide.
			translate[0,3]=xdist;
			translate[0,2]=xdist*threeDNeutralDepth/10;
			threeDCamera.projectionMatrix=camera.projectionMatrix*translate;
			threeDCamera.Render();
			Graphics.Blit(rt3,null,threeDMaterial);
		}		
	}
	
	public void ApplyRotation(Quaternion rot){
		UpdateCamera();
	}
	
	public void ResetRotation(){
		x=0;
	}
	
	public void ResetRotation(Quaternion q){
		Vector3 r=q.eulerAngles;
		x=r.y;
	}
	
	protected void OnPreRender(){
		glowEffect.enabled=!threeDCamera.enabled;
		
		//release the old render texture
		if (altCamera.targetTexture){
			RenderTexture.ReleaseTemporary(altCamera.targetTexture);
			altCamera.targetTexture=null;
		}
		// The alt pass is only rendered into a temporary texture when dimensionators exist;
		// otherwise the alt camera has no target.
		bool needsDimensionat=Dimensionator.list.Count>0;
		if (needsDimensionat){ //there's no need to do a dimensionat pass if there are no dimensionats
			RenderTexture rt=RenderTexture.GetTemporary(Screen.width,Screen.height,32);
			altCamera.targetTexture=rt;
			dimensionatorMaterial.mainTexture=rt;
			altCamera.Render();
		}
		
	}
		
}
