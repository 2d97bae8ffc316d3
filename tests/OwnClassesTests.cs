/*
 * Builds a bare MotherBrain by hand, with no boot, and checks how generateGrid fills a 3x3 grid
 * and links its tiles. Before the call it needs the brain and tile prefabs, the world border
 * transforms with SW at the origin and NE at (2,0,2), and rows whose column arrays are already
 * allocated.
 */
using UnityEngine;
using Xunit;

public class OwnClassesTests
{
	[Fact]
	public void GenerateGridLinksNeighborsWithNullEdges()
	{
		Engine.Reset();
		GameObject brainObject = new GameObject("MOTHERBRAIN");
		Engine.MakePrefab(brainObject);
		MotherBrain brain = brainObject.AddComponent<MotherBrain>();
		GameObject tilePrefab = new GameObject("Tile");
		Engine.MakePrefab(tilePrefab);
		tilePrefab.AddComponent<Tile>().glowRenderers = new SpriteRenderer[0];
		brain.tilePrefab = tilePrefab;
		brain.editorMode = false;
		brain.worldBorderSW = new GameObject("SW").transform;
		brain.worldBorderNE = new GameObject("NE").transform;
		brain.worldBorderNE.position = new Vector3(2, 0, 2);
		brain.grid = new Grid();
		brain.grid.row = new Row[3];
		for (int r = 0; r < 3; r++)
		{
			brain.grid.row[r] = new Row();
			brain.grid.row[r].column = new Tile[3];
		}

		brain.generateGrid();

		Tile[] row0 = brain.grid.row[0].column, row1 = brain.grid.row[1].column, row2 = brain.grid.row[2].column;
		Tile centre = row1[1];
		Assert.Same(row2[1], centre.north);
		Assert.Same(row0[1], centre.south);
		Assert.Same(row1[2], centre.east);
		Assert.Same(row1[0], centre.west);
		// The tile stands at (c, 0, r), which is what the border checks of calculateSteps read.
		Assert.Equal(new Vector3(1, 0, 1), centre.myTransform.position);
		Assert.Same(row0[1], row0[0].east);
		Assert.Same(row1[0], row0[0].north);
		// Edge tiles get null neighbours; the grid does not wrap around.
		Assert.Null(row0[0].south);
		Assert.Null(row0[0].west);
		Assert.Null(row2[2].north);
		Assert.Null(row2[2].east);
		// Diagonals as drawTerrain reaches them.
		Assert.Same(row2[2], centre.east.north);
		Assert.Same(row0[0], centre.south.west);
	}
}
