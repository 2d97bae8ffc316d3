/*
 * Covers the menu's boost purchase against Billing.Store, restoring purchases, the cloud-save
 * merge, where the menu returns after a battle, and the team check before a custom game. Each test
 * starts from a fresh Boot and drives the menu through Setup's taps. Because the store's paid flag
 * lives in the process-wide world, it is set per product ID and reset afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// The main menu as the program runs it: the boot scene, then taps on the named buttons.
public class MenuTests
{
	// The legend carousel of the Legends screen opens on the first legend.
	static string OpenBoostOffer(MenuBrain menu)
	{
		// The ID is read before any taps so the paid test can mark exactly this legend's product.
		string productID = menu.DB.legends[0].productID;
		// The caller makes the second JSBoostButton tap, which confirms the offer.
		Do("tap Title", "tap Legends", "tap Select", "tap JSBoostButton");
		return productID;
	}

	[Fact]
	public void BoostConfirmedWithTheStoreUnpaidFails()
	{
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Legend legend = menu.DB.legends[0];
		int level = legend.level, xp = legend.xp;
		OpenBoostOffer(menu);
		Do("tap JSBoostButton");
		// A failed purchase leaves both level and xp unchanged.
		Assert.Equal(level, legend.level);
		Assert.Equal(xp, legend.xp);
		Assert.Equal("Purchase Failed", menu.purchaseText.text);
		Assert.True(menu.purchaseSuccess.enabled);
		Assert.Equal(1, menu.IAPbuttonState);
	}

	[Fact]
	public void BoostPaidRaisesTheLegendToMaxLevel()
	{
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		string productID = OpenBoostOffer(menu);
		// The flag is undone in finally, so a failing tap cannot leave the store paid for later
		// tests.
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
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		// The LeftArrow tap after RestoreIAP still lowers music from 1.0 to 0.9, which shows the
		// options screen keeps taking input.
		Do("tap Title", "tap Options", "tap RestoreIAP", "tap LeftArrow");
		Assert.Equal(0.9f, menu.DB.musicVolume);
		Assert.False(menu.spinny2Renderer.enabled);
	}

	[Fact]
	public void ProgressSavedToTheCloudIsMergedAtTheNextStart()
	{
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		// Boot stored the save folder here, so the restart can reuse it.
		string folder = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		menu.DB.legends[0].level = 5;
		// Back from a battle, the menu saves the progress locally and to the cloud.
		menu.DB.returningFromStoryMode = true;
		// Reloading mainMenu with returningFromStoryMode set runs the menu's return path, which
		// saves the progress.
		SceneManager.LoadScene("mainMenu");
		Do("wait 1");
		// The next start without the local save.
		PlayerPrefs.DeleteAll();
		Boot(folder);
		menu = Find<MenuBrain>("MENUBRAIN");
		Assert.Equal(1, menu.DB.legends[0].level);
		Do("tap Title", "tap Options", "tap iCloud");
		Assert.Equal(5, menu.DB.legends[0].level);
	}

	[Fact]
	public void ReturningFromAChallengeOpensTheChallengeMap()
	{
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		menu.DB.returningFromChallengeMode = true;
		SceneManager.LoadScene("mainMenu");
		Do("wait 1");
		// The scene reload replaced the old MenuBrain, so the text is read from a newly found one.
		Assert.Equal("Challenge 1", Find<MenuBrain>("MENUBRAIN").chapterText[0].text);
	}

	[Fact]
	public void CustomGameStartsOnlyWithTwoTeams()
	{
		Boot();
		MenuBrain menu = Find<MenuBrain>("MENUBRAIN");
		Database DB = menu.DB;
		// Both players on team 1: refused.
		Do("tap Title", "tap Custom", "tap ContinueButton", "tap LegendSlot2", "tap LeftArrow_2", "tap BackToMap", "tap StartBattle", "wait 1");
		Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
		// RightArrow_2 moves player 2 back off team 1, and after that the battle starts.
		Do("tap LegendSlot2", "tap RightArrow_2", "tap BackToMap", "tap StartBattle", "wait 1");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
		Assert.Equal(VictoryCondition.lastTeamStanding, DB.victoryCondition);
		// In a two-player game the third slot stays empty.
		Assert.Equal(PlayerStatus.empty, DB.activePlayers[2]);
	}
}
