/// <summary>
/// Six serializable paint modes numbered 0 to 5, from terrain through defend.
/// </summary>
[System.Serializable]
public enum PaintMode
{
    terrain = 0,
    doodads = 1,
    buildings = 2,
    units = 3,
    cinematicTiles = 4,
    defend = 5,
}
