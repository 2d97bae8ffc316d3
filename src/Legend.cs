using System;
using UnityEngine;

[Serializable]
public class Legend
{
	public string name;
	public string shortName;
	public int level;
	public int xp;
	/// <summary>
	/// Defaults to unlocked; unlockStoryMode only ever sets this true.
	/// </summary>
	public bool storyUnlocked = true;
	public StoryMission[] storyMissions;
	public StoryMission[] challengeMissions;
	public int lastPlayedStoryMission;
	public int lastPlayedChallengeMission;
	public int unitPrefab;
	public string description;
	public CharacterPortraitEnum portrait;
	public string music;
	public float musicVolumeAdjust = 0.35f;
	public Perk[] perkList;
	/// <summary>
	/// Perk indices into perkList in unlock order; the first level entries are unlocked.
	/// </summary>
	public int[] perkOrder;
	public string productID;

	/// <summary>
	/// Adds XP and levels up while it covers levelUpTable[level-1], as the mission XP bar does;
	/// each level counts in DB.levelsGained, and at DB.maxLevel the XP left over is dropped.
	/// </summary>
	public virtual void awardXP(int amount)
	{
		Database DB = (Database)GameObject.Find("DATABASE").GetComponent(typeof(Database));
		if (level >= DB.maxLevel)
			return;
		xp += amount;
		while (level < DB.maxLevel && xp >= DB.levelUpTable[level - 1])
		{
			xp -= DB.levelUpTable[level - 1];
			level += 1;
			DB.levelsGained += 1;
		}
		if (level >= DB.maxLevel)
			xp = 0;
	}
}
