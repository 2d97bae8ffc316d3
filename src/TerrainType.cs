/// <summary>
/// Six terrain kinds numbered 0 to 5; total, at 6, equals their count.
/// </summary>
[System.Serializable]
public enum TerrainType
{
    desert = 0,
    cliffs = 1,
    water = 2,
    road = 3,
    rubble = 4,
    cover = 5,
    total = 6,
}
