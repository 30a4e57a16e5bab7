using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh launch of the program in its own data folder, as a player starts it.</summary>
public sealed class Game : IDisposable
{
    public readonly string Data;
    public readonly StringWriter Screen = new StringWriter();
    public Host Host;

    public Game(string data = null, int seed = 1)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "bigtwo-tests", Guid.NewGuid().ToString("N"));
        Host = new Host(Data, seed, Screen);
    }

    /// <summary>Boots through the logo and the loading scene to the lobby.</summary>
    public static Game Lobby(string data = null)
    {
        var game = new Game(data);
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 20), game.Screen.ToString());
        game.Host.Wait(2);
        return game;
    }

    /// <summary>Quits and starts again on the same data folder.</summary>
    public Game Restart()
    {
        Host.Quit();
        Dispose();
        return Lobby(Data);
    }

    public string Show(string path = null) { return Host.Show(path); }

    public void Dispose()
    {
        Host.Dispose();
        Assert.Empty(Host.Errors);
    }

    /// <summary>The script on the root object the host named after it.</summary>
    public static T Root<T>() where T : Component
    {
        GameObject root = Engine.Roots.Find(r => r.name == typeof(T).Name);
        return root == null ? null : root.GetComponent<T>();
    }
}
