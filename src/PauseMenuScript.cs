/*
 * Resume undoes a pause the same way the second Escape press in PauseMenuSystem does, restoring
 * time scale 1; Quit ends the application.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour
{
    public PauseMenuUIComponent pauseMenu;

    public void Resume()
    {
        pauseMenu.Paused = false;
        pauseMenu.ShouldRender = false;
        Time.timeScale = 1f;
    }

    public void Quit()
    {
        Debug.Log("Quiting..");
        Application.Quit();
    }
}
