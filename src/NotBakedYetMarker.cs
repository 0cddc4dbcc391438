/*
 * Shows a warning message, half a second after scene start, that the level has not been baked.
 */
using UnityEngine;
using System.Collections;
public class NotBakedYetMarker : Script
{
	public void Start()
	{
		StartCoroutine(Test());
	}
	IEnumerator Test()
	{
		yield return new WaitForSeconds(0.5f);
		Messager.Message("You are running in an unbaked level. Alt dimension won't work until you choose PF/Bake from the menu.");
	}
}
