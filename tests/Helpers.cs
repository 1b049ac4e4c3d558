using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host as a user would, without waiting for real time.</summary>
static class Play
{
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    /// <summary>A user's click (active, interactable buttons only), then one frame.</summary>
    public static void Click(string name)
    {
        Host.Run("click " + name);
        Host.Frame();
    }

    /// <summary>Runs frames in real time until done, as when a web request must come back.</summary>
    public static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Host.Frame();
            System.Threading.Thread.Sleep(20);
        }
    }

    public static bool Shown(string name)
    {
        return Host.Find(name).activeInHierarchy;
    }

    public static string Text(string name)
    {
        return Host.Find(name).GetComponentsInChildren<Text>(true)[0].text;
    }

    public static T Script<T>()
    {
        return Engine.objects.Find(g => g.GetComponent<T>() != null).GetComponent<T>();
    }

    /// <summary>Begins behind the date check: stage mode chosen, then Play at this stage.</summary>
    public static GameManager StageMode(int stage, bool eval = false)
    {
        Launch().ClickModeButton(true);
        GameManager mgr = GameManager.manager;
        mgr.currentGamemode = Gamemode.stage;
        mgr.current.isStage = true;
        mgr.current.isEval = eval;
        new SceneController("Main").ChangeToPlay(stage);
        Frames(1);
        return mgr;
    }

    /// <summary>Begins behind the date check: competition entered through the launcher's handlers.</summary>
    public static void Competition()
    {
        LaunchController launch = Launch();
        launch.ClickModeButton(false);
        launch.EnterMode();
        Frames(1);
    }

    /// <summary>The Launch scene, which today stops at its warning.</summary>
    public static LaunchController Launch()
    {
        Host.Load("Launch");
        return Script<LaunchController>();
    }
}

/// <summary>Plays a team's program over the loopback connection.</summary>
class PlayerProgram : System.IDisposable
{
    readonly System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient("127.0.0.1", PlayController.PORT);
    readonly System.IO.StreamReader reader;
    readonly System.IO.StreamWriter writer;

    public PlayerProgram()
    {
        client.ReceiveTimeout = 5000;
        reader = new System.IO.StreamReader(client.GetStream());
        writer = new System.IO.StreamWriter(client.GetStream()) { AutoFlush = true };
    }

    /// <summary>Runs frames until the game asks this program for a shot; returns the question.</summary>
    public string Question()
    {
        for (int i = 0; i < 1000 && client.Available == 0; i++) Host.Frame();
        return reader.ReadLine();
    }

    /// <summary>
    /// Answers the next question, then runs frames until the shot has come to rest. "ball N" sends
    /// ball N into the pocket beyond it as seen from the white ball's start (balls 1 to 4: pockets
    /// at 130,130; 130,0; 0,130; 0,0): it aims the white ball at the spot touching ball N on the far
    /// side from that pocket, at power 80.
    /// </summary>
    public string Shoot(string answer)
    {
        string question = Question();
        if (answer.StartsWith("ball "))
        {
            int n = int.Parse(answer.Substring(5));
            double[] white = XZ(question.Split('/')[1]), ball = XZ(question.Split('/')[1 + n]);
            double px = n < 3 ? 130 : 0, pz = n % 2 == 1 ? 130 : 0;
            double d = System.Math.Sqrt((px - ball[0]) * (px - ball[0]) + (pz - ball[1]) * (pz - ball[1]));
            double gx = ball[0] - 6 * (px - ball[0]) / d, gz = ball[1] - 6 * (pz - ball[1]) / d;
            double angle = System.Math.Atan2(gx - white[0], gz - white[1]) * 180 / System.Math.PI;
            answer = angle.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/80";
        }
        writer.WriteLine(answer);
        PlayController play = Play.Script<PlayController>();
        for (int i = 0; i < 1000 && !(play.motion is AfterMotion); i++) Host.Frame();
        for (int i = 0; i < 1000 && play.motion is AfterMotion && play.playing; i++) Host.Frame();
        return question;
    }

    static double[] XZ(string position)
    {
        return System.Array.ConvertAll(position.Split(','), v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
    }

    public void Dispose()
    {
        client.Close();
    }
}
