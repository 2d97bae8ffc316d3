/// <summary>
/// Four compass facings numbered 0 to 3, plus a fifth value, special, at 4.
/// </summary>
[System.Serializable]
public enum FacingDirection
{
    south = 0,
    north = 1,
    east = 2,
    west = 3,
    special = 4,
}
