/*
 * Scales this object by input and widens its child trails to match.
 */
using UnityEngine;

public class BulletScaler : Script
{
	public float input = 1;
	
	void Start()
	{
		transform.localScale*=input;

		TrailRenderer[] rs = GetComponentsInChildrenFrom<TrailRenderer>(gameObject);
		if(input>1) foreach(TrailRenderer r in rs) {
			// Above 1, only a fifth of the growth is applied: input 3 turns width 1 into 1.4.
			r.startWidth=r.startWidth*input*1/5f + r.startWidth*4/5f;  // Do it teh silly way for now.
			r.endWidth=r.endWidth*input*1/5f + r.endWidth*4/5f;
		}
		else foreach(TrailRenderer r in rs) {
			r.startWidth=r.startWidth*input;
			r.endWidth=r.endWidth*input;
		}
	}
}
