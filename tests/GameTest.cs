using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each test starts the player in a fresh world with an empty PlayerPrefs folder of its own; the
/// tests share the one engine world, so they run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsFolder);
    }

    protected Player Player { get; private set; }

    protected static Game Game => Game.Instance;

    protected static GameState State => Game.Instance.GameState;

    protected static GameScene Scene => GameScene.Instance;

    protected static string Screen => Player.Screen();

    /// <summary>
    /// Starts the player, as a restart does: the world is new, PlayerPrefs stay.
    /// </summary>
    protected void Start(string location = "Pizzeria")
    {
        Player = Player.Start(location);
    }

    /// <summary>
    /// Runs the gestures one a line, as the player reads them, and gives back what they printed.
    /// </summary>
    protected string Play(string gestures)
    {
        string output = "";
        foreach (string line in gestures.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
        {
            output += Player.Do(line) + "\n";
        }
        return output;
    }

    /// <summary>
    /// Lets the shown line type out, then clicks the dialogue area, as many times as asked.
    /// </summary>
    protected void Advance(int times = 1, string area = "DialoguePanel")
    {
        for (int i = 0; i < times; i++)
        {
            Play($"wait 1\nclick {area}");
        }
        Play("wait 1");
    }

    /// <summary>
    /// Anna's first talk up to her answers.
    /// </summary>
    protected void TalkToAnnaUntilAnswers()
    {
        Play("click anna");
        Advance(3);
    }

    protected static SuspectEntry Suspect(string key) => Game.FindSuspectEntry(key);

    protected static bool Shows(string text) => Screen.Split('\n').Any(line => line.Contains(text));

    public void Dispose()
    {
        World.Reset();
        if (Directory.Exists(prefsFolder))
        {
            Directory.Delete(prefsFolder, true);
        }
    }
}
