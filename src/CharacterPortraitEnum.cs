/// <summary>
/// Portraits numbered 0 to 10, two of them villagers; empty is set apart at 999.
/// </summary>
[System.Serializable]
public enum CharacterPortraitEnum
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
    Villager1 = 9,
    Villager2 = 10,
    empty = 999,
}
