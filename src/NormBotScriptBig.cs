/*
 * Drives a flying enemy bot that wanders, tracks the player by sight and a predicted position,
 * lunges in melee when close and fires volleys on its own 3 s timer, with no firing queue. While
 * seeking, it holds up to 25 m of horizontal range at no more than 2 m/s per axis. A Hit starts a
 * 2 s freak-out that StopFreakOut ends through Invoke. While freakingOut is set, melee and firing
 * are skipped, the bot wanders at speed 50 with a 1 s heading change, knocks back the player on
 * contact and turns much faster. FixedUpdate, OnCollisionEnter, LookRotation, Update and Repeater
 * all read that flag.
 */
using UnityEngine;
using System.Collections;

public class NormBotScriptBig : Script
{
    protected Transform trans;
    protected Rigidbody rb;

    /// <summary>
    /// Knockback strength for both the melee strike and contact during a freak-out.
    /// </summary>
    public const float knockback = 3;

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

    protected bool trackingPlayer = false;
    protected bool hasLOS = false;
    public float visionDistance = 25;

    public float wanderHeight = 0;

    protected bool isMeleeAttacking = false;
    protected float meleeTime = 0;
    protected Vector3 meleeLerp0, meleeLerp1;

    /// <summary>
    /// Set by Hit and cleared by StopFreakOut 2 s after the latest hit.
    /// </summary>
    protected bool freakingOut = false;

    protected float lastTime = float.NegativeInfinity;
    protected float extrapolateMax = float.PositiveInfinity;
    protected Vector3 lastPos = Vector3.zero;
    protected Vector3 lastVelocity = Vector3.zero;
    protected float playerDist = float.PositiveInfinity;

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
    /// The n, t and y groups are radial, tangential and vertical motion in Seek; distSmooth is the
    /// fraction of a gap left after one second.
    /// </summary>
    protected static float accel_n = 5;
    protected static float accel_t = 1.5f;
    protected static float accel_y = 5;
    protected static float maxV_n = 2;   //meters per second
    protected static float maxV_t = 2;   //meters per second
    protected static float maxDist = 25; //meters
    protected static float maxV_y = 2;   //meters per second
    protected static float distSmooth = 0.1f; // percent/second (smaller is sharper)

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
    /// Uses evilTalk while tracking and speaks only if nothing on voiceRaycastLayers blocks the
    /// camera and no Hologram message is running; it reschedules itself every 10 to 15 s either
    /// way.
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

    protected void Start()
    {
        trans = transform;
        rb = rigidbody;
        ResetWanderChange();
        WanderChange();
        SetupAnimations();
        Invoke("Quip", QuipDelay());
        float delta = 3;
        // Fire runs every 3 s from 3 s onward but starts a volley only when tracking and not
        // freaking out.
        InvokeRepeating("Fire", delta, delta);
    }

    protected void Aquire(Rigidbody player)
    {
        extrapolateMax = float.PositiveInfinity;
        lastTime = Time.time;
        lastPos = player.position;
        lastVelocity = player.velocity;
    }

    /// <summary>
    /// A direct sighting needs the player in range, with the vertical offset at most 0.6 of the
    /// distance, in front and unblocked, and then refreshes the snapshot. Behind or blocked,
    /// tracking continues until 3 s after the last sighting; if the prediction is visible while the
    /// player is blocked, extrapolation freezes until the next sighting.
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

    protected void UpdateTracking()
    {
        bool tracking = Tracking();
        trackingPlayer = tracking;
    }

    /// <summary>
    /// With lastPos (1,0,0), velocity (0,0,4), lastTime 5 and a time of 5.5, this gives (1,0,2).
    /// </summary>
    protected Vector3 PlayerExtrapolate()
    {
        return lastPos + (lastVelocity * (Mathf.Min(Time.time, extrapolateMax) - lastTime));
    }

    /// <summary>
    /// Height the bot aims to hover above the predicted player position in Seek.
    /// </summary>
    const float KEEP_DIST = 2;
    protected void Seek()
    {
        float dt = Time.fixedDeltaTime;
        Vector3 from = trans.position;
        Vector3 to = PlayerExtrapolate();
        // diff points from player to bot, so a negative v_n closes the distance.
        Vector3 diff = from - to;
        float ydiff = diff.y - KEEP_DIST;
        diff.y = 0;

        float dist = diff.magnitude;
        Vector3 n = diff / dist;
        Vector3 t = Vector3.Cross(n, Vector3.up);

        Vector3 prevV = rb.velocity;
        float distV = Mathf.Pow(distSmooth, dt);

        // At dist 30, max_n is -5; with a 0.02 s step, distV ≈ 0.955 gives -5*0.045/0.02 ≈ -11
        // m/s, clamped to -2.
        float max_n = Mathf.Min(dist, maxDist) - dist; //meters
        float wantV_n = Mathf.Lerp(max_n, 0, distV) / Time.fixedDeltaTime;
        wantV_n = Mathf.Clamp(wantV_n, -maxV_n, maxV_n);
        float nowV_n = Vector3.Dot(prevV, n);
        float v_n = Util.ConstantLerp(nowV_n, wantV_n, accel_n * dt);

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
    /// ResetWanderChange reads this when it schedules, so a new period takes effect only at the
    /// next reset.
    /// </summary>
    public float wanderChangeTime
    {
        get { return freakingOut ? 1 : 10; }
    }
    protected void ResetWanderChange()
    {
        CancelInvoke("WanderChange");
        InvokeRepeating("WanderChange", wanderChangeTime, wanderChangeTime);
    }
    /// <summary>
    /// Re-rolls until the vertical component is at most 0.1, keeping the heading within about 6
    /// degrees of horizontal.
    /// </summary>
    protected void WanderChange()
    {
        do
        {
            wanderDirection = Random.onUnitSphere;
        }
        while (Mathf.Abs(Vector3.Dot(wanderDirection, Vector3.up)) > 0.1f);
    }
    /// <summary>
    /// Keeps v if it points to the axis side and otherwise mirrors it to point away from the
    /// surface.
    /// </summary>
    static Vector3 Reflect(Vector3 v, Vector3 axis)
    {
        return Vector3.Dot(v, axis) > 0
            ? v : Vector3.Reflect(v, axis);
    }
    protected void ReflectWander(Vector3 axis)
    {
        ResetWanderChange();
        wanderDirection = Reflect(wanderDirection, axis);
        rb.velocity = Reflect(rb.velocity, axis);
    }
    /// <summary>
    /// Takes speed and accel as arguments so the freak-out can pass 50 and 100.
    /// </summary>
    protected void Wander(float speed, float accel)
    {
        Vector3 desiredVelocity = wanderDirection * speed;
        Debug.DrawLine(trans.position, trans.position + desiredVelocity);
        rb.velocity = Util.ConstantLerp(rb.velocity, desiredVelocity, accel * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Triangle lunge out and back peaking at meleeWait + meleeDuration/2; when it ends, the bot
    /// just resumes, with no queue to rejoin.
    /// </summary>
    protected void MeleeAttack()
    {
        float elapsed = Time.time - meleeTime;
        if (elapsed > meleeWait + meleeDuration)
        {
            isMeleeAttacking = false;
        }
        float amt = Mathf.Max(0, 1 - Mathf.Abs(elapsed - (meleeWait + meleeDuration * 0.5f)) * (2 / meleeDuration));
        rb.position = Vector3.Lerp(meleeLerp0, meleeLerp1, amt);
        rb.velocity = Vector3.zero;
    }

    protected void FixedUpdate()
    {
        if (GameManager.i.timeStopped)
        {
            rb.velocity = Vector3.zero;
            return;
        }
        UpdateTracking();

        // A freak-out blocks starting a melee, but a lunge already running finishes because the
        // isMeleeAttacking branch comes first.
        if (!freakingOut && !isMeleeAttacking && hasLOS && playerDist < meleeDist)
        {
            isMeleeAttacking = true;
            meleeTime = Time.time;
            normSwipe.Play();
            meleeLerp0 = trans.position;
            meleeLerp1 = PlayerController.i.transform.position;
        }
        if(isMeleeAttacking)
        {
            MeleeAttack();
        }
        else if(freakingOut)
        {
            Wander(50, 100);
        }
        else if(trackingPlayer)
        {
            Seek();
        }
        else
        {
            Wander(wanderSpeed, wanderAccel);
        }
    }

    /// <summary>
    /// A running melee strikes after its wind-up. During a freak-out, touching the player knocks
    /// them back and every collision bounces the heading; otherwise the bot bounces only while not
    /// tracking.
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
            player.Knockback(trans.position, knockback);
        }
        else if (freakingOut)
        {
            if (c.gameObject == player.gameObject && !GameManager.i.invincible)
            {
                normStrike.Play();
                player.Knockback(trans.position, knockback);
            }
            ReflectWander(c.contacts[0].normal);
        }
        else if (!trackingPlayer)
        {
            ReflectWander(c.contacts[0].normal);
        }
    }

    /// <summary>
    /// While freaking out, the bot faces its horizontal velocity even when tracking.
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
        else if (trackingPlayer && !freakingOut)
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
        
        float damp;
        // 0.001 closes 99.9% of the remaining turn per second, against 90% for 0.1.
        if (freakingOut)
            damp = 0.001f;
        else
            damp = 0.1f;

        Quaternion offset = Quaternion.Euler(z, 0, x);
        transform.rotation = 
            Quaternion.Lerp(offset * LookRotation(), transform.rotation,
            Mathf.Pow(damp, Time.deltaTime) );

        float dt = Time.time - meleeTime;
        if (0 < dt && dt < meleeDuration)
        {
            anim.CrossFade(attack.name, 0.1f);
        }
        else
        {
            anim.CrossFade(trackingPlayer ? tracking.name : idle.name, 0.3f);
        }
        // Backward while tracking, with normalizedTime clamped so a reversal starts moving at
        // once.
        helmet2head.speed = (trackingPlayer ? -1 : 1);
        helmet2head.normalizedTime = Mathf.Clamp01(helmet2head.normalizedTime);
    }

    protected void StopFreakOut()
    {
        freakingOut = false;
    }

    /// <summary>
    /// freakingOut is set before ResetWanderChange so the new repeat uses the 1 s period, and that
    /// period stays until a later reset. Cancelling first makes repeated hits extend the freak-out
    /// to 2 s after the latest one.
    /// </summary>
    protected void Hit()
    {
        WanderChange();
        freakingOut = true;
        ResetWanderChange();
        CancelInvoke("StopFreakOut");
        Invoke("StopFreakOut", 2);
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
    /// Stops mid-volley if a freak-out starts; even shots use the left muzzle.
    /// </summary>
    protected IEnumerator Repeater()
    {
        for(int i = 0; i < repeatFireCount; i++)
        {
            if (freakingOut)
                break;
            bool left = (i & 1) == 0;
            FireAt((left ? muzzleL : muzzleR).position
                , PlayerController.i.rb.position);
            anim.Play((left ? shootL : shootR).name);
            yield return new WaitForSeconds(repeatFireWait);
        }
    }
    public void Fire()
    {
        if (!freakingOut && trackingPlayer)
        {
            StartCoroutine(Repeater());
        }

    }

    protected void OnDisable()
    {
    }
}
