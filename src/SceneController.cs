/*
 * Loads Unity scenes by name. Main and Tutorial are not reloaded when the controller was made for
 * that same scene, while Play and Launch always load. ChangeToPlay stores the chosen stage in
 * GameManager before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController
{
    string currentScene;

    public SceneController(string currentScene)
    {
        this.currentScene = currentScene;
    }

    public void ChangeToMain()
    {
        if (currentScene != "Main")
        {
            SceneManager.LoadScene("Main");
        }
    }

    public void ChangeToTutorial()
    {
        if (currentScene != "Tutorial")
        {
            SceneManager.LoadScene("Tutorial");
        }
    }

    public void ChangeToPlay(int select)
    {
        GameManager.manager.current.stage = select;
        SceneManager.LoadScene("Play");
    }

    public void ChangeToLaunch()
    {
        SceneManager.LoadScene("Launch");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
