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
        Data = data ?? NewData();
        Host = new Host(Data, seed, Screen);
    }

    /// <summary>A new data folder, holding that file (the server's users.json, say) when one is given.</summary>
    public static string NewData(string file = null, string text = null)
    {
        string data = Path.Combine(Path.GetTempPath(), "bigtwo-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        if (file != null) File.WriteAllText(Path.Combine(data, file), text);
        return data;
    }

    /// <summary>A placeholder picture a user's imageURL can point at.</summary>
    public static readonly string Photo = "file:" + Path.Combine(AppContext.BaseDirectory, "Resources", "Leaderboard_1_HD.png");

    /// <summary>Boots through the logo and the loading scene to the lobby; `started` runs as the app starts
    /// (before the boot's server calls), e.g. to set the server's clock.</summary>
    public static Game Lobby(string data = null, System.Action started = null)
    {
        var game = new Game(data);
        started?.Invoke();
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

    /// <summary>Plays the round on the table as a player would until the result screen is up. On the
    /// player's turn (the arrow at the player's coins): to win, the biggest hand the buttons find;
    /// to lose, a pass (a lead takes the first tip).</summary>
    public void PlayRound(bool win)
    {
        GameObject arrow = Root<GamePlay>().gamePlay_Manager.playerCurrency_Transform.FindChild("Arrow").gameObject;
        string[] hands = { "btn_SF", "btn_Foak", "btn_FullHouse", "btn_Flush", "btn_Straight", "btn_Toak", "btn_Pair", "btn_Tip" };
        Host.Settle = 0.04f;
        while (Host.WaitUntil(() => arrow.activeSelf || GameVariables.CurrentScene == Scene.GameOver, 60) && GameVariables.CurrentScene != Scene.GameOver)
        {
            if (!win) Host.Tap("btn_Pass");
            foreach (string hand in win ? hands : new[] { "btn_Tip" })
                if (arrow.activeSelf) { Host.Tap(hand); Host.Tap("btn_Play"); }
            if (arrow.activeSelf) Host.Tap("btn_Pass");
        }
        Host.Settle = 2f;
        Host.Wait(1);
    }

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

/// <summary>What the screens show and what the player holds, read the same way by the test classes of the screens.</summary>
public abstract class ScreenTests
{
    protected static string Text(string category, string key) { return Utilities.TextString(category, key, GameVariables.Language); }
    protected static string Text(string key) { return Text("Message", key); }
    /// <summary>The open pop-up's text, its wrapped lines joined again; null when none is open.</summary>
    protected static string Popup() { PopUp p = Game.Root<PopUp>(); return p.popUp_Obj.activeSelf ? p.popUp_TextMesh.text.Replace("\n", " ") : null; }
    protected static string Toast() { return Game.Root<Toast>().toast_TextMesh.text; }
    protected static double Coins { get { return (double)GameVariables.gameSave.Currency; } }
    protected static double Gems { get { return (double)GameVariables.gameSave.Diamond; } }
    protected static string Label(Transform t, string path) { return t.Find(path).GetComponent<TextMesh>().text; }

    /// <summary>Presses with the network dropping right after (frames = 0: the request is lost) or a frame
    /// later (frames = 1: only the answer is lost); the game's error (that message key) is answered.</summary>
    protected static void PressAndDrop(Game game, string button, int frames, string error)
    {
        game.Host.Settle = 0;
        Assert.True(game.Host.Press(button));
        game.Host.Wait(frames / 30f);
        game.Host.Network(false);
        game.Host.Settle = 2;
        game.Host.Wait(1);
        Assert.Equal(Text(error), Popup());
        game.Host.Network(true);
        Assert.True(game.Host.Press("btn_No"));
    }
}
