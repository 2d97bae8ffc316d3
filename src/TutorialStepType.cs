/// <summary>
/// Seven tutorial step kinds numbered 0 to 6, from selectedRestrictedTile to finalizedPurchase.
/// </summary>
[System.Serializable]
public enum TutorialStepType
{
    selectedRestrictedTile = 0,
    connedEnemy = 1,
    combat = 2,
    captureComplete = 3,
    boughtUnit = 4,
    selectedRifleman = 5,
    finalizedPurchase = 6,
}
