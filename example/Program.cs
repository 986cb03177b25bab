/*
 * Drives the game from standard input with no display: Main loads the scene with a width and
 * height, prints a header and a status line, then passes each non-blank line to run. run turns a
 * command into simulated input, by setting the Input and Application statics or calling a UI
 * handler directly. It then advances Host.frame 60 times per second of play and returns the status
 * line. Input.mouseDown and Input.keyDown are cleared at the end of every frame, so a press set by
 * a command is seen only during the first frame that follows it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the Game scene from typed commands, one a line; after each prints what the screen shows.
/// </summary>
public static class Commands
{
    static void Main(string[] args)
    {
        // Both sizes are read only when at least two arguments are given; a single argument is
        // ignored and 1080 by 1920 is passed.
        GameScene.load(args.Length > 1 ? int.Parse(args[0]) : 1080, args.Length > 1 ? int.Parse(args[1]) : 1920);
        Console.WriteLine(header());
        Console.WriteLine(status());
        string line;
        // ReadLine gives null at the end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() != "")
            {
                // Echoing only when input is piped keeps each command next to its output in a
                // transcript, since typed lines already appear on the console.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                Console.WriteLine(run(line));
            }
        }
    }

    /// <summary>
    /// Carries out one command as a tap, drag, key or contact would, then plays on for two seconds
    /// (wait S plays S seconds), and returns the status line.
    /// </summary>
    public static string run(string line)
    {
        // Repeated spaces are dropped, so "drag  10   20" still gives three words; a blank line
        // would leave words empty, and Main never passes one.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameUIController ui = GameUIController.instance;
        float seconds = 2;
        switch (words[0])
        {
            case "start":
                GameObject button = GameController.instance.startButton;
                // A missing, inactive or disabled start button is only reported; the two seconds
                // of frames still run afterwards.
                if (button == null || !button.activeInHierarchy || !button.GetComponent<Button>().enabled)
                {
                    Console.WriteLine("no start button");
                    break;
                }
                // The pointer is placed over the button in screen pixels and pressed for the next
                // frame, then the click handler is called directly rather than waiting for input
                // to be read.
                Vector3 point = Camera.main.WorldToScreenPoint(button.transform.position);
                Input.mousePosition = new Vector3(point.x, point.y);
                Input.mouseDown = true;
                GameController.instance.onStartClicked();
                break;
            case "wait":
                seconds = float.Parse(words[1]);
                break;
            case "drag":
                drag(new Vector3(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "hit":
                hit();
                break;
            case "continue":
                if (ui.contiune.activeSelf)
                {
                    ui.rewardedClicked();
                }
                else
                {
                    Console.WriteLine("no continue panel");
                }
                break;
            case "nothanks":
                if (ui.contiune.activeSelf)
                {
                    ui.noThanksClicked();
                    ui.openMenuWithInterstitial();
                }
                else
                {
                    Console.WriteLine("no continue panel");
                }
                break;
            case "music":
                ui.toggleMusic();
                break;
            case "back":
                // The key counts as pressed only during the first of the frames run below.
                Input.keyDown = KeyCode.Escape;
                break;
            case "level":
                // The level number goes through the debug panel's InputField, left empty when no
                // number is given; a FormatException from openTutorial is reported instead of
                // ending the run.
                ui.debug.transform.Find("InputField").GetComponent<InputField>().text = words.Length > 1 ? words[1] : "";
                try
                {
                    ui.openTutorial();
                }
                catch (FormatException)
                {
                    Console.WriteLine("level takes a number");
                }
                break;
            case "offline":
                Application.internetReachability = NetworkReachability.NotReachable;
                break;
            case "online":
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            default:
                Console.WriteLine("commands: start, wait S, drag X Y, hit, continue, nothanks, music, back, level N, offline, online");
                // An unknown word runs no frames, so the status returned is unchanged.
                seconds = 0;
                break;
        }
        // Sixty frames per second of play: wait 0.5 runs 30 frames, and wait 0.01 runs one, since
        // 0 < 0.6. Each frame's deltaTime scales with Time.timeScale, so in slow motion less game
        // time passes.
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.frame();
        }
        return status();
    }

    /// <summary>
    /// Presses where the pointer is, moves it to the screen point over a quarter second, releases.
    /// </summary>
    static void drag(Vector3 to)
    {
        // The drag starts wherever the last command left the pointer; the press is seen only in
        // the first of the 16 frames because each frame end clears it, and the pointer then stays
        // at the target.
        Vector3 from = Input.mousePosition;
        Input.mouseDown = true;
        for (int i = 0; i <= 15; i++)
        {
            // i runs from 0 to 15, so the first frame is at the start and the last at the target;
            // from (0,0) to (300,150), i = 5 gives (100,50).
            Input.mousePosition = from + (to - from) * (i / 15f);
            Host.frame();
        }
    }

    /// <summary>
    /// The ball touches the nearest obstacle tagged Enemy, unless its collider is off.
    /// </summary>
    static void hit()
    {
        GameObject ball = GameController.instance.player;
        // Only objects active in the hierarchy are searched, and straight-line distance picks the
        // nearest.
        Transform enemy = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.tag == "Enemy")
            .OrderBy(t => (t.position - ball.transform.position).magnitude).FirstOrDefault();
        if (enemy == null || !ball.GetComponent<CircleCollider2D>().enabled)
        {
            Console.WriteLine("nothing to hit");
            return;
        }
        // Both sides get the message, each naming the other as the contact, so the scripts on the
        // ball and on the obstacle react as if they had collided.
        ball.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = enemy.gameObject });
        enemy.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = ball });
    }

    public static string header()
    {
        RectTransform canvas = GameController.instance.canvas.GetComponent<RectTransform>();
        // Uses the first active IphoneXScaler; First throws if there is none.
        IphoneXScaler scaler = Object.FindObjectsOfType<IphoneXScaler>().First();
        return "screen " + Screen.width + "x" + Screen.height + " | camera size " + Camera.main.orthographicSize.ToString("F2")
            + " | canvas " + canvas.sizeDelta.x + "x" + canvas.sizeDelta.y.ToString("F0")
            + " | top bar y " + scaler.top.transform.localPosition.y + " | ui scale " + IphoneXScaler.scale.ToString("F2");
    }

    /// <summary>
    /// Which panel is up, the labels, the ball, how many levels and tiles are alive, the music and
    /// the time scale.
    /// </summary>
    public static string status()
    {
        GameUIController ui = GameUIController.instance;
        GameObject ball = GameController.instance.player;
        // The first match wins: an open continue panel hides a crash, and a disabled ball collider
        // counts as crashed even while the game is running.
        string panel = ui.contiune.activeSelf ? "continue"
            : !ball.GetComponent<CircleCollider2D>().enabled ? "crashed"
            : GameController.running ? "playing"
            : ui.restart.activeSelf ? "summary" : "menu";
        string line = panel + " | score " + label(ScoreController.instance.scoreObject, "Score")
            + " | level " + label(ScoreController.instance.levelObject, "LVL");
        if (panel == "summary")
        {
            line += " | summary level " + label(ui.restart, "Level/LVL") + " attempt " + label(ui.restart, "Score/Score")
                + " best " + label(ui.restart, "Trophy/Best") + " score " + ui.bigScore.GetComponent<Text>().text;
        }
        // A level is a root object with a LevelBack child; inactive ones are not counted because
        // FindObjectsOfType skips them.
        int levels = Object.FindObjectsOfType<Transform>().Count(t => t.parent == null && t.Find("LevelBack") != null);
        return line + " | ball (" + ball.transform.position.x.ToString("F2") + ", " + ball.transform.position.y.ToString("F2") + ")"
            + " | levels " + levels + " | tiles " + BackgroundController.instance.transform.childCount
            + " | music " + SoundManager.instance.GetComponent<AudioSource>().volume.ToString("F2")
            + " button " + ui.musicButton.GetComponent<Image>().color.a.ToString("F2")
            + " | time scale " + Time.timeScale;
    }

    static string label(GameObject panel, string path)
    {
        // Find searches inactive children too, so labels on hidden panels can be read; a wrong
        // path gives null and then a NullReferenceException.
        return panel.transform.Find(path).GetComponent<Text>().text;
    }
}
