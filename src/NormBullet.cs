/*
 * Destroys the bullet on any collision and knocks back a non-invincible Player-tagged target from
 * the bullet's position.
 */
using UnityEngine;

public class NormBullet : Script
{
    public float knockbackMultiplier = 1;
    public void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
        Collider c = collision.collider;
        if (c.tag == "Player" && !GameManager.i.invincible)
        {
            PlayerController.i.Knockback(transform.position, 1.8f * knockbackMultiplier);
        }
    }
}
