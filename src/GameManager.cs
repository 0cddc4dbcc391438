/*
 * Tracks the level clock, runs three timed powerups (magnet reach, time stop, invincibility),
 * draws the clock HUD, and handles death, pausing and a saved 3D camera setting. A pickup calls
 * one of the Get methods. It resets that powerup, sets its flag and timer, attaches an effect
 * object to the player and plays a song for the same duration. UpdateMethod must be called each
 * frame from outside; while the clock is not paused it advances elapsedGameTime and counts the
 * timers down, sending "Conclude" to an effect when its timer runs out. Level load, death and
 * ResetPowerups zero every timer and end music ducking.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;

public class GameManager : SingletonScript<GameManager>
{
    public GUISkin inGameSkin;
    public float startTime = 0;
    AudioSource ticking;
    public AudioCrumb outOfTime;
    public float startTickingTime = 10;
    public bool extraSuckingPower = false;
    float suckTimeRemaining = 0;
    public float extraSuckTime = 30;
    public float extraSuckDistance = 10;
    public bool timeStopped = false;
    float stopTimeTimeRemaining = 0;
    public float stopTimeTime = 30;
    public bool invincible = false;
	float invincTimeRemaining = 0;
    public float invincTime = 30;
    public AudioClip buttonDownSound;
    public AudioClip buttonUpSound;

    public GameObject magnetPowerupEffect;
    public GameObject timeStopPowerupEffect;
    public GameObject invincPowerupEffect;
    GameObject magnetPowerupEffectCurrent;
    GameObject timeStopPowerupEffectCurrent;
    GameObject invincPowerupEffectCurrent;

    public AudioClip magnetPowerupSong;
    public bool magnetPowerupStopsMusic;
    public AudioClip timeStopPowerupSong;
    public bool timeStopPowerupStopsMusic;
    public AudioClip invinciblePowerupSong;
    public bool invinciblePowerupStopsMusic;

    public AudioCrumb waypointEntered;

    [HideInInspector]
    public bool nextMainMenuLoadsMap = false;

    [HideInInspector]
    public float elapsedGameTime = 0;
    [HideInInspector]
    public bool clockPaused = false;

    /// <summary>
    /// Extra pickup reach while the magnet is active, else 0; with the default extraSuckDistance
    /// this is 10.
    /// </summary>
    public float suckBonus
    {
        get
        {
            return extraSuckingPower ? extraSuckDistance : 0;
        }
    }

    public Rect timeRect;
    public Rect timeInfo;
    public float timeShift;
    [HideInInspector]
    public string timeInfoStringSilver;
    [HideInInspector]
    public string timeInfoStringGold;

    public AudioCrumb deathSound;

    public int previousMapDelegateScreen;

    bool _threeD;
    /// <summary>
    /// The getter re-reads PlayerPrefs on every access and refreshes the cache. The setter compares
    /// against the cached value, so it only toggles the 3D camera (when a CameraController exists)
    /// and writes the preference when the value differs from the last one read or set.
    /// </summary>
    public bool threeD
    {
        get
        {
            _threeD = PlayerPrefs.GetInt("threeD") == 1;
            return _threeD;
        }
        set
        {
            if (value != _threeD)
            {
                _threeD = value;

                if (CameraController.i)
                {
                    CameraController.i.threeDCamera.enabled = value;
                }

                PlayerPrefs.SetInt("threeD", value ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// Spawns the effect at the player's position and parents it to the player so it follows them.
    /// Returns null when no prefab is assigned; the Reset methods check for that before sending
    /// "Conclude".
    /// </summary>
    public GameObject AddPlayerEffect(GameObject effect)
    {
        if (effect != null)
        {
            Transform t = PlayerController.i.transform;
            GameObject po = (GameObject)Instantiate(effect, t.position, Quaternion.identity);
            po.transform.parent = t;
            return po;
        }

        return null;
    }

    /// <summary>
    /// Ends invincibility immediately. The effect is told to conclude rather than destroyed here.
    /// </summary>
    protected void ResetInvinc()
    {
        invincTimeRemaining = 0;
        invincible = false;
        MusicManager.i.EndDucking();

        if (invincPowerupEffectCurrent)
        {
            invincPowerupEffectCurrent.SendMessage("Conclude");
        }
    }

    protected void ResetFreeze()
    {
        stopTimeTimeRemaining = 0;
        timeStopped = false;
        MusicManager.i.EndDucking();
        if (timeStopPowerupEffectCurrent)
        {
            timeStopPowerupEffectCurrent.SendMessage("Conclude");
        }
    }

    protected void ResetMagnet()
    {
        suckTimeRemaining = 0;
        extraSuckingPower = false;
        MusicManager.i.EndDucking();
        if (magnetPowerupEffectCurrent)
        {
            magnetPowerupEffectCurrent.SendMessage("Conclude");
        }
    }

    /// <summary>
    /// Stops powerup audio first, then clears all three powerups. Each reset also ends music
    /// ducking.
    /// </summary>
    public void ResetPowerups()
    {
        AudioManager.i.StopNow();
        ResetInvinc();
        ResetFreeze();
        ResetMagnet();
    }

    /// <summary>
    /// A new scene starts the clock from zero with no powerups carried over.
    /// </summary>
    protected void OnLevelWasLoaded(int level)
    {
        elapsedGameTime = 0;
        ResetPowerups();
    }

    /// <summary>
    /// Time.timeScale survives scene loads, so the game is unpaused here before the start time is
    /// recorded.
    /// </summary>
    public IEnumerator Start()
    {
        PauseOff();
        startTime = Time.time;
		
        yield return 0;
	}

    /// <summary>
    /// Resetting first means a second pickup restarts the full timer and concludes the old effect
    /// instead of stacking. The help message shows only while the "hasSeenMagnet" preference is 0,
    /// so it appears once per saved profile.
    /// </summary>
    public void GetOrbMagnet()
    {
        ResetMagnet();
        extraSuckingPower = true;
        magnetPowerupEffectCurrent = AddPlayerEffect(magnetPowerupEffect);
        suckTimeRemaining = extraSuckTime;
        AudioManager.i.PlayFor(magnetPowerupSong, suckTimeRemaining, magnetPowerupStopsMusic);

        if (PlayerPrefs.GetInt("hasSeenMagnet") == 0)
        {
            Debug.Log("Magnet showing!");
            Messager.Message(Localize.Get("MagnetPowerupText"));
            Messager.Dismiss(5);
            PlayerPrefs.SetInt("hasSeenMagnet", 1);
        }
    }

    /// <summary>
    /// Same sequence as the magnet pickup, using the time-stop timer, effect, song and one-time
    /// "hasSeenTimeStop" message.
    /// </summary>
    public void GetTimeStop()
    {
        ResetFreeze();
        timeStopped = true;
        timeStopPowerupEffectCurrent = AddPlayerEffect(timeStopPowerupEffect);
        stopTimeTimeRemaining = stopTimeTime;
        AudioManager.i.PlayFor(timeStopPowerupSong,stopTimeTimeRemaining, timeStopPowerupStopsMusic);

        if (PlayerPrefs.GetInt("hasSeenTimeStop") == 0)
        {
            Messager.Message(Localize.Get("TimeStopPowerupText"));
            Messager.Dismiss(5);
            PlayerPrefs.SetInt("hasSeenTimeStop", 1);
        }
    }

	/// <summary>
	/// True while any of the three powerups is active.
	/// </summary>
	public bool hasPowerup() {
		return invincible || timeStopped || extraSuckingPower;
	}

    /// <summary>
    /// Same sequence as the magnet pickup, using the invincibility timer, effect, song and one-time
    /// "hasSeenInvinc" message.
    /// </summary>
    public void GetInvinc()
    {
        ResetInvinc();
        invincible = true;
        invincPowerupEffectCurrent = AddPlayerEffect(invincPowerupEffect);
        invincTimeRemaining = invincTime;
        AudioManager.i.PlayFor(invinciblePowerupSong, invincTimeRemaining, invinciblePowerupStopsMusic);

        if (PlayerPrefs.GetInt("hasSeenInvinc") == 0)
        {
            Messager.Message(Localize.Get("InvincPowerupText"));
            Messager.Dismiss(5);
            PlayerPrefs.SetInt("hasSeenInvinc", 1);
        }
    }

    /// <summary>
    /// Powerups are reset before the respawn. If no respawn point exists, the error is logged and
    /// there is no respawn.
    /// </summary>
    public void PlayerDies()
    {
        ResetPowerups();
        AudioManager.i.StopNow();
        MusicManager.i.EndDucking();

        // The death sound plays before respawning, whether or not a respawn point exists.
        if (deathSound != null) { deathSound.Play(); }
        if (LevelManager.i.currentRespawnPoint == null)
        {
            Debug.LogError("No respawn point!!!");
        }
        else
        {
            LevelManager.i.currentRespawnPoint.Spawn();
        }
    }

    public void RenderGUI()
    {
        // These patterns count the '1' digits in the leading positions of the mm:ss text. Each
        // match narrows the centered time rect by 2 * timeShift. For "12:15", tenMinutes and
        // secondsTens match, so the width shrinks by 4 * timeShift.
        Regex tenMinutes = new Regex(@"^1\d:\d\d$");
        Regex oneMinutes = new Regex(@"^\d1:\d\d$");
        Regex secondsTens = new Regex(@"^\d\d:1\d$");
        Regex everything = new Regex(@"^\d1:\d\d:1\d$");
        int oneCount = 0;
        if(tenMinutes.IsMatch(GetTimeText())) oneCount++;
        if(oneMinutes.IsMatch(GetTimeText())) oneCount++;
        if(secondsTens.IsMatch(GetTimeText())) oneCount++;
        if(everything.IsMatch(GetTimeText())) oneCount++;
        MainMenuDelegate.ScaleGUIToHeight();

        // Counts down to the gold target, or to the silver target once gold has passed.
        float timeRemaining = LevelManager.i.bonusTimeGold-elapsedGameTime;
        if (timeRemaining<0) timeRemaining = LevelManager.i.bonusTimeSilver-elapsedGameTime;
        float scale = 1;
        // In the last 6 seconds the label pulses. Abs(frac - 0.5) runs from 0 to 0.5, so the scale
        // moves between 0.9 and 1.05. At 3.0 s left it is 1.05; at 3.5 s it is 0.9.
        if (timeRemaining<6 && timeRemaining>0) scale = Mathf.Lerp(0.9f,1.2f,Mathf.Abs((timeRemaining%1)-.5f));

        // The matrix is saved here and restored at the end so the pulse scaling does not leak into
        // other GUI drawing.
        Matrix4x4 m = GUI.matrix;
        GUI.matrix = GUI.matrix * Matrix4x4x.ScaleAtOrigin(new Vector3(750,0,0),new Vector3(scale,scale,scale));

        GUI.skin = inGameSkin;
        GUIx.LabelShadow(MainMenuDelegate.CenterHorizontally(new Rect(timeRect.x,timeRect.y,timeRect.width-timeShift*2*oneCount,timeRect.height)), GetTimeText(),"time");
        // The gold caption shows up to and including the gold time; after that the silver caption
        // shows, even once silver has also passed.
        if (elapsedGameTime<=LevelManager.i.bonusTimeGold)
        {
            GUIx.LabelShadow(MainMenuDelegate.CenterHorizontally(timeInfo), timeInfoStringGold,"timeGold");    
        }else
        {
            GUIx.LabelShadow(MainMenuDelegate.CenterHorizontally(timeInfo), timeInfoStringSilver,"timeSilver");
        }

        GUI.matrix = m;
    }

    /// <summary>
    /// Time.deltaTime is scaled, so PauseOn also freezes the clock and the powerup timers.
    /// clockPaused freezes them without changing timeScale.
    /// </summary>
    public void UpdateMethod()
    {
        if (!clockPaused) 
        {
            elapsedGameTime += Time.deltaTime;

            if (extraSuckingPower)
            {
                suckTimeRemaining -= Time.deltaTime;
                if (suckTimeRemaining <= 0)
                {
                    extraSuckingPower = false;
                    magnetPowerupEffectCurrent.SendMessage("Conclude");
                }
            }

            if (timeStopped)
            {
                stopTimeTimeRemaining -= Time.deltaTime;
                if (stopTimeTimeRemaining <= 0)
                {
                    timeStopped = false;
                    timeStopPowerupEffectCurrent.SendMessage("Conclude");
                }
            }

            if (invincible)
            {
                invincTimeRemaining -= Time.deltaTime;
                if (invincTimeRemaining <= 0)
                {
                    invincible = false;
                    Debug.Log("sending conclude");
                    invincPowerupEffectCurrent.SendMessage("Conclude");
                }
            }
        }

        // Ticking plays in the window before the gold time. With gold 60 and startTickingTime 10,
        // that window is 50 to 60 s. After gold, the isPlaying check makes the stop and the
        // out-of-time sound happen once.
        if (elapsedGameTime > LevelManager.i.bonusTimeGold - startTickingTime && elapsedGameTime < LevelManager.i.bonusTimeGold)
        {
            if (ticking != null)
            {
                ticking.Play();
            }
        }
        else if (elapsedGameTime > LevelManager.i.bonusTimeGold && ticking != null)
        {
            if (ticking.isPlaying)
            {
                ticking.Stop();
                outOfTime.Play();
            }
        }
    }

    public void TogglePause()
    {
        // Any timeScale other than 1 becomes 1.
        Time.timeScale = Time.timeScale == 1 ? 0 : 1;
    }

    public void PauseOn()
    {
        Time.timeScale = 0;
    }

    public void PauseOff()
    { 
        Time.timeScale = 1;
    }

    public string GetTimeText()
    {
        return Utility.toMinuteSeconds(elapsedGameTime);
    }
}
