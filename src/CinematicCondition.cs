/// <summary>
/// Two serializable cinematic triggers: turnStart at 0 and victory at 1.
/// </summary>
[System.Serializable]
public enum CinematicCondition
{
    turnStart = 0,
    victory = 1,
}
