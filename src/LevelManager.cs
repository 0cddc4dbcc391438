/*
 * Holds the per-scene settings for two dimensions and the checkpoint state, and on Start pushes
 * them into the shared managers: voice-overs in the editor, an autoplaying cutscene, the default
 * music, render settings, glow effects, the orb count and the gold and silver time labels. A
 * dimension swap moves the player vertically by DIMENSION_OFFSET and flips inAltDimension, and
 * UpdateRenderSettings then reads that flag to choose the sky, fog and ambient set. OnGUI and
 * Update forward every frame to GameManager, so its GUI and logic run only while this component is
 * in the scene.
 */
using UnityEngine;

public class LevelManager : SingletonScript<LevelManager>
{
	public const float DIMENSION_OFFSET = 1000.0f;
	
	public string VOLoadName;
	public bool isInAltDimension() {return inAltDimension;}
	/// <summary>
	/// The sign gives the direction to the other dimension: +1000 from the normal one and -1000
	/// from the alt one, the same move SwapDimensionsWithoutEffect makes.
	/// </summary>
	public float dimensionOffset { get {return inAltDimension?-DIMENSION_OFFSET:DIMENSION_OFFSET;}}
	
	public Material skybox;
	public Color fogColor;
	public float fogDensity;
	public Color ambientLight;

	public Material altDimensionSkybox;
	public Color altFogColor;
	public float altFogDensity;
	public Color altAmbientLight;
	
	public Color glowTint;
	
	public bool inAltDimension = false;
	public RespawnPoint currentRespawnPoint;
	/// <summary>
	/// Priority of the held checkpoint. It starts at 0, so on first entry any priority of 0 or more
	/// is accepted.
	/// </summary>
	private int currentRespawnPointPriority; 
	
	public void EnteredWaypoint(RespawnPoint newRespawnPoint, int priority)
	{
		if (!newRespawnPoint)
		{
			Debug.LogError("There is a waypoint trying to hook up a null respawn point. Find it and elimidate it!");
			return;
		}
		
		// With prioritizeRespawnPoints on, a lower priority is ignored and an equal one replaces
		// the held checkpoint. For example, while holding priority 2, entering priority 1 does
		// nothing, but entering 2 or 3 switches.
		if (!prioritizeRespawnPoints || priority >= currentRespawnPointPriority)
		{
			// The sound and message play only for a different checkpoint. Re-entering the held one
			// only rewrites its priority.
			if (currentRespawnPoint != newRespawnPoint)
			{
				SingletonScript<GameManager>.i.waypointEntered.Play();
				Messager.Message(Localize.Get("Saved at Checkpoint!"));
			}
			currentRespawnPoint = newRespawnPoint;
			currentRespawnPointPriority = priority;
		}
	}

	public float glowIntensity = 0.1f;

	public int blurIterations = 3;

	public float blurSpread = 0.7f;
	
	public bool prioritizeRespawnPoints = true;
	public GameObject cutsceneAutoPlayCamera;
	public AudioClip defaultMusic;
	public float bonusTimeGold = 30f;
	public float bonusTimeSilver = 120f;
	
	protected void Start ()
	{
		if (Application.isEditor)
		{
			SingletonScript<AudioManager>.i.LoadVoiceOvers(VOLoadName);
		}
		
		if (!currentRespawnPoint)
		{
			Debug.LogWarning("Set a default respawn point in the game manager for this scene (if there are holes to fall into)!");
		}
		
		if (cutsceneAutoPlayCamera && cutsceneAutoPlayCamera.active)
		{
			SingletonScript<CutsceneManager>.i.StartAnimation(cutsceneAutoPlayCamera.transform);
		}
		
		if (defaultMusic)
		{
			SingletonScript<MusicManager>.i.PlayDefaultSong();
		}
		
		// Applies the set matching the current flag, so a scene saved with inAltDimension on
		// starts with the alt look.
		UpdateRenderSettings();
		
		// Copies the inspector glow values onto every GlowEffect attached to this same object.
		foreach(GlowEffect glowEffect in GetComponents(typeof(GlowEffect)))
		{
			glowEffect.glowIntensity = glowIntensity;
			glowEffect.blurIterations = blurIterations;
			glowEffect.blurSpread = blurSpread;
			glowEffect.glowTint = glowTint;
		}
		CloneDimension();
		
		SingletonScript<StarManager>.i.CountOrbs();
		
		//The GUI won't know about scene changes, so we communicate it here.
		SingletonScript<GameManager>.i.timeInfoStringGold = Localize.Get("gold") + " " + Utility.toMinuteSeconds(SingletonScript<LevelManager>.i.bonusTimeGold);
		SingletonScript<GameManager>.i.timeInfoStringSilver = Localize.Get("silver") + " " + Utility.toMinuteSeconds(SingletonScript<LevelManager>.i.bonusTimeSilver);
		
		// The clock is unpaused here only for the level with this exact name.
		if (Application.loadedLevelName == "Baked 0 Tutorial")
		{
			SingletonScript<GameManager>.i.clockPaused = false;
		}
	}
	
	public void OnGUI()
	{
		SingletonScript<GameManager>.i.RenderGUI();
	}
	
	protected void CloneDimension()
	{
	}
	
	public void UpdateRenderSettings()
	{
		RenderSettings.fog = true;
		RenderSettings.skybox = inAltDimension?altDimensionSkybox:skybox;
		RenderSettings.fogColor = inAltDimension?altFogColor:fogColor;
		RenderSettings.fogDensity = inAltDimension?altFogDensity:fogDensity;
		RenderSettings.ambientLight = inAltDimension?altAmbientLight:ambientLight;
	}
	
	public void SwapDimensionsWithoutEffect()
    {
       Debug.Log("Dimension swap from alt? " + inAltDimension);
       // The move uses the old flag: up from normal, down from alt. The flag flips only
       // afterwards, so UpdateRenderSettings reads the new side.
       PlayerController.i.transform.position += DIMENSION_OFFSET*Vector3.up * (inAltDimension?-1f:1f);
       PlayerController.i.CutTrail();
       
       inAltDimension = !inAltDimension;
       UpdateRenderSettings();
    }
    
    public void SwapDimensions()
    {
       // The Flip effect is started before the position and render settings change.
       DimensionTwist.i.Flip();
       SwapDimensionsWithoutEffect();
    }
    
	public void Update()
	{
		SingletonScript<GameManager>.i.UpdateMethod();
	}
}
