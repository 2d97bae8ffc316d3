/*
 * Rebuilds the art of every tile in grid. For each tile it picks one named piece of art from the
 * tile's terrain type, its variant, and the terrain of the tiles linked as its north, south, east
 * and west neighbours, plus some neighbours of those neighbours. drawTerrain walks grid.row by row
 * and column by column, destroys any art the tile already had, then runs a long if/else-if chain
 * in which the first matching pattern wins and hands the chosen name to setTileArt. The current
 * tile sits in the member tempTile while its art is chosen. Neighbour links are only read here,
 * never computed, so they must be set before this runs; a missing neighbour makes any clause that
 * tests it false.
 */
using System;
using UnityEngine;

public partial class MenuBrain : MonoBehaviour
{
    /// <summary>
    /// Redraws every tile in one call. It destroys each tile's existing art and asks setTileArt for
    /// new art, so after one tile's terrain changes, a full call also refreshes the neighbours
    /// whose chosen art reads that tile. It is virtual, so a subclass of MenuBrain can replace the
    /// whole pass.
    /// </summary>
    public virtual void drawTerrain()
    {
        // Each row may have its own length, because the inner bound is read from
        // grid.row[i].column.Length for that row rather than from a shared width.
        for (int i = 0; i < grid.row.Length; i++)
        {
            for (int j = 0; j < grid.row[i].column.Length; j++)
            {
                // Cells that test false, such as null entries, are skipped entirely. Neither art
                // destruction nor art selection happens for them.
                if (grid.row[i].column[j])
                {
                    // Held in the member tempTile rather than a local. setTileArt receives only an
                    // art name, and every condition below reads the current tile through this
                    // member, so it must be assigned before any setTileArt call in this iteration.
                    tempTile = grid.row[i].column[j];
                    // Old art is removed before new art is chosen, so repeated calls do not leave
                    // several art objects on one tile. A tile with no art yet skips this step.
                    if (tempTile.myArt)
                    {
                        // Written as UnityEngine.Object because with both System and UnityEngine
                        // imported a bare Object would be ambiguous. Unity's Destroy defers the
                        // actual removal to the end of the current frame, so the old art can still
                        // exist for the rest of this frame.
                        UnityEngine.Object.Destroy(tempTile.myArt);
                        // myAnimator is cleared whenever the art is destroyed. myArt itself is not
                        // set to null here, so what replaces it depends on the setTileArt call
                        // that follows.
                        tempTile.myAnimator = null;
                    }

                    // Cliff tiles. The chain tests neighbour patterns roughly from the most
                    // constrained, with four cliff sides and four open diagonal tiles, down to
                    // loose ones, and the first true clause decides the art. Every neighbour is
                    // tested for presence before its terrain is read, so a clause naming a missing
                    // neighbour is simply false rather than throwing. Reordering clauses changes
                    // results, because many later patterns also hold for tiles that earlier ones
                    // catch.
                    if (tempTile.terrain == TerrainType.cliffs)
                    {
                        // Diagonal tiles are reached in two hops. For example, west.south is the
                        // tile south of the western neighbour. This first clause checks the four
                        // such tiles reached through west and east.
                        if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
                        {
                            // Chosen when all four orthogonal neighbours are cliffs and all four
                            // tiles at west.south, west.north, east.south and east.north exist and
                            // are not cliffs.
                            setTileArt("Cliff_4WayPinch");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
                        {
                            // Four cliff sides again, but the non-cliff tests run through north
                            // (north.west, north.east) and east (east.south, east.north). Nothing
                            // beyond west is examined, so this can hold whatever west.south is, as
                            // long as the 4-way pinch above did not already match.
                            setTileArt("Cliff_2WayPinch_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
                        {
                            // Same four cliff sides. Non-cliff tiles are required at north.west,
                            // north.east, west.south and west.north; tiles off east are left
                            // unchecked here.
                            setTileArt("Cliff_2WayPinch_SE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
                        {
                            // Non-cliff tiles are required at south.west, south.east, east.south
                            // and east.north. This clause is tried only after the SW and SE
                            // two-way pinches, so a tile satisfying more than one keeps the
                            // earlier art.
                            setTileArt("Cliff_2WayPinch_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
                        {
                            // Non-cliff tiles are required at south.west, south.east, west.south
                            // and west.north. This is the last two-way pinch; a four-sided cliff
                            // tile that fails all of them can still reach the Pinch or Bowtie
                            // clauses further down.
                            setTileArt("Cliff_2WayPinch_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to north, south and west, an east neighbour that exists but
                            // is not a cliff, and non-cliff tiles at west.north and west.south. At
                            // the east edge of the map the east test is false and the tile falls
                            // further down the chain.
                            setTileArt("Cliff_T_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs)
                        {
                            // Mirror of the previous case: cliffs to north, south and east, a
                            // non-cliff west, and non-cliff tiles at east.north and east.south.
                            setTileArt("Cliff_T_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs && tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to north, west and east, a non-cliff south, and non-cliff
                            // tiles at both north.east and north.west.
                            setTileArt("Cliff_T_N");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs && tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to south, west and east, a non-cliff north, and non-cliff
                            // tiles at both south.east and south.west.
                            setTileArt("Cliff_T_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // All four neighbours must exist and none may be a cliff. A lone cliff
                            // on the map edge fails here. For example, with north missing and the
                            // other three non-cliff, every later clause also fails and the art
                            // ends up as Rock.
                            setTileArt("Cliff_Solo");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs)
                        {
                            // Two cliff sides, south and east, with west and north open, and the
                            // tile at east.south not a cliff. When east.south is a cliff this
                            // clause fails and the tile is tested against the later clauses, which
                            // include the plain Cliff_Corner_NW.
                            setTileArt("Cliff_Corner2_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to south and west, north and east open, and the tile at
                            // west.south not a cliff.
                            setTileArt("Cliff_Corner2_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to north and east, south and west open, and the tile at
                            // east.north not a cliff.
                            setTileArt("Cliff_Corner2_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to north and west, south and east open, and the tile at
                            // west.north not a cliff.
                            setTileArt("Cliff_Corner2_SE");
                        }
                        else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
                        {
                            // West, north and south are cliffs, and both west.south and west.north
                            // are open; east is not examined. Example: four cliff sides with only
                            // west.south and west.north open fail every clause above (each needs
                            // another open tile or a non-cliff side) and land here.
                            setTileArt("Cliff_Pinch_W");
                        }
                        else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
                        {
                            // West and south are cliffs, north is open, and west.south is open.
                            // East is not tested, so it may be either a cliff or not.
                            setTileArt("Cliff_Pinch_WS");
                        }
                        else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
                        {
                            // West and north are cliffs, south is open, and west.north is open.
                            // East is again not tested.
                            setTileArt("Cliff_Pinch_WN");
                        }
                        else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
                        {
                            // East, north and south are cliffs, and both east.south and east.north
                            // are open. This is the counterpart of Cliff_Pinch_W and is tried
                            // after it, so a tile matching both gets the west art.
                            setTileArt("Cliff_Pinch_E");
                        }
                        else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.south && tempTile.east.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.south && tempTile.south.terrain == TerrainType.cliffs)
                        {
                            // East and south are cliffs, north is open, and east.south is open.
                            setTileArt("Cliff_Pinch_ES");
                        }
                        else if (tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.east.north && tempTile.east.north.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
                        {
                            // East and north are cliffs, south is open, and east.north is open.
                            setTileArt("Cliff_Pinch_EN");
                        }
                        else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
                        {
                            // North, east and west are cliffs, and both north.west and north.east
                            // are open. South is not tested, but a non-cliff south with this
                            // pattern was already taken by Cliff_T_N.
                            setTileArt("Cliff_Pinch_N");
                        }
                        else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
                        {
                            // North and west are cliffs, east is open, and north.west is open.
                            setTileArt("Cliff_Pinch_NW");
                        }
                        else if (tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs)
                        {
                            // North and east are cliffs, west is open, and north.east is open.
                            setTileArt("Cliff_Pinch_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
                        {
                            // South, east and west are cliffs, and both south.west and south.east
                            // are open. A non-cliff north with this pattern was already taken by
                            // Cliff_T_S.
                            setTileArt("Cliff_Pinch_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs)
                        {
                            // South and west are cliffs, east is open, and south.west is open.
                            setTileArt("Cliff_Pinch_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs)
                        {
                            // South and east are cliffs, west is open, and south.east is open.
                            setTileArt("Cliff_Pinch_SE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
                        {
                            // Inside this block the four orthogonal neighbours are known to exist,
                            // so their .south, .north, .east and .west can be read without a
                            // further presence check. Diagonals are read through different hops
                            // than in the clauses above, such as west.south here and south.west in
                            // the concave tests. Bowtie shapes with two open tiles on opposite
                            // diagonals are tried first, then single concave corners.
                            if (tempTile.west.south && tempTile.west.south.terrain != TerrainType.cliffs && tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs)
                            {
                                // Open tiles at west.south and north.east.
                                setTileArt("Cliff_Bowtie_SW2NE");
                            }
                            else if (tempTile.west.north && tempTile.west.north.terrain != TerrainType.cliffs && tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs)
                            {
                                // Open tiles at west.north and south.east. This is tried only when
                                // the SW-to-NE pair did not match.
                                setTileArt("Cliff_Bowtie_NW2SE");
                            }
                            else if (tempTile.south.west && tempTile.south.west.terrain != TerrainType.cliffs)
                            {
                                // Single open diagonals are tested in the fixed order SW, SE, NE,
                                // NW. If more than one open diagonal is found here, the first in
                                // that order decides the art.
                                setTileArt("Cliff_Concave_SW");
                            }
                            else if (tempTile.south.east && tempTile.south.east.terrain != TerrainType.cliffs)
                            {
                                setTileArt("Cliff_Concave_SE");
                            }
                            else if (tempTile.north.east && tempTile.north.east.terrain != TerrainType.cliffs)
                            {
                                setTileArt("Cliff_Concave_NE");
                            }
                            else if (tempTile.north.west && tempTile.north.west.terrain != TerrainType.cliffs)
                            {
                                setTileArt("Cliff_Concave_NW");
                            }
                            else
                            {
                                // Reached when no tested diagonal is open. A missing diagonal
                                // fails its presence check and counts as not open, so a cliff tile
                                // with cliffs, or the map edge, at every tested corner is drawn as
                                // plain Rock.
                                setTileArt("Rock");
                            }
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // Exactly one cliff neighbour, to the north, with the other three
                            // present and not cliffs.
                            setTileArt("Cliff_Nub_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // Exactly one cliff neighbour, to the west, with north, south and east
                            // present and not cliffs.
                            setTileArt("Cliff_Nub_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
                        {
                            // Exactly one cliff neighbour, to the east, with the other three
                            // present and not cliffs.
                            setTileArt("Cliff_Nub_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // Exactly one cliff neighbour, to the south, with the other three
                            // present and not cliffs.
                            setTileArt("Cliff_Nub_N");
                        }
                        else if ((tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs))
                        {
                            // Cliffs to west and east, with north and south present and not
                            // cliffs; all four neighbours must exist.
                            setTileArt("Cliff_Horizontal_Narrow");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // Cliffs to north and south, with west and east present and not
                            // cliffs; all four neighbours must exist.
                            setTileArt("Cliff_Vertical_Narrow");
                        }
                        else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain != TerrainType.cliffs || !tempTile.west && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain != TerrainType.cliffs || !tempTile.east && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.south && tempTile.south.terrain != TerrainType.cliffs)
                        {
                            // && binds tighter than ||, so this is three alternatives: west and
                            // east cliffs with a non-cliff south; no west neighbour with a cliff
                            // east and non-cliff south; or no east neighbour with a cliff west and
                            // non-cliff south. North is not tested. Example: north, west and east
                            // cliffs, south open, and north.east, north.west, west.north and
                            // east.north all cliffs fails every T and Pinch clause above and lands
                            // here.
                            setTileArt("Cliff_Horizontal_S");
                        }
                        else if (tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs || !tempTile.west && tempTile.east && tempTile.east.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs || !tempTile.east && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs)
                        {
                            // Same three alternatives with north as the open side. If south and
                            // north are both open, for example with no west neighbour,
                            // Horizontal_S wins because it is tested first.
                            setTileArt("Cliff_Horizontal_N");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs || !tempTile.south && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs || !tempTile.north && tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
                        {
                            // Three alternatives: cliffs north, south and east with a non-cliff
                            // west; or the same with the south neighbour missing; or the same with
                            // the north neighbour missing. The missing-neighbour forms let a
                            // straight cliff edge run into the top or bottom of the map.
                            setTileArt("Cliff_Vertical_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs || !tempTile.south && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs || !tempTile.north && tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // Mirror of Cliff_Vertical_W with the cliff on the west and the open
                            // side to the east, using the same three alternatives.
                            setTileArt("Cliff_Vertical_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
                        {
                            // North and east are cliffs; south and west exist and are not. This is
                            // reached only when neither east.north nor north.east is an open tile,
                            // since Corner2_SW, Pinch_EN or Pinch_NE would otherwise have matched
                            // first.
                            setTileArt("Cliff_Corner_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain != TerrainType.cliffs && tempTile.east && tempTile.east.terrain == TerrainType.cliffs)
                        {
                            // South and east are cliffs; north and west exist and are not.
                            setTileArt("Cliff_Corner_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == TerrainType.cliffs && tempTile.north && tempTile.north.terrain != TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // South and west are cliffs; north and east exist and are not.
                            setTileArt("Cliff_Corner_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain != TerrainType.cliffs && tempTile.north && tempTile.north.terrain == TerrainType.cliffs && tempTile.west && tempTile.west.terrain == TerrainType.cliffs && tempTile.east && tempTile.east.terrain != TerrainType.cliffs)
                        {
                            // North and west are cliffs; south and east exist and are not.
                            setTileArt("Cliff_Corner_SE");
                        }
                        else
                        {
                            // Anything left is drawn as Rock. Example: a cliff with no north and
                            // no west neighbour whose south and east are cliffs fails every clause
                            // above, because each clause needs a neighbour it lacks or a non-cliff
                            // side it does not have.
                            setTileArt("Rock");
                        }
                    }
                    else if (tempTile.terrain == TerrainType.road)
                    {
                        // Road art depends only on which of the four orthogonal neighbours pass
                        // validRoadConnection; diagonals are never examined. Each neighbour is
                        // tested for presence before validRoadConnection is called on it, so it is
                        // never handed a missing tile. The first true clause wins, going from four
                        // connections down to one.
                        if (tempTile.north && validRoadConnection(tempTile.north) && tempTile.west && validRoadConnection(tempTile.west) && tempTile.east && validRoadConnection(tempTile.east) && tempTile.south && validRoadConnection(tempTile.south))
                        {
                            // All four neighbours exist and each passes validRoadConnection.
                            setTileArt("Road_4Way");
                        }
                        else if (tempTile.north && !validRoadConnection(tempTile.north) && tempTile.west && !validRoadConnection(tempTile.west) && tempTile.east && !validRoadConnection(tempTile.east) && tempTile.south && !validRoadConnection(tempTile.south))
                        {
                            // All four neighbours exist and none passes. A road tile with a
                            // missing neighbour and no connections fails here and instead reaches
                            // the final else, which picks the same art.
                            setTileArt("Road_Solo");
                        }
                        else if (tempTile.north && validRoadConnection(tempTile.north) && tempTile.west && validRoadConnection(tempTile.west) && tempTile.east && validRoadConnection(tempTile.east))
                        {
                            // Three-connection shapes are tried next, in the order
                            // north-west-east, south-west-east, south-west-north,
                            // south-east-north. A tile with four connections was already taken
                            // above, so at most one of these four clauses can be true.
                            setTileArt("Road_T_N");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south) && tempTile.west && validRoadConnection(tempTile.west) && tempTile.east && validRoadConnection(tempTile.east))
                        {
                            // Connections to south, west and east; north is missing or does not
                            // connect.
                            setTileArt("Road_T_S");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south) && tempTile.west && validRoadConnection(tempTile.west) && tempTile.north && validRoadConnection(tempTile.north))
                        {
                            // Connections to south, west and north; east is missing or does not
                            // connect.
                            setTileArt("Road_T_W");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south) && tempTile.east && validRoadConnection(tempTile.east) && tempTile.north && validRoadConnection(tempTile.north))
                        {
                            // Connections to south, east and north; west is missing or does not
                            // connect.
                            setTileArt("Road_T_E");
                        }
                        else if (tempTile.north && validRoadConnection(tempTile.north) && tempTile.east && validRoadConnection(tempTile.east))
                        {
                            // Every three- and four-connection case is already excluded, so each
                            // corner test here means exactly those two adjacent sides connect.
                            // This one is north and east.
                            setTileArt("Road_Corner_SW");
                        }
                        else if (tempTile.north && validRoadConnection(tempTile.north) && tempTile.west && validRoadConnection(tempTile.west))
                        {
                            // Exactly north and west connect.
                            setTileArt("Road_Corner_SE");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south) && tempTile.west && validRoadConnection(tempTile.west))
                        {
                            // Exactly south and west connect.
                            setTileArt("Road_Corner_NE");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south) && tempTile.east && validRoadConnection(tempTile.east))
                        {
                            // Exactly south and east connect.
                            setTileArt("Road_Corner_NW");
                        }
                        else if (tempTile.north && validRoadConnection(tempTile.north) && tempTile.south && validRoadConnection(tempTile.south) || !tempTile.north && tempTile.south && validRoadConnection(tempTile.south) || !tempTile.south && tempTile.north && validRoadConnection(tempTile.north))
                        {
                            // Straight north-south road: both ends connect, or the tile has no
                            // north or no south neighbour and the other vertical neighbour
                            // connects. Example: a road at the top edge whose only connection is
                            // south draws as a straight road running off the map rather than a
                            // dead end.
                            setTileArt("Road_Vertical");
                        }
                        else if (tempTile.west && validRoadConnection(tempTile.west) && tempTile.east && validRoadConnection(tempTile.east) || !tempTile.west && tempTile.east && validRoadConnection(tempTile.east) || !tempTile.east && tempTile.west && validRoadConnection(tempTile.west))
                        {
                            // Straight west-east road, built the same way: both sides connect, or
                            // one side has no neighbour and the other connects.
                            setTileArt("Road_Horizontal");
                        }
                        else if (tempTile.south && validRoadConnection(tempTile.south))
                        {
                            // Only south connects, and north exists, since a missing north would
                            // have made Road_Vertical match. The result is a dead end.
                            setTileArt("Road_Butt_N");
                        }
                        else if (tempTile.north && validRoadConnection(tempTile.north))
                        {
                            // Only north connects, with a south neighbour present.
                            setTileArt("Road_Butt_S");
                        }
                        else if (tempTile.east && validRoadConnection(tempTile.east))
                        {
                            // Only east connects, with a west neighbour present.
                            setTileArt("Road_Butt_W");
                        }
                        else if (tempTile.west && validRoadConnection(tempTile.west))
                        {
                            // Only west connects, with an east neighbour present.
                            setTileArt("Road_Butt_E");
                        }
                        else
                        {
                            // No connection at all. This includes road tiles with one or more
                            // missing neighbours, which the earlier Road_Solo clause cannot accept
                            // because it requires all four neighbours to be present.
                            setTileArt("Road_Solo");
                        }
                    }
                    else if (tempTile.terrain == TerrainType.water)
                    {
                        // Water uses the same sequence of patterns as the cliff chain, but
                        // compares each neighbour with tempTile.terrain. That value is water
                        // throughout this branch, so the effect equals comparing with
                        // TerrainType.water. The differences are the bridge choice for narrow
                        // straights and the plain Water fallback.
                        if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
                        {
                            // Four water sides, with non-water tiles at west.south, west.north,
                            // east.south and east.north.
                            setTileArt("Water_4WayPinch");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
                        {
                            // Four water sides, with non-water tiles at north.west, north.east,
                            // east.south and east.north.
                            setTileArt("Water_2WayPinch_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
                        {
                            // Four water sides, with non-water tiles at north.west, north.east,
                            // west.south and west.north.
                            setTileArt("Water_2WayPinch_SE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
                        {
                            // Four water sides, with non-water tiles at south.west, south.east,
                            // east.south and east.north.
                            setTileArt("Water_2WayPinch_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
                        {
                            // Four water sides, with non-water tiles at south.west, south.east,
                            // west.south and west.north.
                            setTileArt("Water_2WayPinch_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain)
                        {
                            // Water to north, south and west; east exists and is not water; and
                            // west.north and west.south are not water.
                            setTileArt("Water_T_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain)
                        {
                            // Water to north, south and east; west exists and is not water; and
                            // east.north and east.south are not water.
                            setTileArt("Water_T_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain && tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain)
                        {
                            // Water to north, west and east, a non-water south, and non-water
                            // tiles at north.east and north.west.
                            setTileArt("Water_T_N");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain && tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain)
                        {
                            // Water to south, west and east, a non-water north, and non-water
                            // tiles at south.east and south.west.
                            setTileArt("Water_T_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // All four neighbours exist and none is water. A lone water tile on
                            // the map edge fails here and falls through to later clauses.
                            setTileArt("Water_Solo");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain)
                        {
                            // Water to south and east, non-water north and west, and east.south
                            // not water.
                            setTileArt("Water_Corner2_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain)
                        {
                            // Water to south and west, non-water north and east, and west.south
                            // not water.
                            setTileArt("Water_Corner2_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain)
                        {
                            // Water to north and east, non-water south and west, and east.north
                            // not water.
                            setTileArt("Water_Corner2_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain)
                        {
                            // Water to north and west, non-water south and east, and west.north
                            // not water.
                            setTileArt("Water_Corner2_SE");
                        }
                        else if (tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain == tempTile.terrain)
                        {
                            // Water to west, north and south, with both west.south and west.north
                            // not water; east is not tested.
                            setTileArt("Water_Pinch_W");
                        }
                        else if (tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.south && tempTile.south.terrain == tempTile.terrain)
                        {
                            // Water to west and south, a non-water north, and west.south not
                            // water.
                            setTileArt("Water_Pinch_WS");
                        }
                        else if (tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain != tempTile.terrain)
                        {
                            // Water to west and north, a non-water south, and west.north not
                            // water.
                            setTileArt("Water_Pinch_WN");
                        }
                        else if (tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain == tempTile.terrain)
                        {
                            // Water to east, north and south, with both east.south and east.north
                            // not water.
                            setTileArt("Water_Pinch_E");
                        }
                        else if (tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.south && tempTile.east.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.south && tempTile.south.terrain == tempTile.terrain)
                        {
                            // Water to east and south, a non-water north, and east.south not
                            // water.
                            setTileArt("Water_Pinch_ES");
                        }
                        else if (tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.east.north && tempTile.east.north.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain != tempTile.terrain)
                        {
                            // Water to east and north, a non-water south, and east.north not
                            // water.
                            setTileArt("Water_Pinch_EN");
                        }
                        else if (tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain)
                        {
                            // Water to north, east and west, with both north.west and north.east
                            // not water.
                            setTileArt("Water_Pinch_N");
                        }
                        else if (tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain)
                        {
                            // Water to north and west, a non-water east, and north.west not water.
                            setTileArt("Water_Pinch_NW");
                        }
                        else if (tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain)
                        {
                            // Water to north and east, a non-water west, and north.east not water.
                            setTileArt("Water_Pinch_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain)
                        {
                            // Water to south, east and west, with both south.west and south.east
                            // not water.
                            setTileArt("Water_Pinch_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain)
                        {
                            // Water to south and west, a non-water east, and south.west not water.
                            setTileArt("Water_Pinch_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain)
                        {
                            // Water to south and east, a non-water west, and south.east not water.
                            setTileArt("Water_Pinch_SE");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain)
                        {
                            // The bowtie and then concave order matches the cliff block. A water
                            // tile whose four sides and every tested diagonal are water, or whose
                            // tested diagonals are missing, gets plain Water.
                            if (tempTile.west.south && tempTile.west.south.terrain != tempTile.terrain && tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain)
                            {
                                // Non-water tiles at west.south and north.east.
                                setTileArt("Water_Bowtie_SW2NE");
                            }
                            else if (tempTile.west.north && tempTile.west.north.terrain != tempTile.terrain && tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain)
                            {
                                // Non-water tiles at west.north and south.east.
                                setTileArt("Water_Bowtie_NW2SE");
                            }
                            else if (tempTile.south.west && tempTile.south.west.terrain != tempTile.terrain)
                            {
                                // First single-corner test. As with cliffs, the order SW, SE, NE,
                                // NW decides when more than one tested diagonal is not water.
                                setTileArt("Water_Concave_SW");
                            }
                            else if (tempTile.south.east && tempTile.south.east.terrain != tempTile.terrain)
                            {
                                setTileArt("Water_Concave_SE");
                            }
                            else if (tempTile.north.east && tempTile.north.east.terrain != tempTile.terrain)
                            {
                                setTileArt("Water_Concave_NE");
                            }
                            else if (tempTile.north.west && tempTile.north.west.terrain != tempTile.terrain)
                            {
                                setTileArt("Water_Concave_NW");
                            }
                            else
                            {
                                // Plain Water: all four sides are water and no tested diagonal is
                                // an open tile.
                                setTileArt("Water");
                            }
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Exactly one water neighbour, to the north, with the other three
                            // present and not water.
                            setTileArt("Water_Nub_S");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Exactly one water neighbour, to the west, with the other three
                            // present and not water.
                            setTileArt("Water_Nub_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain)
                        {
                            // Exactly one water neighbour, to the east, with the other three
                            // present and not water.
                            setTileArt("Water_Nub_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Exactly one water neighbour, to the south, with the other three
                            // present and not water.
                            setTileArt("Water_Nub_N");
                        }
                        else if ((tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain))
                        {
                            // Water to west and east, with north and south present and not water.
                            // A variant of 2 swaps the narrow strip for Bridge_NS; any other
                            // variant, including 0, keeps the water art.
                            if (tempTile.variant == 2)
                            {
                                setTileArt("Bridge_NS");
                            }
                            else
                            {
                                setTileArt("Water_Horizontal_Narrow");
                            }
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Water to north and south, with west and east present and not water.
                            // A variant of 2 gives Bridge_EW; any other variant keeps
                            // Water_Vertical_Narrow.
                            if (tempTile.variant == 2)
                            {
                                setTileArt("Bridge_EW");
                            }
                            else
                            {
                                setTileArt("Water_Vertical_Narrow");
                            }
                        }
                        else if (tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain != tempTile.terrain || !tempTile.west && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain != tempTile.terrain || !tempTile.east && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.south && tempTile.south.terrain != tempTile.terrain)
                        {
                            // Three alternatives, as in the cliff chain: water west and east with
                            // a non-water south, or one of west and east missing while the other
                            // is water and south is not water.
                            setTileArt("Water_Horizontal_S");
                        }
                        else if (tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain || !tempTile.west && tempTile.east && tempTile.east.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain || !tempTile.east && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain)
                        {
                            // Same three alternatives with north as the non-water side. It is
                            // reached only when Horizontal_S did not match.
                            setTileArt("Water_Horizontal_N");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain || !tempTile.south && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain || !tempTile.north && tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain)
                        {
                            // Non-water west and water east, with water north and south, or with
                            // one of north and south missing while the other is water.
                            setTileArt("Water_Vertical_W");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain || !tempTile.south && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain || !tempTile.north && tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Water west and non-water east, with the same three north and south
                            // alternatives.
                            setTileArt("Water_Vertical_E");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain)
                        {
                            // Water to north and east; south and west exist and are not water.
                            setTileArt("Water_Corner_SW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain != tempTile.terrain && tempTile.east && tempTile.east.terrain == tempTile.terrain)
                        {
                            // Water to south and east; north and west exist and are not water.
                            setTileArt("Water_Corner_NW");
                        }
                        else if (tempTile.south && tempTile.south.terrain == tempTile.terrain && tempTile.north && tempTile.north.terrain != tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Water to south and west; north and east exist and are not water.
                            setTileArt("Water_Corner_NE");
                        }
                        else if (tempTile.south && tempTile.south.terrain != tempTile.terrain && tempTile.north && tempTile.north.terrain == tempTile.terrain && tempTile.west && tempTile.west.terrain == tempTile.terrain && tempTile.east && tempTile.east.terrain != tempTile.terrain)
                        {
                            // Water to north and west; south and east exist and are not water.
                            setTileArt("Water_Corner_SE");
                        }
                        else
                        {
                            // Any water tile whose neighbourhood matches none of the patterns,
                            // such as a tile at a map corner, is drawn as plain Water.
                            setTileArt("Water");
                        }
                    }
                    else if (tempTile.terrain == TerrainType.cover)
                    {
                        // Cover art is chosen only by variant; neighbours are not consulted.
                        // Variants 2, 3 and 4 each have their own art.
                        if (tempTile.variant == 2)
                        {
                            setTileArt("Cover_2");
                        }
                        else if (tempTile.variant == 3)
                        {
                            setTileArt("Cover_3");
                        }
                        else if (tempTile.variant == 4)
                        {
                            setTileArt("Cover_4");
                        }
                        else
                        {
                            // Any other variant value, such as 1, 0 or a number above 4, uses
                            // Cover_1.
                            setTileArt("Cover_1");
                        }
                    }
                    else if (tempTile.terrain == TerrainType.rubble)
                    {
                        // Rubble has a single art, whatever its variant or neighbours.
                        setTileArt("Rubble");
                    }
                    else if (tempTile.variant == 2)
                    {
                        // Every terrain not handled above reaches this chain, not only sand. It
                        // selects only by variant and ignores the neighbours.
                        setTileArt("Sand_2");
                    }
                    else if (tempTile.variant == 3)
                    {
                        setTileArt("Sand_3");
                    }
                    else if (tempTile.variant == 4)
                    {
                        setTileArt("Sand_4");
                    }
                    else
                    {
                        // Variants other than 2, 3 and 4, including 0 and 1, get Sand.
                        setTileArt("Sand");
                    }
                }
            }
        }
    }
}
