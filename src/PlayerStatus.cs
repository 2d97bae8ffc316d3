/// <summary>
/// Four player statuses, player, AI, defeated and empty, numbered 0 to 3.
/// </summary>
[System.Serializable]
public enum PlayerStatus
{
    player = 0,
    AI = 1,
    defeated = 2,
    empty = 3,
}
