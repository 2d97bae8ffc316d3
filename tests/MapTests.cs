using System.Collections;
using UnityEngine;
using Xunit;

// The map string: '*'-separated sections. 0 terrain: two digits a grid slot (terrain number, then
// variant), row by row from row 0, empty slots too; 1 borders SW x|z|NE x|z (columns and rows);
// 2 doodads prefab|x|z...; 3 buildings row|column|type|faction|health...; 4 units
// row|column|type|faction|health|done...; 5 day "1" or night "0"; 6 cinematic tiles index|row|column...;
// 7 defenders row|column...; 8 snake oil row|column|turns|power...; a saved game adds 9 the factions
// (legend|money|team|player|handicap, four times) and 10 level|round|faction|kills|deaths|story|challenge.
public class MapTests
{
	// A 3 x 4 grid whose borders keep rows 0 and 1: desert, cliffs, a bridge, road; desert variant 3,
	// cover, desert, rubble. A graveyard of faction 1 at 60 on (1,2), a gunslinger of faction 1 on
	// (0,0) and a wounded rifleman of faction 2 that has acted on (1,3); night.
	const string map = "00102230" + "03500040" + "01010101" + "*0|0|3|1**1|2|2|1|60*0|0|0|1|100|0|1|3|1|2|45|1*0***";

	[Fact]
	public void LoadMapReadsTheBoardAndSaveMapWritesItBack()
	{
		Engine.Reset();
		MotherBrain brain = Battle(map);
		brain.loadMap(0, false);

		Assert.False(brain.day);
		Assert.Null(brain.grid.row[2].column[0]);
		Tile[] row0 = brain.grid.row[0].column, row1 = brain.grid.row[1].column;
		Assert.Equal(TerrainType.cliffs, row0[1].terrain);
		Assert.Equal(TerrainType.water, row0[2].terrain);
		Assert.Equal(2, row0[2].variant);
		Assert.Equal(3, row1[0].variant);
		Assert.Equal(TerrainType.rubble, row1[3].terrain);
		Building graveyard = row1[2].building;
		Assert.Equal(BuildingType.graveyard, graveyard.buildingType);
		Assert.Equal(1, graveyard.faction);
		Assert.Equal(60, graveyard.health);
		Assert.Same(row1[2], graveyard.myTile);
		Unit gunslinger = row0[0].unit, rifleman = row1[3].unit;
		Assert.Equal(UnitType.gunslinger, gunslinger.unitType);
		Assert.Equal(1, gunslinger.faction);
		Assert.False(gunslinger.turnDone);
		Assert.Equal(UnitType.rifleman, rifleman.unitType);
		Assert.Equal(2, rifleman.faction);
		Assert.Equal(45, rifleman.health);
		Assert.True(rifleman.turnDone);
		Assert.Same(row1[3], rifleman.myTile);
		Assert.Equal(2, brain.masterUnitArray.Length);
		string board = Board(brain);

		brain.currentRound = 3;
		brain.activeFaction = 2;
		brain.money[1] = 700;
		IEnumerator save = brain.saveMap();
		while (save.MoveNext()) { }
		string saved = brain.DB.editorMap;

		// The saved game is resumed on a fresh scene, as the menu does with a Suspend* string.
		Engine.Reset();
		MotherBrain resumed = Battle("");
		resumed.DB.suspendedMap = saved;
		resumed.DB.loadingSuspendedMap = true;
		resumed.loadMap(0, true);

		Assert.Equal(board, Board(resumed));
		Assert.False(resumed.day);
		Assert.Equal(3, resumed.currentRound);
		Assert.Equal(2, resumed.activeFaction);
		Assert.Equal(700, resumed.money[1]);
	}

	// One line a row: each tile's terrain and variant, its building (type, faction, health) and its
	// unit (type, faction, health, done); "-" for an empty slot.
	static string Board(MotherBrain brain)
	{
		string s = "";
		foreach (Row row in brain.grid.row)
		{
			foreach (Tile t in row.column)
			{
				if (!t) { s += " -"; continue; }
				s += " " + (int)t.terrain + t.variant;
				if (t.building) s += "B" + t.building.buildingType + t.building.faction + "/" + t.building.health;
				if (t.unit) s += "U" + t.unit.unitType + t.unit.faction + "/" + t.unit.health + (t.unit.turnDone ? "d" : "");
			}
			s += "\n";
		}
		return s;
	}

	// A battle brain with what loadMap and saveMap use, set as the scene would set it (the scene
	// builder of play/ makes the full one). It is kept out of the frame loop, so its Awake does not
	// load a map of its own.
	static MotherBrain Battle(string terrain)
	{
		GameObject dbObject = Engine.MakePrefab(new GameObject("DATABASE"));
		Database db = dbObject.AddComponent<Database>();
		db.maps = new Map[] { new Map { terrain = terrain, unitPermissions = new UnitPermission[0] } };
		db.levelToLoad = 0;

		MotherBrain brain = Engine.MakePrefab(new GameObject("MOTHERBRAIN")).AddComponent<MotherBrain>();
		brain.DB = db;
		brain.editorMode = false;
		brain.legends = new LegendEnum[] { LegendEnum.empty, LegendEnum.empty, LegendEnum.empty, LegendEnum.empty };
		brain.players = new PlayerStatus[4];
		brain.teams = new int[] { 1, 2, 3, 4 };
		brain.money = new int[4];
		brain.handicap = new int[4];
		brain.currentRoundText = new GameObject("Round").AddComponent<TextMesh>();
		brain.cameraLens = new GameObject("Day").AddComponent<Camera>();
		brain.cameraLensNight = new GameObject("Night").AddComponent<Camera>();
		brain.worldBorderSW = new GameObject("SW").transform;
		brain.worldBorderNE = new GameObject("NE").transform;
		brain.cinematicTiles = new Vector2[18];
		for (int i = 0; i < 18; i++)
			brain.cinematicTiles[i] = new Vector2(-1, -1);
		brain.unitPermissions = new UnitPermission[0];
		brain.grid = new Grid { row = new Row[3] };
		for (int r = 0; r < 3; r++)
			brain.grid.row[r] = new Row { column = new Tile[4] };

		GameObject tile = Engine.MakePrefab(new GameObject("Tile"));
		tile.AddComponent<Tile>().glowRenderers = new SpriteRenderer[0];
		brain.tilePrefab = tile;
		brain.doodadPrefabs = new GameObject[0];
		brain.buildingPrefabs = new GameObject[(int)BuildingType.total];
		brain.buildingPrefabs[(int)BuildingType.graveyard] = BuildingPrefab(BuildingType.graveyard);
		brain.unitPrefabs = new GameObject[(int)UnitType.total];
		brain.unitPrefabs[(int)UnitType.gunslinger] = UnitPrefab(UnitType.gunslinger);
		brain.unitPrefabs[(int)UnitType.rifleman] = UnitPrefab(UnitType.rifleman);
		return brain;
	}

	static GameObject BuildingPrefab(BuildingType type)
	{
		GameObject go = Engine.MakePrefab(new GameObject(type.ToString()));
		go.tag = "Building";
		Building b = go.AddComponent<Building>();
		b.buildingType = type;
		b.myJiggler = Part<Animator>(go);
		b.healthBar = Part<Transform>(go);
		b.healthBarDeficit = Part<Transform>(go);
		b.healthBarFlash = Part<SpriteRenderer>(go);
		b.healthBarRenderers = new SpriteRenderer[] { Part<SpriteRenderer>(go), Part<SpriteRenderer>(go), Part<SpriteRenderer>(go) };
		return go;
	}

	static GameObject UnitPrefab(UnitType type)
	{
		GameObject go = Engine.MakePrefab(new GameObject(type.ToString()));
		go.tag = "Unit";
		Unit u = go.AddComponent<Unit>();
		u.unitType = type;
		u.facings = new Facing[4];
		for (int i = 0; i < 4; i++)
			u.facings[i] = new Facing { renderers = new SpriteRenderer[0], animator = new Animator[0], particles = new ParticleSystem[0], artSets = new ArtSet[0] };
		u.healthBar = Part<Transform>(go);
		u.healthBarDeficit = Part<Transform>(go);
		u.healthBarFlash = Part<SpriteRenderer>(go);
		u.healthBarRenderers = new SpriteRenderer[] { Part<SpriteRenderer>(go), Part<SpriteRenderer>(go), Part<SpriteRenderer>(go) };
		u.healthBarRed = u.healthBarBlue = u.healthBarGreen = u.healthBarYellow = new Sprite[3];
		return go;
	}

	static T Part<T>(GameObject parent) where T : Component
	{
		GameObject part = new GameObject(typeof(T).Name);
		part.transform.parent = parent.transform;
		return typeof(T) == typeof(Transform) ? (T)(Component)part.transform : part.AddComponent<T>();
	}
}
