/*
 * Runs the main menu scene. Awake applies the resolution chosen in the launcher. Start greys out
 * the menu before the fixed opening time, restores the mute state, shows the logged-in team and
 * clears the previous stage selection. Stage buttons pass a code whose last digit is the stage and
 * whose value above 10 marks evaluation; the stage is then loaded into Play through
 * SceneController. Errors in the resolution and greying steps are written to the log file instead
 * of stopping the scene.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Text;

public class MainController : MonoBehaviour
{
    GameManager mgr;
    public GameObject mainCamera;
    public GameObject spkButton1;
    public GameObject spkButton2;
    public GameObject menuPanel;
    public GameObject sidePanel;
    public GameObject bars;
    SceneController sceneCtrl;
    private string logFile = "./Logs/launcher.log";

    private void Awake()
    {
        try
        {
            mgr = GameManager.manager;
            Resolution r = mgr.resolution;
            Screen.SetResolution(r.width, r.height, r.isFull);
        }
        catch (Exception ex)
        {
            File.WriteAllText(logFile, ex.ToString(), Encoding.Default);
        }
    }

    private void Start()
    {
        try
        {
            GrayButtons();
        }
        catch (Exception ex)
        {
            File.WriteAllText(logFile, ex.ToString(), Encoding.Default);
        }
        sceneCtrl = new SceneController("Main");
        // Applies the stored mute state again, so music matches the choice made earlier, including
        // the launcher's speaker button.
        ClickSpeakerButton(mgr.setting.isMute);
        ShowTeamInfo();
        mgr.current.ReturnToMain();
        mgr.Debugging();
    }

    public void ShowTeamInfo()
    {
        mgr = GameManager.manager;
        Debug.Log("teaminfo" + mgr.team.teamId);
        if (mgr.team.teamId != "")
        {
            sidePanel.GetComponentInChildren<Text>().text = "Login ID: " + mgr.team.teamId;
        }
    }

    public void ClickTutorialButton()
    {
        sceneCtrl.ChangeToTutorial();
    }

    /// <summary>
    /// For example, 13 sets isEval and loads stage 3, while 3 loads stage 3 with isEval still
    /// cleared by ReturnToMain. 10 is not above 10, so it loads stage 0 without evaluation.
    /// </summary>
    public void ClickStageButton(int select)
    {
        if (select > 10)
        {
            mgr.current.isEval = true;
            // An evaluation run's total covers that run alone.
            mgr.ResetScore();
        }

        Debug.Log("select stage: " + select + " and " + (select % 10));
        int st = select % 10;
        mgr.current.stage = st;
        sceneCtrl.ChangeToPlay(st);
    }

    public void ClickExitButton()
    {
        sceneCtrl.ExitGame();
    }

    public void ClickSpeakerButton(bool mute)
    {
        AudioSource aud = mainCamera.GetComponent<AudioSource>();

        if (mute)
        {
            aud.Pause();
        }
        else
        {
            aud.Play();
        }

        mgr.setting.isMute = mute;
        spkButton2.SetActive(mute);
        spkButton1.SetActive(!mute);
        Debug.Log("Speaker Button Clicked: Status - " + mgr.setting.isMute);
    }
    
    public void GrayButtons()
    {
        // Before this fixed opening time, which is separate from Config.startDate, every menu
        // button is disabled and the bars are hidden.
        if (DateTime.Parse("2023-09-01") > DateTime.Now)
        {
            foreach (Button b in menuPanel.GetComponentsInChildren<Button>())
            {
                b.interactable = false;
            }
            bars.SetActive(false);
        }
    }
}
