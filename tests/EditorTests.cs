using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Setup;

// The map editor as `play editor` runs it: taps paint by paint mode and brush, and each change is
// saved to DB.editorMap in the map string that loadMap reads.
public class EditorTests
{
	[Fact]
	public void PaintedBoardIsSavedAndLoadsBackTheSame()
	{
		Boot(editor: true);

		Play.Command("set terrainBrush water");
		Play.Command("tap 3 3");
		Play.Command("set terrainBrush road");
		Play.Command("tap 3 4");
		Play.Command("set paintMode buildings");
		Play.Command("set buildingBrush saloon");
		Play.Command("tap 2 2");
		Play.Command("set paintMode units");
		Play.Command("set unitBrush rifleman");
		Play.Command("set activeFaction 2");
		string painted = Play.Command("tap 4 4");

		MotherBrain brain = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
		Assert.Equal("rifleman", brain.editorText.text);
		Tile[] row2 = brain.grid.row[2].column, row3 = brain.grid.row[3].column, row4 = brain.grid.row[4].column;
		Assert.Equal(TerrainType.water, row3[3].terrain);
		Assert.Equal(TerrainType.road, row3[4].terrain);
		Assert.Equal(BuildingType.saloon, row2[2].building.buildingType);
		Assert.Equal(1, row2[2].building.faction);
		Assert.Equal(UnitType.rifleman, row4[4].unit.unitType);
		Assert.Equal(2, row4[4].unit.faction);

		Assert.Contains("editorMap: " + brain.DB.editorMap, painted);

		// A doodad painted, then removed with the right button: the map string changes each time.
		Play.Command("set paintMode doodads");
		string map = brain.DB.editorMap;
		Play.Command("tap 5 5");
		Assert.NotEqual(map, brain.DB.editorMap);
		Assert.Single(GameObject.FindGameObjectsWithTag("Doodad"));
		Play.Command("tap right 5 5");
		Assert.Equal(map, brain.DB.editorMap);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Doodad"));

		// A battle opens the saved string as a map of its own, as it opens any map.
		Play.editor = false;
		Database DB = brain.DB;
		DB.maps[0].terrain = DB.editorMap;
		DB.levelToLoad = 0;
		SceneManager.LoadScene("main");
		Engine.Frame();
		MotherBrain loaded = GameObject.Find("MOTHERBRAIN").GetComponent<MotherBrain>();
		Assert.NotSame(brain, loaded);

		Assert.Equal(Board(painted), Board(Play.Show()));
		Assert.Empty(Engine.errors);
	}

	// The board lines of the screen: each tile's terrain, unit and building with their factions.
	static string Board(string screen) => string.Join("\n", screen.Split('\n').Where(l => l.Length > 3 && l[2] == ':' && char.IsDigit(l[1])));
}
