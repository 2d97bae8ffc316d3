using UnityEngine;

/// <summary>
/// Marks a placed map decoration, so saving a map can find every doodad in the scene.
/// </summary>
[System.Serializable]
public class Doodad : MonoBehaviour
{
}
