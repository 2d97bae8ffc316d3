/// <summary>
/// Five building kinds numbered 0 to 4; total, at 5, equals their count.
/// </summary>
[System.Serializable]
public enum BuildingType
{
    saloon = 0,
    settlement = 1,
    graveyard = 2,
    steamworks = 3,
    mine = 4,
    total = 5,
}
