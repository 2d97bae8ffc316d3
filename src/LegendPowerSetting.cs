/// <summary>
/// Three serializable legend power settings: normal at 0, off at 1 and all at 2.
/// </summary>
[System.Serializable]
public enum LegendPowerSetting
{
    normal = 0,
    off = 1,
    all = 2,
}
