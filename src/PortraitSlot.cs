/// <summary>
/// Four portrait slots ordered left, leftBG, rightBG and right, numbered 0 to 3.
/// </summary>
[System.Serializable]
public enum PortraitSlot
{
    left = 0,
    leftBG = 1,
    rightBG = 2,
    right = 3,
}
