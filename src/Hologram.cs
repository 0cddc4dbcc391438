/*
 * Queues and shows hologram dialog messages one at a time, each with a character portrait, text
 * and an optional voice-over. HologramMessage lazily fetches and caches its localized text and
 * voice clip, and estimates a display duration. Message adds to the queue and activates the dialog
 * only when the queue was empty. Activation plays the head message and schedules Deactivate after
 * its duration. Deactivation removes the head, fires its toggle and, if more messages remain,
 * reactivates after the removed message's delay. Interrupt empties the queue at once but still
 * fires every pending toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HologramMessage
{
	public string messageKey;
	public HologramCharacter character; 
	public ToggleableScript toggle;
	public int toggleTag;
	public float padding;
    public float delay;
	
	string _text;
	/// <summary>
	/// The flag lets a null voice-over be cached too, so a missing clip is not looked up again.
	/// </summary>
	bool _voiceOverLoaded = false;
	AudioClip _voiceOver;

	/// <summary>
	/// Does nothing when no toggle is set; otherwise it passes only this message's toggle and tag
	/// to ToggleableScript.ToggleOn.
	/// </summary>
	public void Toggle()
	{
		if (toggle)
		{
			ToggleableScript.ToggleOn(new ToggleableScript[] { toggle }, toggleTag, false);			
		}
	}
	
	public string text
	{
		get
		{
			if (_text==null)
			{
				_text = Localize.Get(messageKey);
			}
			return _text;
		}
	}
	
	public AudioClip voiceOver
	{
		get
		{
			if (!_voiceOverLoaded)
			{
				_voiceOver = AudioManager.i.GetVoiceOver(messageKey);
				_voiceOverLoaded = true;
			}
			return _voiceOver;
		}
	}
	
    /// <summary>
    /// For example, 40 characters of text with padding 1 and no voice clip gives 40 * 0.065 + 1 =
    /// 3.6 seconds.
    /// </summary>
    public float duration
    {
        get
        {
            AudioClip a = voiceOver;
            if (a!=null && a.length > 0) 
            {	
                return a.length + padding;
            } else
            {
                //Time to read in seconds = 0.065 * number of characters + padding in seconds;//
                return text.Length* .065f+padding;
            }
        }
    }
}

public class Hologram : Dialog
{		
	public Material hologramMaterial;
	public Texture[] characters;
	public Rect textRect = new Rect(0,700,900,300);
	public Rect closeRect = new Rect(800,700,100,30);
	
	List<HologramMessage> messages = new List<HologramMessage>();
        
    public float holoScale = 1.0f;
    public float messageScale = 1.0f;
    public AudioSource source;
	#region Singleton
		
    static Hologram s_Instance = null;

    /// <summary>
    /// Looked up lazily with FindObjectOfType; OnEnable and OnDisable keep the cached instance in
    /// step with the active component.
    /// </summary>
    public static Hologram instance {
        get {
            if (s_Instance == null) {
                s_Instance = GameObject.FindObjectOfType(typeof(Hologram)) as Hologram;
                if (s_Instance == null)
                Debug.Log ("Error: There needs to be exactly one HologramMessage in the scene.");
            }
            return s_Instance;
        }
    }

    void OnDisable()
    {
        s_Instance = null;
    }

    void OnEnable() {
        s_Instance = this;
    }
	
	#endregion
	 
	/// <summary>
	/// Stays true during the delay gap between queued messages, because the queue is not empty
	/// then.
	/// </summary>
	public static bool IsMessaging {
		get {
			return instance.messages != null && instance.messages.Count > 0;
		}
	}

    public static void Dismiss(float inTime)
    {
        instance.Invoke("Deactivate", inTime);
    }

    protected void Start()
    {
        // Copies the material so that setting mainTexture per portrait does not change the shared
        // asset.
        hologramMaterial = new Material(hologramMaterial);
    }

    protected override void OnStart()
    {
        windowRect = textRect;
		//Can't get this to work correctly in the Unity editor, so I'm overwriting it as a default.
        activateDuration = .25f;
        deactivateDuration = .25f;
    }

    public static void Interrupt()
    {
        instance._Interrupt();
    }

    /// <summary>
    /// The queue is copied before it is cleared, so every pending message's toggle still fires even
    /// though none of them is shown. CancelInvoke drops any scheduled Deactivate or Activate.
    /// </summary>
    protected void _Interrupt()
    {
        List<HologramMessage> ms = new List<HologramMessage>(messages);
        messages.Clear();
        CancelInvoke();
        source.Stop();

        foreach (HologramMessage m in ms)
        {
            m.Toggle();
        }
    }

    public static void Message(HologramMessage message)
	{
        instance.AddMessage(message);
	}

    protected void AddMessage(HologramMessage message)
    {
        messages.Add(message);
        // Only the first message in an empty queue starts playback; later ones wait for
        // OnDeactivated to advance the queue.
        if (messages.Count == 1)
        {
            if (!on)
            {
                Activate();
            } else
            {
                PlayMessage();
            }
        }
    }

    protected void PlayMessage()
    {
        Invoke("Deactivate", messages[0].duration);
        source.clip = AudioManager.i.GetVoiceOver(messages[0].messageKey);
        source.Play();
    }

    protected override void OnActivated()
    {
        PlayMessage();
    }

    /// <summary>
    /// CancelInvoke removes a Deactivate still pending from PlayMessage when the dialog closes by
    /// another route.
    /// </summary>
    protected override void OnDeactivated()
    {
        CancelInvoke();
        float delay = 0;
        if (messages.Count > 0)
        {
            HologramMessage m = messages[0];
            delay = m.delay;
            messages.RemoveAt(0);
            m.Toggle();
        }

        if (messages.Count > 0)
        {
            Invoke("Activate", delay);
        }
    }

    protected override void OnDraw() 
    {
        if (messages.Count>0)
        {
            HologramMessage hm = messages[0];
            DrawMessageBox(hm.text, hm.character);
        }
    }

    void DrawHologram(Rect rect, Texture texture)
    { 
        hologramMaterial.mainTexture = texture;
        hologramMaterial.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.TexCoord2(0, 1); GL.Vertex3(rect.xMin, rect.yMin, 0);
        GL.TexCoord2(1, 1); GL.Vertex3(rect.xMax, rect.yMin, 0);
        GL.TexCoord2(1, 0); GL.Vertex3(rect.xMax, rect.yMax, 0);
        GL.TexCoord2(0, 0); GL.Vertex3(rect.xMin, rect.yMax, 0);
        GL.End();
    }
	 
	void DrawMessageBox(string message, HologramCharacter character)
	{
		float ScaleFactor = MainMenuDelegate.ScaleGUIToHeight();
		// The portrait is chosen by the enum value of the character, and it is placed at the
		// bottom-right of the scaled GUI space.
		Texture hologram = characters[(int)character];
        float hologramWidth = hologram.width*holoScale;
        float hologramHeight = hologram.height*holoScale;
		Rect r = new Rect(Screen.width/ScaleFactor - hologramWidth, MainMenuDelegate.baseHeight - hologramHeight,
            hologramWidth,hologramHeight);
		DrawHologram(r,hologram); 

        GUI.matrix = GUI.matrix*Matrix4x4.Scale(messageScale* Vector3.one);
        GUIStyle s = GUI.skin.GetStyle("hologram");
        Rect tr = textRect;

        RectOffset ro = s.margin;

        // The box grows taller than textRect when the wrapped text needs more height, measured at
        // the width inside the style margins.
        float lw = tr.width-ro.left-ro.right;
        float lh = GUI.skin.label.CalcHeight(new GUIContent(message),lw)+ro.top+ro.bottom;
        tr.height = Mathf.Max(lh,textRect.height);
        GUI.color = new Color(1,1,1,0.5f);
        GUI.Box(ro.Add(tr),string.Empty,s);        

        GUI.color = Color.white;
        // The close button interrupts the whole queue, not just the current message.
        if (GUI.Button(closeRect,string.Empty))
        {
            Interrupt();
        }
        GUI.Label(tr,message,GUI.skin.label);
	}
}
