/*
 * Loads the mainMenu scene when Unity starts this component; the other methods do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToMain : MonoBehaviour
{
    public void Start() => SceneManager.LoadScene("mainMenu");

    public void Update()
    {
    }

    public void Main()
    {
    }
}
