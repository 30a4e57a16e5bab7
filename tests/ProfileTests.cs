/*
 * Checks the settings, rename, personal-info and history screens, reading the open pop-up's text
 * through the inherited Popup helper, which gives null when no pop-up is open. Most facts change
 * state by pressing buttons or editing GameSave, save it, and then call Restart to prove the
 * change survives a new boot. The second group pins down the name rules and the Unix-timestamp
 * helpers that history dates are built on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 6: the settings, rename, profile and history screens.</summary>
public class ProfileTests : ScreenTests
{
    /// <summary>
    /// The rename screen must already be open. The name btn_Rename opens that screen from the lobby
    /// and, once there, sends the typed name.
    /// </summary>
    static void Rename(Game game, string name)
    {
        game.Host.Press("InputField");
        game.Host.Type(name);
        game.Host.Press("btn_Rename");
    }

    [Fact]
    public void SettingsCycleVolumesAndSpeedSwitchLanguageCallSupportAndLeave()
    {
        using var game = Game.Lobby();
        Host h = game.Host;
        h.Press("btn_setting");
        // Music starts at High, so five presses go through Off, Low, Medium, High and back to Off,
        // leaving the volume at 0.
        foreach (string level in new[] { "Off", "Low", "Medium", "High", "Off" })
        {
            h.Press("btn_Music");
            Assert.Contains("Text \"Music " + level + "\"", game.Show());
        }
        Assert.Equal(0f, Manager.Music_AudioSource.volume);
        h.Press("btn_Effect"); h.Press("btn_Effect");               // High -> Off -> Low
        h.Press("btn_Speed");                                       // Normal -> Fast
        h.Press("btn_ZH_TW");
        string screen = game.Show();
        // After switching to ZH_TW, every label is redrawn in Chinese, and the speed and language
        // buttons show their new sprites.
        foreach (string text in new[] { "Title \"設定\"", "Text \"音樂 關\"", "Text \"音效 低\"", "btn_Speed <Setting_Speed_Fast>", "Setting_ZH_TW_ <Setting_ZH_TW_On>" })
            Assert.Contains(text, screen);
        h.Press("btn_Support");
        // Support logs the player's name, coin total and gem total.
        Assert.Contains("support: Player 10,000 0", JalreTo.StandIn.Log);

        // Leave opens a three-button pop-up. btn_No is Return, btn_Yes is GoLook, which opens the
        // offer wall and goes back to the lobby, and btn_Leave is LeaveGame, which asks the host
        // to quit.
        h.Press("btn_Leave");
        Assert.Equal("確定要離開遊戲嗎？", Popup());
        h.Press("btn_No");                                          // Return
        Assert.Null(Popup());
        Assert.Equal(Scene.Setting, GameVariables.CurrentScene);
        h.Press("btn_History");
        Assert.Equal(Scene.History, GameVariables.CurrentScene);
        h.Press("btn_Exit");
        h.Press("btn_setting");
        h.Press("btn_Leave");
        h.Press("btn_Yes");                                         // GoLook
        Assert.Contains("offer wall", JalreTo.StandIn.Log);
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
        h.Press("btn_setting");
        h.Press("btn_Leave");
        h.Press("btn_Leave");                                       // LeaveGame
        Assert.True(h.QuitRequested);

        using var again = game.Restart();
        // After the restart, the music volume (0), effect volume (0.25, Low) and language all come
        // back from the save.
        Assert.Equal((0f, 0.25f, "ZH_TW"), (GameVariables.MusicVolume, GameVariables.SfxVolume, GameVariables.Language));
        again.Host.Press("btn_Play");
        again.Host.Press("btn_Level");
        GamePlayManager play = GamePlayManager.Self_Obj.GetComponent<GamePlayManager>();
        // In a game, the Fast speed reads as 0.05, the button audio follows the effect volume and
        // localized sprites carry the _ZH_TW suffix.
        Assert.Equal((0.05f, 0.25f), (play.gameSpeed, play.button_AudioPlayer.volume));
        Assert.EndsWith("_ZH_TW", play.localization_Sprites[0].CurrentSprite.name);
    }

    [Fact]
    public void RenameIsFreeOnceThenCosts250GemsAndRefusesATakenName()
    {
        // The seeded users.json holds a user named Ann, so that name counts as taken.
        using var game = Game.Lobby(Game.NewData("users.json", "[{\"uid\":\"1001\",\"name\":\"Ann\"}]"));
        game.Host.Press("btn_Rename");
        Rename(game, "Ann");
        // The free-change prompt appears first; the taken name is refused only after confirming.
        Assert.Equal("Your first name change is free. Change it now?", Popup());
        game.Host.Press("btn_Yes");
        Assert.Equal("That name is already taken.", Popup());
        game.Host.Press("btn_No");

        // Bob_1 uses up the free change. Carl then needs 250 gems, and with 0 gems it is refused
        // before any prompt.
        Rename(game, "Bob_1");
        game.Host.Press("btn_Yes");
        Assert.Equal("Your name has been changed.", Popup());
        game.Host.Press("btn_No");
        Rename(game, "Carl");
        Assert.Equal("Not enough gems.", Popup());
        game.Host.Press("btn_No");

        // With 300 gems, paying 250 leaves 50. The second No closes the success message.
        Utilities.UpdateGem(300);
        Rename(game, "Carl");
        Assert.StartsWith("Change your name for 250 gems?", Popup());
        game.Host.Press("btn_Yes");
        game.Host.Press("btn_No");
        Assert.Equal(50d, (double)GameVariables.gameSave.Diamond);
        game.Host.Press("btn_Exit");
        Assert.Contains("Name \"Carl\"", game.Show());
        using var again = game.Restart();
        Assert.Contains("Name \"Carl\"", again.Show());
    }

    [Fact]
    public void ProfileShowsStatsLevelsVipAndFrameAndOpensRenameAndTheFrameShop()
    {
        using var game = Game.Lobby();
        // 20 played, 12 wins and 5 losses give 20 − 12 − 5 = 3 draws, and a win rate of 12/20 =
        // 60%.
        GameSave save = GameVariables.gameSave;
        (save.Achievement_Played, save.Achievement_Win, save.Achievement_Lost) = (20, 12, 5);
        (save.Currency, save.CurrentTitleLevel, save.CurrentTitleLevelExp) = (123456d, 3, 51);
        // A VIP expiry three days ahead must make the VIP mark visible, and frame 2_3 must show
        // front_Frame on the avatar.
        save.vipExpirationDate = Utilities.GetTimestamp(DateTime.Now.AddDays(3));
        save.CurrentAvatarFrame = "2_3";
        Utilities.SaveGame();
        using var again = game.Restart();
        // The badge building is set after the restart, and it is what the honor level reads as 3.
        GameVariables.gameSave.buildingList.First(b => b.name == "badge").currentLevel = 3;    // as the server's building data gives it
        again.Host.Press("btn_Personal");
        string screen = again.Show();
        foreach (string text in new[] { "\"12 Wins\"", "\"5 Losses\"", "\"3 Draws\"", "\"60%Win Rate\"", "coin_TextMesh \"123,456\"",
                                        "level_TextMesh \"3\"", "Percentage \"12/24\"", "allLevel_TextMesh \"10\"", "honorLevel_TextMesh \"3\"" })
            Assert.Contains(text, screen);
        PersonalInfo info = Game.Root<PersonalInfo>();
        // The experience bar's clip rectangle starts at −0.5 (checked to three decimals),
        // alongside the 12/24 progress text.
        Assert.Equal(-0.5f, info.exp_Transform.GetComponent<tk2dClippedSprite>().ClipRect.x, 3);
        Assert.True(info.vip_Obj.activeSelf);
        Assert.Same(Manager.Self_Texture, info.self_Sprite.sprite.texture);
        Assert.True(info.self_Sprite.transform.Find("front_Frame").gameObject.activeSelf);

        again.Host.Press("btn_Rename");
        Assert.Equal(Scene.Rename, GameVariables.CurrentScene);
        again.Host.Press("btn_Exit");
        again.Host.Press("btn_Personal");
        // The frame button opens the shop with AvatarFrame as the page to land on.
        again.Host.Press("btn_AvatarFrame");
        Assert.Equal((Scene.Purchase, Page.AvatarFrame), (GameVariables.CurrentScene, Purchase.Destination_Page));
    }

    [Fact]
    public void HistoryListsTheLast50GamesNewestFirstAndReturnsTheRowsToThePool()
    {
        using var game = Game.Lobby();
        GameSave save = GameVariables.gameSave;
        DateTime first = DateTime.Now.AddDays(-60);
        // All 50 slots get one game per day, starting 60 days ago. Even slots are wins worth 100 +
        // i and odd slots are losses stored as −120. DidWin is written as the text "True" or
        // "False".
        for (int i = 0; i < 50; i++)
            save.gameHistory[i] = "{\"Date\":" + Utilities.GetTimestamp(first.AddDays(i)) + ",\"DidWin\":\"" + (i % 2 == 0) + "\",\"Result\":" + (i % 2 == 0 ? 100 + i : -120) + "}";
        (save.historyCounts, save.historyIndex) = (50, 50);
        Utilities.SaveGame();
        using var again = game.Restart();
        // With historyIndex at 50, the new win overwrites slot 0, so the oldest date drops out.
        // The list stays at 50 rows, newest first: +300, then slot 49 (a loss), then slot 48 (100
        // + 48 = 148), and it ends at slot 1.
        Manager.ReportHistory(true, 300);                          // the 51st game takes the oldest slot
        again.Host.Press("btn_setting");
        again.Host.Press("btn_History");
        Transform list = Game.Root<History>().historyListParent_Transforms;
        Assert.Equal(50, list.childCount);
        // Row builds the expected indented Show text for one row.
        string Row(int n, DateTime date, string score, string frame)
        {
            return $"  {n}\n    Texts\n      Date \"{date.ToShortDateString()}\"\n      Time \"{date.ToLongTimeString()}\"\n" +
                   $"      Score \"{score}\"\n    Frame\n      Background <History_{frame}_Background>\n";
        }
        // The newest date is read back from the stored data rather than from the clock, so the
        // seconds match exactly.
        DateTime newest = Utilities.ReturnTimestamp(GameVariables.HistoryData.Max(d => Utilities.LoadLong(d["Date"])));
        string shown = again.Show("List"), lost = Utilities.CurrencyType(-120);     // a loss is stored as -120
        Assert.Contains(Row(1, newest, "+300", "Win") + Row(2, first.AddDays(49), lost, "Lost") + Row(3, first.AddDays(48), "+148", "Win"), shown);
        Assert.EndsWith(Row(50, first.AddDays(1), lost, "Lost"), shown);
        again.Host.Drag("History", 0, 100);                          // 50 rows, five on screen
        // A 100-unit drag must leave the list at y = 44.13, to two decimals.
        Assert.Equal(44.13f, list.localPosition.y, 2);
        again.Host.Press("btn_Exit");
        // Leaving the screen returns every row, so the list is empty and the CardSpawner pool
        // reports a count of 0.
        Assert.Equal(0, list.childCount);
        Assert.Equal(0, PathologicalGames.PoolManager.Pools["CardSpawner"].Count);
    }

    [Fact]
    public void HistoryLeavesOutAGameWithoutADate()
    {
        using var game = Game.Lobby();
        GameSave save = GameVariables.gameSave;
        // Slot 0 has no Date key; it must be skipped without breaking the screen, leaving one row.
        save.gameHistory[0] = "{\"DidWin\":\"True\",\"Result\":100}";
        save.gameHistory[1] = "{\"Date\":" + Utilities.GetTimestamp(DateTime.Now) + ",\"DidWin\":\"False\",\"Result\":-120}";
        (save.historyCounts, save.historyIndex) = (2, 2);
        Utilities.SaveGame();
        using var again = game.Restart();
        again.Host.Press("btn_setting");
        again.Host.Press("btn_History");
        Assert.Equal(Scene.History, GameVariables.CurrentScene);
        Assert.Equal(1, Game.Root<History>().historyListParent_Transforms.childCount);
    }

    // ---- rules the jobs rest on ----

    [Fact]
    public void RenameNameRulesCountUtf8BytesAndAllowOnlyLettersDigitsCjkUnderscoreAndSpace()
    {
        using var game = Game.Lobby();
        game.Host.Press("btn_Rename");
        // Over 15 bytes or a character outside the set: refused as typed; under 3 bytes or the same name: refused on sending.
        foreach ((string bad, bool typed) in new[] { ("abcdefghijklmnop", true), ("六個中文字字", true), ("a-b", true), ("ab", false), ("Player", false) })
        {
            game.Host.Press("InputField");
            game.Host.Type(bad);
            // The first three names open the refusal pop-up while typing. "abcdefghijklmnop" is 16
            // bytes, 六個中文字字 is 6 × 3 = 18 UTF-8 bytes, and "a-b" contains a hyphen. "ab" (2 bytes)
            // and the current name Player fail only when sent.
            Assert.True(typed == PopUp.PopUp_Obj.activeSelf, bad);
            game.Host.Press("btn_Rename");
            Assert.True("Please enter a valid name." == Popup(), bad);
            game.Host.Press("btn_No");
        }
        // 中 is 3 bytes, the smallest allowed; 五個中文字 is 15 bytes, the largest. Spaces and
        // underscores are accepted.
        foreach (string good in new[] { "中", "abc def_ghi 123", "五個中文字" })
        {
            Rename(game, good);
            Assert.True(Popup().StartsWith("Your first name change is free."), good);
            game.Host.Press("btn_No");
        }
    }

    [Fact]
    public void TimestampsAreUnixSecondsAndReturnAsTheSameLocalTime()
    {
        // The old TZ is restored in finally, and the time-zone cache is cleared on both sides so
        // the Local zone is read again, keeping the change from leaking into later tests.
        string tz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            Environment.SetEnvironmentVariable("TZ", "Asia/Taipei");
            TimeZoneInfo.ClearCachedData();
            DateTime evening = new DateTime(2026, 3, 1, 20, 15, 30, DateTimeKind.Local);
            // Taipei is UTC+8, so 20:15:30 local is 12:15:30 UTC, and the expected value is the
            // Unix seconds for that instant.
            Assert.Equal(1772367330L, Utilities.GetTimestamp(evening));
            Assert.Equal(evening, Utilities.ReturnTimestamp(Utilities.GetTimestamp(evening)));
            // Timestamp 0 comes back as 08:00 local on the epoch day, which shows ReturnTimestamp
            // converts to local time.
            Assert.Equal(new DateTime(1970, 1, 1, 8, 0, 0), Utilities.ReturnTimestamp(0));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
