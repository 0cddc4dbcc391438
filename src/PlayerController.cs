/*
 * Drives the player's Rigidbody each physics step and keeps its animation, audio, contrails and
 * camera in step with that motion. A falling state (Grounded, Freefall, Gliding, Stunned) chooses
 * the path: FixedUpdate applies jump input, gravity, then ground, air or gliding movement to the
 * velocity, advances the glider timer and blends animations. OnCollisionStay records the most
 * upward ground contact after physics runs, and FixedUpdate reads it on the next step and then
 * clears it, so Grounded lasts only while contacts keep arriving. Start picks the active character
 * model and configures every animation state, and it must run before FixedUpdate reads them.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class PlayerController : SingletonScript<PlayerController>
{
    public float moveSpeed = 4;
    /// <summary>
    /// Start divides the speed by this rate to get the clip's playback speed; with the defaults 4
    /// and 4 the run clip plays at speed 1.
    /// </summary>
    public float moveAnimationRate = 4;
    public float backwardsSpeed = 2;
    public float backwardsAnimationRate = 2;
    public float sidestepSpeed = 2;
    public float sidestepAnimationRate = 2;
    /// <summary>
    /// Fraction of the gap to the target horizontal velocity that is closed each physics step; 0.2
    /// closes a fifth of it per step.
    /// </summary>
    public float speedSmoothing = 0.2f;
    public float gravityAccel = 20;
    public float jumpAccel = 10;
    /// <summary>
    /// Extra upward velocity added on the step after take-off while jump stays held, reduced by
    /// jumpForceAmountDecrease each step: 3, 2.7, 2.4 down to 0.3, about ten steps and roughly 16.5
    /// units per second in all with the defaults.
    /// </summary>
    public float jumpForceAmount = 3;
    public float jumpForceAmountDecrease = 0.3f;
    /// <summary>
    /// Fraction of the vertical velocity removed each gliding step.
    /// </summary>
    public float glidingDrag = 0.3f;
    /// <summary>
    /// Fraction of the way the horizontal velocity moves toward the steered glide direction each
    /// step.
    /// </summary>
    public float horizontalGlidingDrag = 0.3f;
    /// <summary>
    /// Forward input from -1 to 1 is mapped linearly between these two values while gliding.
    /// </summary>
    public float minGlideForward = 0.3f;
    public float maxGlideForward = 1.3f;
    public float glidingSlideScale = 0.5f;
    public float maxFallingSpeed = 50;
    public float rotationSpeed = 360;
    public float glidingRotation = 60;
    public float gliderBankAmount = 2;
    public float gliderPitchBackAmount = 1;
    public float gliderPitchForwardAmount = 1.8f;
    public float gliderPitchSpeed = 1.5f;
    public float gliderRollSpeed = 1.5f;
    /// <summary>
    /// Start replaces this with the opening clip's length times its speed. The glider open timer
    /// counts up to it.
    /// </summary>
    private float timeToOpenGlider = 0.25f;
    public float knockbackAmount = 10;
    public float invincibleSpeedFactor = 1.5f;
    public float footstepVolume = 1.0f;
    public enum PlayerType { Perry, Ferb, candace, Phineas, FerbResist, PhineasResist, None };
    /// <summary>
    /// Static, so it persists across scene loads. When it is not None, Start uses it in place of
    /// the serialized playerType.
    /// </summary>
    public static PlayerType loadType = PlayerType.None;
    public PlayerType playerType;
    [HideInInspector]
    public bool scriptedMotion = false;
    public GameObject perryGO, ferbGO, candaceGO, phineasGO, ferbResistGO, phineasResistGO;
    public AudioCrumb hitSound;
    public float forwardSpeed
    {
        get
        {
            // Scaled by invincibleSpeedFactor only while a GameManager exists and reports
            // invincible; 4 becomes 6 with the defaults.
            return moveSpeed * (SingletonScript<GameManager>.i != null && SingletonScript<GameManager>.i.invincible ? invincibleSpeedFactor : 1);
        }
    }
    /// <summary>
    /// Smoothed horizontal input velocity, carried from one physics step to the next.
    /// </summary>
    Vector3 currentVel = Vector3.zero;
    /// <summary>
    /// Reset to -1 each step, so the first qualifying contact (dot above 0.71) always wins and
    /// later ones must be more upward.
    /// </summary>
    float bestDot = -1;

    [HideInInspector]
    public CameraController cameraController;
    float jumpForceRemaining = 0;
    /// <summary>
    /// Fraction of the smoothed input velocity added to the velocity while in the air. At 0, input
    /// does not change the air velocity.
    /// </summary>
    public float airControlFactor = 0f;

    [HideInInspector]
    public Rigidbody rb;

    public Transform weaponPoint;

    public enum FallingState { Gliding, Grounded, Freefall, Stunned };

    public GameObject trailer;
    Contrail contrailL;
    Contrail contrailR;


    /// <summary>
    /// Starts in Freefall, so the first ground contact triggers the Grounded transition.
    /// </summary>
    FallingState _fallingState = FallingState.Freefall;

    public FallingState fallingState
    {
        get
        {
            return _fallingState;
        }
        set
        {
            // Side effects run only on a real change. FixedUpdate assigns Freefall or Gliding
            // every airborne step and relies on this.
            if (value == _fallingState)
                return;

            // Landing stops the jump clip at once (weight 0 and time 0 means Stop) and clears
            // startFallTime. Freefall restamps the fall start only when not coming from Gliding,
            // so a glide that turns back into freefall still counts from the earlier start.
            if (value == FallingState.Grounded)
            {
                PlayAnim(jumpUp,0,0);
                jumpUp.weight = 0;
                startFallTime = 0f;
            }
            else if (value == FallingState.Freefall && _fallingState != FallingState.Gliding)
                startFallTime = Time.time;
            else if (value == FallingState.Gliding)
            {
                SendMessage("GlidingStarted",SendMessageOptions.DontRequireReceiver);
                PlayAnim(gliderOpening, 0, 0.2f);
                gliderOpeningSound.Play();
                // A nonzero timer is what FixedUpdate needs before it advances the opening;
                // starting at 0 would leave the glider stuck unopened.
                gliderOpenTimer = 0.1f;
                openingTheGlider = true;
            }

            _fallingState = value;

            // Every other state clears the opening flag, so the timer runs down and
            // ApplyAnimations plays the closing clip.
            if (value != FallingState.Gliding)
            {
                openingTheGlider = false;
            }
        }
    }

    Animation anim;
    public AnimationState idle, running, walk, backwards, strafeL, strafeR, pivotL, pivotR, jumpDown, jumpUp, jumpFull, knockbacked, gliderOpening, gliderClosing, gliding, idle2, idle3, shoot1, shootRay;
    public GameObject freezeEffect;
    public AudioCrumb landSound;
    public AudioCrumb jumpSound;
    public AudioCrumb gliderOpeningSound;
    public AudioCrumb idleSound;

    float lastRollAmount = 0;
    float lastPitchAmount = 0;

    float gliderOpenTimer = 0;
    bool openingTheGlider = true;

    /// <summary>
    /// Added to every physics step and reset by movement input or by any non-grounded state; above
    /// 5 seconds a random idle variant plays.
    /// </summary>
    float idleTime = 0f;
    /// <summary>
    /// A resist variant maps to its base type, so both share one prefix: the type name, an
    /// underscore, then the postfix. A missing name returns null with a warning, and Start tries
    /// alternate spellings for a few clips.
    /// </summary>
    public AnimationState GetAnimation(string postfix)
    {
        PlayerType pt = playerType; // prefix for player type, so you can do perry_glide 

        if (pt == PlayerType.FerbResist)
            pt = PlayerType.Ferb;
        if (pt == PlayerType.PhineasResist)
            pt = PlayerType.Phineas;

        string prefix = pt.ToString() + "_";
        AnimationState a = anim[prefix + postfix];

        if (a == null)
        {
            Debug.LogWarning("Missing animation: " + postfix + " for " + prefix);
        }
        return a;
    }

    /// <summary>
    /// Filled by OnCollisionStay and cleared at the end of every FixedUpdate.
    /// </summary>
    private Collider ground;
    private Vector3 groundNormal;
    /// <summary>
    /// 0 means no fall is being timed. The landing sound checks this value.
    /// </summary>
    public float startFallTime = 0f;

    public Transform shadowTransform;
    public LayerMask shadowIntersectLayers;

    void Start()
    {
        InputManager.blocked = false;
        // The player must sit at the hierarchy root; Debug.Break pauses the editor so the setup
        // can be corrected.
        if (transform.parent != null)
        {
            Debug.LogError("Player must be at the root of the hierarchy! It's wrong in " + Application.loadedLevelName);
            Debug.Break();
        }

        if (PlayerController.loadType != PlayerType.None)
            playerType = PlayerController.loadType;

        // Only the model that matches playerType stays active. The others are disabled with all
        // their children.
        perryGO.SetActiveRecursively(playerType == PlayerType.Perry);
        candaceGO.SetActiveRecursively(playerType == PlayerType.candace);
        ferbGO.SetActiveRecursively(playerType == PlayerType.Ferb);
        phineasGO.SetActiveRecursively(playerType == PlayerType.Phineas);
        ferbResistGO.SetActiveRecursively(playerType == PlayerType.FerbResist);
        phineasResistGO.SetActiveRecursively(playerType == PlayerType.PhineasResist);

        weapon = FindObjectOfType(typeof(Weapon)) as Weapon;

        rb = GetComponent<Rigidbody>();
        // Infinite inertia keeps collisions from spinning the body, so its orientation changes
        // only through the code's own rotation.
        rb.inertiaTensor = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
        rb.useConeFriction = true;
        cameraController = SingletonScript<CameraController>.i;

        if (!weaponPoint)
            weaponPoint = transform;

        gliderOpenTimer = 0;
        openingTheGlider = true;

        // Both contrails are looked up only when the left one exists, and later code checks only
        // contrailL before using the pair.
        if (FindNameRecursive("ContrailL"))
        {
            contrailL = FindNameRecursive("ContrailL").GetComponent<Contrail>();
            contrailR = FindNameRecursive("ContrailR").GetComponent<Contrail>();
        }


        // Exactly one Animation component is expected among the children. Only the first one found
        // is used.
        Animation[] anims = GetComponentsInChildren<Animation>();
        if (anims.Length != 1)
            Debug.LogWarning("Incorrect setup of player, should have found one animation component. We found: " + anims.Length);
        anim = anims[0];
        idle = GetAnimation("idle");
        running = GetAnimation("run");
        walk = GetAnimation("walk");
        
        backwards = GetAnimation("back");
        strafeL = GetAnimation("dodgeLeft");
        strafeR = GetAnimation("dodgeRight");
        pivotL = GetAnimation("pivotLeft");
        pivotR = GetAnimation("pivotRight");
        jumpDown = GetAnimation("fall");
        jumpUp = GetAnimation("jump");
        jumpFull = GetAnimation("jumpFull");
        knockbacked = GetAnimation("knock");
        gliderOpening = GetAnimation("openGlider");
        gliderClosing = GetAnimation("closeGlider");
        gliding = GetAnimation("gliding");
        shoot1 = GetAnimation("shoot1");
        if (shoot1 == null)
            shoot1 = GetAnimation("shoot");

        shootRay = GetAnimation("shootRay");

        idle2 = GetAnimation("idle2");
        if (idle2 == null)
            idle2 = GetAnimation("idle 2");
        idle3 = GetAnimation("idle3");
        if (idle3 == null)
            idle3 = GetAnimation("idle 3");

        // Looping clips repeat, and ClampForever clips hold their last frame with normalizedTime
        // passing 1, which the idle variant checks depend on.
        idle.wrapMode = WrapMode.Loop;
        walk.wrapMode = WrapMode.Loop;
        running.wrapMode = WrapMode.Loop;
        backwards.wrapMode = WrapMode.Loop;
        jumpDown.wrapMode = WrapMode.ClampForever;
        jumpUp.wrapMode = WrapMode.ClampForever;
        jumpFull.wrapMode = WrapMode.Once;
        idle2.wrapMode = WrapMode.ClampForever;
        idle3.wrapMode = WrapMode.ClampForever;
        gliding.wrapMode = WrapMode.Loop;
        // Higher layers take weight first in legacy animation: glider clips on layer 2 override
        // locomotion on layer 0, strafes and pivots use layer 1, and shooting uses layer 3.
        gliding.layer = 2;
        gliderOpening.wrapMode = WrapMode.Once;
        gliderOpening.layer = 2;
        gliderClosing.wrapMode = WrapMode.Once;
        gliderClosing.layer = 2;

        Transform torso = FindNameRecursive("bicep_R");
        // Shooting clips are mixed only on the transform named bicep_R and its children. The arm
        // can aim while the legs keep their locomotion clip.
        foreach (AnimationState a in new AnimationState[] { shoot1, shootRay})
        {
            if (torso != null)
            {
                a.AddMixingTransform(torso);
            }
            else
                Debug.LogWarning("Could not find torso.");

            a.wrapMode = WrapMode.Loop;
            a.layer = 3;


        }

        // Keeps the layer 3 clips at the same normalized time.
        anim.SyncLayer(3);

        foreach (AnimationState a in new AnimationState[] { strafeL, pivotL, strafeR, pivotR })
        {
            a.wrapMode = WrapMode.Loop;
            // Sidestep speed over its animation rate; with defaults 2 and 2 the clips play at
            // speed 1.
            a.speed = sidestepSpeed / sidestepAnimationRate;
            a.layer = 1;

        }
        // Read once here, so a later change in invincibility does not change the run playback
        // rate.
        running.speed = forwardSpeed / moveAnimationRate;
        backwards.speed = backwardsSpeed / backwardsAnimationRate;

        idle.speed = 1;
        jumpUp.speed = 1.5f;

        anim.SyncLayer(1);
        if (idle == null)
            Debug.LogWarning("The idle animation is missing for this player!");

        if (playerType == PlayerType.candace)
        {
            gliding.speed = 0.001f;
        }
        // The opening clip's duration sets how long the glider timer needs to reach full open.
        timeToOpenGlider = gliderOpening.length * gliderOpening.speed;

        // Both loops start at level 0. Later calls raise them with a volume or a glider power.
        SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.gliderLoop, 0);
        SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
    }

    public void SilenceSounds()
    {
        SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.gliderLoop, 0);
        SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
    }

    public void StopStrafePivotAnimations()
    {
        // A nonzero fade time makes these weight-0 calls fade the clips out instead of stopping
        // them at once.
        PlayAnim(strafeL, 0, 0.1f);
        PlayAnim(strafeR, 0, 0.1f);
        PlayAnim(pivotL, 0, 0.1f);
        PlayAnim(pivotR, 0, 0.1f);
    }

    public void StopMoveAnimations()
    {
        PlayAnim(idle, 0, 0.3f);
        PlayAnim(running, 0, 0.3f);
        PlayAnim(walk, 0, 0.3f);
        PlayAnim(backwards, 0, 0.3f);
        PlayAnim(jumpUp, 0, 0.1f);
        PlayAnim(jumpDown, 0, 0.1f);
        PlayAnim(gliding, 0, 0.2f);
        PlayAnim(gliderOpening, 0, 0.2f);
        PlayAnim(gliderClosing, 0, 0.2f);
    }

    public void ApplyAnimations()
    {

        // handle weight of shoot ray / arm animations -- auto aim or shooting, hold last or arms up
        bool holdingShoot = InputManager.Fire();
        if (weapon.autoAim || holdingShoot)
        {
            PlayAnim(shootRay, 1, 0.1f);
            if (!holdingShoot)
            {
                shootRay.time = 0;
                shootRay.speed = 0;
            }
            else
            {
                shootRay.speed = 1;
            }
        }
        else
        {
            PlayAnim(shootRay, 0, 0.4f);
        }

        // close and turn off the glider wings
        if (gliderClosing.normalizedTime > 1f)
            gliderOpenTimer = 0;
        // After opening has stopped, while the timer is still positive and the wings still carry
        // weight, crossfade into the closing clip.
        if (!openingTheGlider && gliderOpenTimer > 0 && gliding.weight > 0)
        {
            PlayAnim(gliderClosing, 1, 0.1f);
            PlayAnim(gliding, 0, 0.1f);
        }

        if (fallingState == FallingState.Stunned)
        {
            // being knocked back
            SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
            idleTime = 0;
            PlayAnim(knockbacked, 1, 0.1f);
        }
        else if (fallingState == FallingState.Gliding)
        {
            // gliding
            SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
            {
                StopMoveAnimations();
                StopStrafePivotAnimations();
                idleTime = 0;
                // The opening clip plays until the timer reaches timeToOpenGlider, then the
                // gliding loop. With a 0.5 s opening and a 0.02 s step, the timer goes from 0.1 to
                // full in 20 steps.
                if (openingTheGlider && gliderOpenTimer != 0)
                {
                    if (gliderOpenTimer >= timeToOpenGlider)
                        PlayAnim(gliding, 1, 0.1f);
                    else
                    {
                        PlayAnim(gliderOpening, 1, 0.2f);
                    }
                }
            }
        }
        else if (fallingState == FallingState.Freefall)
        {
            SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
            if (jumpUp != null && !anim.IsPlaying(jumpUp.name))
            {
            }
            idleTime = 0;
            StopStrafePivotAnimations();
        }
        else
        {
            // This is the Grounded branch. The knockback pose fades out only once any freeze has
            // run down.
            if (knockbacked != null && freezeTime <= 0)
                PlayAnim(knockbacked, 0, 0.1f);

            // While the jump clip still carries weight, locomotion blending waits and the idle
            // timer stays at zero.
            if (jumpUp != null && jumpUp.weight > 0)
            {
                idleTime = 0;
                return;
            }



            Vector3 moveVector = InputManager.inputVectorBothAxis;
            if (moveVector != Vector3.zero)
            {
                idleTime = 0;
            }

            float speed = 1;

            // The value named speed is passed as a blend weight. Diagonal input, with both axes
            // beyond 0.1, halves the weight of the run or back clip.
            if ((moveVector.z > 0.1f || moveVector.z < -0.1f) && (moveVector.x > 0.1f || moveVector.x < -0.1f))
                speed = 0.5f;

            // Forward or back input past 0.1 turns on the footstep loop at footstepVolume and
            // picks run for positive z and back for negative z.
            if (Mathf.Abs(moveVector.z) > 0.1f)
            {
                SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, footstepVolume);
                StopMoveAnimations();
                PlayAnim(moveVector.z > 0 ? running : backwards, speed, 0.3f);
            }
            else
            {
                SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
                StopMoveAnimations();
                if (moveVector.x < 0.1f && moveVector.x > -0.1f)
                {
                    // A variant that has held its last frame (normalizedTime at or past 1) hands
                    // back to the normal idle loop.
                    if ((idle2 && idle2.weight > 0 && idle2.normalizedTime >= 1)
                        || (idle3 && idle3.weight > 0 && idle3.normalizedTime >= 1))
                    {
                        PlayAnim(idle2, 0, 0.2f);
                        PlayAnim(idle3, 0, 0.2f);
                        PlayAnim(idle, 1, 0.1f);
                    }
                    else if (idleTime > 5)
                    {
                        // After more than five seconds of idleTime, one of the two variants is
                        // picked with even odds, and both are rewound so the end checks wait for a
                        // full play.
                        if (idleSound != null)
                            idleSound.Play();
                        PlayAnim(Random.value < 0.5f ? idle2 : idle3, 1, 0.3f);
                        idleTime = 0;
                        idle2.normalizedTime = 0;
                        idle3.normalizedTime = 0;
                    }
                    else
                        PlayAnim(idle, 1, 0.3f);
                }
            }

            // turn off persistent idle animations, otherwise they'll be in the way of others
            if ((idle2 && idle2.weight > 0 && idle2.normalizedTime >= 1)
                || (idle3 && idle3.weight > 0 && idle3.normalizedTime >= 1))
            {
                PlayAnim(idle2, 0, 0.2f);
                PlayAnim(idle3, 0, 0.2f);
            }


            // Strafe and pivot clips are faded every step and raised again only for pure sideways
            // input, x beyond 0.1 with z within 0.1.
            StopStrafePivotAnimations();
            if (moveVector.x > 0.1f || moveVector.x < -0.1f)
            {
                if (moveVector.z < 0.1f && moveVector.z > -0.1f)
                {
                    // Negative x pivots left, positive x pivots right.
                    PlayAnim(moveVector.x < 0 ? pivotL : pivotR, speed, 0.3f);
                }
            }
        }
    }

    public void PlayAnim(AnimationState s)
    {
        if (s != null && anim != null)
            anim.CrossFade(s.name);
    }
    public void PlayAnim(AnimationState s, float t)
    {
        if (s != null)
            anim.CrossFade(s.name, t);
    }
    /// <summary>
    /// A weight of 0 with a time of 0 stops the clip at once. Any other pair blends its weight
    /// toward the target over t seconds.
    /// </summary>
    public void PlayAnim(AnimationState s, float weight, float t)
    {
        if (s != null)
        {
            if (weight == 0 && t == 0)
            {
                anim.Stop(s.name);
                return;
            }
            else
                anim.Blend(s.name, weight, t);
        }
    }

    public GameObject playerStar;
    public float outwardForce = 2f;
    public float upwardForce = 2f;
    public float spawnBounds = 1.3f;

    /// <summary>
    /// Each star gets x and z drawn from plus or minus outwardForce and y equal to upwardForce, and
    /// spawns spawnBounds along that direction plus a third of a unit up. For example, (2, 2, 0)
    /// places it near (0.92, 1.25, 0) from the player and launches it at (2, 2, 0).
    /// </summary>
    public void SpreadStars(int count)
    {
        Vector3 startPos = transform.position;

        for (int i = 0; i < count; i++)
        {
            Vector3 random = new Vector3(Random.Range(-outwardForce, outwardForce),
                upwardForce, Random.Range(-outwardForce, outwardForce));

            GameObject star = Instantiate(playerStar, startPos + random.normalized * spawnBounds
                + Vector3.up / 3,
                transform.rotation) as GameObject;
            // The star's body is made non-kinematic so the assigned velocity moves it.
            star.rigidbody.isKinematic = false;
            star.rigidbody.velocity = random;
        }
    }
    public float downward
    {
        get
        {
            // The vertical velocity component, positive when rising.
            return Vector3.Dot(rb.velocity, Vector3.up);
        }
    }


    void FixedUpdate()
    {
        if (scriptedMotion)
        {
            // Scripted motion cancels all physics motion and idles the character, skipping the
            // rest of the step.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            StopMoveAnimations();
            StopStrafePivotAnimations();
            SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.footstepLoop, 0);
            PlayAnim(idle, 0);
            return;
        }

        idleTime += Time.fixedDeltaTime;

        // Ground is cleared at the end of every step, so a step with no fresh contact drops a
        // grounded body into Freefall.
        if (ground == null && fallingState == FallingState.Grounded)
        {
            fallingState = FallingState.Freefall;
        }
        if (fallingState == FallingState.Freefall || fallingState == FallingState.Gliding)
        {
            // In the air, holding jump while rising slower than 1.1 opens the glider, and
            // releasing returns to Freefall. Right after a jump at 10 upward, holding jump keeps
            // Freefall until near the apex.
            if (Vector3.Dot(rb.velocity, Vector3.up) < 1.1f && InputManager.Jump())
            {
                fallingState = FallingState.Gliding;
            }
            else
                fallingState = FallingState.Freefall;
        }

        Quaternion inputRotation = cameraController.inputRotation;

        // A stunned body skips jump and movement, but gravity still bends the knockback arc.
        if (fallingState != FallingState.Stunned)
            ApplyJump();

        ApplyGravity();

        if (fallingState != FallingState.Stunned)
        {
            if (fallingState == FallingState.Gliding)
            {
                ApplyGlidingMovement(inputRotation);
            }
            else
            {
                ApplyMovement(inputRotation);
            }
        }


        if (contrailL)
        {
            // The fraction of the opening done. Above 0.5 the contrails show, and the same
            // fraction sets the glider loop level; a timer of 0.3 out of 0.5 gives 0.6.
            float power01 = gliderOpenTimer / timeToOpenGlider;

            contrailL.enabled = contrailR.enabled = power01 > 0.5f;
                SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.gliderLoop, power01);
        }

        // The timer grows toward timeToOpenGlider only while opening and nonzero, and shrinks
        // toward 0 otherwise.
        if (openingTheGlider && gliderOpenTimer != 0)
            gliderOpenTimer = Mathf.Min(timeToOpenGlider, gliderOpenTimer + Time.fixedDeltaTime);
        else
            gliderOpenTimer = Mathf.Max(0, gliderOpenTimer - Time.fixedDeltaTime);

        // Animations are chosen after the velocity and state for this step are settled.
        ApplyAnimations();

        // Clear out cast data
        ground = null;
        // Without this clear, a stale contact would keep the body grounded after it leaves the
        // surface.
        groundNormal = Vector3.zero;
        bestDot = -1;

        // The camera updates after the body has its final velocity for the step.
        SingletonScript<CameraController>.i.UpdateCamera();
    }
    public void LateUpdate()
    {
        RaycastHit hit;
        // Looks up to 10 units straight down on the shadow layers. The shadow sits 0.02 along the
        // hit normal to avoid fighting with the surface, and it is hidden when nothing is hit.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 10, shadowIntersectLayers))
        {
            shadowTransform.position = hit.point + hit.normal * 0.02f;
            shadowTransform.rotation = Quaternion.Euler(270, 0, 0);
            shadowTransform.renderer.enabled = true;
        }
        else
        {
            shadowTransform.renderer.enabled = false;
        }

        // Counted down with frame time. The effect is spawned once while time remains and sent a
        // Destroy message after it runs out.
        freezeTime -= Time.deltaTime;
        if (freezeTime > 0)
        {
            if (!freezeEffectInstance)
                freezeEffectInstance = Instantiate(freezeEffect, transform.position, transform.rotation) as GameObject;
        }
        else if (freezeEffectInstance)
        {
            freezeEffectInstance.SendMessage("Destroy");
            freezeEffectInstance = null;
        }
    }

    public void TrailOff()
    {
        if (contrailL)
            contrailL.enabled = contrailR.enabled = false;
            
    }

    public void CutTrail()
    {
        if (contrailL)
        {
            contrailL.enabled = contrailR.enabled = false;
            contrailL.enabled = contrailR.enabled = true;
        }
    }

    public void TrailVeryOff()
    {
        // Zeroing the timer makes the next step compute a power of 0, so the contrails stay off
        // and the loop stays silent; a zero timer also keeps an opening from advancing.
        TrailOff();
        SingletonScript<AudioManager>.i.PlayAsLoop(SingletonScript<AudioManager>.i.gliderLoop, 0);
        gliderOpenTimer = 0;
    }
    public void ApplyMovement(Quaternion inputRotation)
    {


        Vector3 move = InputManager.inputVector;
        // Forward input uses forwardSpeed and backward input uses backwardsSpeed before the camera
        // rotation is applied.
        move.z *= move.z < 0 ? backwardsSpeed : forwardSpeed;
        move.x *= sidestepSpeed;
        Vector3 direc = inputRotation * move;

        Debug.DrawLine(transform.position, transform.position + direc * 3, Color.blue);

        Vector3 target = Util.ProjectOntoPlane(direc, Vector3.up);
        float tempSmooth = speedSmoothing;
        float magn = Mathf.Min(target.magnitude, forwardSpeed);
        // The smoothed velocity moves speedSmoothing of the way to the new target each step.
        currentVel = Vector3.Lerp(currentVel, target * magn, tempSmooth);

        Vector3 groundVelocity = Vector3.zero;
        // On a rigidbody platform, its horizontal point velocity is carried along, and the camera
        // turns by the platform's spin for this step: radians per second times Rad2Deg times the
        // step time.
        if (ground != null && ground.attachedRigidbody != null)
        {
            Rigidbody r = ground.attachedRigidbody;
            groundVelocity = r.GetPointVelocity(transform.position);
            groundVelocity.y = 0;
            cameraController.ApplyRotation(Quaternion.Euler(r.angularVelocity * (Mathf.Rad2Deg * Time.fixedDeltaTime)));
        }

        if (fallingState == FallingState.Grounded)
        {

            Vector3 gravity = Vector3.down*gravityAccel;
            var antigra = (gravity - Vector3.Dot(groundNormal, gravity) * groundNormal);
            if (ground != null)
                antigra = Vector3.zero;

            // Multiplying by the normal's upward part slows movement on slopes; a 45 degree
            // surface gives about 0.71.
            rb.velocity = currentVel * Vector3.Dot(groundNormal, Vector3.up)
                + downward * Vector3.Dot(groundNormal, Vector3.up) * groundNormal + groundVelocity
                + antigra * 10;
        }
        else
        {
            // In the air, only airControlFactor of the input velocity is added to the current one.
            Vector3 vee = rb.velocity + currentVel * airControlFactor;
            Vector3 proj = Util.ProjectOntoPlane(vee, Vector3.up);
            float max2 = forwardSpeed;


            // The limit is forwardSpeed, e.g. 4, and never cuts below the current horizontal
            // speed.
            if (proj.magnitude > max2)
            {
                // Only the horizontal part is clamped. The vertical velocity is kept as it was.
                vee = Util.Clamp(proj, Mathf.Max(max2, Util.ProjectOntoPlane(rb.velocity, Vector3.up).magnitude))
                    + new Vector3(0, rb.velocity.y, 0);
            }
            rb.velocity = vee;
        }

    }

    public void ApplyGravity()
    {
        // gravityAccel is in units per second squared, so one physics step takes its share.
        rb.velocity -= gravityAccel * Time.fixedDeltaTime * Vector3.up;
        if (fallingState == FallingState.Freefall)
        {
            if (rb.velocity.y < 0)
                PlayAnim(jumpDown, .1f);
        }

        Vector3 tempv = rb.velocity;
        // Caps the fall speed only; with the default 50 a velocity of -60 becomes -50, while
        // upward speed is unlimited.
        tempv.y = Mathf.Clamp(tempv.y, -maxFallingSpeed, Mathf.Infinity);
        rb.velocity = tempv;
    }

    public void ApplyGlidingMovement(Quaternion inputRotation)
    {
        Vector3 move = InputManager.inputVector;
        // Input z of -1, 0 and 1 map to 0.3, 0.8 and 1.3 forward with the defaults.
        move.z = Mathf.Lerp(minGlideForward, maxGlideForward, (move.z + 1) / 2);
        // Sideways motion scales with the forward amount; full right at full forward gives 1 times
        // 1.3 times 0.5, which is 0.65.
        move.x *= Mathf.Abs(move.z) * glidingSlideScale;
        Vector3 origVel = Util.ProjectOntoPlane(rb.velocity, Vector3.up);
        Vector3 direc = inputRotation * move;

        Vector3 horizontalVel = Vector3.Lerp(origVel, direc, horizontalGlidingDrag);


        float downwardStart = downward;
        // Gravity has already been subtracted this step, so the vertical speed settles where drag
        // balances it. With 20 gravity, a 0.02 s step and 0.3 drag, v equals (v - 0.4) times 0.7,
        // about -0.93.
        float downwardAdjusted = Mathf.Lerp(downwardStart, 0, glidingDrag);
        rb.velocity = horizontalVel + downwardAdjusted * Vector3.up;
    }

    public void ApplyRotation(Quaternion inputRotation)
    {
        if (scriptedMotion)
            return;

        Quaternion rotOff = Quaternion.identity;
        if (fallingState == FallingState.Gliding)
        {
            // Gliding banks against raw horizontal input and pitches with raw vertical input.
            // Pulling back uses gliderPitchBackAmount (-1 for full back) and pushing forward uses
            // gliderPitchForwardAmount (1.8).
            float roll = -gliderBankAmount * Input.GetAxisRaw("Horizontal");
            lastRollAmount = Util.ConstantLerp(lastRollAmount, roll, gliderRollSpeed);
            float vertical = Input.GetAxisRaw("Vertical");
            float pitch = (vertical < 0 ? gliderPitchBackAmount : gliderPitchForwardAmount) * vertical;

            lastPitchAmount = Mathfx.Hermite(lastPitchAmount, pitch, Util.ConstantLerp(0, 1, gliderPitchSpeed));
            // The base glide tilt of glidingRotation degrees about the right axis comes first,
            // then the pitch and roll offsets.
            rotOff = Quaternion.AngleAxis(glidingRotation, Vector3.right) * Quaternion.Euler(lastPitchAmount, -lastRollAmount, 0);
        }

        // The turn toward the camera rotation plus the glide offset is limited by rotationSpeed
        // scaled by the step time.
        transform.rotation = Util.ConstantSlerp(transform.rotation, inputRotation * rotOff, rotationSpeed * Time.fixedDeltaTime);
    }

    public void Stun()
    {
        fallingState = FallingState.Stunned;
        // lastStunTime makes OnCollisionStay ignore contacts for 0.2 s, so the knocked body can
        // leave the ground before a landing ends the stun.
        lastStunTime = Time.time;
        hitSound.Play();
    }
    float freezeTime = 0;
    GameObject freezeEffectInstance;
    public void FreezeBriefly()
    {
        if (freezeEffect)
            freezeTime = 0.2f;
    }
    public void Knockback(Vector3 pushAwayCenter)
    {
        Knockback(pushAwayCenter, 1);
    }
    public void Knockback(Vector3 pushAwayCenter, float multiplier)
    {
        if (scriptedMotion)
            return;

        // The push is horizontal away from the centre plus twice that much up. A centre one unit
        // to the west gives (1, 2, 0) times 10, which is (10, 20, 0).
        Vector3 pushDirec = rb.position - pushAwayCenter;
        pushDirec.y = 0;
        rb.velocity = (pushDirec.normalized + 2 * Vector3.up) * (knockbackAmount * multiplier);
        Stun();

        // Outside the editor, up to five gathered stars are removed and the same number are
        // spawned around the player.
        if (!Application.isEditor)
        {
            int count = Mathf.Min(SingletonScript<StarManager>.i.gatheredOrbCount, 5);
            SingletonScript<StarManager>.i.LoseStars(count);
            SpreadStars(count);
        }

    }

    bool cachedJumpState = false;
    private void ApplyJumpAction()
    {
        // The jump clip is rewound and starts at weight 0.3 before blending to full, so a repeated
        // jump restarts it visibly.
        anim.Stop(jumpUp.name);
        jumpUp.time = 0;
        jumpUp.weight = 0.3f;

        StopMoveAnimations();
        StopStrafePivotAnimations();
        PlayAnim(jumpUp, 1, 0.1f);

        // on a moving platform? get up velocity from it
        Vector3 extraVelocity = Vector3.zero;
        // The platform's horizontal velocity is taken out before the clamp and added back after
        // it, so the jump keeps the platform's motion.
        if (ground)
        {
            Rigidbody r = ground.attachedRigidbody;
            if (r != null)
            {
                extraVelocity = r.GetPointVelocity(transform.position);
                extraVelocity.y = 0;
            }
        }

        // subtract off velocity of platform
        Vector3 vel = rb.velocity - extraVelocity;
        vel.y = 0;

        // The previous vertical velocity is discarded and replaced by jumpAccel.
        rb.velocity = Util.Clamp(vel, forwardSpeed * forwardSpeed) + new Vector3(0, jumpAccel, 0) + extraVelocity;
        fallingState = FallingState.Freefall;


        BroadcastMessage("DidJump", SendMessageOptions.DontRequireReceiver);
    }
    public void ApplyJump()
    {
        // Boost runs first, and take-off sets jumpForceRemaining afterwards, so the first boost
        // comes on the step after take-off. Releasing jump zeroes the boost for the rest of that
        // jump.
        bool val = InputManager.Jump();

        if (jumpForceRemaining > 0 && val)
        {
            rb.velocity += new Vector3(0, jumpForceRemaining, 0);
            jumpForceRemaining -= jumpForceAmountDecrease;
        }
        else
            jumpForceRemaining = 0;

        // Only a press edge, down now and up on the last step, continues to the take-off.
        // cachedJumpState stores this step's value for the next comparison.
        if (!val || cachedJumpState) // if didn't just push button
        {
            cachedJumpState = val;
            return;
        }

        cachedJumpState = val;

        // Take-off happens only when grounded, so a press in the air does nothing here; opening
        // the glider is handled in FixedUpdate.
        if (fallingState != FallingState.Grounded)
            return;

        if (jumpSound != null)
            jumpSound.Play();
        ApplyJumpAction();
        jumpForceRemaining = jumpForceAmount;

    }

    public void trailEnd()
    {
    }

    void OnDrawGizmos()
    {
        if (fallingState == FallingState.Grounded)
            Gizmos.DrawIcon(transform.position, "Down.psd");
        else if (fallingState == FallingState.Gliding)
            Gizmos.DrawIcon(transform.position, "flagIcon.psd");
        else if (fallingState == FallingState.Stunned)
            Gizmos.DrawIcon(transform.position, "Stun.psd");
        else
            Gizmos.DrawIcon(transform.position, "FreeFall.psd");
    }
    float lastStunTime;
    public void OnCollisionStay(Collision c)
    {
        // While invincible, touching an object tagged DestroyWhenFalls explodes it if it has a
        // Hittable, destroys it, and skips grounding for that collision.
        if (c.collider.gameObject.tag == "DestroyWhenFalls" && SingletonScript<GameManager>.i.invincible)
        {
            Hittable h = Script.GetComponentFrom<Hittable>(c.collider.gameObject);
            if (h != null)
                h.Explode();
            Destroy(c.collider.gameObject);
            return;
        }

        // Contacts in the 0.2 s after a stun are ignored. The check above 0 lets contacts at the
        // stun's own timestamp through.
        if (Time.time - lastStunTime < 0.2f && Time.time - lastStunTime > 0)
            return;

        foreach (ContactPoint cp in c.contacts)
        {
            float dot = Vector3.Dot(cp.normal, Vector3.up);

            // A dot above 0.71 means the normal is within about 45 degrees of up. Pickups never
            // count as ground.
            if (dot > 0.71f && c.collider.gameObject.tag != "Pickup")
            {

                if (c.collider.attachedRigidbody)
                {
                    // A body moving away from the surface faster than 1 along its normal, measured
                    // against a moving body's own velocity, is not grounded, so a fresh jump does
                    // not snap back down.
                    if (Vector3.Dot(rb.velocity - c.collider.attachedRigidbody.velocity, cp.normal) > 1f)
                        continue;
                }
                else
                {
                    if (Vector3.Dot(rb.velocity, cp.normal) > 1f)
                        continue;
                }
                float fallDown = Time.time - startFallTime;

                // The landing sound plays only after a timed fall longer than 0.3 s.
                if (fallingState != FallingState.Grounded && landSound != null && startFallTime != 0 && fallDown > 0.3f)
                {
                    landSound.Play();
                }
                fallingState = FallingState.Grounded;

                // bestDot persists across every collision in the step until FixedUpdate resets it,
                // so the most upward contact of all becomes the ground.
                if (dot > bestDot)
                {
                    ground = c.collider;
                    groundNormal = cp.normal;
                    bestDot = dot;
                }
            }
        }
    }

    public static bool IsPlayer(GameObject go)
    {
        return go == SingletonScript<PlayerController>.i.gameObject;
    }

    /// <summary>
    /// Found scene-wide in Start. ApplyAnimations reads its autoAim flag, so a scene without a
    /// Weapon fails there.
    /// </summary>
    protected Weapon weapon;
    protected Transform weaponArm;

}
