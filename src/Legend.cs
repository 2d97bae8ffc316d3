using System;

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
}
