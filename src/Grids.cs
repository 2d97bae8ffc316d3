/*
 * Serializable tile grid held as an array of rows, each holding an array of column tiles.
 */
using System;

[Serializable]
public class Grid
{
    public Row[] row;
}

[Serializable]
public class Row
{
    public Tile[] column;
}
