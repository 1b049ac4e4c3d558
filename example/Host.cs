/*
 * Does the engine's part: starts at the Launch scene, runs about 50 frames a second and passes a
 * user's commands from standard input to the scene. Load and Frame are public, so tests load a
 * scene and step frames without waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static void Main()
    {
        // Without a byte-order mark, the first bytes of output are the scene line itself, and
        // UTF-8 carries the Korean captions that Show prints.
        Console.OutputEncoding = new UTF8Encoding(false);
        bool quit = false;
        // The quitting event only sets the flag, so the loop stops after the current frame has
        // finished.
        Application.quitting += () => quit = true;
        var lines = new BlockingCollection<string>();
        // Standard input is read on its own thread so a blocked ReadLine never stalls frames; as a
        // background thread it does not keep the process alive.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            // At end of input, IsCompleted turns true once every queued line has been taken.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Load("Launch");
        Stopwatch clock = Stopwatch.StartNew();
        double waitUntil = 0;
        // Frame numbers start at 1, so frame n is due to end n fixed steps after the clock
        // started.
        for (long frame = 1; !quit; frame++)
        {
            Frame();
            double now = clock.Elapsed.TotalSeconds;
            string command;
            // At most one command is taken per frame and none while a wait runs, so each command's
            // effects get at least one frame before the next command.
            if (now >= waitUntil && lines.TryTake(out command))
            {
                string[] w = command.Trim().Split(' ');
                // wait N delays later commands by N wall-clock seconds while frames keep running;
                // if the step were 0.02, wait 1 would let about 50 frames pass. Invariant culture
                // makes 0.5 parse the same on any machine.
                if (w[0] == "wait") waitUntil = now + double.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                else Run(command);
            }
            else if (now >= waitUntil && lines.IsCompleted)
            {
                // Ends only when input is used up and no wait is running, so a final wait still
                // lets its frames play out.
                break;
            }
            // Pacing is measured from the start, not from the last frame: if the step were 0.02,
            // frame 10 is due at 0.2 s, so at 0.185 s it sleeps 15 ms; when behind, it skips
            // sleeping and catches up.
            double next = frame * Physics.fixedStep;
            if (next > now) Thread.Sleep((int)((next - now) * 1000));
        }
        Console.WriteLine(quit ? "== quit" : "== end of input");
    }

    public static string scene;

    /// <summary>Drops the current scene, builds the named one, then runs Awake, OnEnable and Start.</summary>
    public static void Load(string scene)
    {
        Host.scene = scene;
        // Cleared before Build, because each new GameObject adds itself to Engine.objects.
        Engine.Clear();
        Console.WriteLine("== scene " + scene);
        Scenes.Build(scene);
        // Only objects active now get Awake and OnEnable; inactive ones get them when activated.
        Engine.Wake();
        Engine.Send("Start");
    }

    public static void Frame()
    {
        // Sending Start every frame reaches scripts activated since the last frame; each script
        // gets Start once.
        Engine.Send("Start");
        Engine.Send("Update");
        Engine.StepCoroutines();
        Engine.Send("FixedUpdate");
        Physics.Simulate(Physics.fixedStep);
        Engine.Send("LateUpdate");
        // Cleared after LateUpdate, while key Tab is added after Frame returns, so the key is seen
        // during exactly the next frame.
        Engine.keysDown.Clear();
        // Game time advances one fixed step per frame whatever the wall clock says, so
        // WaitForSeconds counts frames while the wait command counts real seconds.
        Engine.time += Physics.fixedStep;
        if (Engine.sceneToLoad != null)
        {
            string scene = Engine.sceneToLoad;
            // Cleared before Load, so a scene requested while the new one wakes and starts
            // survives to the end of the next frame.
            Engine.sceneToLoad = null;
            Load(scene);
        }
    }

    /// <summary>The first object of the current scene with this name, active or not.</summary>
    public static GameObject Find(string name)
    {
        // Unlike Run, inactive objects match too.
        return Engine.objects.FirstOrDefault(g => g.name == name);
    }

    /// <summary>show, click NAME, type NAME TEXT, select NAME N, key Tab.</summary>
    public static void Run(string command)
    {
        // Split into at most three parts, so the text in type NAME TEXT keeps its spaces.
        string[] w = command.Trim().Split(new[] { ' ' }, 3);
        // Only active objects qualify; when names repeat, the earliest created one wins.
        GameObject g = w.Length > 1 ? Engine.objects.FirstOrDefault(o => o.name == w[1] && o.activeInHierarchy) : null;
        if (w[0] == "show")
        {
            Show();
        }
        else if (w[0] == "click" && g != null && g.GetComponent<Button>() != null && g.GetComponent<Button>().interactable)
        {
            // A button that is not interactable falls through to the ?? line.
            g.GetComponent<Button>().onClick.Invoke();
        }
        else if (w[0] == "type" && g != null && g.GetComponent<InputField>() != null)
        {
            // Writes the field's child label, which Show also reads; type NAME with no text clears
            // it.
            g.GetComponentInChildren<Text>().text = w.Length > 2 ? w[2] : "";
        }
        else if (w[0] == "select" && g != null && g.GetComponent<Dropdown>() != null && w.Length > 2)
        {
            Dropdown d = g.GetComponent<Dropdown>();
            // Clamped to the option range: with the four resolution options, select 9 picks 3 and
            // select -2 picks 0.
            d.value = Math.Max(0, Math.Min(d.options.Count - 1, int.Parse(w[2])));
        }
        else if (command.Trim() == "key Tab")
        {
            Engine.keysDown.Add(KeyCode.Tab);
        }
        else
        {
            Console.WriteLine("?? " + command + " (no such active, usable object or command)");
        }
    }

    static void Show()
    {
        Console.WriteLine("screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
        foreach (GameObject g in Engine.objects.Where(o => o.activeInHierarchy))
        {
            // Only one parent level is shown, so same-named objects under same-named parents, like
            // each stage's Stars/Star1, print alike.
            string path = g.transform.parent == null ? g.name : g.transform.parent.name + "/" + g.name;
            Text t = g.GetComponent<Text>();
            Selectable s = g.GetComponent<Selectable>();
            // The conditional binds looser than +, so both marks are appended only for
            // selectables, and other objects get none.
            string state = s == null ? "" : (s.interactable ? "" : " (disabled)")
                + (EventSystem.current.currentSelectedGameObject == g ? " (focused)" : "");
            // Buttons carry a Text as well, so each prints both a text line and a button line.
            if (t != null) Console.WriteLine("text " + path + ": " + t.text.Replace("\n", " / "));
            if (s is Button) Console.WriteLine("button " + g.name + state);
            if (s is InputField) Console.WriteLine("input " + g.name + ": " + g.GetComponentInChildren<Text>().text + state);
            if (s is Dropdown) Console.WriteLine("dropdown " + g.name + ": " + ((Dropdown)s).value
                + " (" + ((Dropdown)s).options[((Dropdown)s).value].text + ")" + state);
            if (g.GetComponent<Image>() != null) Console.WriteLine("image " + path + ": " + g.GetComponent<Image>().sprite.name);
            if (g.GetComponent<Rigidbody>() != null) Console.WriteLine("ball " + g.name + ": " + g.transform.position);
            if (g.GetComponent<AudioSource>() != null) Console.WriteLine("audio " + g.name + ": " + (g.GetComponent<AudioSource>().isPlaying ? "playing" : "paused"));
        }
    }
}
