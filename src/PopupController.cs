/*
 * Shows the play scene's single popup in one of several layouts: quit confirmation, first-player
 * choice, stage clear with stars, stage failure, match result and test end. It is a plain class
 * built with references to every popup child. Each layout method turns the popup body on and sets
 * each child active or inactive for that layout. In evaluation mode, the clear and fail layouts
 * may also show the total score and activate the ResultController object, whose OnEnable sends the
 * score to the server.
 */
using UnityEngine;
using UnityEngine.UI;
public class PopupController
{
    private SceneController sceneCtrl;
    public GameObject popupBody;
    public GameObject popupMessage;
    public GameObject buttonAskQuit;
    public GameObject buttonYes;
    public GameObject buttonNo;
    public GameObject buttonPlayer1;
    public GameObject buttonPlayer2;
    public GameObject buttonClear;
    public GameObject buttonNew;
    public GameObject stageStars;
    public GameObject stageStar1;
    public GameObject stageStar2;
    public GameObject stageStar3;
    public GameObject lastScore;
    public GameObject popupSend;
    public GameObject buttonSend;
    public GameObject resultController;  // ResultController

    /// <summary>
    /// Only stores the given objects; the SceneController is built for the "Play" scene.
    /// </summary>
    public PopupController(GameObject body, GameObject msg, GameObject quit, GameObject btnYes, GameObject btnNo, GameObject btnP1, GameObject btnP2, GameObject btnClear, GameObject btnNew, GameObject stgStars, GameObject stgStar1, GameObject stgStar2, GameObject stgStar3, GameObject lastScr, GameObject popSend, GameObject btnSend, GameObject rstCtrl)
    {
        this.popupBody = body;
        this.popupMessage = msg;
        this.buttonAskQuit = quit;
        this.buttonYes = btnYes;
        this.buttonNo = btnNo;
        this.buttonPlayer1 = btnP1;
        this.buttonPlayer2 = btnP2;
        this.buttonClear = btnClear;
        this.buttonNew = btnNew;
        this.stageStars = stgStars;
        this.stageStar1 = stgStar1;
        this.stageStar2 = stgStar2;
        this.stageStar3 = stgStar3;
        this.lastScore = lastScr;
        this.popupSend = popSend;
        this.buttonSend = btnSend;
        this.resultController = rstCtrl;
        this.sceneCtrl = new SceneController("Play");
    }

    /// <summary>
    /// Hides just the body; the children keep their last state until the next layout method sets
    /// them again.
    /// </summary>
    public void ClosePopup()
    {
        popupBody.SetActive(false);
    }

    /// <summary>
    /// Every child is set explicitly because all layouts share one popup, and a previous layout may
    /// have left other buttons on.
    /// </summary>
    public void PressHome()
    {
        popupMessage.GetComponentInChildren<Text>().text = "정말 종료하시겠습니까?";
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(true);
        buttonNo.SetActive(true);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        buttonClear.SetActive(false);
        buttonNew.SetActive(false);
        stageStars.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);

        // Outside stage play, a new-game button is offered beside yes and no.
        if(!GameManager.manager.current.isStage)
        {
            buttonNew.GetComponentInChildren<Text>().text = "새 게임 시작하기";
            buttonNew.SetActive(true);
        }
    }

    public void SelectPlayer()
    {
        popupMessage.GetComponentInChildren<Text>().text = "선 플레이어를 선택하세요.";
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(true);
        buttonPlayer2.SetActive(true);
        buttonClear.SetActive(false);
        buttonNew.SetActive(false);
        stageStars.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);
    }

    /// <summary>
    /// stars is a count, and each threshold turns on one more star. So 2 lights stars 1 and 2, 0 or
    /// less lights none, and anything above 3 still shows three.
    /// </summary>
    public void ClearStage(int stars)
    {
        Text msg = popupMessage.GetComponentInChildren<Text>();
        msg.text = "";
        stageStar1.SetActive(false);
        stageStar2.SetActive(false);
        stageStar3.SetActive(false);
        if(stars > 0)
        {
            stageStar1.SetActive(true);
        }
        if (stars > 1)
        {
            stageStar2.SetActive(true);
        }
        if (stars > 2)
        {
            stageStar3.SetActive(true);
        }
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        stageStars.SetActive(true);
        buttonNew.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);

        var configCtrl = new ConfigController();
        var current = GameManager.manager.current;

        Text t = buttonClear.GetComponentInChildren<Text>();
        
        buttonClear.SetActive(true);

        // btnEnd is the same Button as the later GetComponent calls, so in the stage 6 branch the
        // button ends up interactable.
        Button btnEnd = this.buttonClear.GetComponent<Button>();
        t.text = "Stage Clear!!";
        this.buttonClear.GetComponent<Button>().interactable = true;
        Debug.Log("Stage Clear. is Eval Mode: " + GameManager.manager.current.isEval);

        // In evaluation mode, stage 6 shows the total score, and activating resultController
        // starts the upload. Below stage 6 only the button label changes, and above 6 the plain
        // clear text stays.
        if(GameManager.manager.current.isEval)
        {
            if(current.stage == 6)
            {
                lastScore.GetComponent<Text>().text = GameManager.manager.GetTotalScore().ToString();
                lastScore.SetActive(true);
                this.buttonClear.GetComponent<Button>().interactable = false;
                t.text = "Stage Clear!!\n클릭하면 Evaluation Mode를 종료합니다.";
                resultController.SetActive(true);
                btnEnd.interactable = true;
            }
            else if (current.stage < 6)
            {
                t.text = "Stage Clear!!\n3초 후 자동으로 다음 Stage로 넘어갑니다.";
            }
        }
        
    }
    public void FailStage()
    {
        Text msg = popupMessage.GetComponentInChildren<Text>();
        msg.text = "";
        stageStar1.SetActive(false);
        stageStar2.SetActive(false);
        stageStar3.SetActive(false);
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        stageStars.SetActive(false);
        buttonNew.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);

        var configCtrl = new ConfigController();
        var current = GameManager.manager.current;

        // Unlike ClearStage, this label mentions ending evaluation mode in every case; only the
        // score and the upload depend on the mode.
        Text t = buttonClear.GetComponentInChildren<Text>();
        buttonClear.SetActive(true);
        t.text = "Failed!!\n클릭하면 Evaluation Mode를 종료합니다.";
        
        this.buttonClear.GetComponent<Button>().interactable = true;
        Button btnEnd = this.buttonClear.GetComponent<Button>();

        Debug.Log("Stage Failure. is Eval Mode: " + GameManager.manager.current.isEval);

        // A failure shows the score and triggers the upload only in evaluation mode past stage 1.
        // Failing stage 1 gives the plain failure layout.
        if (GameManager.manager.current.isEval && current.stage > 1)
        {
            lastScore.GetComponent<Text>().text = GameManager.manager.GetTotalScore().ToString();
            lastScore.SetActive(true);

            resultController.SetActive(true);            
            btnEnd.interactable = true;            
        }

    }


    public void Waiting()
    {

    }
    /// <summary>
    /// winner is printed as a number after the summary, so 2 gives "Player 2" in the message. The
    /// clear and new buttons are relabelled and both shown.
    /// </summary>
    public void FinishGame(int winner, string summary)
    {
        Text msg = popupMessage.GetComponentInChildren<Text>();
        msg.text = summary + "\n" + "Player " + winner + "의 승리입니다.";

        Text close = buttonClear.GetComponentInChildren<Text>();
        close.text = "프로그램 종료";
        Text btnNew = buttonNew.GetComponentInChildren<Text>();
        btnNew.text = "새 게임";

        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        buttonClear.SetActive(true);
        buttonNew.SetActive(true);
        stageStars.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);


    }
    /// <summary>
    /// Same layout as the match end, but with only the clear button, relabelled for going home.
    /// </summary>
    public void EndTest()
    {
        Text msg = popupMessage.GetComponentInChildren<Text>();
        msg.text = "테스트 정상";

        Text close = buttonClear.GetComponentInChildren<Text>();
        close.text = "Home으로 돌아가기";

        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        buttonClear.SetActive(true);
        buttonNew.SetActive(false);
        stageStars.SetActive(false);
        lastScore.SetActive(false);
        popupSend.SetActive(false);
        buttonSend.SetActive(false);
    }
}
