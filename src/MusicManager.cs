/*
 * Plays music on two AudioSources and handles crossfades between songs, timed ducking, pausing and
 * unlockable songs streamed from a URL. Play swaps current and waiting, starts the new clip on
 * current and stamps lastUpdate. Update then ramps current up and waiting down over fadeTime,
 * scaled by the ducking factor and masterMusicVolume. The Song table is built lazily from Localize
 * names and URLs, and it is rebuilt when Localize calls CreateFreshSongBundle. The object survives
 * scene loads, and its first Update after enabling plays the level's or menu's default song.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MusicManager : SingletonScript<MusicManager> 
{
	private Song[] songBundles;
	
	public float fadeTime = 1.5f;
	
	public AudioSource current;
	public AudioSource waiting;
	private float lastUpdate;
	
	private float duckingEndTime;
	private float duckingStartTime;
	public float duckingVolume = 0.05f;
	public float duckingTransitionTime = 0.4f;
	
	public float masterMusicVolume = 0.5f;
	
	/// <summary>
	/// Builds the table on first use. Indices given to LoadFromURLAndPlay, IsPlaying and IsLoading
	/// refer to this filtered array, so they shift as more songs are unlocked.
	/// </summary>
	static public Song[] GetAvailableTracks()
	{
		if (i.songBundles == null)
		{
			i.CreateSongBundle();
		}
		return System.Array.FindAll<Song>(i.songBundles, IsAvailable);
	}
	
	static public bool IsAvailable(Song s)
	{
		return s.IsAvailable();
	}

	public void CreateFreshSongBundle()
	{
		// Clearing first is required, because CreateSongBundle returns early whenever a table
		// exists.
		i.songBundles = null;
		CreateSongBundle();
	}
	
	public void CreateSongBundle()
	{
		if (i.songBundles != null)
		{
			return;
		}
		
		// The constructor uses the third argument for both URL and name: "3" gives
		// MusicDirectoryURL + "3.ogg" and Localize.Get("Song3"). The first argument is not read.
		// The fourth ties the song to a level for unlocking.
		songBundles = new Song[]
		{ 	//name, length, part/direct url / aka number, "level that this level can be played in
			new Song("Song1", "1:12", "1", "Baked 0 Tutorial"),
			new Song("Song2", "1:12", "2", "Baked 1"),
			new Song("Song3", "1:12", "3", "Baked 2"),
			new Song("Song4", "1:12", "4", "Baked 3"),
			new Song("Song5", "1:12", "5", "Baked 4"),
			new Song("Song6", "1:12", "6", "Baked 5"),
			new Song("Song7", "1:12", "7", "Baked 6"),
			new Song("Song8", "1:12", "8", "Baked 7"),
			new Song("Song9", "1:12", "9", "Baked 8"),
			new Song("Song10", "1:12", "10", "Baked 9"),
			new Song("Song11", "1:12", "11", "Baked 10"),
			new Song("Song12", "1:12", "12", "Baked 11"),			
			new Song("Song13", "1:12", "13", "Baked 12"),
		};
	}
	
	public void LoadFromURLAndPlay(int index)
	{
		Song song = GetAvailableTracks()[index];
		Debug.Log("Load from url and play: " + song.name);
		StartCoroutine(song.streamPlay());
	}
	
	public bool IsPlaying(int index)
	{
		if (index >= GetAvailableTracks().Length)
		{
			UpdateTrackListing();
			return false;
		}
		return GetAvailableTracks()[index].isPlaying;
	}
	
	public bool IsLoading(int index)
	{
		if (index >= GetAvailableTracks().Length)
		{
			UpdateTrackListing();
			return false;
		}
		return GetAvailableTracks()[index].isLoading;
	}

    public void DuckFor(float time)
    {
    	Debug.Log("Ducking started for : "  + time);
    	duckingEndTime = Time.time + time;
		duckingStartTime = Time.time;
    }
    
    public void EndDucking()
    {
    	// With the end set to now, the falling term in Update is already zero, so full volume
    	// returns at once rather than over a transition.
    	duckingEndTime = Time.time;
    }
	
	public void Start()
	{
		current.priority = 0;
		waiting.priority = 0;
		current.volume = masterMusicVolume;
		waiting.volume = masterMusicVolume;
		// Looping is off so Update can see a song reach its end.
		current.loop = false;
		waiting.loop = false;
		
		CreateSongBundle();
	}
	
	public void OnEnable()
	{
		// Clearing hasStarted makes the next Update play the default song again. Registering with
		// Localize.list lets Localize trigger a rebuild of the table.
		hasStarted = false;
		Localize.list.Add(CreateFreshSongBundle);
	}
	
	public void OnDisable()
	{
		Localize.list.Remove(CreateFreshSongBundle);
	}
	
	public void Awake()
	{
		hasStarted = false;
		// Keeps the sources and song table across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	public void ActualStart()
    {
		PlayDefaultSong();
	}
	
	public void PlayDefaultSong()
	{
		if (Application.isEditor && muteInEditor)
		{
			Debug.Log("Default song is muted in editor. You can turn this off if you want.");
			return;
		}
		// A level's music takes precedence over the menu song.
		if (LevelManager.i != null)
		{
			PlayDefaultSong(LevelManager.i.defaultMusic);
		}
		else if (MenuSong.i != null)
		{
			PlayDefaultSong(MenuSong.i.menuSong);
		}
	}
	
	public void PlayDefaultSong(AudioClip newSong)
	{
		// In auto mode the default song plays and loops. Otherwise it is left alone, so the track
		// the player chose keeps going.
		if (Mp3PlayerDelegate.autoMode)
		{
			Play(newSong);
			current.playOnAwake = true;
			current.loop = true;
		}
		else
		{
			Debug.Log("Not auto, not playing new song.");
		}
	}
	
	public void Play(AudioClip newSong)
	{
		if (current == null || waiting == null)
		{
			Debug.LogError("Missing audio source for playing songs!");
			return;
		}
		
		// Asking for the clip already playing does nothing, so repeat calls neither restart it nor
		// fade again.
		if (current.clip != newSong)
		{
			if (current.clip != null)
			{
				Debug.Log("Switching song to " + newSong.name + " from " + current.clip.name);
			}
			else
			{
				Debug.Log("Switching song to " + newSong.name + " from null");
			}
			// Swapping the sources keeps the old song playing on waiting while Update fades it
			// out.
			AudioSource temp = waiting;
			
			waiting = current;
			current = temp;
			
			current.loop = false;
			waiting.loop = false;
			current.bypassEffects = true;
			waiting.bypassEffects = true;
			
			current.clip = newSong;
			current.Stop();
			current.Play();
			// realtimeSinceStartup keeps the crossfade running even when timeScale is 0.
			lastUpdate = Time.realtimeSinceStartup;
		}
	}
	
	public bool muteInEditor;
	
	public bool musicPaused = false;
	public bool isPaused
	{
		get {
			return musicPaused;
		}
		set {
			// PauseMusic is called only when the value actually changes.
			if (value != musicPaused)
			{
				PauseMusic(value);
			}
		}
	}

	public void PauseMusic(bool disable)
	{
		musicPaused = disable;
		if (disable)
		{
			Debug.Log("Pausing music");
			current.Pause();
			waiting.Pause();
		}
		else
		{
			Debug.Log("Resuming music");
			// Resuming restarts only current. waiting stays paused.
			current.Play();
		}
	}
	
	private bool hasStarted = false;

	public void Update()
	{
		if (!hasStarted)
		{
			ActualStart();
			hasStarted = true;
		}
		// The ducking factor rises to 1 after DuckFor, holds, then falls to 0 over the last
		// duckingTransitionTime before the end. The rising term is divided by
		// duckingTransitionTime twice, so with 0.4 it reaches 1 after 0.16 s. At full ducking the
		// maximum is 1 - 0.95·1 = 0.05. Before any DuckFor, both times are 0, the factor clamps to
		// 0 and volume stays full.
		float duckingMul = Mathf.Clamp01(Mathf.Min((Time.time - duckingStartTime)/duckingTransitionTime, duckingEndTime - Time.time)/duckingTransitionTime);
		float maxMusicVolume = 1.0f - (1.0f - duckingVolume)*duckingMul;
		// Sets both sources to the same level. Further down, the crossfade split overwrites this
		// unless the method returns first because it is muted in the editor or has no clip.
		Fade(maxMusicVolume);
		
		if (Application.isEditor && muteInEditor)
		{
			return;
		}
		
		if (current.clip == null)
		{
			return;
		}
		
		// Looping is off, so in non-auto mode the next song is requested once within 1 s of the
		// clip's end, but not while paused or while any song is downloading.
		if (!Mp3PlayerDelegate.autoMode && current.time > current.clip.length-1.0f && !musicPaused && !Song.anySongIsLoading)
		{
			Debug.Log("Current song " + current.clip.name + " done, going to next song.");
			PlayNextSong();
		}
		
		// For example, with fadeTime 1.5, 0.75 s after Play t is 0.5 and both sources sit at half
		// of the maximum. From 1.5 s on, current is full and waiting is silent.
		float t = Mathf.Min(1, (Time.realtimeSinceStartup-lastUpdate)/fadeTime);
		current.volume = (t) * maxMusicVolume*masterMusicVolume;
		waiting.volume = (1 - t) * maxMusicVolume*masterMusicVolume;
    }
	
	void Fade(float volume)
	{
		current.volume = volume*masterMusicVolume;
		waiting.volume = volume*masterMusicVolume;
	}
	
	public void PlayNextSong()
	{
		((Mp3PlayerDelegate)SingletonScript<MainMenu>.i.mp3Delegate).PlayNextSong();
	}
	
	public void UpdateTrackListing()
	{
		((Mp3PlayerDelegate)SingletonScript<MainMenu>.i.mp3Delegate).UpdateTrackListing();
	}
	
	public void PlaySongFromCollectableForThisLevel()
	{
		// Picks the first song whose level matches the loaded scene. Turning off auto mode hands
		// later song changes to the player delegate.
		foreach(Song song in SingletonScript<MusicManager>.i.songBundles)
		{
			if (song.levelName == Application.loadedLevelName)
			{
				Mp3PlayerDelegate.autoMode = false;
				StartCoroutine(song.streamPlay());
				return;
			}
		}
		Debug.LogWarning("No song found tied to level: " + Application.loadedLevelName);
	}
	
	public void checkValues()
	{
	}
	
	[System.Serializable]
	public class Song
	{
		public Song(string name, string time, string url, string levelName)
		{
			this.url = Localize.GetURL("MusicDirectoryURL") + url + ".ogg";
			this.name = Localize.Get("Song" + url);
			this.time = time;
			this.levelName = levelName;
		}
		
		public string name;
		public string url;
		public string time;
		public string levelName;

		public static bool anySongIsLoading = false;
		
		public bool isLoading = false;

		public bool isPlaying = false;

		public AudioClip song;

		public bool IsAvailable()
		{
			// A song with no level name is always available. Otherwise PersistentData decides by
			// level.
			if (levelName == string.Empty)
			{
				//No level name, that means this one oughta always be available!
				return true;
			}
			
			return PersistentData.MusicForLevel(levelName);
			
		}
		
		public string GetDisplayName()
		{
			return name;
		}
		
		public IEnumerator streamPlay()
		{	
			// After the first download the clip is kept, and later calls go straight to Play.
			if (song == null)
			{
				isLoading = true;
				anySongIsLoading = true;
				// The clip is requested as 2D and kept across scene loads, then polled every frame
				// until isReadyToPlay or an error. anySongIsLoading is shared by all songs and holds
				// back the auto-advance in Update.
				WWW downloadStream = new WWW(url);
				AudioClip loading = downloadStream.GetAudioClip(false);
				DontDestroyOnLoad(loading);
				
				Debug.Log("Loading music from url " + url + " while timescale: " + Time.timeScale); 
				while(!loading.isReadyToPlay)
				{
					// A failed download never gets ready: the flags are cleared and nothing plays.
					if (downloadStream.error != null)
					{
						isLoading = false;
						anySongIsLoading = false;
						yield break;
					}
					yield return null;
				}
				Debug.Log("Music is ready " + url);
				song = loading;
				song.name = url;
				isLoading = false;
				anySongIsLoading = false;
			}
			
			Play();
		}
		
		public void Play()
		{
			// Clears every song's flag first, so only this song is marked as playing.
			foreach(Song b in i.songBundles)
			{
				b.isPlaying = false;
			}
			if (!song.isReadyToPlay)
			{
				Debug.LogWarning("Song is not ready to play!! "  + song.name);
			}
			isPlaying = true;
			// The clip already on is started again, so a repeated or only song replays.
			if (i.current.clip == song) { i.current.Stop(); i.current.Play(); } else { i.Play(song); }
		}
	}
}
