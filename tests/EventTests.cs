/*
 * Tests the events hub and its two event pages. Each test boots the lobby with two fixed players
 * and the server clock set to a chosen hour, then matches the text dumps from Show against regular
 * expressions. At sets the clock before boot, Open presses btn_Event and optionally a page, and
 * WinEventGame repeats entering and playing an event game until one is won. Timer patterns accept
 * two readings, such as 4:29:xx or 4:30:00, because time passes between setting the clock and
 * reading the screen.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The events screen: the free-gem hour (Event01, 21:00-22:00) and the competition (Event02, 15:00-18:00).</summary>
public class EventTests
{
    /// <summary>
    /// Ann leads Bob in both events: 10 to 5 in event01 and 3000 to 1000 in event02.
    /// </summary>
    const string Users = "[{\"uid\":\"1\",\"name\":\"Ann\",\"event01\":10,\"event02\":3000},{\"uid\":\"2\",\"name\":\"Bob\",\"event01\":5,\"event02\":1000}]";

    /// <summary>Boots to the lobby with two other players and the server's local time at `hour` today.</summary>
    static Game At(double hour, string data = null)
    {
        // The offset is today plus hour minus now, so the server clock reads that hour when it is
        // set (16.5 gives 16:30) and then runs on in real time.
        return Game.Lobby(data ?? Game.NewData("users.json", Users), () => JalreTo.StandIn.ClockOffset = DateTime.Today.AddHours(hour) - DateTime.Now);
    }

    /// <summary>
    /// Each press is asserted, so a missing button fails here and not in a later pattern match.
    /// </summary>
    static string Open(Game game, string page)
    {
        Assert.True(game.Host.Press("btn_Event"));
        if (page != null) Assert.True(game.Host.Press(page));
        return game.Show();
    }

    /// <summary>
    /// Enters the event's game from its page with 10,000 coins and plays the round on screen to win
    /// (Game.PlayRound); the deal follows the clock, so a lost round is left and the game entered again,
    /// until one is won (at most eight).
    /// </summary>
    static void WinEventGame(Game game, string page, string enter)
    {
        for (int round = 0; round < 8; round++)
        {
            // Coins are reset to 10000 before each attempt, above the 5000 an event game needs.
            GameVariables.gameSave.Currency = 10000;
            Open(game, page);
            Assert.True(game.Host.Press(enter));
            game.PlayRound(true);
            game.Host.Wait(2);
            if (Game.Root<GameOver>().gameOver_Manager.result == "win") return;
            // A lost round is left with Back and Yes, and the scene must reach Menu within 10 s
            // before the next attempt.
            game.Host.Back();
            Assert.True(game.Host.Press("btn_Yes"));
            Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 10));
        }
        Assert.Fail("no round won");
    }

    [Fact]
    public void HubShowsTheFreeGemsLockedWithItsCountdownTheRunningCompetitionReadyAndTheBadgeCountsItAndAtHalfPastNineTheOtherWayRound()
    {
        // At 16:30 the competition (15–18) is running and the free-gem hour (21–22) is 4.5 hours
        // away, hence the 4:29/4:30 timer.
        using var game = At(16.5);
        Assert.Matches("btn_Event \\[button\\]\\s+Tip\\s+Number \"1\"", game.Show());
        string hub = Open(game, null);
        Assert.Matches("btn_Event01 \\[button\\]\\s+Lock\\s+Description \"[^\"]*21:00 to 22:00[^\"]*\"\\s+Text \"Starts in\"\\s+Timer \"4:(29:[0-5]\\d|30:00)\"", hub);
        Assert.Matches("btn_Event02 \\[button\\]\\s+Ready\\s+ready_ <ready_EN_US>", hub);
        game.Host.Back();
        Assert.Matches("btn_Event \\[button\\]\\s+Tip\\s+Number \"1\"", game.Show());   // the running competition counted once
        JalreTo.StandIn.ClockOffset += TimeSpan.FromHours(5);      // 21:30: the competition the player was in has ended
        hub = Open(game, null);
        Assert.Matches("btn_Event01 \\[button\\]\\s+Ready\\s+ready_ <ready_EN_US>", hub);
        // At 21:30 the competition counts down to the next 15:00, 17.5 hours ahead.
        Assert.Matches("btn_Event02 \\[button\\]\\s+Lock\\s+Description \"[^\"]*15:00 to 18:00[^\"]*\"\\s+Text \"Claim your reward\"\\s+Timer \"17:(29:[0-5]\\d|30:00)\"", hub);
    }

    [Fact]
    public void EachEventShowsItsRankingAndTheCompetitionSwitchesBetweenRankAndRewardTabs()
    {
        using var game = At(16.5);
        string gems = Open(game, "btn_Event01");
        // Ann is row 1 with the gold background and icon because her event01 score of 10 is the
        // highest.
        Assert.Matches("1\\s+Frame\\s+Background <Rank_bg_Gold>\\s+Country <default>\\s+Icon <Rank_Gold>\\s+Texts\\s+Name \"Ann\"\\s+Value \"Gems 10\"", gems);
        Assert.Matches("Name \"Bob\"\\s+Value \"Gems 5\"", gems);
        Assert.DoesNotContain("Player\"", gems.Substring(gems.IndexOf("Tab")));       // not joined before the hour
        Assert.Matches("btn_Next_Event01 \\[button\\]\\s+Sprite <next_EN_US>", gems);
        Assert.Matches("event01Timer_TextMesh \"4:(29:[0-5]\\d|30:00)\"", gems);             // until it starts
        foreach (Transform row in Game.Root<Events>().event01_Transform)
            Assert.NotNull(row.FindChild("Profile").GetComponent<SpriteRenderer>().sprite);  // no picture: the default one
        game.Host.Back();
        string comp = Open(game, "btn_Event02");
        // The lobby joined the player to the competition with nothing won, so the player ranks
        // third behind Ann and Bob, in bronze.
        Assert.Matches("3\\s+Frame\\s+Background <Rank_bg_Red>\\s+Country <default>\\s+Icon <Rank_Bronze>\\s+Texts\\s+Name \"Player\"\\s+Value \"Won 0\"", comp);
        Assert.Matches("btn_Rank <btn_red_press> \\[button\\][\\s\\S]*List\\s+Rows\\s+1", comp);
        // The competition ends at 18:00, 1.5 hours after 16:30.
        Assert.Matches("event02Timer_TextMesh \"1:(29:[0-5]\\d|30:00)\"", comp);             // until it ends
        Assert.True(game.Host.Press("btn_RankReward"));
        string rewards = game.Show();
        Assert.Matches("btn_RankReward <btn_blue_press> \\[button\\]\\s+Rank \"Rewards\"\\s+Reward_List\\s+Participate \"Join\"", rewards);
        // The rewards tab shows no rows list, and btn_Rank brings the ranking back.
        Assert.DoesNotContain("Rows", rewards);
        Assert.True(game.Host.Press("btn_Rank"));
        Assert.Contains("Name \"Ann\"", game.Show());
    }

    [Fact]
    public void AnEventGameNeedsFiveThousandCoinsElseTheMessageOffersTheCoinPage()
    {
        using var game = At(21.5);
        // 4999 is one coin below the price, while 5000 below meets it exactly.
        GameVariables.gameSave.Currency = 4999;
        Open(game, "btn_Event01");
        Assert.True(game.Host.Press("btn_Enter_Event01"));
        Assert.Contains("Text \"You need more coins to play.", game.Show());
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.Contains("btn_GoToExchange", game.Show());
        game.Host.Back();
        GameVariables.gameSave.Currency = 5000;
        Open(game, "btn_Event01");
        Assert.True(game.Host.Press("btn_Enter_Event01"));
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Gameplay, 5));
    }

    [Fact]
    public void TheCompetitionRewardIsClaimedOnceAfterTheCompetition()
    {
        string data;
        // The data saved by a boot at 16:30, which joined the competition, is reused to boot at
        // 19:00 after the competition has ended.
        using (var first = At(16.5)) data = first.Data;       // the lobby joins the running competition
        using var game = At(19, data);
        Assert.Matches("btn_Event \\[button\\]\\s+Tip\\s+Number \"1\"", game.Show());   // the reward to claim
        // At 19:00 the next start is 15:00 tomorrow, 20 hours ahead.
        Assert.Matches("Text \"Claim your reward\"\\s+Timer \"(19:59:[0-5]\\d|20:00:00)\"\\s+Banner\\s+Title \"[^\"]+\"\\s+Tip\\s+Number \"!\"", Open(game, null));
        game.Host.Back();
        // Third place, behind Ann and Bob, is offered 30 gems, and claiming adds them to Diamond.
        Assert.Contains("event02Message_TextMesh \"You placed 3!\\nClaim your 30 gems.\"", Open(game, "btn_Event02"));
        Assert.True(game.Host.Press("btn_Comp_GetReward"));
        Assert.Contains("Text \"You got 30 gems!\"", game.Show());
        Assert.Equal(30d, (double)GameVariables.gameSave.Diamond);
        Assert.True(game.Host.Press("btn_No"));
        // The claim works once: the button is gone here and after reopening, and Diamond stays at
        // 30.
        Assert.DoesNotContain("btn_Comp_GetReward", game.Show());
        game.Host.Back();
        string hub = Open(game, null);
        Assert.Contains("Text \"Starts in\"", hub);
        Assert.DoesNotContain("Number \"!\"", hub);
        game.Host.Back();
        Assert.DoesNotContain("btn_Comp_GetReward", Open(game, "btn_Event02"));
        Assert.Equal(30d, (double)GameVariables.gameSave.Diamond);
    }

    [Fact]
    public void AGameWonInTheFreeGemHourGivesItsBonusGems()
    {
        using var game = At(21.5);
        WinEventGame(game, "btn_Event01", "btn_Enter_Event01");
        Assert.True(game.Host.Press("btn_End"));
        // A win during the free-gem hour adds exactly 5 gems.
        Assert.Matches("Reward\\s+Text \"[^\"]+\"\\s+Congrat \"[^\"]+\"\\s+Value \"X 5\"", game.Show());
        Assert.Equal(5d, (double)GameVariables.gameSave.Diamond);
    }

    [Fact]
    public void AGameWonInTheCompetitionAddsItsWinningsToThePlayersRanking()
    {
        using var game = At(16.5);
        WinEventGame(game, "btn_Event02", "btn_Enter_Event02");
        // The winnings are the coins above the 10000 that WinEventGame set, and the ranking shows
        // them formatted by Utilities.CurrencyType.
        double won = (double)GameVariables.gameSave.Currency - 10000;
        game.Host.Back();
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 10));
        string comp = Open(game, "btn_Event02");
        Assert.Matches("Self\\s+Name \"Player\"\\s+Rank \"\\d\"\\s+Value \"Won " + Utilities.CurrencyType(won) + "\"", comp);
    }

    [Fact]
    public void WithoutNetworkTheHubSaysSoAndLeavesThePlayerInTheLobby()
    {
        using var game = At(19);
        // With the network off, Event shows a message instead of the hub, and No keeps the scene
        // on Menu.
        game.Host.Network(false);
        Assert.True(game.Host.Press("btn_Event"));
        Assert.Contains("Text \"No network connection.", game.Show());
        Assert.True(game.Host.Press("btn_No"));
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
        Assert.Contains("btn_Event [button]", game.Show());
    }
}
