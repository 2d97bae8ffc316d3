/*
 * Checks that a Database saves and loads progress and volumes, and that it unlocks perks. Each
 * test uses a Database that NewDatabase builds fresh, with two legends of three perks, two story
 * missions and one challenge mission each. The save tests first point GAME_DATA_PATH at a new
 * empty temp folder, so a load finds only what that test saved, or nothing.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DatabaseTests
{
	static Database NewDatabase()
	{
		Engine.Reset();
		Database DB = null;
		Engine.Build(() =>
		{
			DB = new GameObject("DATABASE").AddComponent<Database>();
			DB.legends = new Legend[2];
			for (int i = 0; i < 2; i++)
				DB.legends[i] = new Legend
				{
					level = 1,
					perkOrder = new[] { 2, 0, 1 },
					perkList = new[] { new Perk(), new Perk(), new Perk() },
					storyMissions = new[] { new StoryMission(), new StoryMission() },
					challengeMissions = new[] { new StoryMission() },
				};
		});
		return DB;
	}

	[Fact]
	public void SaveThenLoadGivesBackProgressAndVolumes()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Database DB = NewDatabase();
		DB.legends[1].level = 7;
		DB.legends[1].xp = 120;
		DB.legends[1].storyMissions[1].score = 3;
		DB.legends[1].challengeMissions[0].score = 2;
		DB.musicVolume = 0.3f;
		DB.SFXVolume = 0.6f;
		DB.save(false);

		// This second Database starts at level 1 with no scores, so the 7, 120, 3 and 2 it shows
		// can only come from the file saved above.
		Database loaded = NewDatabase();
		loaded.load("");
		Assert.Equal(7, loaded.legends[1].level);
		Assert.Equal(120, loaded.legends[1].xp);
		Assert.Equal(3, loaded.legends[1].storyMissions[1].score);
		Assert.Equal(2, loaded.legends[1].challengeMissions[0].score);
		Assert.Equal(0.3f, loaded.musicVolume);
		Assert.Equal(0.6f, loaded.SFXVolume);
	}

	[Fact]
	public void EmptySaveKeepsSceneValues()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Database DB = NewDatabase();
		DB.legends[0].level = 4;
		// The new folder holds no save, so the level of 4 set in code and the music volume of 1
		// stay.
		DB.load("");
		Assert.Equal(4, DB.legends[0].level);
		Assert.Equal(1f, DB.musicVolume);
	}

	[Fact]
	public void UnlockPerksFollowsPerkOrderBelowLevel()
	{
		Database DB = NewDatabase();
		// At level 2 the first two entries of perkOrder {2, 0, 1} are expected unlocked, which are
		// perks 2 and 0, while perk 1 stays locked.
		DB.legends[0].level = 2;
		DB.unlockPerks();
		Assert.True(DB.legends[0].perkList[2].unlocked);
		Assert.True(DB.legends[0].perkList[0].unlocked);
		Assert.False(DB.legends[0].perkList[1].unlocked);
	}
}
