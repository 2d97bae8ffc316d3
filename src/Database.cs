/*
 * Holds shared game state across scene loads: settings, legend progress, maps, cinematics and the
 * choices for the next game. save flattens every legend's level, XP, last missions and mission
 * scores into one text string. A local save writes that string to PlayerPrefs with the volumes and
 * legend choices; a cloud save only puts it in cloudData. load parses the same format from
 * PlayerPrefs or from a given string. Awake unlocks perks from the levels already set, and load
 * does not call unlockPerks itself.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Database : MonoBehaviour
{
	/// <summary>
	/// Copy of the last string save built, for either target; AndroidCloudPrintout displays it.
	/// </summary>
	public string androidCloudString;
	public int levelsGained;
	public int unlockLegend = -1;
	public bool cloudReady;
	public bool testFlight;
	public int maxLevel = 40;
	public int activeChallengeChapter = -1;
	public int activeStoryChapter = -1;
	public bool returningFromStoryMode;
	public bool returningFromChallengeMode;
	public bool loadingSuspendedMap;
	public string suspendedMap;
	public bool firstClear;
	public int levelToLoad;
	public int lastStoryLegendSelected;
	public int lastChallengeLegendSelected;
	public float masterVolume = 1;
	public float musicVolume = 1;
	public float SFXVolume = 1;
	public bool allUpgradesActive = true;
	public bool tabletMode;
	public LegendEnum soloLegend;
	public LegendEnum[] activeLegends;
	public PlayerStatus[] activePlayers;
	public int[] activeTeams;
	public LegendPowerSetting[] legendPowers;
	public int[] handicap;
	public string editorMap;
	public Map[] maps;
	public Cinematic[] cinematics;
	public CharacterPortrait[] portraits;
	public Legend[] legends;
	public bool thanksforplaying;
	public BasePrice[] baseUnitPrices;
	public VictoryCondition victoryCondition;
	public string cloudData = string.Empty;
	public int[] levelUpTable;
	public virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
		unlockPerks();
	}

	/// <summary>
	/// Unlocks the first level entries of each legend's perkOrder. For example, at level 3 with
	/// order 4,0,2,1, perks 4, 0 and 2 are unlocked. It never locks a perk again.
	/// </summary>
	public void unlockPerks()
	{
		for (int index = 0; index < legends.Length; index += 1)
		{
			for (int index2 = 0; index2 < legends[index].perkOrder.Length; index2 += 1)
			{
				if (index2 < legends[index].level)
				{
					int whichPerk = legends[index].perkOrder[index2];
					legends[index].perkList[whichPerk].unlocked = true;
				}
			}
		}
	}

	public void unlockStoryMode()
	{
		// A score above 0 in story mission index 23 by any of the first three legends unlocks
		// story mode for every legend from index 3 on.
		if (legends[0].storyMissions[23].score > 0 || legends[1].storyMissions[23].score > 0 || legends[2].storyMissions[23].score > 0)
		{
			for (int index = 3; index < legends.Length; index += 1)
			{
				legends[index].storyUnlocked = true;
			}
		}
	}

	public void save(bool toCloud)
	{
		string fullSaveString;
		string legendString;
		string valueString;
		fullSaveString = string.Empty;
		legendString = string.Empty;
		valueString = string.Empty;
		for (int index = 0; index < legends.Length; index += 1)
		{
			// Each legend becomes six fields:
			// level|xp|lastStory|lastChallenge|storyScores|challengeScores. Scores are joined by
			// '*' and legends by '@', e.g. "2|50|0|1|10*0*5|3@...".
			legendString = legends[index].level.ToString() + "|" + legends[index].xp.ToString() + "|" + legends[index].lastPlayedStoryMission + "|" + legends[index].lastPlayedChallengeMission + "|";
			valueString = string.Empty;
			for (int s = 0; s < legends[index].storyMissions.Length; s += 1)
			{
				// The separator goes only between values, so an empty mission list leaves an empty
				// field.
				if (valueString != string.Empty)
				{
					valueString += "*";
				}
				valueString += legends[index].storyMissions[s].score.ToString();
			}
			legendString += valueString + "|";
			valueString = string.Empty;
			for (int s = 0; s < legends[index].challengeMissions.Length; s += 1)
			{
				if (valueString != string.Empty)
				{
					valueString += "*";
				}
				valueString += legends[index].challengeMissions[s].score.ToString();
			}
			legendString += valueString;
			if (fullSaveString != string.Empty)
			{
				fullSaveString += "@";
			}
			fullSaveString += legendString;
		}
		androidCloudString = fullSaveString;
		// Only a local save touches PlayerPrefs and writes the settings; a cloud save fills
		// cloudData alone, though both set androidCloudString.
		if (!toCloud)
		{
			PlayerPrefs.SetString("Data", fullSaveString);
			PlayerPrefs.SetFloat("Music", musicVolume);
			PlayerPrefs.SetFloat("Sound", SFXVolume);
			PlayerPrefs.SetInt("StoryLegend", lastStoryLegendSelected);
			PlayerPrefs.SetInt("ChallengeLegend", lastChallengeLegendSelected);
			PlayerPrefs.Save();
		}
		else
		{
			cloudData = fullSaveString;
		}
	}

	public void saveOptionsOnly()
	{
		PlayerPrefs.SetFloat("Music", musicVolume);
		PlayerPrefs.SetFloat("Sound", SFXVolume);
		PlayerPrefs.Save();
	}

	public void load(string forcedData)
	{
		string fullSaveString;
		fullSaveString = string.Empty;
		// An empty forcedData means read from PlayerPrefs. With no saved "Data" key, nothing is
		// parsed, but the settings below are still read.
		if (forcedData == string.Empty)
		{
			if (PlayerPrefs.HasKey("Data"))
			{
				fullSaveString = PlayerPrefs.GetString("Data");
			}
		}
		else
		{
			fullSaveString = forcedData;
		}
		if (fullSaveString != string.Empty)
		{
			// Parts are matched by position, so the nth '@' part fills legends[n]. The saved order
			// must match the legends array, and there can be no more parts than legends.
			string[] splitLegend = fullSaveString.Split("@"[0]);
			for (int index2 = 0; index2 < splitLegend.Length; index2 += 1)
			{
				string[] loadLegend = splitLegend[index2].Split("|"[0]);
				legends[index2].level = UnityBuiltins.parseInt(loadLegend[0]);
				legends[index2].xp = UnityBuiltins.parseInt(loadLegend[1]);
				legends[index2].lastPlayedStoryMission = UnityBuiltins.parseInt(loadLegend[2]);
				legends[index2].lastPlayedChallengeMission = UnityBuiltins.parseInt(loadLegend[3]);
				// Each part needs all six fields; an empty score field leaves those scores
				// unchanged.
				if (loadLegend[4] != string.Empty)
				{
					string[] splitValue = loadLegend[4].Split("*"[0]);
					for (int index = 0; index < splitValue.Length; index += 1)
					{
						// The saved story list must not be longer than storyMissions, since each
						// score is written by position.
						legends[index2].storyMissions[index].score = UnityBuiltins.parseInt(splitValue[index]);
					}
				}
				if (loadLegend[5] != string.Empty)
				{
					string[] splitValue = loadLegend[5].Split("*"[0]);
					for (int index = 0; index < splitValue.Length; index += 1)
					{
						// Challenge scores past the end of the array are skipped.
						if (index < legends[index2].challengeMissions.Length)
						{
							legends[index2].challengeMissions[index].score = UnityBuiltins.parseInt(splitValue[index]);
						}
					}
				}
			}
		}
		// The settings keys are read on every load, even when forcedData was given.
		if (PlayerPrefs.HasKey("Music"))
		{
			musicVolume = PlayerPrefs.GetFloat("Music");
		}
		if (PlayerPrefs.HasKey("Sound"))
		{
			SFXVolume = PlayerPrefs.GetFloat("Sound");
		}
		if (PlayerPrefs.HasKey("StoryLegend"))
		{
			lastStoryLegendSelected = PlayerPrefs.GetInt("StoryLegend");
		}
		if (PlayerPrefs.HasKey("ChallengeLegend"))
		{
			lastChallengeLegendSelected = PlayerPrefs.GetInt("ChallengeLegend");
		}
	}
}
