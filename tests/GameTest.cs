using System;
using System.IO;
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

    protected Player Start(string location = "Pizzeria")
    {
        Player = Player.Start(location);
        return Player;
    }

    /// <summary>
    /// Runs the gestures one a line, as the player reads them, and gives back what they printed.
    /// </summary>
    protected string Play(string gestures)
    {
        string output = "";
        foreach (string line in gestures.Split('\n'))
        {
            if (line.Trim().Length > 0)
            {
                output += Player.Do(line.Trim()) + "\n";
            }
        }
        return output;
    }

    protected static string Screen => Player.Screen();

    public void Dispose()
    {
        World.Reset();
        if (Directory.Exists(prefsFolder))
        {
            Directory.Delete(prefsFolder, true);
        }
    }
}
