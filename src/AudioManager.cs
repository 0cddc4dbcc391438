/*
 * Plays speech clips through this object's AudioSource, either queued one after another or cut in
 * for a set time, and ducks the music while speech plays. It also keeps one looping source per
 * clip and downloads each level's voice-over clips into a cache. PlayQueued plays a clip at once
 * when speech is idle and otherwise appends it to the queue. Update notices idle speech and
 * schedules PlayQueuedClip after a pause, which passes the head of the queue back through
 * PlayQueued. PlayFor and PlayQueued share one pending StopNow invoke, and each cancels it so an
 * old timer can't cut off a new clip. The mute setting is static and persisted in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : SingletonScript<AudioManager> {
	
	AudioSource speechSource;
	
	public float waitBetweenQueuedItems = 2f;
	/// <summary>
	/// Set while a PlayQueuedClip invoke is pending, so Update schedules one per gap instead of one
	/// every frame.
	/// </summary>
	bool playingQueuedClip = false;
	
	LinkedList<AudioClip> queue = new LinkedList<AudioClip>();
	
	public float timeBetweenRandomPlays = 20f;
	float lastRandomPlay;
	
	// Loops!
	private Dictionary<AudioClip, AudioSource> loops = new Dictionary<AudioClip, AudioSource>();
	
	private static bool _soundOff = false;
	/// <summary>
	/// Setting a changed value pauses or resumes the listener, sets volume to 0 or 1 and saves 1 or
	/// 0 under PreferenceMute; setting the same value does nothing and saves nothing.
	/// </summary>
	public static bool isSoundOff {
		get { return _soundOff; }
		set {
			if (_soundOff != value) {
				_soundOff = value;
				AudioListener.pause = _soundOff;
				AudioListener.volume = _soundOff ? 0f : 1f;
				PlayerPrefs.SetInt("PreferenceMute", value ? 1 : 0);
			}
		}
	}
	
	// Level Specific
	public AudioClip footstepLoop;
	public AudioClip gliderLoop;
	
	// VO Loading
	private Dictionary<string, AudioClip> voiceOverCache = new Dictionary<string, AudioClip>();
	public bool waitingForVOs = false;
	public float progress = 0f;
	
	
	public void Start() {
		// The field starts false, so a saved 0 makes the setter a no-op here.
		isSoundOff = PlayerPrefs.GetInt("PreferenceMute") == 1;
		
		speechSource = audio;
		// Unity treats priority 0 as most important, so speech is the last source dropped when
		// voices run short; loops use 100.
		speechSource.priority = 0;
		speechSource.bypassEffects = true;
		// Speech does not loop: a queued clip ends and Update then plays the next one.
		speechSource.loop = false;
	}
	

	public void Awake() {
		lastRandomPlay = Time.time;
	}
	
	public void PlayQueuedOverride(AudioClip clip) {
		speechSource.Stop();
		PlayQueued(clip);
	}
	
	public void PlayQueued(AudioClip clip) {
		if (!speechSource.isPlaying) {
			speechSource.clip = clip;
			// Music stays ducked one second past the clip: a 3 s clip ducks for 4 s.
			SingletonScript<MusicManager>.i.DuckFor(clip.length + 1f);
			
			// A StopNow left pending by PlayFor would otherwise stop this clip early.
			if (IsInvoking("StopNow")) {
				Debug.Log("Canceling invocation of audio stop");
				CancelInvoke("StopNow");
			}
			
			speechSource.Play();
		} else {
			Debug.Log("Queued clip: " + clip.name + " for playback later");
			queue.AddLast(clip);
		}
	}
	
	public void PlayFor(AudioClip clip, float time, bool ducking) {
		if (clip == null) return;
		
		Debug.Log("Playing " + clip.name + " for " + time + " while ducking=" + ducking);
		
		if (IsInvoking("StopNow")) {
			Debug.Log("Canceling invocation of audio stop");
			CancelInvoke("StopNow");
		}
		
		// Unlike PlayQueued, this interrupts any speech that is playing. The queue is left alone
		// and resumes through Update once this clip stops.
		speechSource.Stop();
		speechSource.clip = clip;
		
		if (ducking) {
			SingletonScript<MusicManager>.i.DuckFor(time + 1f);
		}
		
		speechSource.Play();
		// A longer clip is cut after time seconds; a shorter one just ends on its own.
		Invoke("StopNow", time);
	}
	
	public void StopNow() {
		speechSource.Stop();
	}
	
	
	
	public void Update() {
		if (!speechSource.isPlaying && !playingQueuedClip && queue.Count > 0) {
			Invoke("PlayQueuedClip", waitBetweenQueuedItems);
			playingQueuedClip = true;
		}
		
		// lastRandomPlay advances once per timeBetweenRandomPlays seconds, every 20 s by default.
		if (Time.time > timeBetweenRandomPlays + lastRandomPlay) {
			lastRandomPlay = Time.time;
			if (SingletonScript<GameManager>.i.hasPowerup()) return;
		}
	}
	
	
	
	public void PlayQueuedClip() {
		AudioClip clip = queue.First.Value;
		Debug.Log("Dequeue and play: " + clip.name);
		queue.RemoveFirst();
		// Clearing the flag lets Update schedule the next item. If speech started during the
		// pause, PlayQueued puts this clip at the back of the queue instead of playing it.
		playingQueuedClip = false;
		PlayQueued(clip);
	}
	
	public AudioSource GetSource() {
		return speechSource;
	}
	
	
	public void OnLevelWasLoaded() {
		base.OnLevelWasLoaded ();
		// With a fresh map after a level load, PlayAsLoop builds new sources instead of setting
		// volume on ones from the previous level.
		loops = new Dictionary<AudioClip, AudioSource>();
	}

	
	
	public void PlayAsLoop(AudioClip clip, float volume) {
		// The parent defaults to the player, so the loop follows the player's position.
		PlayAsLoop(clip, volume, SingletonScript<PlayerController>.i.transform);
	}
	
	public void PlayAsLoop(AudioClip clip, float volume, Transform optionalParent) {
		if (clip == null) return;
		
		// There is one source per clip: calling again only changes its volume and never restarts
		// or duplicates it.
		if (loops.ContainsKey(clip)) {
			loops[clip].volume = volume;
		} else {
			GameObject go = new GameObject();
			go.transform.parent = optionalParent;
			go.name = "AudioLoop: " + clip.name;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.priority = 100;
			source.volume = volume;
			source.loop = true;
			source.Play();
			
			loops.Add(clip, source);
		}
	}
	
	
	
	
	
	
	
	
	


	/// <summary>
	/// Keys already cached are skipped, so a repeat load only fetches what is missing or failed
	/// before. Progress spans all keys: with 8 keys, the third download half done gives (2 + 0.5) /
	/// 8 = 0.3125.
	/// </summary>
	protected IEnumerator LoadVoiceOvers_(string[] keys, string baseURL) {
		waitingForVOs = true;
		progress = 0f;
		
		for (int i=0; i<keys.Length; i++) {
			string key = keys[i];
			if (voiceOverCache.ContainsKey(key)) continue;
			string url = baseURL + key + ".ogg";
			
			WWW www = new WWW(url);
			while (!www.isDone) {
				progress = ((float)i + www.progress) / (float)keys.Length;
				
				yield return null;
			}
			
			// A failed download is only logged. The key stays uncached, so GetVoiceOver returns
			// null for it and a later load tries it again.
			if (www.error == null) {
				voiceOverCache[key] = www.audioClip;
			} else {
				Debug.LogError(www.error);
			}
		}
		
		waitingForVOs = false;
		progress = 1f;
	}
	
	public void LoadVoiceOvers(string levelName) {
		string baseURL = Localize.GetURL("VoiceOverDirectoryURL");
		// With no directory URL nothing starts, and waitingForVOs and progress keep their old
		// values.
		if (baseURL == null || baseURL == string.Empty) return;
		
		// Each known level name maps to a fixed key list. A key listed for two levels is fetched
		// only once if it is already cached.
		if (levelName == "Wave1Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Start-Can01",
				"Start-Phi01",
				"Lvl4-Per10",
				"Start-Dof01",
				"Start-Dof02",
				"Start-Dof03",
				"Start-Dof04",
				"Start-Dof05",
			}, baseURL));
		} else if (levelName == "Baked 0 Tutorial") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl0-Bal10",
				"Lvl0-Bal20",
				"Lvl0-Bal30",
				"Lvl0-Bal40",
				"Lvl0-Isa10",
				"Lvl0-Isa20",
				"Lvl0-Isa30",
				"Lvl0-Dof10",
				"Lvl0-Isa40",
				"Lvl0-Isa50",
				"Lvl0-Isa60",
				"Lvl0-Isa70",
				"Lvl0-Bal50",
				"Lvl0-Bal60",
				"Lvl0-Bal70",
				"Lvl0-Bal80",
				"Lvl0-Bal90",
			}, baseURL));
		} else if (levelName == "Level1Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl1-Can10",
			}, baseURL));
		} else if (levelName == "Baked 1") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl1-Isa10",
				"Lvl1-Bal10",
				"Lvl1-Bal20",
				"Lvl1-Dof10",
				"Lvl1-Dof20",
			}, baseURL));
		} else if (levelName == "Level2Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl2-Phi10",
				"Lvl2-Phi20",
				"Lvl2-Can10",
			}, baseURL));
		} else if (levelName == "Baked 2") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl2-Dof10",
			}, baseURL));
		} else if (levelName == "Level3Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl3-Mon10",
				"Lvl3-Mon20",
				"Lvl3-Mon30",
			}, baseURL));
		} else if (levelName == "Baked 3") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl3-Isa10",
				"Lvl3-Dof10",
				"Lvl3-Dof20",
			}, baseURL));
		} else if (levelName == "Level4Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl4-Phi10",
				"Lvl4-Can10",
				"Lvl4-Per10",
			}, baseURL));
		} else if (levelName == "Baked 4") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl4-Dof10",
			}, baseURL));
		} else if (levelName == "Level5Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl5-Dof10",
				"Lvl5-Dof20",
				"Lvl5-Dof25",
				"Lvl5-Dof27",
				"Lvl5-Dof30",
				"Lvl5-Phi10",
				"Lvl5-Frb10",
			}, baseURL));
		} else if (levelName == "Baked 5") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl5-Bal10",
				"Lvl5-Bal20",
			}, baseURL));
		} else if (levelName == "Level6Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl6-Dof10",
				"Lvl6-Dof11",
				"Lvl6-Dof12",
				"Lvl6-Dof13",
			}, baseURL));
		} else if (levelName == "Baked 6") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl6-Isa10",
				"Lvl6-Isa20",
				"Lvl6-Dof20",
				"Lvl6-Bal10",
			}, baseURL));
		} else if (levelName == "Level7Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl7-Mon10",
				"Lvl7-Mon20",
				"Lvl7-Mon25",
				"Lvl7-Mon30",
			}, baseURL));			
		} else if (levelName == "Baked 7") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl7-Bal10",
				"Lvl7-Bal20",
				"Lvl7-Isa05",
				"Lvl7-Isa10",
				"Lvl7-Dof10",
			}, baseURL));
		} else if (levelName == "Level8Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl8-Dof10",
				"Lvl8-Dof20",
				"Lvl8-Dof30",
				"Lvl8-Dof40",
				"Lvl8-Dof50",
				"Lvl8-Dof60",
			}, baseURL));
		} else if (levelName == "Baked 8") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"Lvl8-Mon10",
				"Lvl8-Mon20",
				"Lvl8-Mon30",
				"Lvl8-Mon40",
				"Lvl7-Isa05",
				"Lvl8-Dof70",
				"End-Dof20",
			}, baseURL));
		} else if (levelName == "Wave2Cutscene") {
			StartCoroutine(LoadVoiceOvers_(new string[]{
				"End-Phi10",
				"End-Can10",
				"End-Dof10",
				"End-Can20",
				"End-Phi20",
				"End-Bal10",
				"End-Isa10",
				"End-Frb10",
				"End-Phi40",
				"End-Phi50",
			}, baseURL));
		} else {
			Debug.LogError("Unknown level name for VOs: " + levelName + ". Continuing without them.");
			// Progress is set to 1 so anything waiting on it can move on, though no clips were
			// loaded.
			progress = 1f;
		}
	}
	
	
	
	/// <summary>
	/// Returns null for keys that are still loading, that failed, or that no loaded level listed.
	/// </summary>
	public AudioClip GetVoiceOver(string key) {
		return voiceOverCache.ContainsKey(key) ? voiceOverCache[key] : null;
	}
}
