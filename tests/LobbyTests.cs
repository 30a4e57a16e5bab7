using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Issue 3: the main scene's lobby: boot, progress, moving around, messages, back key, offer wall, reminders.</summary>
public class LobbyTests
{
    /// <summary>Takes an SDK pop-up's answer.</summary>
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Values are kept in call order, so the SDK pop-up test can compare the whole sequence of
        /// answers at once.
        /// </summary>
        public readonly List<int> Answers = new List<int>();
        /// <summary>
        /// Nothing in the file calls this directly; the pop-up reaches it through the method name
        /// "OnAnswer" passed to PopupMessage together with the listener's GameObject.
        /// </summary>
        void OnAnswer(int value) { Answers.Add(value); }
    }

    /// <summary>
    /// Leaving the lobby with Play and coming back with Home makes the lobby run its arrival work
    /// again, such as the daily quest-counter reset. Both presses must be accepted and the scene
    /// must end at Menu.
    /// </summary>
    static void VisitLobby(Game game)
    {
        Assert.True(game.Host.Press("btn_Play"));
        Assert.True(game.Host.Press("btn_home"));
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
    }

    // ---- jobs ----

    [Fact]
    public void BootLogsInLoadsTheSaveAndSlidesTheLobbyIn()
    {
        using var game = Game.Lobby();
        string screen = game.Show();
        Assert.Contains("Coins \"10,000\"", screen);
        Assert.Contains("Gems \"0\"", screen);
        Assert.Contains("Name \"Player\"", screen);
        // Once boot finishes, no button in the whole tree may carry the disabled flag, so input is
        // unlocked.
        Assert.DoesNotContain("disabled", screen);
        // The currency bar must already have slid all the way to its target position.
        Assert.Equal(Menu.CurrencyPos_To, Menu.Currency_Obj.transform.position);
        Assert.True(Menu.QuestTip_Transform.gameObject.activeSelf);      // today's sign-in waits
        Assert.False(Menu.BuildingTip_Transform.gameObject.activeSelf);
        Assert.Equal("DefaultAvatar", Manager.Profile_Sprite.sprite.texture.name);
        Assert.True(Manager.Music_AudioSource.isPlaying);
        // The Play button's scale has to drop below 0.95 within one second, which shows its scale
        // animation is running.
        Assert.True(game.Host.WaitUntil(() => Menu.Play_Transform.localScale.x < 0.95f, 1));
        // The stored save is decoded as a Hashtable, and its IsFirstTime entry must already be
        // false after this first boot.
        Assert.Equal(false, ((Hashtable)JSON.JsonDecode(JalreTo.GetGameData()))["IsFirstTime"]);
    }

    [Fact]
    public void ProgressComesBackAfterQuitAndRestart()
    {
        using var game = Game.Lobby();
        GameSave save = GameVariables.gameSave;
        // Fields of many kinds are changed (numbers, strings, list entries, a nested frame flag
        // and a negative value) so the round trip covers each kind.
        save.Currency = 12345; save.Diamond = 67; save.PlayerName = "Kim"; save.NameChanged = true;
        save.Achievement_Win = 4; save.avatarList.Add("S2"); save.avatarFrames[1].unlocked = true; save.CurrentAvatarFrame = "S2";
        save.lastPurchase = 2; save.Daily_Coin = 900; save.removeAds = -99;
        // The history counters are set to match the single filled history slot.
        save.gameHistory[0] = "{\"Date\":1,\"DidWin\":true,\"Result\":500}"; save.historyCounts = 1; save.historyIndex = 1;
        Utilities.SaveGame();
        // The building timers are stamped afresh by each boot's server sync.
        Func<string> stored = () => Regex.Replace(JalreTo.GetGameData(), "\"remainDateTime\":\"-?[0-9]+\"", "");
        // stored strips each remainDateTime key with its quoted, possibly negative number, so
        // before and after compare every other field exactly.
        string before = stored();
        Hashtable keys = (Hashtable)JSON.JsonDecode(JalreTo.GetGameData());
        // GetFields returns the public fields, so any GameSave field the save writer leaves out
        // fails here, with its name as the message.
        Assert.All(typeof(GameSave).GetFields(), f => Assert.True(keys.ContainsKey(f.Name), f.Name));

        // The second game boots from the data the first one stored; both are disposed when the
        // method ends.
        using var again = game.Restart();
        string screen = again.Show();
        Assert.Contains("Coins \"12,345\"", screen);
        Assert.Contains("Gems \"67\"", screen);
        Assert.Contains("Name \"Kim\"", screen);
        Assert.Equal(before, stored());      // every member came back as it was
    }

    [Fact]
    public void EachLobbyButtonOpensItsScreenAndHomeComesBack()
    {
        using var game = Game.Lobby();
        // Each pair maps a lobby button to a getter for the screen root it should open. A lambda
        // is used so Self_Obj is read only after the press. Some targets repeat: Purchase, Coin
        // and Diamond all open Purchase, and Daily and Tutorial both open Tutorial.
        var targets = new (string button, Func<GameObject> screen)[]
        {
            ("btn_Play", () => Level.Self_Obj), ("btn_Daily", () => Tutorial.Self_Obj), ("btn_setting", () => Setting.Self_Obj),
            ("btn_Personal", () => PersonalInfo.Self_Obj), ("btn_Rename", () => Rename.Self_Obj), ("btn_Leaderboard", () => Leaderboard.Self_Obj),
            ("btn_Quest", () => Quests.Self_Obj), ("btn_Purchase", () => Purchase.Self_Obj), ("btn_Coin", () => Purchase.Self_Obj),
            ("btn_Diamond", () => Purchase.Self_Obj), ("btn_Tutorial", () => Tutorial.Self_Obj), ("btn_Event", () => Events.Self_Obj),
            ("btn_Alliance", () => Alliance.Self_Obj), ("btn_Building", () => Building.Self_Obj),
        };
        foreach (var (button, screen) in targets)
        {
            Assert.True(game.Host.Press(button), button);
            // Screens may animate in, so the test waits up to five seconds for CurrentScene_Obj to
            // become the target. The button name is the failure message.
            Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene_Obj == screen(), 5), button);
            // Show("Currency_Anchor") renders only that subtree, and every opened screen must put
            // a pressable btn_home into it.
            Assert.Contains("btn_home <btn_home> [button]", game.Show("Currency_Anchor"));
            Assert.True(game.Host.Press("btn_home"), button);
            // Home returns to the lobby at once; Assert.Same checks object identity, not equality.
            Assert.Same(Menu.Self_Obj, GameVariables.CurrentScene_Obj);
        }
    }

    [Fact]
    public void MessageShowsItsButtonsAndLocksTheOthersUntilClosed()
    {
        using var game = Game.Lobby();
        // A single Submit button is drawn on btn_No with the label OK, and btn_Yes stays hidden.
        Utilities.Message("Hello", new[] { "Submit" }, Message.NoAction);
        game.Host.Wait(1);
        string shown = game.Show("popUp_Transform");
        Assert.Contains("Text \"Hello\"", shown);
        Assert.Contains("Text \"OK\"", shown);
        Assert.DoesNotContain("btn_Yes", shown);
        // While the pop-up is open, pressing a lobby button returns false, which shows the other
        // buttons are locked.
        Assert.False(game.Host.Press("btn_Play"));
        Assert.True(game.Host.Press("btn_No"));
        Assert.False(PopUp.PopUp_Obj.activeSelf);
        Assert.DoesNotContain("disabled", game.Show());

        // Two labels bring in btn_Yes but not btn_Leave. Three labels add btn_Leave.
        Utilities.Message("Sure?", new[] { "No", "Yes" }, Message.NoAction);
        game.Host.Wait(1);
        shown = game.Show("popUp_Transform");
        Assert.Contains("btn_Yes", shown);
        Assert.DoesNotContain("btn_Leave", shown);
        Utilities.Message("Go?", new[] { "Return", "LeaveGame", "GoLook" }, Message.NoAction);
        game.Host.Wait(1);
        shown = game.Show("popUp_Transform");
        // Return, LeaveGame and GoLook are shown as Back, Leave and Go. In this three-button
        // layout the Yes button sits at x = 2.7.
        foreach (string label in new[] { "\"Back\"", "\"Leave\"", "\"Go\"" }) Assert.Contains(label, shown);
        Assert.Equal(2.7f, PopUp.Yes_Transform.localPosition.x);
        game.Host.Press("btn_No");
    }

    [Fact]
    public void BackKeyAsksToLeaveInTheLobbyAndReturnsFromAnotherScreen()
    {
        using var game = Game.Lobby();
        // Back in the lobby opens the leave pop-up instead of quitting. No closes it and the scene
        // stays at Menu.
        game.Host.Back();
        Assert.Contains("Text \"Leave the game?\"", game.Show());
        Assert.True(game.Host.Press("btn_No"));
        Assert.False(PopUp.PopUp_Obj.activeSelf);
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);

        // With only 100 coins, btn_Level on the level screen brings up a pop-up instead of
        // starting a game.
        GameVariables.gameSave.Currency = 100;
        Assert.True(game.Host.Press("btn_Play"));
        Assert.True(game.Host.Press("btn_Level"));          // too few coins: a pop-up says so
        game.Host.Back();                                   // ignored while the pop-up is open
        Assert.Same(Level.Self_Obj, GameVariables.CurrentScene_Obj);
        Assert.True(game.Host.Press("btn_No"));
        // With the pop-up closed, Back leaves the level screen and returns to the lobby.
        game.Host.Back();
        Assert.Same(Menu.Self_Obj, GameVariables.CurrentScene_Obj);
    }

    [Fact]
    public void OfferWallGivesNothingAndAWallRewardAddsTheGemsAndSaysSoAndRewardsAddUpUntilTheWallOpensAgain()
    {
        using var game = Game.Lobby();
        // Opening the wall shows no pop-up and leaves gems at 0.
        Assert.True(game.Host.Press("btn_More"));
        Assert.False(PopUp.PopUp_Obj.activeSelf);
        Assert.Equal(0d, (double)GameVariables.gameSave.Diamond);

        // Send delivers the native OnMissionWallBack callback to the Manager object, with the
        // amount as a string. The 30 gems are added, announced and written to the saved JSON
        // straight away.
        game.Host.Send("Manager", "OnMissionWallBack", "30");
        Assert.Contains("Text \"You got 30 gems!\"", game.Show());
        Assert.Contains("Gems \"30\"", game.Show());
        Assert.Contains("\"Diamond\":30", JalreTo.GetGameData());
        game.Host.Press("btn_No");
        // The message reports the running total since the wall was opened, so 30 and then 20 reads
        // "50 gems". The balance also becomes 50.
        game.Host.Send("Manager", "OnMissionWallBack", "20");
        Assert.Contains("Text \"You got 50 gems!\"", game.Show());
        game.Host.Press("btn_No");
        // Opening the wall again restarts that total, so 5 more reads "5 gems" while the balance
        // reaches 30 + 20 + 5 = 55.
        Assert.True(game.Host.Press("btn_More"));
        game.Host.Send("Manager", "OnMissionWallBack", "5");
        Assert.Contains("Text \"You got 5 gems!\"", game.Show());
        Assert.Equal(55d, (double)GameVariables.gameSave.Diamond);
    }

    [Fact]
    public void LeavingTheAppRegistersRemindersAndComingBackCancelsThem()
    {
        using var game = Game.Lobby();
        game.Host.Focus(false);
        List<string> log = JalreTo.StandIn.Log;
        // Reminder 4000 is expected only when the local hour is before 19, so this check follows
        // the clock at the moment the test runs.
        Assert.Equal(DateTime.Now.Hour < 19, log.Any(l => l.StartsWith("notification 4000 ")));
        // Reminder 4001 repeats every 86400 seconds, which is one day.
        Assert.Contains(log, l => l.StartsWith("notification 4001 ") && l.Contains("every 86400s"));
        Assert.DoesNotContain(log, l => l.StartsWith("notification 3000"));   // the chest is ready
        log.Clear();
        game.Host.Focus(true);
        // Regaining focus cancels ids 3000, 4000 and 4001, in that order, whether or not each one
        // was registered.
        Assert.Equal(new[] { "cancel notification 3000", "cancel notification 4000", "cancel notification 4001" }, log);
    }

    // ---- rules the jobs rest on ----

    [Fact]
    public void QuestChangeCounterResetsOnTheFirstLobbyVisitOfADayOnly()
    {
        using var game = Game.Lobby();
        GameSave save = GameVariables.gameSave;
        // A dailyTime from yesterday, together with nonzero counters, sets up a day that has
        // already ended.
        save.questGemCounts = 4;
        save.dailyTime = Utilities.GetTimestamp(DateTime.Today.AddDays(-1));
        Quests.CurrentGem_Counts = 2;
        // On arrival the lobby sees that dailyTime is before today. It zeroes both counters,
        // stamps today and saves.
        VisitLobby(game);
        Assert.Equal(0, save.questGemCounts);
        Assert.Equal(0, Quests.CurrentGem_Counts);
        Assert.Equal(Utilities.GetTimestamp(DateTime.Today), save.dailyTime);
        Assert.Contains("\"questGemCounts\":0", JalreTo.GetGameData());

        // A second visit on the same day finds dailyTime equal to today and leaves the counter at
        // 4.
        save.questGemCounts = 4;
        VisitLobby(game);
        Assert.Equal(4, save.questGemCounts);
    }

    [Fact]
    public void PressesAndTheBackKeyDuringATransitionAreIgnored()
    {
        using var game = Game.Lobby();
        // With Settle at 0, the Play press returns while the scene is still Transition.
        game.Host.Settle = 0;
        Assert.True(game.Host.Press("btn_Play"));
        Assert.Equal(Scene.Transition, GameVariables.CurrentScene);
        // The Quest press and the back key both arrive mid-transition and must be dropped. After
        // three seconds the level screen is up, the lobby's Play button is still at scale 0 and no
        // pop-up has opened.
        game.Host.Press("btn_Quest");
        game.Host.Back();
        game.Host.Wait(3);
        Assert.Same(Level.Self_Obj, GameVariables.CurrentScene_Obj);
        Assert.Equal(0f, Menu.Play_Transform.localScale.x);      // the lobby stays away
        Assert.False(PopUp.PopUp_Obj.activeSelf);
    }

    [Fact]
    public void PopUpTextWrapsByWordsInEnglishAndByCharactersInChinese()
    {
        using var game = Game.Lobby();
        // Nine "abcd" words take 44 characters. Eight words are 39 characters and fit on one line,
        // so the line limit lies between 39 and 43 and the ninth word wraps. The verbatim
        // backslash-n pair becomes a real line break before "end".
        Utilities.Message(string.Join(" ", Enumerable.Repeat("abcd", 9)) + @"\nend", new[] { "Submit" }, Message.NoAction);
        Assert.Equal("abcd abcd abcd abcd abcd abcd abcd abcd\nabcd\nend", PopUp.PopUp_TextMesh.text);

        // In ZH_TW, text wraps by characters: 25 characters split into 20 and 5, and the Submit
        // button is relabelled.
        Utilities.SetLanguage("ZH_TW");
        Utilities.Message(new string('字', 25), new[] { "Submit" }, Message.NoAction);
        Assert.Equal(new string('字', 20) + "\n" + new string('字', 5), PopUp.PopUp_TextMesh.text);
        Assert.Equal("確定", PopUp.No_Transform.Find("Text").GetComponent<TextMesh>().text);
        game.Host.Wait(1);
        game.Host.Press("btn_No");
    }

    [Fact]
    public void SdkPopUpAnswersItsListenerOneForYesAndZeroForNo()
    {
        using var game = Game.Lobby();
        // The Listener sits on a new GameObject that is passed to PopupMessage as the object to
        // answer.
        Listener listener = new GameObject("Listener").AddComponent<Listener>();
        Manager.Manager_Static.PopupMessage("Update now?", new[] { "No", "Yes" }, listener.gameObject, "OnAnswer");
        game.Host.Wait(1);
        Assert.True(game.Host.Press("btn_Yes"));
        Manager.Manager_Static.PopupMessage("Update now?", new[] { "No", "Yes" }, listener.gameObject, "OnAnswer");
        game.Host.Wait(1);
        Assert.True(game.Host.Press("btn_No"));
        // Yes sends 1 and No sends 0, recorded in the order the buttons were pressed.
        Assert.Equal(new[] { 1, 0 }, listener.Answers);
    }

    [Fact]
    public void ToastShowsBrieflyAndLoadingLocksTheButtonsUntilItEnds()
    {
        using var game = Game.Lobby();
        // Here the verbatim backslash-n stays as literal text in the toast, unlike in the pop-up,
        // where it becomes a line break.
        Utilities.ToastMessage(Menu.Self_Obj.transform, Vector3.zero, @"Saved\nOK");
        game.Host.Wait(0.5f);
        Assert.Contains("Text \"Saved\\nOK\"", game.Show());
        game.Host.Wait(1);
        // By 1.5 seconds the toast is hidden and its parent has no parent, meaning it is no longer
        // under the Menu transform.
        Assert.False(Toast.Toast_Transform.gameObject.activeSelf);
        Assert.Null(Toast.Toast_Transform.parent.parent);

        // While loading, buttons are shown as disabled and the back key opens no pop-up. The
        // animation keeps playing until LoadingAnimation(false) unlocks the buttons.
        Loading.LoadingAnimation(true);
        Assert.Contains("btn_Play [button, disabled]", game.Show());
        game.Host.Back();                                   // no back key while loading
        game.Host.Wait(1);
        Assert.False(PopUp.PopUp_Obj.activeSelf);
        Assert.True(Loading.Self_Anim.isPlaying);
        Loading.LoadingAnimation(false);
        Assert.DoesNotContain("disabled", game.Show());
    }

    [Fact]
    public void LobbyMessageShowsPlainTextOrTheOfferForTheLastPackAndBuyTime()
    {
        using var game = Game.Lobby();
        // The callback argument is one comma-separated string: message, Yes label, No label and
        // type. The type "notice" shows the message as given.
        game.Host.Send("Menu", "OnMessageCallBack", "Hello there,Sure,Later,notice");
        Assert.Contains("Text \"Hello there\"", game.Show("popUp_Transform"));
        Assert.Contains("Text \"Sure\"", game.Show("btn_Yes"));
        Assert.Contains("Text \"Later\"", game.Show("btn_No"));
        Assert.True(game.Host.Press("btn_Yes"));            // the SDK confirms: no reward, no message
        Assert.False(PopUp.PopUp_Obj.activeSelf);

        // With lastPurchase set to 1, every purchaseDiscount offer names the 650-gem pack, and
        // buyTime picks the opening text. A small positive stamp gives the first-purchase bonus, 0
        // gives the special offer, and a stamp one day ahead gives the welcome-back line.
        GameVariables.gameSave.lastPurchase = 1;
        foreach (var (buyTime, text) in new[] { (99L, "First purchase bonus! Buy 650 gems and get double gems."),
                     (0L, "Special offer! Buy 650 gems and get 780 gems."), (Utilities.GetTimestamp(DateTime.Now.AddDays(1)), "Welcome back! Buy 650") })
        {
            GameVariables.gameSave.buyTime = buyTime;
            game.Host.Send("Menu", "OnMessageCallBack", "x,Buy,Later,purchaseDiscount");
            // Line breaks are turned into spaces because the pop-up wraps long offers.
            Assert.StartsWith(text, PopUp.PopUp_TextMesh.text.Replace("\n", " "));
            game.Host.Press("btn_No");
        }
        game.Host.Send("Menu", "OnMessageCallBack", "x,Buy,Later,purchaseDiscount");
        game.Host.Press("btn_Yes");
        Assert.Contains("purchase " + GameVariables.IAB_ITEM_POUCH + " failed", JalreTo.StandIn.Log);
    }

    [Fact]
    public void RemindersFollowTheChestAndTodaysSignInAndWaitForTheBoot()
    {
        // A bare Game is checked just after Manager appears, while logging in is still under way.
        // Losing focus at that point must register no reminder at all.
        using (var booting = new Game())
        {
            Assert.True(booting.Host.WaitUntil(() => Manager.Self_Obj != null, 10));   // logging in
            booting.Host.Focus(false);
            Assert.Empty(JalreTo.StandIn.Log);
        }
        using var game = Game.Lobby();
        // Once the sign-in and gold callbacks have run, reminder 3000 is registered, 4000 is not,
        // and 4001 is still set.
        JalreToGamble.GambleSignIn(null, null, null, null);
        JalreToGamble.GainGold(null, null, null, null);
        game.Host.Wait(0.1f);
        game.Host.Focus(false);
        List<string> log = JalreTo.StandIn.Log;
        Assert.Contains(log, l => l.StartsWith("notification 3000 "));
        Assert.DoesNotContain(log, l => l.StartsWith("notification 4000 "));
        Assert.Contains(log, l => l.StartsWith("notification 4001 "));
    }
}
