/// <summary>
/// Three werewolf modes: normal at 0, dayOnly at 1 and nightOnly at 2.
/// </summary>
[System.Serializable]
public enum WerewolfMode
{
    normal = 0,
    dayOnly = 1,
    nightOnly = 2,
}
