/*
 * Every test gets its own temporary save folder, a game started in it and a 120-frame wait before
 * its body runs. Tests act only through typed command lines, then read scene objects by name
 * through the static helpers. Dispose fails the test when Host logged errors, then removes the
 * folder.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from _main with its own save folder and opens the garage; runs typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Restart();
    }

    protected void Restart()
    {
        Commands.Start(dir);
        Do("frames 120");
    }

    protected string Do(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Run(line, output);
        }
        return output.ToString();
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static MainController Main { get { return Find<MainController>("MainController"); } }

    protected static CarList Car { get { return Main.carList[Main.selectedCar]; } }

    protected static CameraFixed Cam { get { return Find<CameraFixed>("CamController"); } }

    protected static string Text(string name)
    {
        return Find<Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        // GameObject.Find skips inactive objects, so this checks visibility as well as existence.
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// A race at that difficulty, parked until the first input.
    /// </summary>
    protected void Race(int difficulty = 0)
    {
        Do("click showLevel", "click StartRace" + difficulty, "frames 120");
    }

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
        Directory.Delete(dir, true);
    }
}
