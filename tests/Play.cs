using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the stand-in: typed commands in, printed lines out, saved
/// preferences in a file of the test's own.
/// </summary>
public abstract class Play : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Host.Out = output;
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Starts the game with these saved preferences ("Key=value" lines) and waits for the menu.</summary>
    protected void Game(params string[] saved)
    {
        File.WriteAllLines(prefs, saved);
        Scenes.Game();
        Host.Run(0.6f);
    }

    /// <summary>Starts a round and clears its enemies, so that only the ship acts.</summary>
    protected void QuietRound()
    {
        Do("press Play");
        GameManager.Instance.SpawnController.StopSpawns();
    }

    protected void Lobby()
    {
        Scenes.Lobby();
        Host.Frame();
    }

    /// <summary>A second start of the program on the same saved preferences.</summary>
    protected void Restart()
    {
        Application.Quit();
        Scenes.Game();
        Host.Run(0.6f);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>What the program printed since the last call.</summary>
    protected string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    protected string Screen()
    {
        Printed();
        Do("show");
        return Printed();
    }

    protected string Saved => File.ReadAllText(prefs);

    protected static GameObject Find(string name)
    {
        return Host.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    protected static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(name);
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
        Host.Out = Console.Out;
        File.Delete(prefs);
    }
}
