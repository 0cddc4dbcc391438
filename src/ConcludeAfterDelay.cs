/*
 * After delay seconds, sends Conclude to every component on this object that has a Conclude
 * method.
 */
using UnityEngine;

public class ConcludeAfterDelay : Script {
	public float delay = 10f;
		
	protected void Start () {
		Invoke ("InvokeConclude", delay);
	}
	
	protected void InvokeConclude () {
		SendMessage ("Conclude", SendMessageOptions.DontRequireReceiver);
	}
	
}
