/// <summary>
/// Three serializable button states, ready, primed and confirmed, numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum ButtonState
{
    ready = 0,
    primed = 1,
    confirmed = 2,
}
