/*
 * Tracks orb collection for a level. CountOrbs sums the orb value of every pickup in the scene
 * plus the orbs that hittables, bot areas and RoboExcretinator objects will drop, and stores the
 * sum as the total. Pickup and LoseStars adjust the gathered count and stamp the time. OnGUI uses
 * that time to show and fade a counter after each change, and keeps it shown once gathered equals
 * total.
 */
using UnityEngine;

public class StarManager : SingletonScript<StarManager>
{
	public int totalOrbCount;
	[HideInInspector]
	public int gatheredOrbCount;
	public AudioCrumb gotAnOrb;
	public AudioCrumb gotAllOrbs;
	public GameObject gotAllEffect;
	public Material musicMaterial;
	public GUISkin skin;
	public Texture orbUIIcon;
	/// <summary>
	/// Negative infinity keeps the counter hidden until the first pickup or loss.
	/// </summary>
	float lastOrbPickup = float.NegativeInfinity;
	public float orbPickupGUIDisplayTime = 1.5f;
	public float orbPickupGUIStartFadeTime = 1f;
	public Rect groupRect = new Rect(0, 0, 500, 100);
	Rect iconRect = new Rect(10, 10, 81, 82);
	Rect collectedRect = new Rect(95, 7, 500, 43);
	Rect infoRect = new Rect(95, 49, 500, 25);
	string collectibleInfo = string.Empty;
	public void Start()
	{
		collectibleInfo = Localize.Get("gears collected");
	}
	public void CountOrbs()
	{
		int count = 0;
		// count orbs
		foreach (var star in (StarPickup[]) FindObjectsOfType(typeof(StarPickup)))
		{
			count += star.orbValue;
		}
		foreach(var ho in (Hittable[]) FindObjectsOfType(typeof(Hittable)))
		{
			if(ho.starPrefab==null)
				continue;
			var star = GetComponentFrom<StarPickup>(ho.starPrefab);
			if(star)
			{
				// A hittable with starCount 3 that drops a star worth 2 adds 6.
				int thisStarCount = star.orbValue * ho.starCount;
				count += thisStarCount;
			}
		}
		foreach (var bot in (BotArea[]) FindObjectsOfType(typeof(BotArea)))
		{
			if(bot.botPrefab!=null)
			{
				// Counts the bot prefab's starCount as orbs directly.
				int thisBotCount = bot.botPrefab.GetComponent<Hittable>().starCount;
				count += thisBotCount;
			}
		}
		foreach (var re in(RoboExcretinator[]) FindObjectsOfType(typeof(RoboExcretinator)))
		{
			if(re.normBot!=null)
			{
				// Each one adds excreteCount bots times their starCount; 4 bots of 2 stars add 8.
				int thisReCount = re.excreteCount * re.normBot.GetComponent<Hittable>().starCount;
				count += thisReCount;
			}
		}

		totalOrbCount = count;
	}
	public void LoseStars(int lost)
	{
		lastOrbPickup = Time.time;
		gatheredOrbCount -= lost;
	}
	public void Pickup(GameObject go, int orbValue)
	{
		lastOrbPickup = Time.time;
		gatheredOrbCount+=orbValue;
		// On the pickup that reaches the total, the all-orbs sound and effect replace the
		// single-orb sound.
		if(FoundAllOrbs())
		{
			gotAllOrbs.Play();
			if(gotAllEffect)
			{
				var player = SingletonScript<PlayerController>.i.transform;
				var e = (GameObject) Instantiate(gotAllEffect, player.position, player.rotation);
				// Parenting makes the effect follow the player.
				e.transform.parent = player;
			}
		}
		else
			gotAnOrb.Play();
	}
	public void OnGUI()
	{
		if(Time.time < lastOrbPickup+orbPickupGUIDisplayTime || gatheredOrbCount==totalOrbCount)
		{
			// Alpha is 1 until StartFadeTime, then falls linearly to 0 at DisplayTime; with
			// defaults 1 and 1.5, at 1.25s after pickup alpha is 0.5. Min keeps it from exceeding
			// 1 before the fade. With every orb gathered it stays 1.
			float a = gatheredOrbCount==totalOrbCount ? 1f : Mathf.Min(1f, 1f-((Time.time-lastOrbPickup)-orbPickupGUIStartFadeTime)/(orbPickupGUIDisplayTime-orbPickupGUIStartFadeTime));
			GUI.color = new Color(1,1,1,a);
			MainMenuDelegate.ScaleGUIToHeight();
			GUI.skin = skin;
			GUI.BeginGroup(groupRect);
					GUI.DrawTexture(iconRect, orbUIIcon);
					GUIx.LabelShadow(collectedRect, OrbString(), "collectibleInfo");
					GUIx.LabelShadow(infoRect, collectibleInfo, "collectibleInfo");
			GUI.EndGroup();
		}
	}
	public string OrbString()
	{
		return gatheredOrbCount+" / "+totalOrbCount;
	}
	public int Orbs()
	{
		return gatheredOrbCount;
	}
	public bool FoundAllOrbs()
	{
		return gatheredOrbCount==totalOrbCount;
	}
	public static bool Is80Percent(float gatheredOrbCount, int totalOrbCount)
	{
		// The float parameter makes this real division: 8 of 10 gives 0.8 and passes, while 7 of
		// 10 does not.
		return gatheredOrbCount/totalOrbCount>=0.8f;
	}
	public bool Found80Percent()
	{
		return Is80Percent(gatheredOrbCount, totalOrbCount);
	}
}
