/*
 * Drives the buildings screen through the host by pressing buttons by name or path, dragging the
 * strip, and reading text from game.Show, popups, toasts and the saved game. Open reaches one
 * building's details from the lobby, and Action tells which action button those details show. The
 * tests cover coin upgrades, gem speed-ups, a finished timer applied after a restart, and trades
 * whose request or answer was dropped being refunded or synced. They also cover the title-level,
 * top-level and VIP slot limits.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 12: the buildings: details, coin upgrade, gem speed-up, apply after the timer, trade sync.</summary>
public class BuildingTests : ScreenTests
{
    /// <summary>The details' one action button (btn_Upgrade, btn_Speed, btn_Apply, btn_Sync_Building), "" when hidden.</summary>
    static string Action() { Transform b = Game.Root<Building>().button_Transform.parent; return b.gameObject.activeInHierarchy ? b.name : ""; }

    /// <summary>The lobby (or that game), then the buildings strip with that building's details open.</summary>
    static Game Open(string building, Game game = null)
    {
        // When a game is passed, a test can set currency, title level or VIP on it before the
        // details open; otherwise a fresh lobby is made.
        game = game ?? Game.Lobby();
        Assert.True(game.Host.Press("btn_Building"));
        Assert.True(game.Host.Press(building + "/btn_BuildingInfo"));
        return game;
    }

    // ---- jobs ----

    [Fact]
    public void TheStripOpensAtTheFirstBuildingAndSwipesToAnotherOnesDetails()
    {
        using var game = Game.Lobby();
        // Title level 15 is what the details show as C_Level; lucky_star needs 20, so its details
        // offer no action button and Action gives "".
        GameVariables.gameSave.CurrentTitleLevel = 15;
        Assert.True(game.Host.Press("btn_Building"));
        Building b = Game.Root<Building>();
        Assert.Equal(0f, b.building_Transform.localPosition.x);
        // The strip moves against the drag: a drag of 35 leaves building_Transform at x = -35.
        Assert.True(game.Host.Drag("Building", 35, 0));
        Assert.Equal(-35f, b.building_Transform.localPosition.x);
        Assert.Contains("Requirement \"Unlocks at level 20\"", game.Show("lucky_star"));
        Assert.True(game.Host.Press("lucky_star/btn_BuildingInfo"));
        string pop = game.Show("pop_Transform");
        foreach (string line in new[] { "Title \"Lucky Star\"", "Before \"0.5%\"", "After \"1.0%\"", "Coin_Bot \"8,000\"", "Timer \"00:30:00\"",
                                        "C_Level \"15\"", "Requirement \"20\"", "Level \"1\"" })
            Assert.Contains(line, pop);
        Assert.Equal("", Action());
        Assert.True(game.Host.Press("btn_Exit"));
        Assert.False(b.pop_Obj.activeSelf);
    }

    [Fact]
    public void UpgradesWithCoinsWhenTheyAreEnoughAndTheOnlySlotIsFree()
    {
        using var game = Game.Lobby();
        // The scroll upgrade costs 3,000 (the refund later names that sum), so 2999 coins draws
        // the TEXT_BUILDING_COIN popup; one more coin lets the press go through and leaves 0.
        GameVariables.gameSave.Currency = 2999;
        Open("scroll", game);
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.Equal(Text("TEXT_BUILDING_COIN"), Popup());
        Assert.True(game.Host.Press("btn_No"));
        Utilities.UpdateCoin(1);
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.Equal(0, Coins);
        Assert.Contains("Gem \"10\"", game.Show("pop_Transform"));
        Assert.Equal("btn_Speed", Action());
        // The upgrade takes 900 s, so the timer already reads 00:14:5x; upgradeRemainTime is
        // allowed 898 to 900 for the time that has run.
        Assert.Contains("Timer \"00:14:5", game.Show("scroll"));
        Assert.True(GameVariables.gameSave.buildingList[1].isUpgrading);
        Assert.InRange(JalreToGamble.GetBuildingData("scroll").upgradeRemainTime, 898, 900);
        Assert.True(game.Host.Press("btn_Exit"));
        // The one slot a non-VIP has is held by the scroll, so gold_box is refused with
        // TEXT_BUILDING_VIP and does not start.
        Assert.True(game.Host.Press("gold_box/btn_BuildingInfo"));
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.Equal(Text("TEXT_BUILDING_VIP"), Popup());
        Assert.False(JalreToGamble.GetBuildingData("gold_box").isUpgrading);
    }

    [Fact]
    public void FinishesAnUpgradeAtOnceWithGems()
    {
        using var game = Open("scroll");
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.True(game.Host.Press("btn_Speed"));
        Assert.Equal(Text("TEXT_BUILDING_GEM"), Popup());
        Assert.True(game.Host.Press("btn_No"));
        // The speed-up costs the 10 gems shown after the upgrade, so 12 gems leave 2.
        Utilities.UpdateGem(12);
        Assert.True(game.Host.Press("btn_Speed"));
        Assert.Equal(2, Gems);
        Assert.Equal(Text("TEXT_BUILDING_APPLY"), Toast());
        string pop = game.Show("pop_Transform");
        // At level 2 the scroll's effect goes from 15 to 20, and the next level costs 6,000.
        foreach (string line in new[] { "Level \"2\"", "Before \"15\"", "After \"20\"", "Coin_Bot \"6,000\"" })
            Assert.Contains(line, pop);
        Assert.Equal("btn_Upgrade", Action());
        Assert.Equal(15, GameVariables.gameSave.buildingList[1].currentEffect);
        Assert.Equal(2, JalreToGamble.GetBuildingData("scroll").currentLevel);
    }

    [Fact]
    public void AnUpgradeWhoseTimeHasRunOutBadgesTheLobbyAndIsApplied()
    {
        // first is disposed of by hand rather than through using, so that its Data can start the
        // next game.
        var first = Open("scroll");
        Assert.True(first.Host.Press("btn_Upgrade"));
        first.Host.Quit();
        first.Dispose();
        // The player comes back 15 minutes later: the server's clock has moved, and the game takes
        // the time left from the server's answer at start-up.
        using (var game = Game.Lobby(first.Data, () => JalreTo.StandIn.ClockOffset = TimeSpan.FromMinutes(15)))
        {
            // The lobby's building button shows a tip counting one upgrade whose time has run out.
            Assert.Contains("btn_Building [button]\n      Tip\n        Number \"1\"", game.Show());
            Open("scroll", game);
            Assert.Equal(Text("TEXT_BUILDING_NOTICE_APPLY"), Toast());
            Assert.Contains("Complete\n    complete_ <complete_EN_US>", game.Show("scroll"));
            Assert.True(game.Host.Press("btn_Apply"));
            Assert.Equal(Text("TEXT_BUILDING_APPLY"), Toast());
            Assert.Contains("Level \"2\"", game.Show("pop_Transform"));
            Assert.Equal(2, JalreToGamble.GetBuildingData("scroll").currentLevel);
            // Back returns to the menu, where the tip is hidden once the upgrade is applied.
            game.Host.Back();
            Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
            Assert.False(Menu.BuildingTip_Transform.gameObject.activeSelf);
        }
    }

    [Fact]
    public void APaidUpgradeThatNeverArrivedIsRefundedAndOneWhoseAnswerWasLostIsSynced()
    {
        using var game = Open("scroll");
        // As the test's name says, run 0 is an upgrade the server never got: 3,000 coins leave at
        // once (10000 to 7000), and the sync refunds them with the TEXT_BUILDING_ERROR_COIN popup.
        PressAndDrop(game, "btn_Upgrade", 0, "TEXT_BUILDING_ERROR");
        Assert.Equal(7000, Coins);
        Assert.Equal("btn_Sync_Building", Action());
        Assert.True(game.Host.Press("btn_Sync_Building"));
        Assert.Equal(Text("TEXT_BUILDING_ERROR_COIN").Replace("%", "3,000"), Popup());
        Assert.Equal(10000, Coins);
        Assert.True(game.Host.Press("btn_No"));
        // Run 1 is one whose answer was lost: the sync finds the upgrade made, so no popup shows,
        // coins stay at 7000, the speed-up button shows, and no trade is left pending.
        PressAndDrop(game, "btn_Upgrade", 1, "TEXT_BUILDING_ERROR");
        Assert.True(game.Host.Press("btn_Sync_Building"));
        Assert.Null(Popup());
        Assert.Equal(7000, Coins);
        Assert.Equal("btn_Speed", Action());
        Assert.False(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeBuilding, "scroll"));
        // A sync asked for when no trade is pending leaves the details usable.
        GameVariables.gameSave.buildingList[1].needSync = true;
        Assert.True(game.Host.Press("btn_Exit") && game.Host.Press("scroll/btn_BuildingInfo"));
        Assert.True(game.Host.Press("btn_Sync_Building"));
        Assert.True(game.Host.Press("btn_Exit"));
        game.Host.Back();
        // With the network off, opening the buildings gives TEXT_ERROR_BUILDING, and the game
        // stays on the menu.
        game.Host.Network(false);
        Assert.True(game.Host.Press("btn_Building"));
        Assert.Equal(Text("TEXT_ERROR_BUILDING"), Popup());
        Assert.True(game.Host.Press("btn_No"));
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
    }

    // ---- rules ----

    [Fact]
    public void BuildingsBelowTheTitleLevelOrAtTheTopLevelOfferNoUpgrade()
    {
        // Server data puts the scroll at level 10, where its details show After 55 and no action
        // button.
        using var game = Open("scroll", Game.Lobby(Game.NewData("jalreto_server.json", "{\"Levels\":{\"scroll\":10}}")));
        string pop = game.Show("pop_Transform");
        Assert.Contains("Level \"10\"", pop);
        Assert.Contains("After \"55\"", pop);
        Assert.Equal("", Action());
        // The crown (title level 5, shown from 3) is only a lock.
        Assert.EndsWith("\ncrown\n", game.Show("crown"));
    }

    [Fact]
    public void AVipRunsTwoUpgradesAtOnceAndNoThird()
    {
        using var game = Game.Lobby();
        // As a VIP, the scroll and then gold_box upgrade at 3,000 each (10000 to 5000) with no
        // popup; a third building, alliance, then offers no action button.
        GameVariables.IsVIP = true;
        GameVariables.gameSave.CurrentTitleLevel = 3;
        Open("scroll", game);
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.True(game.Host.Press("btn_Exit"));
        Assert.True(game.Host.Press("gold_box/btn_BuildingInfo"));
        Assert.True(game.Host.Press("btn_Upgrade"));
        Assert.Null(Popup());
        Assert.Equal(5000, Coins);
        Assert.True(JalreToGamble.GetBuildingData("gold_box").isUpgrading);
        Assert.True(game.Host.Press("btn_Exit"));
        Assert.True(game.Host.Drag("Building", 20, 0));
        Assert.True(game.Host.Press("alliance/btn_BuildingInfo"));
        Assert.Equal("", Action());
    }

    [Fact]
    public void AGemSpeedUpThatNeverArrivedIsRefundedAndOneWhoseAnswerWasLostIsSynced()
    {
        using var game = Open("scroll");
        // 10 gems pay exactly one speed-up, so the dropped run leaves 0 until the sync refunds
        // them.
        Utilities.UpdateGem(10);
        Assert.True(game.Host.Press("btn_Upgrade"));
        PressAndDrop(game, "btn_Speed", 0, "TEXT_BUILDING_ERROR");
        Assert.Equal(0, Gems);
        Assert.True(game.Host.Press("btn_Sync_Building"));
        Assert.Equal(Text("TEXT_BUILDING_ERROR_GEM").Replace("%", "10"), Popup());
        Assert.Equal(10, Gems);
        Assert.True(game.Host.Press("btn_No"));
        // With the answer lost, the sync finds the speed-up done: the TEXT_BUILDING_SYNC toast
        // shows, gems stay at 0, and the scroll is at level 2.
        PressAndDrop(game, "btn_Speed", 1, "TEXT_BUILDING_ERROR");
        Assert.True(game.Host.Press("btn_Sync_Building"));
        Assert.Equal(Text("TEXT_BUILDING_SYNC"), Toast());
        Assert.Equal(0, Gems);
        Assert.Contains("Level \"2\"", game.Show("pop_Transform"));
        Assert.Equal("btn_Upgrade", Action());
    }
}
