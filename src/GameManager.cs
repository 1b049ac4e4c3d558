/*
 * Keeps the game's shared state in one MonoBehaviour reached through GameManager.manager, grouped
 * into plain structs for contest config, team login, audio setting, screen size and current play
 * selection. Awake publishes the instance and Start resets every part, so other scripts should
 * read it only after that Start has run. Config, Team, Setting, Resolution and Current are
 * structs, so callers must write through field paths such as mgr.config.isLimited; changing a
 * local copy leaves the manager unchanged. Scores keep each stage's best result in an array
 * indexed by stage number, and GetTotalScore weights them into one total.
 */
using UnityEngine;

public struct Config
{
    public string launcherVersion;
    public string launcherBackgroundColor;
    public bool isLimited;
    public bool isStgOn;
    public bool isComOn;
    public bool isStgAuth;
    public bool isComAuth;
    public string stgAuthUrl;
    public string comAuthUrl;
    public string contestId;
    public string stgLeagueId;
    public string comLeagueId;
    public System.DateTime startDate;
    public System.DateTime endDate;

    /// <summary>
    /// Structs in this C# version cannot declare a parameterless constructor, so a bool parameter
    /// is taken and its value is ignored.
    /// </summary>
    public Config(bool initialize)
    {
        launcherVersion = "v.2.0";
        launcherBackgroundColor = "95ABCF";
        isLimited = true;
        isStgOn = true;
        isComOn = true;
        isStgAuth = false;
        isComAuth = false;
        stgAuthUrl = "";
        comAuthUrl = "";
        contestId = "";
        stgLeagueId = "";
        comLeagueId = "";
        // With equal start and end dates and isLimited true, Validate accepts only that single day
        // until ConfigController overwrites these fields.
        startDate = System.DateTime.Parse("2001-01-01");
        endDate = System.DateTime.Parse("2001-01-01");
    }

    public override string ToString()
    {
        return "Config Values\n"
            + "isLimited: " + isLimited.ToString() + "\n"
            + "isStgOn: " + isStgOn.ToString() + "\n"
            + "isComOn: " + isComOn.ToString() + "\n"
            + "isStgAuth: " + isStgAuth.ToString() + "\n"
            + "isComAuth: " + isComAuth.ToString() + "\n"
            + "stgAuthUrl: " + stgAuthUrl + "\n"
            + "comAuthUrl: " + comAuthUrl + "\n"
            + "contestId: " + contestId + "\n"
            + "stgLeagueId: " + stgLeagueId + "\n"
            + "comLeagueId: " + comLeagueId + "\n"
            + "startDate: " + startDate.ToString() + "\n"
            + "endDate: " + endDate.ToString();
    }
}

public struct Team
{
    public string teamId;
    public string teamKey;

    public Team(bool initialize)
    {
        teamId = "";
        teamKey = "";
    }

    public void SetTeamId(string teamId)
    {
        this.teamId = teamId;
    }

    public void SetTeamKey(string teamKey)
    {
        this.teamKey = teamKey;
    }

    public override string ToString()
    {
        return "teamId: " + teamId + "\n"
            + "teamKey: " + teamKey;
    }
}

public struct Setting
{
    public bool isMute;

    public Setting(bool initialize)
    {
        isMute = false;
    }

    public override string ToString()
    {
        return "isMute: " + isMute.ToString();
    }
}

public struct Resolution
{
    public int width;
    public int height;
    public bool isFull;

    public Resolution(int width, int height, bool isFull)
    {
        this.width = width;
        this.height = height;
        this.isFull = isFull;
    }

    public void SetResolution(int width, int height, bool isFull)
    {
        this.width = width;
        this.height = height;
        this.isFull = isFull;
    }

    public override string ToString()
    {
        return "width: " + width.ToString() + "\n"
            + "height: " + height.ToString() + "\n"
            + "isFull: " + isFull.ToString();
    }
}

/// <summary>
/// isStage marks stage mode rather than competition, stage is the selected stage number, and isEval
/// marks menu selections coded above 10.
/// </summary>
public struct Current
{
    public bool isStage;
    public bool isEval;
    public int stage;
    public int speed;

    public Current(bool initialize)
    {
        isStage = false;
        isEval = false;
        stage = 0;
        speed = 1;
    }

    /// <summary>
    /// Clears the evaluation flag, stage and speed but keeps isStage, so the chosen mode survives
    /// the return to the main menu.
    /// </summary>
    public void ReturnToMain()
    {
        isEval = false;
        stage = 0;
        speed = 1;
    }

    public override string ToString()
    {
        return "isStage: " + isStage.ToString() + "\n"
            + "isEval: " + isEval.ToString() + "\n"
            + "stage: " + stage.ToString() + "\n"
            + "speed: " + speed.ToString();
    }
}

public enum State
{
    none
}

public enum Gamemode
{
    none,
    stage,
    competition,
    tutorial,
    test,
    practice
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Any script that reads manager before that Awake gets null.
    /// </summary>
    public static GameManager manager;

    /* Components for Game Config */
    public Config config;
    public Team team;
    public Setting setting;
    public Resolution resolution;
    public Current current;
    /* Game State */
    private State currentState;
    public Gamemode currentGamemode;
    /* Temporary Reserving of Score */
    private int[] scores;
    /// <summary>
    /// Weight for each stage index. Index 0 has weight 0, and GetTotalScore starts its loop at 1,
    /// so slot 0 never adds points.
    /// </summary>
    private readonly int[] POINTS = new int[] { 0, 5, 5, 5, 5, 5, 5 };

    // Initialize
    private void Awake()
    {
        manager = this;
    }

    private void Start()
    {
        manager.config = new Config(true);
        manager.team = new Team(true);
        manager.setting = new Setting(true);
        manager.resolution = new Resolution(1600, 900, true);
        manager.current = new Current(true);
        currentState = State.none;
        currentGamemode = Gamemode.none;
        // Seven slots, so stage numbers 0 through 6 index the array directly.
        // StageStatusController reads slot s-1 to decide whether stage s is open.
        scores = new int[7];
    }

    /// <summary>
    /// Maps a dropdown index to a screen size; option 0 is the only full-screen choice. Any other
    /// option returns early and leaves the previous resolution in place.
    /// </summary>
    public void SetResolution(int option)
    {
        switch (option)
        {
            case 0:
                manager.resolution.SetResolution(1600, 900, true);
                break;
            case 1:
                manager.resolution.SetResolution(1280, 720, false);
                break;
            case 2:
                manager.resolution.SetResolution(1024, 576, false);
                break;
            case 3:
                manager.resolution.SetResolution(800, 450, false);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Keeps the best score for each stage; a lower or equal score is ignored. For example,
    /// SetScore(2,3) then SetScore(2,1) leaves 3. A stage outside 0 to 6 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetScore(int stage, int score)
    {
        if (scores[stage] < score)
        {
            scores[stage] = score;
        }
    }

    public void ResetScore()
    {
        scores = new int[7];
    }

    public int GetScore(int stage)
    {
        return scores[stage];
    }

    public int[] GetScores()
    {
        // Returns the stored array itself, so a caller's writes change the scores. After
        // ResetScore replaces the array, references taken earlier no longer follow it.
        return scores;
    }

    /// <summary>
    /// Adds each stage's score times its weight, plus a flat 5 for stages 1 and 2 when they have
    /// any score. For example, stage 1 at 3 and stage 2 at 2 with the rest at 0 gives 3*5+5 + 2*5+5
    /// = 35.
    /// </summary>
    public int GetTotalScore()
    {
         int totalScore = 0;

        for (int i = 1; i < 7; i++)
        {
            totalScore += scores[i] * POINTS[i];

            if (i < 3 && scores[i] > 0)
            {
                totalScore += 5;
            }
        }

        return totalScore;
    }

    public void Debugging()
    {
        Debug.Log("Config: " + config.ToString());
        Debug.Log("Team: teamId: " + team.teamId);
        Debug.Log("Setting: " + setting.ToString());
        Debug.Log("Resolution: " + resolution.ToString());
        Debug.Log("Current: " + current.ToString());
        Debug.Log("Scores: " + string.Join(", ", GetScores()));
        Debug.Log("Total Score: " + GetTotalScore().ToString());
    }
}
