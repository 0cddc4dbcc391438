/*
 * Spawns normBot copies at point. Each round waits excreteDelay, ejects one bot along point's
 * local down at ejectSpeed and replays this object's animation. It then polls once per second
 * until that bot is destroyed, and stops after excreteCount rounds.
 */
using UnityEngine;
using System.Collections;

public class RoboExcretinator : Script
{
    public Transform point;
    public float ejectSpeed;
    public GameObject normBot;

    public int excreteCount = 3;
    public float excreteDelay = 5;

    public RoboExcretinator()
    {
    }

    protected void Start()
    {
        StartCoroutine("CheckExcrement");
    }

    protected void ExcreteRobot()
    {
        activeObject = Instantiate(normBot, point.position, point.rotation) as GameObject;
        activeObject.rigidbody.velocity = point.TransformDirection(Vector3.down * ejectSpeed);
        animation.Rewind();
        animation.Play();
    }
    protected GameObject activeObject;
    protected IEnumerator CheckExcrement()
    {
        for(int spawns = 0; spawns < excreteCount; spawns++)
        {
            yield return new WaitForSeconds(excreteDelay);
            ExcreteRobot();
            // A destroyed Unity object compares as false, so the loop ends once the spawned bot is
            // gone.
            while(activeObject)
                yield return new WaitForSeconds(1.0f);
        }
        activeObject = null;
    }
}
