/*
 * Serializable pairing of a unit type with an array of valid tiles.
 */
using System;

[Serializable]
public class BuildPositions
{
    public UnitType unitType;
    public Tile[] validTiles;
}
