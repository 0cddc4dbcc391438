/*
 * On collision with the player, plays the optional sound at the first contact point and knocks the
 * player back from there by amount.
 */
using UnityEngine;
public class KnockbackFromContactPoint : Script
{
	public AudioClip sound;
	public float amount = 1f;
	void OnCollisionEnter(Collision collision)
	{
		var player = SingletonScript<PlayerController>.i;
		if(collision.gameObject==player.gameObject)
		{
			var p = collision.contacts[0].point;
			if(sound)
				AudioSource.PlayClipAtPoint(sound, p);
			player.Knockback(p, amount);
		}
	}
}
