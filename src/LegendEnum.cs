/// <summary>
/// Legends numbered 0 to 8 with the same names and numbers as CharacterPortraitEnum; empty is 999.
/// </summary>
[System.Serializable]
public enum LegendEnum
{
    Johnny = 0,
    Wyatt = 1,
    Valentine = 2,
    Undertaker = 3,
    Jacobs = 4,
    Dutch = 5,
    Romanov = 6,
    Hawken = 7,
    Ghast = 8,
    empty = 999,
}
