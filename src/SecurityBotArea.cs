/*
 * Makes a wandering bot chase the player once it spots them. Each physics step, before the wander
 * movement runs, the player must be inside the area box. The player must also be within the sight
 * cone around the current heading, unless the bot is angry, which means damaged once. Then the
 * desired direction points at the player and speed and turning are multiplied by dashAcceleration.
 * Update shows a spinning light while chasing or angry, tints it by anger, and plays the audio
 * only while the light is active.
 */
using UnityEngine;

public class SecurityBotArea : WanderBotArea {
	public float sightCone = 90f;
	public float dashAcceleration = 2f;
	protected override float speed {
		get {
			return base.speed * (playerSighted ? dashAcceleration : 1f);
		}
	}
	protected override float turnSpeed {
		get {
			return base.turnSpeed * (playerSighted ? dashAcceleration : 1f);
		}
	}
	protected GameObject lightSpinner;
	public Color lightAngryColor;
	public Color lightReallyAngryColor;
	
	public override void Start() {
		base.Start();
        audioSource = GetComponent<AudioSource>();
        lightSpinner = bot.transform.Find("Light Spinner").gameObject;
	}
	
	protected bool playerSighted;
	
	public override void FixedUpdate() {
		playerSighted = false;
		if (!bot) {
			return;
		}
		Vector3 playerPos = PlayerController.i.transform.position;
		if (IsInArea(playerPos)) {
			Vector3 dirToPlayer = (playerPos - bot.transform.position).normalized;
			// With sightCone 90 the player must be within 45 degrees of the heading, a dot above
			// about 0.707; while currentDirection is still zero the dot is 0, so only an angry bot
			// sees the player.
			if (isAngry() || Vector3.Dot(currentDirection.normalized, dirToPlayer) > Mathf.Cos(sightCone / 2 * Mathf.PI / 180)) {
				desiredDirection = dirToPlayer;
				playerSighted = true;
			}
		}
		base.FixedUpdate();
	}

    AudioSource audioSource;
	void Update() {
		if (bot && lightSpinner) {
			lightSpinner.SetActive(playerSighted || isAngry());
			if (isAngry()) {
				lightSpinner.renderer.material.SetColor("_TintColor", lightReallyAngryColor);
			} else {
				lightSpinner.renderer.material.SetColor("_TintColor", lightAngryColor);
			}
		}
        if (audioSource != null) {
            audioSource.volume = (bot && lightSpinner && lightSpinner.activeSelf) ? 1 : 0;
        }
    }
    public virtual bool isAngry() {
        return botScript.hasBeenDamaged;
    }
    public new void OnDrawGizmos() {
        base.OnDrawGizmos();
		if (bot == null) {
			return;
		}
        Gizmos.matrix = bot.transform.localToWorldMatrix;
        Gizmos.color = Color.yellow;
        float angle = sightCone / 2 * Mathf.PI / 180;
        float x = Mathf.Sin(angle);
        float z = Mathf.Cos(angle);
        Gizmos.DrawRay(Vector3.zero, new Vector3(x, 0, z));
        Gizmos.DrawRay(Vector3.zero, new Vector3(-x, 0, z));
        if (playerSighted) {
            Gizmos.DrawIcon(bot.transform.position, "flagIcon.psd");
        }
    }
}
