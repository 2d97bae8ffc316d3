/// <summary>
/// Two dust doodad sizes; total, at 2, equals their count.
/// </summary>
[System.Serializable]
public enum DoodadType
{
    dust_large = 0,
    dust_small = 1,
    total = 2,
}
