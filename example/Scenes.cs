/*
 * Builds each scene from code, with only the objects that the scripts' fields and a user need.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Build(string scene)
    {
        // An unknown name builds nothing, leaving an empty scene that Load still wakes and starts.
        switch (scene)
        {
            case "Launch": LaunchScene(); break;
            case "Main": MainScene(); break;
            case "Tutorial": TutorialScene(); break;
            case "Play": PlayScene(); break;
        }
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // Constructing the object registers it with the current scene, so creation order here is
        // the order of Awake, Start and Show output.
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        // Deactivated before any script is added, so no OnDisable runs; scripts added later get
        // Awake and OnEnable when the object, or the parent above it, is activated.
        if (!active) g.SetActive(false);
        return g;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        // The Text sits on its own child object, so Show lists it as parent/name.
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Btn(string name, GameObject parent, UnityAction click, string label, bool active = true)
    {
        GameObject g = Obj(name, parent, active);
        // Button and caption share one object: Host clicks by the object name, not by the caption.
        g.AddComponent<Button>().onClick.AddListener(click);
        g.AddComponent<Text>().text = label;
        return g;
    }

    static InputField Field(string name, GameObject parent)
    {
        GameObject g = Obj(name, parent);
        // The empty label is made before the InputField, and it is the Text that Host's type
        // command writes and Show reports.
        Label(g, "Text", "");
        return g.AddComponent<InputField>();
    }

    static void LaunchScene()
    {
        // GameManager is created first, so in this scene it is awoken and started before every
        // other script.
        Obj("GameManager").AddComponent<GameManager>();
        LaunchController launch = Obj("LaunchController").AddComponent<LaunchController>();
        launch.selectPanel = Obj("SelectPanel", null, false);
        // The mode buttons pass true for Stage and false for Competition to the same handler.
        Btn("StageButton", launch.selectPanel, () => launch.ClickModeButton(true), "Stage");
        Btn("CompetitionButton", launch.selectPanel, () => launch.ClickModeButton(false), "Competition");
        launch.authPanel = Obj("AuthPanel", null, false);
        InputController input = launch.authPanel.AddComponent<InputController>();
        // The chained assignment gives InputController and LaunchController the same two fields;
        // AuthController gets this pair below as well.
        input.idInput = launch.idInput = Field("IdInput", launch.authPanel);
        input.keyInput = launch.keyInput = Field("KeyInput", launch.authPanel);
        input.enterButton = Btn("EnterButton", launch.authPanel, launch.ClickEnterButton, "Enter").GetComponent<Button>();
        // Return and MessageBox sit at the root and stay hidden until something activates them.
        launch.returnButton = Btn("ReturnButton", null, launch.ClickReturnButton, "Return", false);
        launch.messageBox = Btn("MessageBox", null, launch.ClickMessageBox, "", false);
        launch.bottomPanel = Obj("BottomPanel");
        Btn("TutorialButton", launch.bottomPanel, launch.ClickTutorialButton, "Tutorial");
        Btn("ExitButton", launch.bottomPanel, launch.ClickExitButton, "Exit");
        launch.spkButton1 = Btn("SpeakerButton1", launch.bottomPanel, () => launch.ClickSpeakerButton(true), "Mute");
        // Only Mute shows at start; Unmute starts hidden.
        launch.spkButton2 = Btn("SpeakerButton2", launch.bottomPanel, () => launch.ClickSpeakerButton(false), "Unmute", false);
        launch.resDropdown = Obj("ResolutionDropdown", launch.bottomPanel).AddComponent<Dropdown>();
        foreach (string o in new[] { "1600x900 full screen", "1280x720", "1024x576", "800x450" })
        {
            launch.resDropdown.options.Add(new Dropdown.OptionData { text = o });
        }

        // Its object starts inactive, so AuthController's Awake, OnEnable and Start wait until
        // that object is activated.
        AuthController auth = Obj("AuthController", null, false).AddComponent<AuthController>();
        MessageController message = Obj("MessageController").AddComponent<MessageController>();
        message.messageBox = launch.messageBox;
        // The three controllers are wired to each other's objects only after all three exist.
        auth.messageController = launch.messageController = message.gameObject;
        auth.launchController = launch.gameObject;
        auth.idInput = launch.idInput;
        auth.keyInput = launch.keyInput;
        launch.authController = auth.gameObject;
    }

    static void MainScene()
    {
        MainController main = Obj("MainController").AddComponent<MainController>();
        main.mainCamera = Obj("MainCamera");
        // This AudioSource is what Show reports as audio MainCamera.
        main.mainCamera.AddComponent<AudioSource>();
        main.menuPanel = Obj("MenuPanel");
        // Two sprites are shared by every star, and Show reports them by name.
        Sprite empty = new Sprite { name = "StarEmpty" };
        Sprite full = new Sprite { name = "StarFull" };
        for (int n = 1; n <= 6; n++)
        {
            // Copied per iteration because a for loop's variable is shared across iterations;
            // lambdas capturing n would all see 7 when clicked.
            int stage = n;
            GameObject b = Btn("Stage" + n, main.menuPanel, () => main.ClickStageButton(stage), "Stage " + n);
            // Each stage button gets a hidden Stars child with three stars, all starting on the
            // empty sprite.
            GameObject stars = Obj("Stars", b, false);
            for (int k = 1; k <= 3; k++) Obj("Star" + k, stars).AddComponent<Image>().sprite = empty;
            // Stage 1 gets no StageStatusController; stages 2 to 6 each get one holding their
            // Stars object and the sprite pair empty, then full.
            if (n > 1)
            {
                StageStatusController status = b.AddComponent<StageStatusController>();
                status.starObject = stars;
                status.starImages = new[] { empty, full };
            }
        }
        // Evaluation reaches the same handler with stage number 11.
        Btn("EvalButton", main.menuPanel, () => main.ClickStageButton(11), "Evaluation");
        Btn("TutorialButton", main.menuPanel, main.ClickTutorialButton, "Tutorial");
        Btn("ExitButton", main.menuPanel, main.ClickExitButton, "Exit");
        main.sidePanel = Obj("SidePanel");
        Label(main.sidePanel, "LoginText", "");
        main.bars = Obj("Bars");
        main.bars.AddComponent<Image>().sprite = new Sprite { name = "Bars" };
        main.spkButton1 = Btn("SpeakerButton1", null, () => main.ClickSpeakerButton(true), "Mute");
        // Unlike in Launch, both speaker buttons start visible.
        main.spkButton2 = Btn("SpeakerButton2", null, () => main.ClickSpeakerButton(false), "Unmute");
    }

    static void TutorialScene()
    {
        PageController page = Obj("PageController").AddComponent<PageController>();
        page.firstPage = Obj("FirstPage");
        Btn("StartButton", page.firstPage, page.ShowFirstPage, "Start");
        Btn("PracticeButton", page.firstPage, page.ClickPracticeButton, "Practice");
        Btn("TestButton", page.firstPage, page.ClickTestButton, "Test");
        page.pages = new GameObject[3];
        for (int n = 0; n < 3; n++)
        {
            // Pages start hidden and carry sprites named Page1 to Page3, which Show prints.
            page.pages[n] = Obj("Page" + (n + 1), null, false);
            page.pages[n].AddComponent<Image>().sprite = new Sprite { name = "Page" + (n + 1) };
        }
        page.previous = Btn("PreviousButton", null, page.PreviousPage, "Previous", false);
        page.next = Btn("NextButton", null, page.NextPage, "Next", false);
        Btn("HomeButton", null, page.ClickHomeButton, "Home");
        page.authPanel = Obj("AuthPanel", null, false);
        // includeInactive is needed because AuthPanel is inactive: without it the child label
        // would be skipped and the array would be empty. Index 0 is that child's Text, since the
        // field object itself has none.
        page.inputKey = Field("KeyInput", page.authPanel).gameObject.GetComponentsInChildren<Text>(true)[0];
        // The field starts with this prompt, which a type KeyInput command replaces once the panel
        // is active.
        page.inputKey.text = "인증 키를 입력하세요.";
        Btn("OkButton", page.authPanel, page.Authentication, "OK");
        Btn("CloseButton", page.authPanel, page.CloseAuthPanel, "Close");
        page.alertText = Label(page.authPanel, "AlertText", "");
    }

    /// <summary>
    /// A table 260 by 130 with six pockets; each target ball lies on the line from the white ball
    /// to a pocket, so a straight shot at it pockets it.
    /// </summary>
    static void PlayScene()
    {
        PlayController play = Obj("PlayController").AddComponent<PlayController>();
        // Traced: white at (65,65); ball 1 at (100,100) lies on the diagonal to the pocket at
        // (130,130), ball 4 at (30,30) on the one to (0,0), and ball 2 at (100,30) on the one to
        // (130,0).
        play.whiteBall = Ball("WhiteBall", null, 65, 65);
        play.targetBalls = Obj("TargetBalls");
        Ball("1", play.targetBalls, 100, 100);
        Ball("2", play.targetBalls, 100, 30);
        Ball("3", play.targetBalls, 30, 100);
        Ball("4", play.targetBalls, 30, 30);
        for (int n = 0; n < 6; n++)
        {
            GameObject g = Obj("Pocket" + (n + 1));
            // n % 3 gives x 0, 130 or 260, and n / 3 gives z 0 or 130, so n = 4 puts Pocket5 at
            // (130, 86, 130).
            g.transform.position = new Vector3(n % 3 * 130, 86, n / 3 * 130);
            g.AddComponent<SphereCollider>().radius = 5;
            PocketController pocket = g.AddComponent<PocketController>();
            // Every pocket gets the same white ball and target-ball parent.
            pocket.whiteBall = play.whiteBall;
            pocket.targetBalls = play.targetBalls;
        }

        // All popup parts are children of this hidden body, so none shows or takes a click until
        // the body is activated.
        GameObject body = play.popupBody = Obj("PopupBody", null, false);
        play.popupMessage = Label(body, "PopupMessage", "").gameObject;
        play.buttonAskQuit = Obj("AskQuit", body);
        play.buttonYes = Btn("Yes", body, play.ClickYesButton, "예");
        play.buttonNo = Btn("No", body, play.ClickNoButton, "아니오");
        play.buttonPlayer1 = Btn("Player1", body, () => play.SelectFirstPlayer(1), "Player 1");
        play.buttonPlayer2 = Btn("Player2", body, () => play.SelectFirstPlayer(2), "Player 2");
        // Clear and New have empty captions, but Host still clicks them by name.
        play.buttonClear = Btn("Clear", body, play.ClickClearButton, "");
        play.buttonNew = Btn("New", body, play.ClickNewButton, "");
        play.stageStars = Obj("StageStars", body);
        Sprite star = new Sprite { name = "StarFull" };
        play.stageStar1 = Obj("StageStar1", play.stageStars);
        play.stageStar2 = Obj("StageStar2", play.stageStars);
        play.stageStar3 = Obj("StageStar3", play.stageStars);
        // All three stage stars share one full-star sprite.
        foreach (GameObject g in new[] { play.stageStar1, play.stageStar2, play.stageStar3 }) g.AddComponent<Image>().sprite = star;
        play.lastScore = Label(body, "LastScore", "").gameObject;
        play.popupSend = Label(body, "PopupSend", "").gameObject;
        play.buttonSend = Btn("ButtonSend", body, play.ClickSendButton, "다시 전송");
        // Home sits outside the popup, so it stays clickable while the popup is hidden.
        Btn("HomeButton", null, play.ClickHomeButton, "Home");
        // Hidden at start; the send button's handler activates it, and that activation is what
        // runs its Awake and OnEnable.
        ResultController result = Obj("ResultController", null, false).AddComponent<ResultController>();
        result.popupSend = play.popupSend;
        result.buttonSend = play.buttonSend;
        play.resultController = result.gameObject;
    }

    static GameObject Ball(string name, GameObject parent, float x, float z)
    {
        GameObject g = Obj(name, parent);
        // Balls and pockets share the height 86, so positions differ only in x and z, the two
        // values ReadyMotion sends.
        g.transform.position = new Vector3(x, 86, z);
        g.AddComponent<Rigidbody>();
        // Balls have radius 3, against radius 5 for pockets.
        g.AddComponent<SphereCollider>().radius = 3;
        return g;
    }
}
