/*
 * Shows queued on-screen messages one at a time through the Dialog base's activate and deactivate
 * cycle. The static calls reach the single instance in the scene. Adding to an empty queue
 * activates the dialog, and OnActivated starts a coroutine that deactivates after 3 s, after 2 s
 * when more messages wait, or at once when a forced message arrives. OnDeactivated drops the shown
 * message, or replaces the whole queue with the forced one, and reactivates while any remain.
 * OnDraw always shows the head of the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Messager : Dialog 
{
	
	private static Messager s_Instance = null;

	private List<string> messages;
	public Rect oneLineBoxRect = new Rect(0, 700, 900, 300);
	public Rect twoLineBoxRect = new Rect(148, 75, 473, 105);

	static public Messager instance
	{
	  // OnEnable and OnDisable keep the cache current. When it is empty, FindObjectOfType is used,
	  // and if that finds nothing a log is written and null is returned.
	  get { if (s_Instance == null)
	  {
	    s_Instance = (Messager) FindObjectOfType(typeof(Messager));
	    if (s_Instance == null) {
	      Debug.Log("Error: There needs to be exactly one Messager in the scene.");
	    }
	  }
	  return s_Instance; }
	}
	
	void OnDisable() 
	{
	    s_Instance = null;
	}
	
	void OnEnable() 
	{
	    s_Instance = this;
	}
	
	public static void Message(string message)
	{
		instance.AddMessage(message);
	}
	
	public static void Message(string message, bool force)
	{
		instance.AddMessage(message, force);
	}
	
	public static void MessageIfUnique(string message)
	{
		instance.AddMessageIfUnique(message);
	}
	
	public static bool IsMessaging
	{
		// Counts the message now on screen too, so this stays true until the last one is
		// dismissed.
		get { return instance.messages != null && instance.messages.Count > 0;}
	}
	
	public static void Dismiss(float inTime)
	{
		instance.Invoke("Deactivate", inTime);
	}
	
	protected override void OnStart()
	{
	    messages = new List<string>();
		windowRect = twoLineBoxRect;
		
		activateDuration = 0.25f;
		deactivateDuration = 0.25f;
		
		if (testMessage)
		{
			StartCoroutine(Test());
		}
	}
	
	public bool testMessage = true;
	IEnumerator Test()
	{
		yield return new WaitForSeconds(0.5f);
		Message(Localize.Get("You already had this song, but press enter to open the Bonus Music Player!"));
	}
	
	private void AddMessage(string message)
	{
		Debug.Log("Add message: " + message);
		messages.Add(message);
		// Only the first message activates. Later ones wait, because OnDeactivated reactivates
		// while the queue is not empty.
		if (messages.Count == 1)
		{
			Activate();
		}
	}
	
	private void AddMessageIfUnique(string newMessage)
	{
		bool match = false;
		// Checks every queued message, including the one on screen, so repeating the current text
		// adds nothing.
		foreach(string message in messages)
		{
			if (message == newMessage)
			{
				match = true;
				break;
			}
		}
		if (!match)
		{
			AddMessage(newMessage);
		}
	}
	
	private void AddMessage(string message, bool force)
	{
		// Forcing into an empty queue is an ordinary add. Otherwise the forcing flag ends the
		// current display, and OnDeactivated then empties the queue and keeps only this message. A
		// second forced message before that point overwrites the first.
		if (force && messages.Count > 0)
		{
			forcing = true;
			messageToForce = message;
		}
		else
		{
			AddMessage(message);
		}
	}
	
	protected override void OnActivated()
	{
		StartCoroutine("HandleActivated");
	}
	
	protected override void OnDeactivated()
	{
		// Resetting the timer gives the next message its full display time.
		activeTimer = 0;
		StopCoroutine("HandleActivated");
		if (forcing)
		{
			messages.Clear();
			messages.Add(messageToForce);
			forcing = false;
		}
		else if (messages.Count > 0)
		{
			messages.RemoveAt(0);
		}
		if (messages.Count > 0)
		{
			Activate();
		}
	}
	
	private float activeTimer = 0;
	
	private bool forcing = false;
	private string messageToForce = string.Empty;

	IEnumerator HandleActivated()
	{
		bool done = false;
		while(!done)
		{
			activeTimer += Time.deltaTime;
			// For example, with three messages queued, the first two show about 2 s each and the
			// last one up to 3 s. The timer sums deltaTime once per frame.
			if (messages.Count > 1 && activeTimer > 2.0f)
			{
				done = true;
			}
			if (activeTimer > 3.0f)
			{
				done = true;
			}
			if (forcing)
			{
				done = true;
			}
			
			yield return 0;
		}
		
		Deactivate();
	}
	
	protected override void OnDraw()
	{
		if (messages.Count > 0)
		{
			// Text containing a newline takes the two-line drawing path.
			if (messages[0].Contains("\n"))
			{
				DrawTwoLineMessageBox(messages[0]);
			}
			else
			{
				DrawOneLineMessageBox(messages[0]);
			}
		}
	}
	
	private void DrawOneLineMessageBox(string message)
	{
		MainMenuDelegate.ScaleGUIToHeight();
		
		GUIx.LabelShadow(MainMenuDelegate.CenterHorizontally(oneLineBoxRect), message, "subtitle");
	}
	
	private void DrawTwoLineMessageBox(string message)
	{
		MainMenuDelegate.ScaleGUIToHeight();
		
		GUIx.LabelShadow(MainMenuDelegate.CenterHorizontally(twoLineBoxRect), message, "subtitle");
	}
	
}
