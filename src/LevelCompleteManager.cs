using System;
using UnityEngine;


public class LevelCompleteManager : SingletonScript<LevelCompleteManager>
{
    public float elapsedGameTime;

    [HideInInspector]
    public bool timeBadge;
    [HideInInspector]
    public bool timeSilver;
    [HideInInspector]
    public bool orbBadge;
    [HideInInspector]
    public bool orbSilver;
    [HideInInspector]
    public bool collectableBadge;
    [HideInInspector]
    public string time;
    [HideInInspector]
    public string collected;
    [HideInInspector]
    public string score;

    public AudioCrumb winLevel;
	public MainMenuDelegate endLevelDelegate;

	public void LevelComplete()
	{
        GameManager.i.ResetPowerups();
        MusicManager.i.EndDucking();
        winLevel.Play();
        PlayerController.i.SilenceSounds();
		// TogglePause flips timeScale, so this pauses the game only if it was running.
		GameManager.i.TogglePause();
		
        elapsedGameTime = GameManager.i.elapsedGameTime;
        orbSilver = StarManager.i.Found80Percent();
        orbBadge = StarManager.i.FoundAllOrbs();
        // Time targets allow a 1-second grace: with gold at 60, a time of 60.9 earns the badge and
        // 61.5 does not.
        timeSilver = GameManager.i.elapsedGameTime <= LevelManager.i.bonusTimeSilver + 1;
        timeBadge = GameManager.i.elapsedGameTime <= LevelManager.i.bonusTimeGold + 1;

        time = Utility.toMinuteSeconds(GameManager.i.elapsedGameTime);
        collected = StarManager.i.OrbString();
        // The score is a 200 base, plus 300 for the collectable, plus 100 per orb, plus 100 per
        // whole second left under the silver target. For example, 5 orbs and 42.7 s against 120 s
        // with no collectable gives 200 + 500 + 7700 = 8400.
        int points =
            200 +
            (collectableBadge ? 300 : 0) +
            100 * (StarManager.i.Orbs()) +
            Mathf.Max(0, ((int)(LevelManager.i.bonusTimeSilver - elapsedGameTime)) * 100);
        score = points.ToString();

        MainMenu.i.currentDelegate = endLevelDelegate;

        // Finishing "Baked 8" sets a persistent flag recording the last level as completed.
        if (Application.loadedLevelName == "Baked 8")
        {
            Debug.Log("Completed last level!");
            PlayerPrefs.SetInt("CompletedLastLevel",1);
        }

        SendDRMessages();

        PersistentData.SetForLevel(Application.loadedLevelName,collectableBadge,GameManager.i.elapsedGameTime, 
            LevelManager.i.bonusTimeSilver, LevelManager.i.bonusTimeGold, StarManager.i.Orbs(),StarManager.i.totalOrbCount, points);
        Debug.Log(PersistentData.GetForLevel(Application.loadedLevelName));
	}

    public void SendDRMessages()
    {
        string scene = Application.loadedLevelName;
        // The tutorial scene reports nothing.
        if (scene=="Baked 0 Tutorial") return;

        // The level number is the seventh character of the scene name, so "Baked 3" gives 3; a
        // non-digit there makes Int32.Parse throw.
        int level = Int32.Parse(string.Empty+scene[6]);
        int time = (int)GameManager.i.elapsedGameTime;

        // Level 8 uses its own time codes with no level argument. The gold result takes precedence
        // over silver, the orb results follow the same rule, and the collectable report is
        // independent of both.
        if (level == 8)            
        {
            if (timeBadge)
            { 
                Application.ExternalCall("DR.Unity.trigger", 4, time);
            }else if (timeSilver)
            {
                Application.ExternalCall("DR.Unity.trigger", 3, time);
            }
        }else
        {
            if (timeBadge)
            { 
                Application.ExternalCall("DR.Unity.trigger", 2, level, time);
            }else if (timeSilver)
            {
                Application.ExternalCall("DR.Unity.trigger", 1, level, time);
            }
        }

        if (orbBadge)            
        {
           Application.ExternalCall("DR.Unity.trigger", 6, level, StarManager.i.totalOrbCount);
        }else if (orbSilver)
        {
           Application.ExternalCall("DR.Unity.trigger", 5, level, 
            StarManager.i.Orbs(), StarManager.i.totalOrbCount);
        }

        if (collectableBadge)
        {
            Application.ExternalCall("DR.Unity.trigger", 7, level);
        }
    }

	/// <summary>
	/// The collectable flag is saved immediately through PersistentData, separately from the full
	/// save at completion.
	/// </summary>
	public void GotCollectable()
	{
		collectableBadge = true;
        PersistentData.SetJustMusicForLevel(Application.loadedLevelName, collectableBadge);
	}

    public void Update()
    {
        if (Application.isEditor || Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.I))
            {
                LevelComplete();
            }
        }
    }
}
