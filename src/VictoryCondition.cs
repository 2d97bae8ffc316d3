/// <summary>
/// Four victory conditions numbered 0 to 3, from soloMission to defeatAll.
/// </summary>
[System.Serializable]
public enum VictoryCondition
{
    soloMission = 0,
    lastTeamStanding = 1,
    defeat2and4 = 2,
    defeatAll = 3,
}
