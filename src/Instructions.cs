/*
 * Provides a MainMenu method that loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Instructions : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void MainMenu()
    {
        SceneManager.LoadScene(1);
    }
}
