/*
 * Kills the player on contact, or makes any other Hittable explode and destroys it; collisions
 * take the same path as triggers.
 */
using UnityEngine;

public class DeathTrigger : Script
{
	private void OnTriggerEnter(Collider c)
	{
		if(PlayerController.IsPlayer(c.gameObject))
			SingletonScript<GameManager>.i.PlayerDies();
		else
		{
			Hittable h = GetComponentFrom<Hittable>(c.gameObject);
			if(h)
			{
				Debug.Log("Entered death trigger: "+c.name);
				h.Explode();
				Destroy(c.gameObject);
			}
		}
	}
	
	private void OnCollisionEnter(Collision c)
	{ OnTriggerEnter(c.collider); }
}
