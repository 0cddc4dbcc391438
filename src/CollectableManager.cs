using UnityEngine;

public class CollectableManager : SingletonScript<CollectableManager> {
	public AudioCrumb gotMusic;
	public GameObject collectedEffect;
	
	private float lastPickup = 0f;
	public float timeToSwitchSongs = 4.5f;
	
	/// <summary>
	/// Shows the song message, plays feedback only for a new song, and opens a window in which
	/// Enter opens the Bonus Music Player.
	/// </summary>
	public void PickupSong(bool alreadyGotIt) {
		if (alreadyGotIt) {
			Messager.Message(Localize.Get("You already had this song, but press enter to open the Bonus Music Player!"));
		} else {
			Messager.Message(Localize.Get("You got the song from this level! Press enter to open the Bonus Music Player!"));
			gotMusic.Play();
			
			if (collectedEffect) {
				Transform playerTransform = SingletonScript<PlayerController>.i.transform;
				GameObject spawned = (GameObject) Instantiate(collectedEffect, playerTransform.position, playerTransform.rotation);
				spawned.transform.parent = playerTransform;
			}
		}
		
		Messager.Dismiss(timeToSwitchSongs);
		
		SingletonScript<LevelCompleteManager>.i.GotCollectable();
		SingletonScript<MusicManager>.i.UpdateTrackListing();
		SingletonScript<MusicManager>.i.PlaySongFromCollectableForThisLevel();
		
		lastPickup = Time.time;
	}
	
	public void Update() {
		// Zero means no open window; pressing Enter closes it so the player opens only once.
		if (lastPickup > 0f) {
			if (Time.time < lastPickup + timeToSwitchSongs) {
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
					lastPickup = 0;
					SingletonScript<MainMenu>.i.LoadMp3Player();
				}
			}
		}
	}
}
