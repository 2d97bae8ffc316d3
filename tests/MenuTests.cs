using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu as the program runs it: the boot scene, then taps on the named buttons.
public class MenuTests
{
	static MenuBrain Boot(string folder = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder ?? Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		Play.Boot();
		return Menu();
	}

	static MenuBrain Menu()
	{
		return GameObject.Find("MENUBRAIN").GetComponent<MenuBrain>();
	}

	static void Do(params string[] commands)
	{
		foreach (string c in commands) Play.Command(c);
		Assert.Empty(Engine.errors);
	}

	// The legend carousel of the Legends screen opens on the first legend.
	static string OpenBoostOffer(MenuBrain menu)
	{
		string productID = menu.DB.legends[0].productID;
		Do("tap Title", "tap Legends", "tap Select", "tap JSBoostButton");
		return productID;
	}

	[Fact]
	public void BoostConfirmedWithTheStoreUnpaidFails()
	{
		MenuBrain menu = Boot();
		Legend legend = menu.DB.legends[0];
		int level = legend.level, xp = legend.xp;
		OpenBoostOffer(menu);
		Do("tap JSBoostButton");
		Assert.Equal(level, legend.level);
		Assert.Equal(xp, legend.xp);
		Assert.Equal("Purchase Failed", menu.purchaseText.text);
		Assert.True(menu.purchaseSuccess.enabled);
		Assert.Equal(1, menu.IAPbuttonState);
	}

	[Fact]
	public void BoostPaidRaisesTheLegendToMaxLevel()
	{
		MenuBrain menu = Boot();
		string productID = OpenBoostOffer(menu);
		Billing.Store.SetPaid(productID, true);
		try
		{
			Do("tap JSBoostButton");
		}
		finally
		{
			Billing.Store.SetPaid(productID, false);
		}
		Assert.Equal(menu.DB.maxLevel, menu.DB.legends[0].level);
		Assert.Equal("Purchase Successful!", menu.purchaseText.text);
	}

	[Fact]
	public void RestoreWithNothingToRestoreLeavesOptionsUsable()
	{
		MenuBrain menu = Boot();
		Do("tap Title", "tap Options", "tap RestoreIAP", "tap LeftArrow");
		Assert.Equal(0.9f, menu.DB.musicVolume);
		Assert.False(menu.spinny2Renderer.enabled);
	}

	[Fact]
	public void ProgressSavedToTheCloudIsMergedAtTheNextStart()
	{
		MenuBrain menu = Boot();
		string folder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		menu.DB.legends[0].level = 5;
		// Back from a battle, the menu saves the progress locally and to the cloud.
		menu.DB.returningFromStoryMode = true;
		SceneManager.LoadScene("mainMenu");
		Do("wait 1");
		// The next start without the local save.
		PlayerPrefs.DeleteAll();
		menu = Boot(folder);
		Assert.Equal(1, menu.DB.legends[0].level);
		Do("tap Title", "tap Options", "tap iCloud");
		Assert.Equal(5, menu.DB.legends[0].level);
	}

	[Fact]
	public void ReturningFromAChallengeOpensTheChallengeMap()
	{
		MenuBrain menu = Boot();
		menu.DB.returningFromChallengeMode = true;
		SceneManager.LoadScene("mainMenu");
		Do("wait 1");
		Assert.Equal("Challenge 1", Menu().chapterText[0].text);
	}

	[Fact]
	public void SwipeRightFromTheFirstLegendShowsTheLast()
	{
		MenuBrain menu = Boot();
		Do("tap Title", "tap Challenge", "tap SwipeRight");
		int unlocked = menu.DB.legends.Count(l => l.level > 0);
		Assert.Equal(unlocked - 1, menu.selectedLegendSlot);
		Assert.Equal(menu.DB.legends[(int)menu.validLegendList[unlocked - 1]].shortName, menu.legendNameText[0].text);
	}

	[Fact]
	public void CustomGameStartsOnlyWithTwoTeams()
	{
		MenuBrain menu = Boot();
		Database DB = menu.DB;
		// Both players on team 1: refused.
		Do("tap Title", "tap Custom", "tap ContinueButton", "tap LegendSlot2", "tap LeftArrow_2", "tap BackToMap", "tap StartBattle", "wait 1");
		Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
		Do("tap LegendSlot2", "tap RightArrow_2", "tap BackToMap", "tap StartBattle", "wait 1");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
		Assert.Equal(VictoryCondition.lastTeamStanding, DB.victoryCondition);
		Assert.Equal(PlayerStatus.empty, DB.activePlayers[2]);
	}
}
