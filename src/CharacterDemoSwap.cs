/*
 * Shows one of the toggles objects at a time. Start activates the first, the arrow keys step
 * through them with wraparound, and OnGUI draws a help box.
 */
using UnityEngine;

public class CharacterDemoSwap : Script
{
    public GameObject[] toggles;
    private int current;

    public void Start ()
    {
    	current = 0;
    	foreach (GameObject o in toggles) // Only make the first
    		o.gameObject.SetActiveRecursively(false); // character active.
    	toggles[current].SetActiveRecursively(true);
    }
    
	public void Update()
	{
		if(Input.GetKeyDown (KeyCode.RightArrow)) // Switch characters:
			current -=1;
		else if(Input.GetKeyDown (KeyCode.LeftArrow))
			current +=1;
		else
			return;

		// Adding Length keeps the index non-negative: with 3 toggles, -1 becomes (-1+3)%3 = 2.
		current = (current+toggles.Length)%toggles.Length;

    	foreach (GameObject o in toggles)
    		o.gameObject.SetActiveRecursively(false);
    	toggles[current].SetActiveRecursively(true);
	}
	
	private void OnGUI()
	{
		Rect rectTitle = new Rect(10,10, 200, 60);
		GUI.Box (rectTitle, "Character Demos");
		GUI.Label (new Rect(12, 27, 180, 20), "Up/Down: Change animation");
		GUI.Label (new Rect(12, 42, 180, 20), "Left/Right: Change character");
	}
}
