/*
 * Plays the game from typed lines, doing the engine host's part and no more: loads the start,
 * runs the engine loop and turns lines into touches, the back key and app pause, and prints what
 * the game does. The game only moves while a command runs: a tap or a drag takes a few frames,
 * wait runs the loop for that many seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Help = "commands: tap NAME | tap | drag NAME NAME | wait SECONDS | back | pause | resume | look | quit";

    static readonly Dictionary<Color, string> colors = new Dictionary<Color, string>
    {
        { Color.yellow, "yellow" }, { Color.red, "red" }, { Color.green, "green" }, { Color.black, "black" },
    };

    // An optional seed (--seed N) makes the shop, the list and the prices the same on every run.
    public static void Main(string[] args)
    {
        Host.output = Console.WriteLine;
        Start();
        if (args.Length == 2 && args[0] == "--seed")
            UnityEngine.Random.InitState(int.Parse(args[1]));
        Console.WriteLine(Help);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            string reply = Do(line);
            if (reply != null)
                Console.WriteLine(reply);
        }
        Host.Quit();
    }

    // Loads the start and runs the first frame.
    public static void Start()
    {
        Host.Reset();
        SceneBuilder.Build();
        Host.Frame();
    }

    // Carries out one typed line and gives the example's own answer, if any.
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return null;
        switch (words[0])
        {
            case "tap":
                GameObject target = words.Length == 1 ? null : Find(string.Join(" ", words.Skip(1)));
                if (words.Length > 1 && target == null)
                    return "no " + string.Join(" ", words.Skip(1)) + " on screen to tap";
                Touch(target == null ? new Vector2(Screen.width / 2f, Screen.height / 2f) : Point(target), null);
                return null;
            case "drag":
                GameObject from = words.Length == 3 ? Find(words[1]) : null;
                GameObject to = words.Length == 3 ? Host.Objects.FirstOrDefault(o => o.name == words[2] && OnScreen(o)) : null;
                if (from == null || to == null)
                    return words.Length != 3 ? Help : "no " + (from == null ? words[1] : words[2]) + " on screen to drag";
                Touch(Point(from), Point(to));
                return null;
            case "wait":
                float seconds;
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return Help;
                Host.Run(seconds);
                return null;
            case "back":
                Host.Back();
                Host.Frame();
                return null;
            case "pause":
            case "resume":
                Host.Pause(words[0] == "pause");
                Host.Frame();
                return null;
            case "look":
                return Look();
            case "quit":
                Host.Quit();
                return null;
            default:
                return Help;
        }
    }

    // What is on screen: the layout, the objects (* when a tap reaches them) and the texts.
    public static string Look()
    {
        List<string> lines = new List<string> { "layout: " + GameManager.Instance.scene, "on screen (* takes a tap):" };
        foreach (GameObject obj in Host.Objects.Where(OnScreen))
        {
            SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
            TextMesh text = obj.GetComponent<TextMesh>();
            string name;
            if (text != null)
                name = obj.name + " \"" + text.text + "\"";
            else
                name = obj.name + (renderer.sprite.name != obj.name ? " [" + renderer.sprite.name + "]" : "")
                    + (colors.TryGetValue(renderer.color, out string color) ? " " + color : "");
            lines.Add("  " + (Tappable(obj) ? "*" : " ") + name + " " + (Vector2)obj.transform.position);
        }
        return string.Join(Environment.NewLine, lines);
    }

    static bool OnScreen(GameObject obj)
    {
        if (!obj.activeInHierarchy || obj.transform.lossyScale.x == 0 || obj.transform.lossyScale.y == 0)
            return false;
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        bool drawn = renderer != null && renderer.enabled && renderer.sprite != null && renderer.color.a > 0;
        if (!drawn && obj.GetComponent<TextMesh>() == null)
            return false;
        Vector3 v = Camera.main.WorldToViewportPoint(obj.transform.position);
        return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
    }

    static bool Tappable(GameObject obj)
    {
        Collider2D collider = obj.GetComponent<Collider2D>();
        return collider != null && collider.isActiveAndEnabled && obj.GetComponent<InputBase>() != null;
    }

    public static GameObject Find(string name)
    {
        return Host.Objects.FirstOrDefault(o => o.name == name && OnScreen(o) && Tappable(o));
    }

    static Vector2 Point(GameObject obj)
    {
        return Camera.main.WorldToScreenPoint(obj.transform.position);
    }

    // A touch down at the first point, moved to the second if there is one, and lifted.
    static void Touch(Vector2 down, Vector2? up)
    {
        Host.TouchScreen(TouchPhase.Began, down);
        Vector2 end = up ?? down;
        for (int i = 1; up.HasValue && i <= 5; i++)
            Host.TouchScreen(TouchPhase.Moved, down + (end - down) * (i / 5f));
        Host.TouchScreen(TouchPhase.Ended, end);
        while (Host.pendingTouches > 0 && !Host.quit && !Host.paused)
            Host.Frame();
        Host.Frame();
    }
}
