using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with a PlayerPrefs file of its own, and fails if the game's
/// code threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Engine.Echo = false;
        Engine.Reset(prefs);
    }

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Starts the program as README says: the menu, with focus.</summary>
    protected static void Start() => Program.Start();

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Do(line);
    }

    /// <summary>From the menu to a running new game, countdown over and help closed.</summary>
    protected static void StartGame()
    {
        Start();
        Do("press MainMenu Play", "wait 4", "press GameMaster HideHelp");
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameObject Named(string name) => GameObject.Find(name);
    protected static string Text(string name) => Named(name).GetComponent<Text>().text;
    protected static bool Open(string dialog) => Scenes.Dialogs.Single(d => d.name == dialog).open();
    protected static bool Sent(string line) => Engine.Output.Contains(line);
    protected static GameMaster Gm => GameMaster.Instance;
    protected static ReadDataLv4 Level => Find<ReadDataLv4>();
    protected static Ball Ball => Gm.balls[0].GetComponent<Ball>();

    /// <summary>Drops an item of the type onto the paddle and lets it be caught.</summary>
    protected static void Catch(string type, int score = 500)
    {
        AddScoreItem item = UnityEngine.Object.Instantiate(Level.item, Find<Racket>().transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity).GetComponent<AddScoreItem>();
        item.type = type;
        item.score = score;
        Do("wait 0.1");
    }
}
