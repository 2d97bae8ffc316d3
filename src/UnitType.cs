/// <summary>
/// Unit kinds numbered 0 to 29, with 22 to 29 sharing names with LegendEnum values; LEGEND is 30
/// and total, 31, equals the count before it.
/// </summary>
[System.Serializable]
public enum UnitType
{
    gunslinger = 0,
    rifleman = 1,
    snakeoil = 2,
    posse = 3,
    cannon = 4,
    steamtank = 5,
    zeppelin = 6,
    gyrocopter = 7,
    biplane = 8,
    ghoul = 9,
    ghoulpack = 10,
    warlock = 11,
    gatling = 12,
    cavalry = 13,
    bountyhunter = 14,
    vampire = 15,
    doctor = 16,
    slayer = 17,
    wagon = 18,
    werewolf = 19,
    engineer = 20,
    mcgraw = 21,
    wyatt = 22,
    valentine = 23,
    undertaker = 24,
    jacobs = 25,
    dutch = 26,
    romanov = 27,
    hawken = 28,
    ghast = 29,
    LEGEND = 30,
    total = 31,
}
