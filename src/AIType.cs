/// <summary>
/// Serializable enum of five AI kinds, from standard at 0 through engineer at 4.
/// </summary>
[System.Serializable]
public enum AIType
{
    standard = 0,
    doctor = 1,
    snakeoil = 2,
    wagon = 3,
    engineer = 4,
}
