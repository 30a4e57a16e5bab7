/*
 * Exercises single screens and behaviour scripts end to end. Each test boots a game, usually
 * through Game.Lobby, and drives it with the host's Press, Drag, Send and Wait calls. It then
 * checks scene objects, saved data, the text dump returned by Show, and the lines recorded in
 * JalreTo.StandIn.Log. Frame advances the engine one step so per-frame behaviour can be watched
 * step by step. Demo swaps the loaded scene for one built in code at index 9, Row reads the first
 * leaderboard row, and Turn turns a rotation back into degrees.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Runs exactly one engine step, so effects driven by Update (upgrade timers, fades, texture
    /// loads) can be checked frame by frame.
    /// </summary>
    static void Frame() { Engine.Step(); }

    [Fact]
    public void QandADailyShowsItsPagesScrollsTheRulesAndJumpsToEachSource()
    {
        using var game = Game.Lobby();
        Tutorial t = Game.Root<Tutorial>();
        // Pressing Daily must switch the scene to Tutorial with its main panel active before any
        // page button is pressed.
        game.Host.Press("btn_Daily");
        Assert.Equal(Scene.Tutorial, GameVariables.CurrentScene);
        Assert.True(t.main_Obj.activeSelf);
        game.Host.Press("btn_Coin");
        string coins = game.Show();
        Assert.Contains("Icon <Coin>", coins);
        Assert.Contains("Title \"Exchange\"", coins);
        Assert.Contains("Content \"Sign in every day\\nto get coins.\"", coins);
        // Tracing the drags: a horizontal drag of 3 leaves the coin content at x = -3, and the
        // later vertical drag of 5 on How to Play leaves that content at y = 5.
        game.Host.Drag("Tutorial", 3, 0);
        Assert.Equal(-3f, t.coin_Transform.localPosition.x);
        // Exit closes the page but keeps the Tutorial main panel open, so another page button can
        // be pressed straight away.
        game.Host.Press("btn_Exit");
        Assert.True(t.main_Obj.activeSelf);
        game.Host.Press("btn_Diamond");
        Assert.Contains("Title \"Free Gems\"", game.Show());
        game.Host.Press("btn_Exit");
        game.Host.Press("btn_HowToPlay");
        Assert.Contains("Title \"How to Play\"", game.Show());
        game.Host.Drag("Tutorial", 0, 5);
        Assert.Equal(5f, t.tutorial_Transform.localPosition.y);

        // Each entry gives the page to open, the jump button on it, and a check that must be false
        // before the press and true after it; the Mission jump can only be seen through a log line
        // mentioning the offer wall.
        var jumps = new (string page, string button, Func<bool> landed)[]
        {
            ("btn_Coin", "btn_GoToExchange", () => Game.Root<Purchase>().coin_Obj.activeSelf),
            ("btn_Coin", "btn_GoToSignIn", () => Game.Root<SignIn>().signIn_Obj.activeSelf),
            ("btn_Coin", "btn_GoToQuest", () => Game.Root<Quests>().quests_Obj.activeSelf),
            ("btn_Coin", "btn_GoToChest", () => Game.Root<Alliance>().storage_Obj.activeSelf),
            ("btn_Diamond", "btn_GoToPurchase", () => Game.Root<Purchase>().diamond_Obj.activeSelf),
            ("btn_Diamond", "btn_GoToFriend", () => Game.Root<Alliance>().allies_Obj.activeSelf),
            ("btn_Diamond", "btn_GoToMission", () => JalreTo.StandIn.Log.Contains("offer wall")),
        };
        foreach (var (page, button, landed) in jumps)
        {
            // Going home and back to Daily before every jump clears what the previous destination
            // opened, so the Assert.False before each press tests this jump alone.
            game.Host.Press("btn_home");
            game.Host.Press("btn_Daily");
            game.Host.Press(page);
            Assert.False(landed(), button);
            game.Host.Press(button);
            Assert.True(landed(), button);
        }
        // The last jump, to the offer wall, leaves the scene on Tutorial.
        Assert.Equal(Scene.Tutorial, GameVariables.CurrentScene);
    }

    [Fact]
    public void BackgroundChainFetchesTheRandomUsersForTheCpuSeatsThenPollsQuietly()
    {
        // Twelve users are written to users.json, and only the first has invitesMe set, which is
        // why Allies_Counts is expected to be 1.
        string known = JsonConvert.SerializeObject(Enumerable.Range(1, 12).Select(i =>
            new { uid = "u" + i, name = "User" + i, imageURL = Game.Photo, headFrame = "2_1", invitesMe = i == 1 }));
        // 21:30 on the server's clock: the free-gem event runs.
        using (var game = Game.Lobby(Game.NewData("users.json", known), () => JalreTo.StandIn.ClockOffset = DateTime.Today.AddHours(21.5) - DateTime.Now))
        {
            // By the end of boot, the lobby has counted one ally invite, one sign-in and one
            // event, joined Event01 (running at 21:30), set every building's maxLevel to 10, and
            // filled ten CPU profiles.
            Assert.Equal(1, GameVariables.Allies_Counts);
            Assert.Equal(1, GameVariables.SignIn_Counts);
            Assert.Equal(1, GameVariables.Event_Counts);
            Assert.Equal("joined", JalreToGamble.GetEvent01State());
            Assert.All(GameVariables.gameSave.buildingList, b => Assert.Equal(10, b.maxLevel));
            Assert.Equal(10, GamePlayManager.cpu_Infos.Count);
            JalreToGamble.Friend[] users = JalreToGamble.GetRandomUsers;
            JalreToGamble.Ranking events = JalreToGamble.GetEvent01Ranking();
            // Idling five seconds must not refetch, because the same user array and ranking
            // instances are still returned afterwards.
            game.Host.Wait(5);
            Assert.Same(users, JalreToGamble.GetRandomUsers);
            Assert.Same(events, JalreToGamble.GetEvent01Ranking());

            // Starting a level seats the CPUs from the fetched users, so the first CPU's name
            // begins with User.
            game.Host.Press("btn_Play");
            game.Host.Press("btn_Level");
            GamePlayManager g = Game.Root<GamePlay>().gamePlay_Manager;
            Assert.StartsWith("User", g.cpu_1_Name_Text.text);
            Assert.Equal(129, g.cpu_1_Transform.Find("CPU_1_Avatar").GetComponent<SpriteRenderer>().sprite.texture.width);
            // The three seats used three of them; the idle check fetched ten more.
            Assert.NotSame(users, JalreToGamble.GetRandomUsers);
            // After the refetch, cpu_Infos holds ten entries again.
            Assert.Equal(10, GamePlayManager.cpu_Infos.Count);
        }
    }

    [Fact]
    public void FinishedBuildingUpgradesAreMarkedInTheBackgroundAndSaved()
    {
        using var game = Game.Lobby();
        BuildingInfo b = GameVariables.gameSave.buildingList[0];
        // The first building is put into an upgrade that ends in an hour, so one frame must leave
        // it unfinished.
        b.isUpgrading = true;
        b.remainDateTime = DateTime.Now.AddHours(1).ToBinary();
        Frame();
        Assert.False(b.upgraded);
        // Moving the end one second into the past lets the very next frame complete the upgrade.
        b.remainDateTime = DateTime.Now.AddSeconds(-1).ToBinary();
        Frame();
        Assert.True(b.upgraded);
        Assert.False(b.isUpgrading);
        // Completion clears isUpgrading and zeroes remainDateTime. It also writes upgraded into
        // the saved game data and shows a Tip numbered 1 on the building button.
        Assert.Equal(0L, b.remainDateTime);
        Assert.Contains("\"upgraded\":true", JalreTo.GetGameData());
        Assert.Contains("btn_Building [button]\n      Tip\n        Number \"1\"", game.Show());
    }

    /// <summary>
    /// Throws on every Update, giving the test a script exception to follow.
    /// </summary>
    class Thrower : MonoBehaviour { void Update() { throw new InvalidOperationException("boom"); } }

    [Fact]
    public void ScriptExceptionsReachTheCrashReportThroughTheOneLogRouter()
    {
        using var game = Game.Lobby();
        // A second LogRouter is added; the test expects it to be destroyed, so the exception is
        // reported once.
        GameObject second = new GameObject("LogRouter");
        second.AddComponent<LogRouter>();
        GameObject thrower = new GameObject("Thrower");
        thrower.AddComponent<Thrower>();
        Frame();
        // Destroying the thrower right after one frame limits it to a single exception; the host's
        // errors are copied before they are cleared.
        UnityEngine.Object.DestroyImmediate(thrower);
        string[] errors = game.Host.Errors.ToArray();
        game.Host.Errors.Clear();
        Assert.Equal(new[] { "Exception: InvalidOperationException: boom" }, errors);
        Assert.Equal(new[] { "crash: InvalidOperationException: boom" }, JalreTo.StandIn.Log.Where(l => l.StartsWith("crash")).ToArray());
        // Unity's overloaded == reports a destroyed object as null, so this comparison is used
        // rather than Assert.Null.
        Assert.True(second == null);
    }

    [Fact]
    public void TodaysSignInCellFollowsItsClipThroughTransparencyAnimation()
    {
        using var game = Game.Lobby();
        game.Host.Press("btn_Quest");
        game.Host.Press("btn_SignIn");
        // Cell 1 of the seven-day list is treated as today's cell after a fresh boot.
        Transform list = Game.Root<SignIn>().sevenDay_Transform.Find("List"), today = list.Find("1");
        TransparencyAnimation fade = today.Find("btn_On").GetComponent<TransparencyAnimation>();
        tk2dSprite sign = today.Find("sign_b_").GetComponent<tk2dSprite>();
        // The Signed clip's keys: the sign turns "clear" for a frame, the button fades.
        fade.spriteIndex = 1;
        fade.alphaValue = 0.4f;
        Frame();
        Assert.Equal("sign_b_clear", sign.CurrentSprite.name);
        Assert.Equal(0.4f, today.Find("btn_On").GetComponent<tk2dSprite>().color.a);
        Frame();
        Assert.Equal("sign_b_on", sign.CurrentSprite.name);
        Assert.Equal(2f, fade.spriteIndex);
        // A later day's button is hidden, so its cell keeps the "off" sign.
        Assert.Contains("sign_b_ <sign_b_off>", game.Show("SevenDays/List/2"));
    }

    [Fact]
    public void TheWinnersBannerFadesThroughTransparency()
    {
        using var game = Game.Lobby();
        // GameSpeed 2 is the same fast CPU setting GameOverTests uses for rounds played on screen.
        GameVariables.gameSave.GameSpeed = 2;
        game.Host.Press("btn_Play");
        game.Host.Press("btn_Level");
        game.PlayRound(true);
        Transform banner = Game.Root<GameOver>().gameOver_Manager.win_Transform;
        Assert.True(banner.gameObject.activeInHierarchy);
        banner.GetComponent<Transparency>().alphaValue = 0.3f;   // a key of the banner's clip
        Frame();
        // One frame is enough for the alpha set on the banner root to reach each of the Frame,
        // Ribbon and Text sprites.
        foreach (string part in new[] { "Frame", "Ribbon", "Text" })
            Assert.Equal(0.3f, banner.Find(part).GetComponent<tk2dSprite>().color.a);
    }

    [Fact]
    public void TextsDrawAboveTheirOutlinesAndPooledRowsKeepTheirRenderQueue()
    {
        using var game = Game.Lobby();
        // The coin page's Title starts on the Default layer. Only once the page opens does it move
        // to layer Text at order 1, one above its Outline at order 0.
        MeshRenderer title = Game.Root<Tutorial>().coin_Transforms[0].Find("Title").GetComponent<MeshRenderer>();
        Assert.Equal("Default", title.sortingLayerName);
        game.Host.Press("btn_Daily");
        game.Host.Press("btn_Coin");
        Assert.Equal(("Text", 1), (title.sortingLayerName, title.sortingOrder));
        MeshRenderer outline = title.transform.Find("Outline").GetComponent<MeshRenderer>();
        Assert.Equal(("Text", 0), (outline.sortingLayerName, outline.sortingOrder));

        game.Host.Press("btn_home");
        game.Host.Press("btn_Leaderboard");
        MeshRenderer name = Game.Root<Leaderboard>().selfStat_Transform.Find("Name").GetComponent<MeshRenderer>();
        Assert.Equal(("Text", 1, "GUI/Text Shader"), (name.sortingLayerName, name.sortingOrder, name.sharedMaterial.shader.name));
        Assert.Equal(0, name.transform.Find("Shadow").GetComponent<MeshRenderer>().sortingOrder);

        // The first row's Texts renderer must be at order 50 with render queue 3000. The queue is
        // then set to 2000 to see whether reusing the row restores it.
        MeshRenderer texts = Row().Find("Texts").GetComponent<MeshRenderer>();
        Assert.Equal((50, 3000), (texts.sortingOrder, texts.material.renderQueue));
        texts.material.renderQueue = 2000;
        // Switching to the All Level tab reuses the same pooled row object, and its material's
        // queue must be back at 3000.
        game.Host.Press("btn_All_Level");
        Assert.Same(texts.transform, Row().Find("Texts"));
        Assert.Equal(3000, texts.material.renderQueue);
    }

    /// <summary>
    /// The first child of the leaderboard list, which is the top pooled row.
    /// </summary>
    static Transform Row() { return Game.Root<Leaderboard>().leaderboardListParent_Transform.GetChild(0); }

    [Fact]
    public void AShoutDespawnsWhenItsAnimationStops()
    {
        using var game = Game.Lobby();
        SpawnPool pool = PoolManager.Pools["CardSpawner"];
        // Nothing in the game's code spawns a shout, so the host's pool has no such prefab: the test gives
        // it one, the script with its animation.
        pool.RegisterPrefab("Shouts", () =>
        {
            var shout = new GameObject("Shouts");
            shout.AddComponent<Animation>();
            shout.AddComponent<Shouts>();
            return shout;
        });
        // The pool's count before the spawn; after the shout despawns itself, the count must match
        // it again.
        int count = pool.Count;
        Transform shout = pool.Spawn("Shouts", Game.Root<GamePlay>().transform);
        shout.GetComponent<Animation>().Play("Shout");
        // The shout is still active at 0.9 s and gone by 1.1 s, which places the end of the Shout
        // clip between those times.
        game.Host.Wait(0.9f);
        Assert.True(shout.gameObject.activeSelf);
        game.Host.Wait(0.2f);
        Assert.False(shout.gameObject.activeSelf);
        Assert.Equal(count, pool.Count);
    }

    /// <summary>Replaces the boot scene by a scene of these objects (index 9), built by the engine as a scene is.</summary>
    static void Demo(System.Action build)
    {
        // Every current root is destroyed first, so after LoadLevel(9) and one frame only the
        // objects made by build exist.
        foreach (GameObject root in Engine.Roots) UnityEngine.Object.DestroyImmediate(root);
        Engine.RegisterScene(9, build);
        Engine.LoadLevel(9);
        Frame();
    }

    [Fact]
    public void SplashLoadsItsThreeTextureGroupsOneAFrameThenLoadsSceneOneWhenItsAnimationStops()
    {
        using var game = new Game();
        // Three groups of one shaderless material each; a group counts as loaded once its material
        // has a mainTexture.
        Material[][] groups = { new[] { new Material((Shader)null) }, new[] { new Material((Shader)null) }, new[] { new Material((Shader)null) } };
        Demo(() =>
        {
            var go = new GameObject("Splash");
            go.AddComponent<Animation>().Play("Splash");   // the scene's clip, played automatically
            Splash splash = go.AddComponent<Splash>();
            splash.menu_Materials = groups[0]; splash.coin_Materials = groups[1]; splash.setting_Materials = groups[2];
        });
        // Splash must load one group per frame, so after frame n exactly n of the three have a
        // texture.
        for (int loaded = 1; loaded <= 3; loaded++)
        {
            Frame();
            Assert.Equal(loaded, groups.Count(g => g[0].mainTexture != null));
        }
        // At 0.8 s scene 9 is still loaded, and by 1.1 s scene 1 has replaced it, which places the
        // end of the Splash clip in between.
        game.Host.Wait(0.8f);
        Assert.Equal(9, Engine.LoadedLevel);
        game.Host.Wait(0.3f);
        Assert.Equal(1, Engine.LoadedLevel);
    }

    /// <summary>
    /// Gives the turn in degrees for a rotation about the Y axis only, where y = sin(angle/2); for
    /// example, 8° gives y ≈ 0.0698, and 2·asin(y) brings back 8.
    /// </summary>
    static float Turn(GameObject go) { return 2 * (float)Math.Asin(go.transform.localRotation.y) * 180 / (float)Math.PI; }

    [Fact]
    public void DemoButtonsSpinTheirObjectAndReloadRebuildsTheScene()
    {
        using var game = new Game();
        Demo(() =>
        {
            var go = new GameObject("Demo");
            go.AddComponent<tk2dDemoButtonController>(); go.AddComponent<tk2dDemoReloadController>();
            go.AddComponent<CheckVersion>(); go.AddComponent<global::Version>();
        });
        GameObject demo = Engine.Roots.Single(r => r.name == "Demo");
        // SpinLeft turns the object to 8° and StopSpinning keeps it there; SpinRight brings it
        // back to 0°. Each is checked to two decimal places.
        game.Host.Send("Demo", "SpinLeft");
        Assert.Equal(8f, Turn(demo), 2);
        game.Host.Send("Demo", "StopSpinning");
        Assert.Equal(8f, Turn(demo), 2);
        game.Host.Send("Demo", "SpinRight");
        Assert.Equal(0f, Turn(demo), 2);
        // Reload destroys the old root and rebuilds scene 9 through build again, so a fresh Demo
        // exists with no turn.
        game.Host.Send("Demo", "Reload");
        Assert.True(demo == null);
        Assert.Equal(9, Engine.LoadedLevel);
        Assert.Equal(0f, Turn(Engine.Roots.Single(r => r.name == "Demo")));
    }
}
