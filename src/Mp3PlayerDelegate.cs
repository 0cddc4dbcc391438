/*
 * Shows the unlocked tracks and playback controls over a paused game, and turns GUI input into
 * playback through a per-frame comparison. RenderGUI fills the song list from UpdateTrackListing
 * and writes the clicked row into selectedSong. Update sees that selectedSong differs from
 * oldIndex, asks MusicManager to load and play that index, and turns autoMode off. The buttons and
 * PlayNextSong only change selectedSong or reset oldIndex, so the actual playback always starts in
 * the next Update. autoMode is static and shared by every instance, and Update starts the default
 * song when it goes from off to on.
 */
using UnityEngine;
using System.Collections;

public class Mp3PlayerDelegate : MainMenuDelegate
{
	public GUISkin mp3PlayerSkin;
	public Texture isPlaying;
	public Texture isLoading;
	public int currentSongIndex = -1;
	Vector2 scrollPosition;
	protected string[] songs;
	public Texture scrollBack;
	UnityEngine.Rect mp3PlayerGroup = new UnityEngine.Rect(0, 0, 1037, 881);
	UnityEngine.Rect buttonGroup = new UnityEngine.Rect(170, 515, 714, 365);
	UnityEngine.Rect playButton = new UnityEngine.Rect(124, 0, 133, 133);
	UnityEngine.Rect nextButton = new UnityEngine.Rect(270, 0, 110, 110);
	UnityEngine.Rect previousButton = new UnityEngine.Rect(0, 0, 110, 110);
	UnityEngine.Rect shuffleButton = new UnityEngine.Rect(215, 135, 118, 60);
	UnityEngine.Rect repeatButton = new UnityEngine.Rect(53, 135, 118, 60);
	UnityEngine.Rect muteButton = new UnityEngine.Rect(448, 148, 118, 65);
	UnityEngine.Rect autoToggleGroup = new UnityEngine.Rect(409, 0f, 296, 117);
	UnityEngine.Rect autoButton = new UnityEngine.Rect(93, 73f, 64, 26);
	public float autoOffsetSlide  = 10f;
	UnityEngine.Rect closeButton = new UnityEngine.Rect(820, 127, 86, 86);
	float autoToggleGroupHeight = 10;
	UnityEngine.Rect isPlayingRect = new UnityEngine.Rect(5, 1, 30, 30);
	UnityEngine.Rect isLoadingRect = new UnityEngine.Rect(2, 1, 35, 29);
	UnityEngine.Rect scrollWindow = new UnityEngine.Rect(156, 256, 666, 202);
	UnityEngine.Rect viewRect = new UnityEngine.Rect(0,0,637,240);
	UnityEngine.Rect nameColumn = new UnityEngine.Rect(0, 0, 669, 240);
	public float rowHeight = 32;
	/// <summary>
	/// selectedSong and oldIndex both start at -1, so nothing plays until a row is picked. Setting
	/// oldIndex to -1 later makes Update replay whatever selectedSong holds.
	/// </summary>
	int selectedSong = -1;
	int oldIndex = -1;
	public static bool autoMode = true;
	bool shuffle;
	bool repeatOne;
	UnityEngine.Rect scrollBackRect = new UnityEngine.Rect(795, 256, 28, 202);
	bool prevAutoMode;
	
	IEnumerator Start()
	{
		// Start runs as a coroutine and waits one frame before it builds the list and registers
		// with MainMenu. prevAutoMode is captured last, so Update's off-to-on check begins from
		// the current static value.
		yield return 0;
		UpdateTrackListing();
		SingletonScript<MainMenu>.i.mp3Delegate = this;
		prevAutoMode = autoMode;
	}

	public void UpdateTrackListing()
	{
		// GetAvailableTracks holds only the unlocked tracks, so every entry is filled and each row's
		// index is the track's index there, as LoadFromURLAndPlay, IsPlaying and IsLoading take it.
		songs = new string[MusicManager.GetAvailableTracks().Length];
		
		int index = 0;
		foreach (MusicManager.Song song in MusicManager.GetAvailableTracks())
		{
			if (song.IsAvailable())
			{
				songs[index] = song.GetDisplayName();
				index++;
			}
		}
		
		// The grid and the scroll content grow together, so the scroll view covers exactly the
		// rows. For example, 6 songs × 32 = 192, which fits inside the 202-high scroll window, so
		// no scrolling is needed.
		float songsHeight = rowHeight * songs.Length;
		nameColumn.height = songsHeight;
		viewRect.height = songsHeight;
	}

	public override void WillAppear ()
	{
		SingletonScript<GameManager>.i.PauseOn ();
	}

	public override void WillDisappear ()
	{
		SingletonScript<GameManager>.i.PauseOff ();
	}

	public override void RenderGUI(UnityEngine.Rect clipRect)
	{
		GUI.skin  = mp3PlayerSkin;
		
		GUI.Box(new UnityEngine.Rect(0, 0, 1920, 1200), string.Empty, "blackfade");
		
		// RenderGUI can run before Start's delayed UpdateTrackListing, so the list is built here
		// on demand.
		if (songs == null)
		{
			UpdateTrackListing();
		}
		
		ScaleGUIToHeight();
		
		GUI.BeginGroup(CenterRect(mp3PlayerGroup), string.Empty, "mp3Background");
		
		if(songs.Length > 4) { GUI.DrawTexture(scrollBackRect, scrollBack); } // Draw Arrows if there are more than 4 songs
		scrollPosition = GUI.BeginScrollView(scrollWindow, scrollPosition, viewRect);
		// The grid has one column, so the returned index is the row index. Update compares it with
		// oldIndex to start playback.
		selectedSong = GUI.SelectionGrid(nameColumn, selectedSong, songs, 1, new GUIStyle(mp3PlayerSkin.GetStyle("songSelect")));
		
		// Status icons are drawn over the grid in groups offset by rowHeight * i. For example, row
		// 2 starts at y 64.
		for (int i = 0; i < songs.Length; i++)
		{
			if(SingletonScript<MusicManager>.i.IsPlaying(i))
			{
				GUI.BeginGroup(new UnityEngine.Rect(viewRect.x, rowHeight * i, viewRect.width, rowHeight));
				GUI.DrawTexture(isPlayingRect, isPlaying);
				GUI.EndGroup();
			}
			else if(SingletonScript<MusicManager>.i.IsLoading(i))
			{
				GUI.BeginGroup(new UnityEngine.Rect(viewRect.x, rowHeight * i, scrollWindow.width, rowHeight));
					GUI.Label (new UnityEngine.Rect(nameColumn.x, nameColumn.y, scrollWindow.width, rowHeight-1) , Localize.Get ("[LOADING]"), "loading");
					GUI.DrawTexture(isLoadingRect, isLoading);
				GUI.EndGroup();
			}
		}
		GUI.EndScrollView();
		
		GUI.BeginGroup(buttonGroup);
			// The play toggle reads and writes MusicManager's isPaused directly.
			SingletonScript<MusicManager>.i.isPaused = GUI.Toggle(playButton, SingletonScript<MusicManager>.i.isPaused, string.Empty, "play");
			if (GUI.Button(nextButton, string.Empty, "next"))
			{
				PlayNextSong();
			}
			if (GUI.Button(previousButton, string.Empty, "previous") && songs.Length > 0)
			{
				// Adding songs.Length before the modulo keeps the result non-negative, e.g. (0 - 1
				// + 5) % 5 = 4 wraps to the last song; no selection yet (-1) counts as 0. Changing
				// selectedSong makes Update start that track.
				selectedSong = (Mathf.Max(selectedSong, 0) - 1 + songs.Length) % songs.Length;
			}
			shuffle = GUI.Toggle(shuffleButton, shuffle, string.Empty, "shuffle");
			
			repeatOne = GUI.Toggle(repeatButton, repeatOne, string.Empty, "repeat");
		
			AudioManager.isSoundOff = GUIx.ToggleShadow (muteButton, AudioManager.isSoundOff, string.Empty, "mute" );
			
			GUI.BeginGroup (autoToggleGroup);
				GUIx.LabelShadow (new UnityEngine.Rect (0, autoToggleGroupHeight, autoToggleGroup.width, autoToggleGroup.height), Localize.Get("Bonus Music Player"), "autoPlate");
				autoButton.width = 64;
				autoButton.height = 26;
				float knobX = autoButton.x;
				// The knob is shifted only for this draw and restored after the button. Without
				// the restore, autoOffsetSlide would add up on every frame that auto mode is off.
				if (!autoMode)
				{
					autoButton.x += autoOffsetSlide;
				}
				GUI.Label (autoButton,string.Empty, "autoSliderThing");
				// The invisible button covers the whole plate, so a click anywhere on it flips
				// autoMode. Turning it on makes the next Update call PlayDefaultSong.
				if (GUI.Button (new UnityEngine.Rect (0, 0, autoToggleGroup.width, autoToggleGroup.height),string.Empty, "invisible"))
				{
					autoMode = !autoMode;
				}
				autoButton.x = knobX;
			GUI.EndGroup();
		
		// This closes buttonGroup. The close button below is placed in mp3PlayerGroup coordinates,
		// and the final EndGroup closes mp3PlayerGroup.
		GUI.EndGroup();
		if (GUI.Button (closeButton, string.Empty, "close"))
		{
			SingletonScript<MainMenu>.i.ReturnToPreviousDelegate ();
		}
		GUI.EndGroup();
	}
	
	public void Update ()
	{
		// This is edge detection against last frame's value, so the default song starts once per
		// switch to auto, not every frame.
		if (!prevAutoMode && autoMode)
		{
			SingletonScript<MusicManager>.i.PlayDefaultSong();
		}
		// Every change of selectedSong, including those made by PlayNextSong and the previous
		// button, starts that track and leaves auto mode.
		if (oldIndex != selectedSong)
		{
			Debug.Log("Selected song to start playing is index: " + selectedSong);
			SingletonScript<MusicManager>.i.isPaused = false;
			SingletonScript<MusicManager>.i.LoadFromURLAndPlay(selectedSong);
			oldIndex = selectedSong;
			autoMode = false;
			
		}
		prevAutoMode = autoMode;
	}
	
	public void PlayNextSong()
	{
		// With no unlocked tracks, playback falls back to the default song in auto mode.
		if (songs.Length == 0)
		{
			autoMode = true;
			SingletonScript<MusicManager>.i.PlayDefaultSong();
			return;
		}
		if (repeatOne)
		{
			// Leaving selectedSong alone and clearing oldIndex makes Update load the same index
			// again.
			oldIndex = - 1; // To reload the song to repeat it
			return;	// Don't go to the next track!
		}
	
		if (shuffle)
		{
			// This adds a random offset from 0 to Length, taken modulo Length, so the same song
			// can come up again. For example, with 5 songs, index 3 and Random.value 0.5 give (3 +
			// 2 + 5) % 5 = 0.
			selectedSong = (selectedSong + (int)(UnityEngine.Random.value * songs.Length) + songs.Length) % songs.Length;
			oldIndex = -1;
		}
		else
		{
			// The index wraps at the end of the list: index 4 of 5 gives 0, and no selection (-1)
			// gives 0.
			selectedSong = (selectedSong + 1 + songs.Length) % songs.Length;
			oldIndex = -1;
		}
	}
	
}
