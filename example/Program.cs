/*
 * Drives the game from text: Main resets the engine, calls Start to open the menu, then reads
 * standard input a line at a time, hands each line to Do and prints View after it. Do turns a line
 * into touch, mouse, key, button or application events, each followed by one or more Engine.Frame
 * calls so the game's components react before the next view. The static touch field carries the
 * last touch point between lines, so drag and release continue from it. View reads scene objects
 * plus the Dialogs and Texts lists that Scenes fills.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game in the engine stand-in and plays it from standard input, a line each, printing
/// after each what the player sees. See README for the input lines.
/// </summary>
public static class Program
{
    public static int Main()
    {
        // PREFS_FILE, when set, names the player prefs file passed to Engine.Reset; otherwise
        // playerprefs.json is used.
        Engine.Reset(Environment.GetEnvironmentVariable("PREFS_FILE") ?? "playerprefs.json");
        Start();
        Console.WriteLine(View());
        string line;
        // The loop ends when the game calls quit or input runs out, and either way the exit code
        // is 0.
        while (!Engine.QuitCalled && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped and print no view.
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            // Only a FormatException ends the run, with exit code 2. Do, Press, At and Number
            // raise it for bad lines, points, numbers, objects and buttons. Other exceptions are
            // not caught here.
            try
            {
                Do(line);
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 2;
            }
            Console.WriteLine(View());
        }
        return 0;
    }

    /// <summary>Registers the scenes, opens "Menu" and gives the app focus, as Unity does at launch.</summary>
    public static void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        // A frame after the load runs the new menu once before OnApplicationFocus arrives, and the
        // frame after it lets the menu react before the first view.
        Engine.Frame();
        Engine.Send("OnApplicationFocus", true);
        Engine.Frame();
    }

    /// <summary>
    /// Last touch point, where drag starts and release ends. It is (0,0) until the first touch.
    /// </summary>
    static Vector2 touch;

    /// <summary>
    /// The invariant culture makes 1.5 read as one and a half on any locale.
    /// </summary>
    static float Number(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new FormatException("not a number: " + s);

    static void Touch(TouchPhase phase, Vector2 at)
    {
        touch = at;
        // Each call replaces the touches array with a single touch and runs one frame with it.
        Input.touches = new[] { new Touch { phase = phase, position = at } };
        Engine.Frame();
    }

    static void Mouse(KeyCode? down, KeyCode? up, Vector2 at)
    {
        Input.mousePosition = at;
        if (down != null) Input.KeysDown.Add(down.Value);
        if (up != null) Input.KeysUp.Add(up.Value);
        // Mouse0 is marked held except on a release. A down line adds it to KeysDown and KeysHeld,
        // a hold step adds it to KeysHeld, and an up line adds it to KeysUp alone.
        if (up == null) Input.KeysHeld.Add(KeyCode.Mouse0);
        Engine.Frame();
    }

    /// <summary>Carries out one input line; a line it does not understand throws FormatException.</summary>
    public static void Do(string line)
    {
        // Empty entries are dropped, so repeated spaces do not matter. w[0] is the command.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // At(i) reads words i and i+1 as x and y. Touch commands pass 1, and mouse commands pass 2
        // because their second word is the subcommand.
        Vector2 At(int i) => w.Length > i + 1 ? new Vector2(Number(w[i]), Number(w[i + 1])) : throw new FormatException("a point needs x y: " + line);
        switch (w[0])
        {
            case "wait":
                // wait 2.5 passes 2.5 to Engine.Run, and a bare wait passes 1.
                Engine.Run(w.Length > 1 ? Number(w[1]) : 1);
                break;
            case "touch":
                Touch(TouchPhase.Began, At(1));
                break;
            case "tap":
                Touch(TouchPhase.Began, At(1));
                Touch(TouchPhase.Ended, At(1));
                break;
            case "drag":
                Vector2 from = touch, to = At(1);
                // Ten Moved frames in equal steps. For example, from (0,0) to (100,50) they touch
                // (10,5), (20,10) and so on up to (100,50), which becomes the stored touch point.
                for (int i = 1; i <= 10; i++) Touch(TouchPhase.Moved, from + (to - from) * (i / 10f));
                break;
            case "release":
                Touch(TouchPhase.Ended, touch);
                break;
            // When a mouse line's second word is missing or unknown, all guards fail and the line
            // falls to default.
            case "mouse" when w.Length > 1 && w[1] == "down":
                Mouse(KeyCode.Mouse0, null, At(2));
                break;
            case "mouse" when w.Length > 1 && w[1] == "hold":
                // The hold starts from the current mouse position, so it continues from a down or
                // an earlier hold.
                Vector2 start = Input.mousePosition, end = At(2);
                for (int i = 1; i <= 10; i++) Mouse(null, null, start + (end - start) * (i / 10f));
                break;
            case "mouse" when w.Length > 1 && w[1] == "up":
                Mouse(null, KeyCode.Mouse0, At(2));
                break;
            // The word must parse as a KeyCode name, such as Escape, or the line falls to default.
            case "key" when w.Length > 1 && Enum.TryParse(w[1], out KeyCode key):
                Input.KeysDown.Add(key);
                Engine.Frame();
                break;
            // press Object Method [arg]: the optional fourth word becomes the method's single
            // argument.
            case "press" when w.Length > 2:
                Press(w[1], w[2], w.Length > 3 ? w[3] : null);
                Engine.Frame();
                break;
            case "background":
            case "foreground":
                Engine.Send("OnApplicationPause", w[0] == "background");
                Engine.Frame();
                break;
            case "unfocus":
            case "focus":
                Engine.Send("OnApplicationFocus", w[0] == "focus");
                Engine.Frame();
                break;
            default:
                throw new FormatException("not an input line: " + line);
        }
    }

    /// <summary>Presses a button: calls the public method it is wired to on the named object.</summary>
    static void Press(string objectName, string method, string argument)
    {
        GameObject target = GameObject.Find(objectName) ?? throw new FormatException("no such object on screen: " + objectName);
        foreach (Component c in target.GetComponents<Component>())
        {
            // Only public instance methods declared on the component's own class are searched,
            // matched by name and by parameter count (0 without an argument, 1 with one). The
            // first component that matches wins.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == (argument == null ? 0 : 1));
            if (m == null) continue;
            // Text that does not convert, such as abc for an int parameter, makes Convert throw
            // FormatException, which ends the run.
            object[] args = argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception inside the pressed method is reported on standard error, and the
                // run goes on.
                Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            return;
        }
        throw new FormatException("no button " + method + " on " + objectName);
    }

    /// <summary>
    /// An object counts as seen only if it and each ancestor are active, have x scale above 0.5 and
    /// local x above -390. This hides dialogs scaled to 0 and the help dialog parked at -780.
    /// </summary>
    static bool Shown(Transform t) => t == null || t.gameObject.activeInHierarchy && t.localScale.x > 0.5f && t.localPosition.x > -390 && Shown(t.parent);

    /// <summary>What the player sees: scene, time scale, open dialogs, texts, toggles, paddle, balls, bricks.</summary>
    public static string View()
    {
        StringBuilder s = new StringBuilder();
        s.Append($"[{Engine.Scene}] time scale {Time.timeScale:0.##}");
        s.Append("\n  open: " + string.Join(", ", Scenes.Dialogs.Where(d => d.open()).Select(d => d.name)));
        // Destroyed texts fail the t check. A text whose parent has a numeric name prints as #n,
        // as the menu's high score rows do, and others print under their own name.
        s.Append("\n  texts: " + string.Join(", ", Scenes.Texts.Where(t => t && Shown(t.transform)).Select(t => $"{(int.TryParse(t.transform.parent?.name, out int n) ? "#" + n : t.name)}=\"{t.text}\"")));
        OnOffButton[] toggles = UnityEngine.Object.FindObjectsOfType(typeof(OnOffButton)) as OnOffButton[];
        if (toggles.Length > 0) s.Append("\n  settings: " + string.Join(", ", toggles.Select(b => $"{b.type} {b.OnOff.sprite?.name}")));
        Racket racket = UnityEngine.Object.FindObjectOfType<Racket>();
        // Of the two scenes, only Play builds a Racket, so the paddle, ball and brick lines appear
        // only there.
        if (racket)
        {
            s.Append($"\n  paddle: x {racket.transform.position.x:0.00}, width {racket.GetComponent<Collider2D>().bounds.size.x:0.00}");
            s.Append("\n  balls: " + string.Join("; ", GameMaster.Instance.balls.Where(b => b).Select(b =>
                b.transform.position + (b.GetComponent<Ball>().ballInPlay ? " moving" : " on the paddle"))));
            ReadDataLv4 level = UnityEngine.Object.FindObjectOfType<ReadDataLv4>();
            s.Append($"\n  bricks left: {level.transform.childCount}, items falling: {UnityEngine.Object.FindObjectsOfType(typeof(AddScoreItem)).Length}");
        }
        return s.ToString();
    }
}
