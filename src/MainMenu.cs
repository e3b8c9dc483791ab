/*
 * Menu button handlers that load build-index scene 2 or 3, or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void LoadGame()
    {
        SceneManager.LoadScene(2);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void LoadInstructions()
    {
        SceneManager.LoadScene(3);
    }
}
