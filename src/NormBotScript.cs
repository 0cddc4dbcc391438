/*
 * Drives a flying enemy bot that wanders until it sees the player, then hovers near a predicted
 * player position, lunges in melee when close, and fires bullet volleys when asked through Fire.
 * Each FixedUpdate runs Tracking, which refreshes a last-seen snapshot of the player's position,
 * velocity and time. It then picks melee, Seek or Wander, and Update turns the model and picks
 * animations from the same flags. While tracking, the bot sits in the FiringSquadManager queue; it
 * leaves during melee, on losing the player and when disabled, and rejoins after a melee if still
 * tracking.
 */
using UnityEngine;
using System.Collections;

public class NormBotScript : Script
{
    protected Transform trans;
    protected Rigidbody rb;

    public GameObject bulletPrefab;
    public Transform muzzleL, muzzleR;
    public Transform modelTrans;

    public AudioCrumb normSwipe;
    public AudioCrumb normStrike;
    public AudioClip[] normalTalk;
    public AudioClip[] evilTalk;

    protected Animation anim;
    protected AnimationState helmet2head, idle, attack, shootL, shootR, tracking;

    public LayerMask voiceRaycastLayers;

    /// <summary>
    /// Set by UpdateTracking each physics step; selects Seek over Wander, the evil quips and the
    /// tracking animation.
    /// </summary>
    protected bool trackingPlayer = false;
    /// <summary>
    /// True only on steps where the player was seen directly; a melee can start only then.
    /// </summary>
    protected bool hasLOS = false;
    public float visionDistance = 25;

    public float wanderHeight = 0;

    protected bool isMeleeAttacking = false;
    protected float meleeTime = 0;
    protected Vector3 meleeLerp0, meleeLerp1;

    /// <summary>
    /// Time of the last direct sighting, negative infinity until the first; it drives both the 3 s
    /// memory in Tracking and PlayerExtrapolate.
    /// </summary>
    protected float lastTime = float.NegativeInfinity;
    /// <summary>
    /// Time after which PlayerExtrapolate stops advancing its prediction; each sighting resets it
    /// to infinity.
    /// </summary>
    protected float extrapolateMax = float.PositiveInfinity;
    protected Vector3 lastPos = Vector3.zero;
    protected Vector3 lastVelocity = Vector3.zero;
    protected float playerDist = float.PositiveInfinity;

    public float wanderChangeTime = 10;
    public float wanderHeightMin = 3;
    public float wanderHeightMax = 6;
    public float wanderSpeed = 3;
    public float wanderAccel = 0.5f;
    protected Vector3 wanderDirection = Vector3.zero;

    public float meleeDist = 7;
    public float meleeWait = 0.5f;
    public float meleeDuration = 0.5f;

    public int repeatFireCount = 3;
    public float repeatFireWait = 0.2f;

    public LayerMask losLayers;

    /// <summary>
    /// Seek tuning: n is horizontal motion along the player-to-bot line, t is across it and y is
    /// vertical; maxDist is the horizontal range held before closing in, and distSmooth is the
    /// fraction of a gap left after one second.
    /// </summary>
    protected static float accel_n = 5;
    protected static float accel_t = 1.5f;
    protected static float accel_y = 5;
    protected static float maxV_n = 5;   //meters per second
    protected static float maxV_t = 5;   //meters per second
    protected static float maxV_y = 5;   //meters per second
    protected static float maxDist = 10; //meters
    protected static float distSmooth = 0.1f; // percent/second (smaller is sharper)

    /// <summary>
    /// Clips are looked up by name, so the child Animation must hold all six; helmet2head and the
    /// two shooting clips use higher layers with Blend so they mix over the idle, tracking or
    /// attack clip.
    /// </summary>
    protected void SetupAnimations()
    {
        anim = GetComponentInChildren<Animation>();

        idle = anim["idleA"];
        idle.wrapMode = WrapMode.Loop;

        tracking = anim["tracking"];
        tracking.wrapMode = WrapMode.Loop;

        attack = anim["attack2"];
        attack.wrapMode = WrapMode.Once;

        helmet2head = anim["helmet2head"];
        helmet2head.wrapMode = WrapMode.ClampForever;
        helmet2head.layer = 2;
        helmet2head.blendMode = AnimationBlendMode.Blend;
        anim.Play(helmet2head.name);

        shootL = anim["shootingL"];
        shootL.wrapMode = WrapMode.ClampForever;
        shootL.blendMode = AnimationBlendMode.Blend;
        shootL.layer = 3;

        shootR = anim["shootingR"];
        shootR.wrapMode = WrapMode.ClampForever;
        shootR.blendMode = AnimationBlendMode.Blend;
        shootR.layer = 4;
    }

    protected float QuipDelay()
    {
        return Random.Range(10f, 15f);
    }
    /// <summary>
    /// Speaks from evilTalk while tracking and normalTalk otherwise, but only when nothing on
    /// voiceRaycastLayers lies between bot and camera and no Hologram message is running. It
    /// reschedules itself whether or not it spoke, so it retries every 10 to 15 s.
    /// </summary>
    protected void Quip()
    {
        AudioClip[] a = trackingPlayer ? evilTalk : normalTalk;
        Vector3 from = transform.position;
        Vector3 to = CameraController.i.transform.position;
        bool wontCut = !Physics.Raycast(from, to - from,
            Vector3.Distance(to, from), voiceRaycastLayers);

        if (wontCut && !Hologram.IsMessaging)
        {
            audio.PlayOneShot(a[Random.Range(0, a.Length)]);
        }
        Invoke("Quip", QuipDelay());
    }

    /// <summary>
    /// trans and rb are cached first because every later method reads them; WanderChange is called
    /// directly so the bot has a heading before the first repeating change fires.
    /// </summary>
    protected void Start()
    {
        trans = transform;
        rb = rigidbody;
        ResetWanderChange();
        WanderChange();
        SetupAnimations();
        Invoke("Quip", QuipDelay());
    }

    protected void Aquire(Rigidbody player)
    {
        extrapolateMax = float.PositiveInfinity;
        lastTime = Time.time;
        lastPos = player.position;
        lastVelocity = player.velocity;
    }

    /// <summary>
    /// A direct sighting needs the player within visionDistance, with the vertical part of the
    /// offset at most 0.6 of the distance (about 37 degrees), in front of the bot, and with no
    /// losLayers hit in between. Only then is the snapshot refreshed and hasLOS set. When the
    /// player is behind or blocked, tracking lasts until 3 s after the last sighting.
    /// </summary>
    protected bool Tracking()
    {
        Rigidbody player = PlayerController.i.rb;
        Vector3 from = trans.position;
        Vector3 to = player.position;
        Vector3 diff = to - from;

        hasLOS = false;
        playerDist = diff.magnitude;
        if (playerDist > visionDistance
            || Mathf.Abs(diff.y / playerDist) > 0.6f) //nearly horizontal
        {
            //too far
            Debug.DrawLine(from, to, Color.blue);
            return false;
        }

        if (Vector3.Dot(trans.forward, diff) < 0)
        {
            //out of curiousity...
            Debug.DrawLine(from, to, Color.cyan);
            return ((Time.time - lastTime) < 3f);
        }

        if(Physics.Raycast(from, diff, diff.magnitude, losLayers))
        {
            Debug.DrawLine(from, to, Color.red);
            Vector3 temp = (PlayerExtrapolate() - from);
            // If the true position is blocked but the predicted one is visible, the prediction is
            // frozen from the first such step until the next sighting.
            if (!Physics.Raycast(from, temp, temp.magnitude, losLayers))
            {
               extrapolateMax = Mathf.Min(Time.time, extrapolateMax);
            }
            return ((Time.time - lastTime) < 3f);
        }
        Aquire(player);
        hasLOS = true;
        Debug.DrawLine(from, to, Color.green);
        return true;
    }

    /// <summary>
    /// Touches the queue only when the tracking state changes, so repeated steps in the same state
    /// do not re-add or re-remove the bot.
    /// </summary>
    protected void UpdateTracking()
    {
        bool tracking = Tracking();
        if (tracking && !trackingPlayer)
        {
            FiringSquadManager.AddToQueue(this);
        }
        else if (!tracking && trackingPlayer)
        {
            FiringSquadManager.RemoveFromQueue(this);
        }
        trackingPlayer = tracking;
    }

    /// <summary>
    /// Moves the last seen position along the last seen velocity up to extrapolateMax. For example,
    /// lastPos (0,0,0), velocity (2,0,0), lastTime 10 and a time of 11.5 give (3,0,0); with
    /// extrapolateMax 11 the result is (2,0,0).
    /// </summary>
    protected Vector3 PlayerExtrapolate()
    {
        return lastPos + (lastVelocity * (Mathf.Min(Time.time, extrapolateMax) - lastTime));
    }

    /// <summary>
    /// Splits velocity into radial (n), tangential (t) and vertical parts. Each part is blended
    /// from its current value toward a wanted value through Util.ConstantLerp, with a step of its
    /// accel times dt.
    /// </summary>
    protected void Seek()
    {
        float dt = Time.fixedDeltaTime;
        Vector3 from = trans.position;
        Vector3 to = PlayerExtrapolate();
        // diff points from target to bot, so n points away from the player and a negative v_n
        // closes in; subtracting 2 from ydiff makes the bot settle 2 m above the predicted point.
        Vector3 diff = from - to;
        float ydiff = diff.y - 2;
        diff.y = 0;

        float dist = diff.magnitude;
        Vector3 n = diff / dist;
        Vector3 t = Vector3.Cross(n, Vector3.up);

        Vector3 prevV = rb.velocity;
        float distV = Mathf.Pow(distSmooth, dt);

        // This is zero inside maxDist, so the bot holds its range, and beyond it equals the
        // negative overshoot. With a 0.02 s step, dist 14 gives max_n -4 and distV about 0.955, so
        // the wanted speed is -4*0.045/0.02 = -9 m/s, clamped to -5.
        float max_n = Mathf.Min(dist, maxDist) - dist; //meters
        float wantV_n = Mathf.Lerp(max_n, 0, distV) / Time.fixedDeltaTime;
        wantV_n = Mathf.Clamp(wantV_n, -maxV_n, maxV_n);
        float nowV_n = Vector3.Dot(prevV, n);
        float v_n = Util.ConstantLerp(nowV_n, wantV_n, accel_n * dt);

        // Wanting zero tangential speed damps any circling around the player.
        float wantV_t = 0;
        float nowV_t = Vector3.Dot(prevV, t);
        float v_t = Util.ConstantLerp(nowV_t, wantV_t, accel_t * dt);

        float want_dy = Mathf.Lerp(-ydiff, 0, distV);
        // The speed that closes want_dy in one step.
        float wantV_y = Mathf.Clamp(want_dy / dt, -maxV_y, maxV_y);
        float v_y = Util.ConstantLerp(prevV.y, wantV_y, accel_y * dt);

        rb.velocity = v_n * n + v_t * t + v_y * Vector3.up;
    }
    /// <summary>
    /// Cancelling first makes a call from a collision restart the period instead of stacking a
    /// second repeating timer.
    /// </summary>
    protected void ResetWanderChange()
    {
        CancelInvoke("WanderChange");
        InvokeRepeating("WanderChange", wanderChangeTime, wanderChangeTime);
    }
    /// <summary>
    /// Re-rolls until the vertical component is at most 0.3, keeping the heading within about 17
    /// degrees of horizontal.
    /// </summary>
    protected void WanderChange()
    {
        do
        {
            wanderDirection = Random.onUnitSphere;
        }
        while (Mathf.Abs(Vector3.Dot(wanderDirection, Vector3.up)) > 0.3f);
    }
    /// <summary>
    /// Keeps v if it already points to the axis side; otherwise it mirrors v so it points away from
    /// the surface whose normal is axis.
    /// </summary>
    static Vector3 Reflect(Vector3 v, Vector3 axis)
    {
        return Vector3.Dot(v, axis) > 0
            ? v : Vector3.Reflect(v, axis);
    }
    /// <summary>
    /// Restarting the timer makes the bounced heading last a full wanderChangeTime.
    /// </summary>
    protected void ReflectWander(Vector3 axis)
    {
        ResetWanderChange();
        wanderDirection = Reflect(wanderDirection, axis);
        rb.velocity = Reflect(rb.velocity, axis);
    }
    protected void Wander()
    {
        Vector3 desiredVelocity = wanderDirection * wanderSpeed;
        Debug.DrawLine(trans.position, trans.position + desiredVelocity);
        rb.velocity = Util.ConstantLerp(rb.velocity, desiredVelocity, wanderAccel*Time.fixedDeltaTime);
    }

    /// <summary>
    /// The position follows a triangle from meleeLerp0 toward meleeLerp1 and back, peaking at
    /// meleeWait + meleeDuration/2. With both at 0.5, elapsed 0.6 gives amt 0.4, 0.75 gives 1 and
    /// 1.0 gives 0, and amt stays 0 during the wait. Velocity is zeroed so physics does not drift
    /// against the set position.
    /// </summary>
    protected void MeleeAttack()
    {
        float elapsed = Time.time - meleeTime;
        if(elapsed > meleeWait + meleeDuration)
        {
            isMeleeAttacking = false;
            if(trackingPlayer)
            {
                FiringSquadManager.AddToQueue(this);
            }
        }
        float amt = Mathf.Max(0, 1 - Mathf.Abs(elapsed - (meleeWait + meleeDuration*0.5f)) * (2/meleeDuration));
        rb.position = Vector3.Lerp(meleeLerp0, meleeLerp1, amt);
        rb.velocity = Vector3.zero;        
    }

    /// <summary>
    /// While time is stopped, the bot neither moves nor tracks, so no sighting or queue change
    /// happens then.
    /// </summary>
    protected void FixedUpdate()
    {
        if (GameManager.i.timeStopped)
        {
            rb.velocity = Vector3.zero;
            return;
        }

        UpdateTracking();

        // The lunge targets where the player stands at this step, and the bot stays out of the
        // fire queue until the lunge ends.
        if (!isMeleeAttacking && hasLOS && playerDist < meleeDist)
        {
            isMeleeAttacking = true;
            meleeTime = Time.time;
            normSwipe.Play();
            meleeLerp0 = trans.position;
            meleeLerp1 = PlayerController.i.transform.position;
            FiringSquadManager.RemoveFromQueue(this);
        }

        if(isMeleeAttacking)
        {
            MeleeAttack();
        }
        else if(trackingPlayer)
        {
            Seek();
        }
        else
        {
            Wander();
        }
    }

    /// <summary>
    /// The strike lands only after the meleeWait wind-up of a running melee. Any other collision
    /// while not tracking bounces the wander heading off the first contact normal.
    /// </summary>
    protected void OnCollisionEnter(Collision c)
    {
        PlayerController player = PlayerController.i;
        if (isMeleeAttacking
            && Time.time - meleeTime - meleeWait > 0
            && c.gameObject == player.gameObject
            && !GameManager.i.invincible)
        {
            normStrike.Play();
            player.Knockback(trans.position, 1.8f);
        }
        else if (!trackingPlayer)
        {
            ReflectWander(c.contacts[0].normal);
        }
    }

    /// <summary>
    /// Headings are flattened to the horizontal plane; while wandering, any squared horizontal
    /// speed below 0.1 (about 0.32 m/s) falls back to identity.
    /// </summary>
    protected Quaternion LookRotation()
    {
        if (isMeleeAttacking)
        {
            //target facing during attacks
            Vector3 diff = meleeLerp1 - meleeLerp0;
            diff.y = 0;
            return Quaternion.LookRotation(diff);
        }
        else if (trackingPlayer)
        {
            //target facing player while tracking
            Vector3 from = trans.position;
            Vector3 to = PlayerExtrapolate();
            Vector3 diff = to - from;
            diff.y = 0;
            Debug.DrawLine(from, to, Color.yellow);
            return Quaternion.LookRotation(diff);
        }
        else
        {
            //face velocity while wandering
            Vector3 diff = rb.velocity;
            diff.y = 0;
            const float EPSILON = 0.1f;
            return diff.sqrMagnitude < EPSILON
                ? Quaternion.identity
                : Quaternion.LookRotation(diff);
        }
    }

    protected void Update()
    {
        if (GameManager.i.timeStopped)
            return;

        Vector3 v = rb.velocity*0;

        float z = Mathf.Clamp(v.z, -20, 20);
        float x = Mathf.Clamp(-v.x, -20, 20);
        
        Quaternion offset = Quaternion.Euler(z, 0, x);
        // The third argument weights the current rotation, so about 90% of the remaining turn
        // closes each second at any frame rate; at 60 fps it is 0.1^(1/60) ≈ 0.962, moving 3.8%
        // per frame.
        transform.rotation = Quaternion.Lerp(offset * LookRotation(), transform.rotation
            , Mathf.Pow(0.1f, Time.deltaTime) );

        float dt = Time.time - meleeTime;
        if (0 < dt && dt < meleeDuration)
        {
            anim.CrossFade(attack.name, 0.1f);
        }
        else
        {
            anim.CrossFade(trackingPlayer ? tracking.name : idle.name, 0.3f);
        }
        // Tracking plays helmet2head backward, and clamping normalizedTime keeps the ClampForever
        // clip within 0..1, so a reversal starts moving at once.
        helmet2head.speed = (trackingPlayer ? -1 : 1);
        helmet2head.normalizedTime = Mathf.Clamp01(helmet2head.normalizedTime);
    }
    /// <summary>
    /// Being hit counts as a sighting, so Tracking stays true for 3 s even without line of sight.
    /// </summary>
    protected void Hit()
    {
        Aquire(PlayerController.i.rb);
    }

    protected void FireAt(Vector3 muzzlePos, Vector3 target)
    {
        Vector3 diff = target - muzzlePos;
        GameObject b = Instantiate(bulletPrefab, muzzlePos,
            Quaternion.LookRotation(diff, Vector3.up)) as GameObject;
        b.rigidbody.velocity = diff.normalized * 15;
        Destroy(b, 5);
    }

    /// <summary>
    /// Even shots use the left muzzle, so 3 shots go left, right, left, each aimed at the player's
    /// position at that moment.
    /// </summary>
    protected IEnumerator Repeater()
    {
        for(int i = 0; i < repeatFireCount; i++)
        {
            bool left = (i & 1) == 0;
            FireAt((left ? muzzleL : muzzleR).position
                , PlayerController.i.rb.position);
            anim.Play((left ? shootL : shootR).name);
            yield return new WaitForSeconds(repeatFireWait);
        }
    }
    /// <summary>
    /// A bot no longer tracking leaves the queue here, but the volley starts either way.
    /// </summary>
    public void Fire()
    {
        if(!trackingPlayer)
        {
            FiringSquadManager.RemoveFromQueue(this);
        }
        StartCoroutine(Repeater());
    }

    protected void OnDisable()
    {
        FiringSquadManager.RemoveFromQueue(this);
    }
}
