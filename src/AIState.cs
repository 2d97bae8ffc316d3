/// <summary>
/// Serializable enum naming three AI phases, waiting, moving and acting, numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum AIState
{
    waiting = 0,
    moving = 1,
    acting = 2,
}
