using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// The start as the program runs it: the boot scene built from data/game.json, then commands.
public class PlayTests
{
	[Fact]
	public void BootReachesTheMainMenuAndATapOnTheTitleOpensIt()
	{
		Boot();

		Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
		Database DB = GameObject.Find("DATABASE").GetComponent<Database>();
		Assert.Equal(9, DB.legends.Length);
		MenuBrain menu = GameObject.Find("MENUBRAIN").GetComponent<MenuBrain>();
		Assert.Same(DB, menu.DB);
		Assert.False(menu.showMainMenu);

		string screen = Play.Command("tap Title");
		Assert.True(menu.showMainMenu);
		Assert.Contains("StoryMode/text: Story Mode", screen);
		// The other screens are out of the camera's view.
		Assert.DoesNotContain("Restore Purchases", screen);
		Assert.Empty(Engine.errors);
	}
}
