/*
 * Once moving is set, glides from the start position to the start plus endPosition over timeToLerp
 * seconds; otherwise it uses the base pose and holds still.
 */
using UnityEngine;

public class MoveWhenActivated : MovingPlatform
{

    public Vector3 endPosition;
    private Vector3 startPosition;

    private bool moving = false;
    private float currentTime = 0.0f;
    public float timeToLerp = 3.0f;

    protected void Start()
    {
        startPosition = transform.position;
    }

    void Activate()
    {
        moving = true;
    }

    void Update()
    {

        if (moving == true)
        {
            currentTime += Time.deltaTime;
        }
    }

    protected override Vector3 currentPosition
    {
        // endPosition is an offset; Vector3.Lerp clamps, so the platform stays at the offset once
        // timeToLerp has passed.
        get { return moving ? Vector3.Lerp(startPosition, startPosition + endPosition, currentTime / timeToLerp) : base.currentPosition; }
    }
}
