/*
 * Runs the launch screen. On start it builds the config and validates the date window, then shows
 * either the mode selection or a warning that cannot be dismissed. Choosing a mode opens the auth
 * panel, and Enter activates AuthController, which calls EnterMode after a successful sign-in.
 * EnterMode applies the chosen resolution and loads Main for stage mode or Play directly for
 * competition; the tutorial button skips sign-in. isValid controls the return and message-box
 * clicks, so an invalid launch stays on its warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaunchController : MonoBehaviour
{
    public GameObject authPanel;
    public GameObject selectPanel;
    public GameObject bottomPanel;
    public GameObject messageBox;
    public InputField idInput;
    public InputField keyInput;
    public Dropdown resDropdown;
    public GameObject returnButton;
    public GameObject spkButton1;
    public GameObject spkButton2;
    public GameObject authController;
    public GameObject messageController;
    ConfigController configCtrl;
    SceneController sceneCtrl;
    bool isValid = true;
    bool isStage = true;

    private void Awake()
    {
        // The launcher window is small and windowed. The game's chosen size is applied later from
        // GameManager.resolution, for example in MainController.Awake.
        Screen.SetResolution(480, 270, false);
    }

    private void Start()
    {
        // ConfigController's constructor writes into GameManager.manager, so this must run after
        // GameManager.Start. Unity runs every Awake before any Start, but the order between Start
        // methods depends on script execution order.
        configCtrl = new ConfigController();
        sceneCtrl = new SceneController("Launch");
        isValid = configCtrl.Validate();

        if (isValid)
        {
            ShowSelection();
        }
        else
        {
            ShowWarning("실행 정보가 유효하지 않습니다.\n관리자에게 문의하십시오.");
        }
    }

    private void ShowSelection()
    {
        selectPanel.SetActive(true);
        authPanel.SetActive(false);
        messageBox.SetActive(false);
        returnButton.SetActive(false);
    }

    private void ShowWarning(string text)
    {
        messageBox.GetComponentInChildren<Text>().text = text;
        messageBox.SetActive(true);
    }

    public void ClickEnterButton()
    {
        authController.SetActive(true);
    }

    public void EnterMode()
    {
        GameManager mgr = GameManager.manager;
        // The dropdown index maps to GameManager.SetResolution options 0 to 3. An index beyond
        // those keeps the previous size.
        int resOption = resDropdown.value;
        mgr.SetResolution(resOption);

        if (isStage)
        {
            Debug.Log("Stage Mode Selected.");
            mgr.current.isStage = true;
            mgr.currentGamemode = Gamemode.stage;
            sceneCtrl.ChangeToMain();
            
        }
        else
        {
            Debug.Log("Competition Mode Selected.");
            mgr.current.isStage = false;
            mgr.currentGamemode = Gamemode.competition;
            // Competition always starts at stage 0.
            sceneCtrl.ChangeToPlay(0);
        }  
    }

    public void ClickModeButton(bool isStage)
    {
        this.isStage = isStage;
        Debug.Log("isStage: " + this.isStage);
        authPanel.SetActive(true);
        returnButton.SetActive(true);
        selectPanel.SetActive(false);
    }

    /// <summary>
    /// When validation failed this does nothing, so the warning stays on screen.
    /// </summary>
    public void ClickReturnButton()
    {
        Debug.Log("Return Button Clicked");
        if (isValid)
        {
            ShowSelection();
            authController.SetActive(false);
        }
    }

    public void ClickMessageBox()
    {
        Debug.Log("Message Box Clicked");
        if (isValid)
        {
            messageBox.SetActive(false);
        }
    }

    public void ClickExitButton()
    {
        Debug.Log("Terminating the program.");
        sceneCtrl.ExitGame();
    }

    public void ClickTutorialButton()
    {
        // The tutorial always uses option 1, a windowed size, whatever the dropdown shows.
        GameManager.manager.SetResolution(1);
        GameManager.manager.currentGamemode = Gamemode.tutorial;
        sceneCtrl.ChangeToTutorial();
    }

    /// <summary>
    /// Only records the mute flag and swaps the two speaker icons, showing spkButton2 when muted.
    /// MainController applies isMute to the audio when the main scene starts.
    /// </summary>
    public void ClickSpeakerButton(bool mute)
    {
        GameManager mgr = GameManager.manager;
        mgr.setting.isMute = mute;
        spkButton2.SetActive(mute);
        spkButton1.SetActive(!mute);
        Debug.Log("Speaker Button Clicked: Status - " + mgr.setting.isMute);
    }
}
