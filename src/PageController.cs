/*
 * Drives the tutorial screen. It has a menu page, a row of pages stepped through with previous and
 * next buttons, a key prompt that unlocks practice mode, and a button that starts test mode. Awake
 * applies the stored resolution, and Start sets tutorial mode and builds a SceneController for
 * scene changes. The click handlers, wired to UI buttons, move between menu, pages and play.
 * currentPage is the shared state: -1 means the menu is shown, and 0 to pages.Length - 1 is the
 * visible page.
 */
using UnityEngine;
using UnityEngine.UI;
public class PageController : MonoBehaviour
{
    public GameObject firstPage;
    public GameObject[] pages;
    public GameObject previous;
    public GameObject next;
    public GameObject authPanel;
    public Text inputKey;
    public Text alertText;
    public int currentPage;
    private SceneController sceneCtrl;

    private void Awake()
    {
        var res = GameManager.manager.resolution;
        Screen.SetResolution(res.width, res.height, res.isFull);
    }
    void Start()
    {
        GameManager.manager.currentGamemode = Gamemode.tutorial;
        sceneCtrl = new SceneController("Tutorial");
        currentPage = -1;
        
    }
    public void ShowTutorialMenu()
    {
        currentPage = -1;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(false);
        }
        firstPage.SetActive(true);
        previous.SetActive(false);
        next.SetActive(false);
    }
    public void ShowFirstPage()
    {
        currentPage = 0;
        firstPage.SetActive(false);
        pages[0].SetActive(true);
        next.SetActive(true);
    }

    public void ClickPracticeButton()
    {
        authPanel.SetActive(true);            
    }

    public void CloseAuthPanel()
    {
        inputKey.text = "인증 키를 입력하세요.";
        DeleteAlert();
        authPanel.SetActive(false);
    }

    public void ClickTestButton()
    {
        // ref writes stage and isStage straight into GameManager's stored value, so the play scene
        // started next sees stage -1 with isStage set.
        ref var current = ref GameManager.manager.current;
        current.stage = -1;
        current.isStage = true;
        GameManager.manager.currentGamemode = Gamemode.test;
        sceneCtrl.ChangeToPlay(-1);
    }

    public void Authentication()
    {
        // The typed text is lowercased and trimmed before comparing with the fixed key, so case
        // and surrounding spaces don't matter. A mismatch leaves the panel open and shows an
        // alert.
        if(inputKey.text.ToLower().Trim() == "practice-auth-key-placeholder")
        {
            GameManager.manager.currentGamemode = Gamemode.practice;
            ref var current = ref GameManager.manager.current;
            current.stage = -1;
            current.isStage = true;            
            sceneCtrl.ChangeToPlay(-1);
        }
        else
        {            
            alertText.text = "인증키가 올바르지 않습니다.";
        }
    }

    

    public void DeleteAlert()
    {
        if(alertText.text.Length > 0)
        {
            alertText.text = "";
        }
    }

    /// <summary>
    /// The next button is hidden on the last page, so the increment never runs past the end. With 3
    /// pages, going from page 1 to page 2 hides next.
    /// </summary>
    public void NextPage()
    {
        ++currentPage;
        pages[currentPage - 1].SetActive(false);
        pages[currentPage].SetActive(true);
        previous.SetActive(true);
        if(currentPage == pages.Length - 1)
        {
            next.SetActive(false);
        }
    }

    /// <summary>
    /// Mirrors NextPage: previous is hidden on page 0, so the index never drops below 0 from here.
    /// </summary>
    public void PreviousPage()
    {
        --currentPage;
        pages[currentPage + 1].SetActive(false);
        pages[currentPage].SetActive(true);
        next.SetActive(true);
        if(currentPage == 0)
        {
            previous.SetActive(false);
        }
    }

    public void ClickHomeButton()
    {
        
        // From any page, Home goes back to the menu; only from the menu does it clear the game
        // mode and change to the launch scene.
        if(currentPage >= 0)
        {
            ShowTutorialMenu();
        }
        else
        {
            GameManager.manager.currentGamemode = Gamemode.none;
            sceneCtrl.ChangeToLaunch();
        }
    }
}
