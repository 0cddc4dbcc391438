using UnityEngine;

public class CutsceneResize : MonoBehaviour {

	//Used by cutscene camera to keep spatially relevant objects visible at all resolutions.
	public float defaultOrthographicSize = 4;
	public float constant = 1;
	public float maxScreenHeight = 500;

	void Update () {
		// Above maxScreenHeight the size grows with the screen height, e.g. a height of 1000 with
		// the default 500 doubles it when constant is 1.
		if (Screen.height > maxScreenHeight) {
			gameObject.camera.orthographicSize = defaultOrthographicSize * constant *  (Screen.height / maxScreenHeight);
		} else {
			gameObject.camera.orthographicSize = defaultOrthographicSize;
		}
	}

	/// <summary>
	/// Music stays paused for as long as the cutscene camera is enabled.
	/// </summary>
	public void OnEnable () {
		SingletonScript<MusicManager>.i.PauseMusic(true);
	}

	public void OnDisable () {
		SingletonScript<MusicManager>.i.PauseMusic(false);
	}

}
