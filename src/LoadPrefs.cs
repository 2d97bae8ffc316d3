/*
 * Loads the database, unlocks perks, waits 0.2 seconds, then opens the main menu scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class LoadPrefs : MonoBehaviour
{
    public Database DB;

    public virtual IEnumerator Start()
    {
        DB.load(string.Empty);
        DB.unlockPerks();
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene("mainMenu");
    }
}
