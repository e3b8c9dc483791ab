/*
 * Exposes a Quit method that asks Unity to close the running application.
 */
using UnityEngine;

public class ApplicationManager : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
