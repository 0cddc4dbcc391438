/*
 * Offers one-argument handlers that play entries of sounds, spawn or destroy frame objects and
 * pass subtitles to the main camera. Other handlers forward scene loads, music pausing, skip
 * blocking and level completion to singleton managers.
 */
using UnityEngine;

public class Franimation : Script {
	public AudioCrumb[] sounds;
	private int soundIndex;
	
	public bool ClickToSkip=true;
	
	/// <summary>
	/// Ignores its argument and plays the sounds in order, starting at index 0.
	/// </summary>
	public void PlaySound(float randomNumber) {
		PlaySoundByID(soundIndex);
		soundIndex++;
	}
	
	public void PlaySoundByID(float id) {
		// The float id is truncated, so 2.9 plays entry 2.
		sounds[(int)id].Play();
	}

	public void PlaySoundByIDAtActiveCamera(float id) {
		sounds[(int)id].Play();
	}

    public void PlaySoundByIDAsSpeech(float id) {
		// Hands the clip to AudioManager's queue instead of playing the crumb.
		SingletonScript<AudioManager>.i.PlayQueued(sounds[(int)id].clip);
	}
	
	public void NextFrame(GameObject nextFrame) {
		// Spawns the next frame at (15, 0, 0) with no rotation.
		Instantiate(nextFrame,new Vector3(15,0,0), Quaternion.identity);
	}
	
	public void DestroyFrame(GameObject frame) {
		// Destroys this object; the argument is not used.
		Destroy(gameObject);
	}
	
	public void Subtitle(string subtitleString) {
		Camera.main.BroadcastMessage("SetSubtitle",subtitleString);
	}

	public void LargeSubtitle(string subtitleString) {
		Camera.main.BroadcastMessage("SetLargeSubtitle",subtitleString);
	}

	public void ToScene(string sceneName) {
		Debug.Log("ToScene " + sceneName + " from " + gameObject.name);
		SingletonScript<LoadManager>.i.Load(sceneName);
	}
	
	public void ToMapScreen(string nothing) {
		SingletonScript<MusicManager>.i.PauseMusic(false);
	}

	public void ToTitleScreen(string nothing) {
		SingletonScript<MusicManager>.i.PauseMusic(false);
	}
	
	public void PauseMusic(string nothing) {
		SingletonScript<MusicManager>.i.PauseMusic(true);
	}
	
	public void BlockClickToSkip() {
		Debug.Log ("Blocking Click to Skip Feature");
		SingletonScript<CutsceneManager>.i.blockClickToSkip = true;
	}
	
	//----------------------------------------------------------------
	//level-switching based on the frames
	
	public void ToEndCutsceneAfterWinningLevel() {
		// All three methods here report level completion in the same way.
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	public void ToWave1Cutscene() {
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	public void ToWave2Cutscene() {
		SingletonScript<LevelCompleteManager>.i.LevelComplete();
	}
	
	//----------------------------------------------------------------
	//these functions take object refs set in the inspector
	
	public void ToggleActivness(GameObject target) {
		// Deactivates the target whatever its current state.
		target.active = false;
	}
	
}
