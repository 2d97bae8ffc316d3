/*
 * Picks the art for each tile present in the map grid. drawTerrain walks every row and column and
 * removes any art a tile already has. It then picks an art name from the tile's terrain and from
 * the terrain of the tiles linked to it north, south, east and west and one step beyond those. It
 * passes that name to setTileArt while the tile sits in the shared tempTile field. Cliffs, water
 * and roads take shaped art that joins with matching neighbours, while cover and sand choose by
 * variant. After the pass it sets the water animation for day or night and, in editor mode, starts
 * a map save; validRoadConnection decides which neighbours a road joins.
 */
using UnityEngine;

public partial class MotherBrain : MonoBehaviour
{
	/// <summary>
	/// Redraws the whole grid on each call, not only the tiles that changed. The shape test for one
	/// tile reads only its neighbours' terrain and variant, never their art, so the order of visits
	/// does not change the result. A full pass is what updates the tiles beside an edited one,
	/// since their shapes depend on it. Each drawn tile gets exactly one setTileArt call: every
	/// branch of the terrain chain ends in a single call, and each chain ends in an else, so no
	/// case is left unhandled.
	/// </summary>
	public virtual void drawTerrain ()
	{
		// grid.row is walked as a jagged array: each row's own column.Length bounds the inner
		// loop, so rows of different lengths are covered fully. An empty grid or empty row draws
		// nothing, and the animation and save steps below still run.
		for (var a = 0; a < grid.row.Length; a++)
		{
			// The indices only fetch the cell; nothing below uses a or b, so a tile's shape comes
			// solely from its neighbour links and terrain, never from its grid position.
			for (var b = 0; b < grid.row[a].column.Length; b++)
			{
				// Cells that test false are skipped and keep whatever they had; no art is removed
				// or added for them. The same truth test on neighbour links is what makes most
				// shape tests below fail where a side or corner link is absent.
				if (grid.row[a].column[b])
				{
					// tempTile is a class field, not a local. setTileArt is handed only an art
					// name, and after the loop ends the field still points at the last tile
					// visited.
					tempTile = grid.row[a].column[b];
					
					// Old art is removed before new art is chosen, so repeated calls replace a
					// tile's art rather than stacking more on it. Only myArt is tested, and the
					// night copy is destroyed in the same step. On a tile that has never been
					// given art, myArt is absent and this block is skipped.
					if (tempTile.myArt)
					{
						// Object.Destroy does not remove the object at once; Unity destroys it at
						// the end of the current frame.
						Destroy (tempTile.myArt);
						Destroy (tempTile.myArtNight);
						// Both animator references are cleared in the same step as the art
						// removal, so they are not left pointing into art that is being destroyed.
						tempTile.myAnimator = null;
						tempTile.myAnimatorNight = null;
					}
					
					// Cliff art comes from an if/else chain in which the first passing test wins,
					// so the order is part of the rule; for instance, a 4-way pinch would also
					// pass the later four-sided test, so it has to be checked first. Side links
					// are checked for presence before their terrain is read. Corner cells are
					// reached in two steps, such as west.south or north.east. In the Horizontal
					// and Vertical tests && binds tighter than ||, so each group between || marks
					// is a full alternative. Those groups also cover a missing side, while every
					// other test fails when a side it names is absent. Anything left over draws
					// Rock.
					if (tempTile.terrain == TerrainType.cliffs)
					{
						// The first test needs all four sides to be cliff and all four corners
						// read through west and east to be present and not cliff. The following
						// 2-way pinch tests keep the four cliff sides but read a different set of
						// corners. Example: a cliff with sand on all four sides fails every test
						// up to the T shapes, since each of them needs at least three cliff sides,
						// and it is caught by the Cliff_Solo test further down.
						if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_4WayPinch");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs &&
							tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_2WayPinch_SW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs &&
							tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_2WayPinch_SE");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs &&
							tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_2WayPinch_NW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs &&
							tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_2WayPinch_NE");
							
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_T_W");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_T_E");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs &&
							tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_T_N");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs &&
							tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs)
						 	setTileArt ("Cliff_T_S");
						
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs) 
							setTileArt ("Cliff_Solo");
							
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner2_NW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner2_NE");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner2_SW");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner2_SE");
						else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_W");
						else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_WS");
						else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_WN");
						else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_E");
						else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_ES");
						else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_EN");
						else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs &&
							tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_N");
						else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_NW");
						else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_NE");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs &&
							tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_S");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_SW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Pinch_SE");
							
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
						{
							// This block is reached only when all four sides exist and are cliff,
							// so west, north, south and east can be dereferenced here without a
							// check; only the two-step corner links are tested for presence, and a
							// missing corner counts the same as a cliff corner. Two opposite open
							// corners give a bowtie. A single open corner gives a concave piece,
							// checked in the order SW, SE, NE, NW. Example: a cliff inside a solid
							// cliff mass fails every earlier test, each of which needs an open
							// side or corner, and ends here as Rock.
							if (tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs &&
								tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Bowtie_SW2NE");
							else if (tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs &&
								tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Bowtie_NW2SE");
							else if (tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Concave_SW");
							else if (tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Concave_SE");
							else if (tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Concave_NE");
							else if (tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs)
								setTileArt ("Cliff_Concave_NW");
							else
								setTileArt ("Rock");
						}
						
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Nub_S");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Nub_E");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Nub_W");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Nub_N");

						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Horizontal_Narrow");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Vertical_Narrow");


						else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain != TerrainType.cliffs ||
							
							!tempTile.west && tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain != TerrainType.cliffs ||
							
							!tempTile.east && tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Horizontal_S");
						else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs ||
							
							!tempTile.west && tempTile.east && tempTile.east.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs ||
							
							!tempTile.east && tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Horizontal_N");


						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs ||
							
							!tempTile.south && tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs ||
							
							!tempTile.north && tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
							
							setTileArt ("Cliff_Vertical_W");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs ||
							
							!tempTile.south && tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs ||
							
							!tempTile.north && tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Vertical_E");

						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Corner_SW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain != TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
							setTileArt ("Cliff_Corner_NW");
						else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain != TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner_NE");
						else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs &&
							tempTile.north && tempTile.north.terrain == TerrainType.cliffs &&
							tempTile.west && tempTile.west.terrain == TerrainType.cliffs &&
							tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
							setTileArt ("Cliff_Corner_SE");
						else
							setTileArt ("Rock");
					}
					else if (tempTile.terrain == TerrainType.road)
					{
						// The road shape counts which sides pass validRoadConnection. The four-way
						// and solo tests need all four neighbours present, so edge tiles skip them
						// and fall to the T, corner or straight tests, or to the solo art when no
						// side connects. T shapes come before corners because any T also satisfies
						// a corner test.
						if (tempTile.north && validRoadConnection (tempTile.north) &&
							tempTile.west && validRoadConnection (tempTile.west) &&
							tempTile.east && validRoadConnection (tempTile.east) &&
							tempTile.south && validRoadConnection (tempTile.south))
							setTileArt ("Road_4Way");
						else if (tempTile.north && !validRoadConnection (tempTile.north) && 
							tempTile.west && !validRoadConnection (tempTile.west) &&
							tempTile.east && !validRoadConnection (tempTile.east) && 
							tempTile.south && !validRoadConnection (tempTile.south))
							setTileArt ("Road_Solo");
						else if (tempTile.north && validRoadConnection (tempTile.north) &&
							tempTile.west && validRoadConnection (tempTile.west) &&
							tempTile.east && validRoadConnection (tempTile.east))
							setTileArt ("Road_T_N");
						else if (tempTile.south && validRoadConnection (tempTile.south) &&
							tempTile.west && validRoadConnection (tempTile.west) &&
							tempTile.east && validRoadConnection (tempTile.east))
							setTileArt ("Road_T_S");
						else if (tempTile.south && validRoadConnection (tempTile.south) &&
							tempTile.west && validRoadConnection (tempTile.west) &&
							tempTile.north && validRoadConnection (tempTile.north))
							setTileArt ("Road_T_W");
						else if (tempTile.south && validRoadConnection (tempTile.south) &&
							tempTile.east && validRoadConnection (tempTile.east) &&
							tempTile.north && validRoadConnection (tempTile.north))
							setTileArt ("Road_T_E");
						else if (tempTile.north && validRoadConnection (tempTile.north) &&
							tempTile.east && validRoadConnection (tempTile.east))
							setTileArt ("Road_Corner_SW");
						else if (tempTile.north && validRoadConnection (tempTile.north) &&
							tempTile.west && validRoadConnection (tempTile.west))
							setTileArt ("Road_Corner_SE");
						else if (tempTile.south && validRoadConnection (tempTile.south) &&
							tempTile.west && validRoadConnection (tempTile.west))
							setTileArt ("Road_Corner_NE");
						else if (tempTile.south && validRoadConnection (tempTile.south) &&
							tempTile.east && validRoadConnection (tempTile.east))
							setTileArt ("Road_Corner_NW");
						else if (tempTile.north && validRoadConnection (tempTile.north) &&
							tempTile.south && validRoadConnection (tempTile.south) ||
							
							!tempTile.north && tempTile.south && validRoadConnection (tempTile.south) ||
							
							!tempTile.south && tempTile.north && validRoadConnection (tempTile.north))
							
							setTileArt ("Road_Vertical");
						else if (tempTile.west && validRoadConnection (tempTile.west) &&
							tempTile.east && validRoadConnection (tempTile.east) ||
								
							!tempTile.west && tempTile.east && validRoadConnection (tempTile.east) ||
								
							!tempTile.east && tempTile.west && validRoadConnection (tempTile.west))
							
							setTileArt ("Road_Horizontal");
						else if (tempTile.south && validRoadConnection (tempTile.south))
							setTileArt ("Road_Butt_N");
						else if (tempTile.north && validRoadConnection (tempTile.north))
							setTileArt ("Road_Butt_S");
						else if (tempTile.east && validRoadConnection (tempTile.east))
							setTileArt ("Road_Butt_W");
						else if (tempTile.west && validRoadConnection (tempTile.west))
							setTileArt ("Road_Butt_E");
						else
							setTileArt ("Road_Solo");

					}
					else if (tempTile.terrain == TerrainType.water)
					{
						// Water runs through the same tests in the same order as the cliff chain,
						// but compares neighbours with tempTile.terrain, which is water in this
						// branch. Cliffs, sand, roads and every other terrain therefore count as
						// open shore. Only terrain is compared, so a bridge tile, which is water
						// with variant 2, counts as water for the shapes of the water around it.
						// The differences from cliffs are the interior and fallback art, which is
						// Water instead of Rock, and the two narrow-channel cases, which can
						// become bridges.
						if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
							setTileArt ("Water_4WayPinch");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain &&
							tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
							setTileArt ("Water_2WayPinch_SW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain &&
							tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
							setTileArt ("Water_2WayPinch_SE");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain &&
							tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
							setTileArt ("Water_2WayPinch_NW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain &&
							tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
							setTileArt ("Water_2WayPinch_NE");

						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain)
							setTileArt ("Water_T_W");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain)
							setTileArt ("Water_T_E");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain &&
							tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain)
							setTileArt ("Water_T_N");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain &&
							tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain)
						 	setTileArt ("Water_T_S");
						
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain) 
							setTileArt ("Water_Solo");
							
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain)
							setTileArt ("Water_Corner2_NW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain)
							setTileArt ("Water_Corner2_NE");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
							setTileArt ("Water_Corner2_SW");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
							setTileArt ("Water_Corner2_SE");
						else if (tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_W");
						else if (tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.south && tempTile.south.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_WS");
						else if (tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain != tempTile.terrain)
							setTileArt ("Water_Pinch_WN");
						else if (tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_E");
						else if (tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.south && tempTile.south.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_ES");
						else if (tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain != tempTile.terrain)
							setTileArt ("Water_Pinch_EN");
						else if (tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain &&
							tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_N");
						else if (tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_NW");
						else if (tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain)
							setTileArt ("Water_Pinch_NE");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain &&
							tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_S");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain)
							setTileArt ("Water_Pinch_SW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain)
							setTileArt ("Water_Pinch_SE");
						
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
						{
							// Same interior rules as the cliff case, with all four sides water:
							// opposite open corners give a bowtie, one open corner gives a concave
							// edge, and a tile with no open corner, such as one in the middle of a
							// lake, draws plain Water. Variant is not read in this block, so a
							// variant 2 tile here gets lake art.
							if (tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain &&
								tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain)
								setTileArt ("Water_Bowtie_SW2NE");
							else if (tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain &&
								tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain)
								setTileArt ("Water_Bowtie_NW2SE");
							else if (tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain)
								setTileArt ("Water_Concave_SW");
							else if (tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain)
								setTileArt ("Water_Concave_SE");
							else if (tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain)
								setTileArt ("Water_Concave_NE");
							else if (tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain)
								setTileArt ("Water_Concave_NW");
							else
								setTileArt ("Water");
						}
						
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Nub_S");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Nub_E");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
							setTileArt ("Water_Nub_W");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Nub_N");

						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
						{
							// Water lies west and east and open ground lies north and south, which
							// is a one-tile channel running east-west. Variant 2 draws Bridge_NS
							// across it. validRoadConnection accepts this tile from any side, so a
							// road tile directly north or south of it treats it as a link and
							// shapes itself toward it. Any other variant draws the plain narrow
							// channel.
							if (tempTile.variant == 2)
								setTileArt ("Bridge_NS");
							else
								setTileArt ("Water_Horizontal_Narrow");
						}
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
						{
							// The north-south channel case: water lies north and south and open
							// ground lies west and east. Variant 2 draws Bridge_EW spanning to the
							// west and east banks, and any other variant draws the narrow channel.
							if (tempTile.variant == 2)
								setTileArt ("Bridge_EW");
							else
								setTileArt ("Water_Vertical_Narrow");
						}


						else if (tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain != tempTile.terrain ||
							
							!tempTile.west && tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain != tempTile.terrain ||
							
							!tempTile.east && tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.south && tempTile.south.terrain != tempTile.terrain)
							setTileArt ("Water_Horizontal_S");
						else if (tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain ||
							
							!tempTile.west && tempTile.east && tempTile.east.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain ||
							
							!tempTile.east && tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain)
							setTileArt ("Water_Horizontal_N");


						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain ||
							
							!tempTile.south && tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain ||
							
							!tempTile.north && tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
							
							setTileArt ("Water_Vertical_W");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain ||
							
							!tempTile.south && tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain ||
							
							!tempTile.north && tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Vertical_E");

						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
							setTileArt ("Water_Corner_SW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain != tempTile.terrain &&
							tempTile.east && tempTile.east.terrain == tempTile.terrain)
							setTileArt ("Water_Corner_NW");
						else if (tempTile.south && tempTile.south.terrain == tempTile.terrain &&
							tempTile.north && tempTile.north.terrain != tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Corner_NE");
						else if (tempTile.south && tempTile.south.terrain != tempTile.terrain &&
							tempTile.north && tempTile.north.terrain == tempTile.terrain &&
							tempTile.west && tempTile.west.terrain == tempTile.terrain &&
							tempTile.east && tempTile.east.terrain != tempTile.terrain)
							setTileArt ("Water_Corner_SE");
						else
							setTileArt ("Water");
					}
					else if (tempTile.terrain == TerrainType.cover)
					{
						
						// Cover art depends only on variant: 2, 3 and 4 each pick their own art,
						// and every other value, such as 0, 1 or 5, falls to Cover_1. Neighbours
						// are not read, so a cover tile's art never depends on the tiles around
						// it, while the shaped terrains next to it treat it as open ground.
						if (tempTile.variant == 2)
							setTileArt ("Cover_2");
						else if (tempTile.variant == 3)
							setTileArt ("Cover_3");
						else if (tempTile.variant == 4)
							setTileArt ("Cover_4");
						else
							setTileArt ("Cover_1");
					}
					else if (tempTile.terrain == TerrainType.rubble)
						setTileArt ("Rubble");
					
					else
					{
						// Every terrain not matched above lands here, so any type other than
						// cliffs, road, water, cover and rubble is drawn as sand. Variant picks
						// Sand_2 to Sand_4 in the same way as cover, and every other value gives
						// the base Sand art. The one variant field serves several terrains:
						// variant 2 means a bridge on water, but on a sand tile it only picks
						// Sand_2.
						if (tempTile.variant == 2)
							setTileArt ("Sand_2");
						else if (tempTile.variant == 3)
							setTileArt ("Sand_3");
						else if (tempTile.variant == 4)
							setTileArt ("Sand_4");
						else
							setTileArt ("Sand");
					}

				}   
			}
		}
		
		// Runs once per redraw, after every tile has been through the loop. Each branch makes one
		// call with the first argument true and one with it false. The second argument equals day
		// in the true call and is its opposite in the false call. The pair therefore works out to
		// toggleWaterAnimation(true, day) followed by toggleWaterAnimation(false, !day). Example:
		// with day false, the calls are (true, false) and then (false, true).
		if (day)
		{
			toggleWaterAnimation (true, true);
			toggleWaterAnimation (false, false);
		}
		else
		{
			toggleWaterAnimation (true, false);
			toggleWaterAnimation (false, true);
		}
		
		// In editorMode every redraw also starts saveMap as a coroutine. StartCoroutine runs it up
		// to its first yield before returning and continues it on later frames, so drawTerrain can
		// return before the save is done. By the time the save starts, the art for every tile has
		// already been chosen. Outside editor mode nothing is saved here.
		if (editorMode)
			StartCoroutine (saveMap ());
		
	}
	
	/// <summary>
	/// whichTile is read without a null check, so callers must test the link first, as every call
	/// in drawTerrain does; a null argument would throw a NullReferenceException. The answer
	/// ignores direction and the calling tile. Example: a road with all four links present, where
	/// only the south one is road or bridge, fails the 4-way, solo, T, corner, vertical and
	/// horizontal tests and draws Road_Butt_N. With no north link at all, the edge clause of the
	/// vertical test would take it instead and it would draw Road_Vertical.
	/// </summary>
	public virtual bool validRoadConnection (Tile whichTile)
	{
		// The same rule as the menu's map preview: a road links to roads and to bridges, which are
		// water with variant 2.
		return (whichTile.terrain == TerrainType.road || (whichTile.terrain == TerrainType.water && whichTile.variant == 2));
	}

}
