/*
 * Subtitles, on the main camera. Message queues lines (HologramMessage) that show one at a time for
 * their duration, with their voice-over, as Hologram's queue does: after each line its toggle
 * fires, and the next waits for that line's delay. Franimation's SetSubtitle and SetLargeSubtitle
 * messages set a line directly, shown while no queued line is. OnGUI draws the line now showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Subtitle : Script
{
	public GUISkin skin;
	public Rect subtitleRect = new Rect(0, 830, 1200, 130);
	public string subtitleStyle = "subtitle";
	// A large line is the same style drawn this much bigger, about the rect's centre.
	public float largeScale = 1.5f;

	List<HologramMessage> messages = new List<HologramMessage>();
	// Whether messages[0] is showing, when it ends, and when a waiting one may start.
	bool playing = false;
	float endTime;
	float nextTime;
	AudioClip voice;

	// The line set by SetSubtitle or SetLargeSubtitle.
	string line = string.Empty;
	bool large = false;

	static Subtitle s_Instance;

	/// <summary>
	/// The scene's Subtitle; one is added to the main camera (or a new object) if there is none.
	/// </summary>
	public static Subtitle instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = (Subtitle)FindObjectOfType(typeof(Subtitle));
				if (s_Instance == null)
				{
					GameObject go = Camera.main != null ? Camera.main.gameObject : new GameObject("Subtitle");
					s_Instance = go.AddComponent<Subtitle>();
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// True while a line shows or waits, so callers can wait for the queue to finish.
	/// </summary>
	public static bool IsMessaging
	{
		get { return instance.messages.Count > 0; }
	}

	public static void Message(HologramMessage message)
	{
		Subtitle s = instance;
		s.messages.Add(message);
		if (s.messages.Count == 1)
		{
			s.PlayFirst();
		}
	}

	/// <summary>
	/// Drops every queued line and stops the voice; the dropped lines' toggles still fire, after
	/// the queue is cleared, as Hologram.Interrupt does.
	/// </summary>
	public static void Interrupt()
	{
		Subtitle s = instance;
		List<HologramMessage> dropped = new List<HologramMessage>(s.messages);
		s.messages.Clear();
		if (s.playing && s.voice != null && AudioManager.i != null)
		{
			AudioManager.i.StopNow();
		}
		s.playing = false;
		s.voice = null;
		foreach (HologramMessage m in dropped)
		{
			m.Toggle();
		}
	}

	void PlayFirst()
	{
		HologramMessage m = messages[0];
		playing = true;
		endTime = Time.time + m.duration;
		voice = m.voiceOver;
		if (voice != null && AudioManager.i != null)
		{
			AudioManager.i.PlayFor(voice, voice.length, true);
		}
	}

	void Update()
	{
		if (messages.Count == 0) return;
		if (!playing)
		{
			if (Time.time >= nextTime) PlayFirst();
			return;
		}
		if (Time.time < endTime) return;
		HologramMessage done = messages[0];
		messages.RemoveAt(0);
		playing = false;
		voice = null;
		nextTime = Time.time + done.delay;
		done.Toggle();
	}

	public void SetSubtitle(string subtitle)
	{
		line = Localize.Get(subtitle);
		large = false;
	}

	public void SetLargeSubtitle(string subtitle)
	{
		line = Localize.Get(subtitle);
		large = true;
	}

	void OnGUI()
	{
		bool queued = playing && messages.Count > 0;
		string text = queued ? messages[0].text : line;
		if (string.IsNullOrEmpty(text)) return;
		if (skin != null) GUI.skin = skin;
		MainMenuDelegate.ScaleGUIToHeight();
		Rect r = MainMenuDelegate.CenterHorizontally(subtitleRect);
		if (large && !queued)
		{
			GUI.matrix *= Matrix4x4x.ScaleAtOrigin(Rectx.GetCenter(r), Vector3.one * largeScale);
		}
		GUIx.LabelShadow(r, text, subtitleStyle);
	}
}
