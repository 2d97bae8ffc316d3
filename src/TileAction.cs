/// <summary>
/// Nine serializable tile actions numbered 0 to 8, covering camera, flashing, dialog, unit
/// movement, input and tutorial cues.
/// </summary>
[System.Serializable]
public enum TileAction
{
    centerCamera = 0,
    flashTile = 1,
    constantFlash = 2,
    stopFlashing = 3,
    closeDialog = 4,
    moveUnit = 5,
    restrictInput = 6,
    tutorialArrow = 7,
    advanceCinematicOnFingerDown = 8,
}
