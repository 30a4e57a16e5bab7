/*
 * Checks the end-of-round payout. Settle fills each seat's hand with filler cards, sets the winner
 * and balances at stage 1 and calls the table's private GameOverHandOff, so the tests run the same
 * path as a real round. Effect sets building bonuses before a settle. The tests compare the coins,
 * the result screen and the saved history entry against sums worked out by hand. The last test
 * drives the 50-entry history ring straight through Manager.ReportHistory.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScoringTests
{
    /// <summary>
    /// Static is included so the same flags find the private static MakeLoserMultiplier as well as
    /// the instance fields and GameOverHandOff.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>Ends a round at stage 1 (25 a point) through the table's own hand-off to the result:
    /// the winner, the cards each seat has left (player, CPU 1..3) and the balances before.</summary>
    static void Settle(string winner, int[] left, double[] coins)
    {
        GamePlayManager table = Game.Root<GamePlay>().gamePlay_Manager;
        string[] decks = { "own_Deck_List", "cpu_1_Deck_List", "cpu_2_Deck_List", "cpu_3_Deck_List" };
        for (int seat = 0; seat < 4; seat++)
        {
            var cards = new List<Vector3>();
            // Only the count of cards matters for scoring, so each seat gets that many cards, told
            // apart by x and by the seat in y.
            for (int i = 0; i < left[seat]; i++) cards.Add(new Vector3(i + 1, seat + 1, 0));
            typeof(GamePlayManager).GetField(decks[seat], Private).SetValue(table, cards);
        }
        // The hand-off is given a one-card last hand.
        typeof(GamePlayManager).GetField("lastHands_List", Private).SetValue(table, new List<Vector3> { new Vector3(1, 1, 0) });
        table.currentWinner = winner;
        GameVariables.CurrentLevel = 1;
        GameVariables.gameSave.Currency = coins[0];
        GamePlayManager.cpu_1_Currency = coins[1];
        GamePlayManager.cpu_2_Currency = coins[2];
        GamePlayManager.cpu_3_Currency = coins[3];
        // GameOverHandOff pays out at once and then moves to the GameOver scene, so balances can
        // be read before waiting for that scene.
        typeof(GamePlayManager).GetMethod("GameOverHandOff", Private).Invoke(table, null);
    }

    static void Effect(string building, int effect)
    {
        // Sets the effect on every building with that name in the save.
        foreach (BuildingInfo b in GameVariables.gameSave.buildingList)
            if (b.name == building) b.currentEffect = effect;
    }

    [Fact]
    public void LosersCardsCountDoubleFrom8TripleFrom11AndFourfoldMoreAt13()
    {
        using var game = Game.Lobby();
        GameOverManager manager = Game.Root<GameOver>().gameOver_Manager;
        MethodInfo multiplier = typeof(GamePlayManager).GetMethod("MakeLoserMultiplier", Private);
        // Points are cards times the multiplier: 8 cards are 8 x 2 = 16, 11 are 11 x 6 = 66, and
        // 13 are 13 x 24 = 312, so the factors build on each other.
        var scores = new Dictionary<int, double> { { 1, 1 }, { 7, 7 }, { 8, 16 }, { 10, 20 }, { 11, 66 }, { 12, 72 }, { 13, 312 } };
        foreach (KeyValuePair<int, double> s in scores)
            Assert.Equal(s.Value, manager.GameOverCalculation(s.Key, (LoserMultiplier)multiplier.Invoke(null, new object[] { s.Key }), new WinnerMultiplier()));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PlayersWinTakesTheLosersPointsWithBadgeLessCommissionAndEachLoserSettlesWithTheOthers(bool removal)
    {
        using var game = Game.Lobby();
        // The badge adds 25% to the win; the golden member effect is set as well, and the screen
        // then shows a commission of 8.0%.
        Effect("badge", 25);
        Effect("golden_member", 20);
        if (removal)
        {
            // A removal that ends one day from now is still running, so no commission is taken.
            GameVariables.gameSave.removeCommision = System.DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds();
            GameVariables.RemoveCommision = Utilities.ReturnTimestamp(GameVariables.gameSave.removeCommision);
        }
        // Losers' points 4 + 8x2 + 13x24 = 332, at 25 = 8,300; +25% = 10,375; less 8% = 9,545,
        // or nothing while the commission removal runs.
        Settle("Player", new[] { 0, 4, 8, 13 }, new double[] { 10000, 7000, 7000, 8000 });
        double won = removal ? 10375 : 9545;
        Assert.Equal(10000 + won, (double)GameVariables.gameSave.Currency);
        // A loser's net is (the other losers' points - 3 x its own) x 25, less 10% when it gains;
        // a loss stops at the balance.
        Assert.Equal(7000 + (328 - 12) * 25 * 0.9, (double)GamePlayManager.cpu_1_Currency, 2);
        // CPU 2 holds 16 points: the others hold 4 + 312 = 316, less 3 x 16 = 48, so it gains 268
        // x 25 x 0.9 = 6,030.
        Assert.Equal(7000 + (316 - 48) * 25 * 0.9, (double)GamePlayManager.cpu_2_Currency, 2);
        // CPU 3 would lose (20 - 936) x 25 = 22,900 but holds only 8,000, so it ends at zero.
        Assert.Equal(0, (double)GamePlayManager.cpu_3_Currency);
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.GameOver, 10));
        // btn_End brings up the result screen whose labels are checked below.
        game.Host.Press("btn_End");
        string screen = game.Show();
        Assert.Contains("playerCurrency \"+" + Utilities.CurrencyType(won) + "\"", screen);
        Assert.Contains("cpu_3_Currency \"-8,000\"", screen);
        Assert.Contains(removal ? "Number \"-0%\"" : "Number \"-8.0%\"", screen);
        Assert.Contains("Number \"+25%\"", screen);
        // The saved history entry's Result is the net win with the commission taken off.
        Assert.Equal(won, (double)((Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[0]))["Result"]);
    }

    [Fact]
    public void CpusWinTakesTheLosersPointsLessTenPercentAndThePlayersLossStopsAtTheBalance()
    {
        using var game = Game.Lobby();
        // The player's 13 cards count 312: (2 + 18 - 3 x 312) x 25 = -22,900, more than the 10,000 held.
        Settle("CPU_1", new[] { 13, 0, 2, 9 }, new double[] { 10000, 7000, 7000, 7000 });
        Assert.Equal(0, (double)GameVariables.gameSave.Currency);
        // The winning CPU takes all 332 points at 25 a point, less 10%: 8,300 x 0.9 = 7,470.
        Assert.Equal(7000 + 332 * 25 * 0.9, (double)GamePlayManager.cpu_1_Currency, 2);
        // CPU 2's 2 points: the others hold 312 + 18 = 330, less 3 x 2 = 6, so it gains 324 x 25 x
        // 0.9 = 7,290.
        Assert.Equal(7000 + (330 - 6) * 25 * 0.9, (double)GamePlayManager.cpu_2_Currency, 2);
        Assert.False(GamePlayManager.didPlayerWin);
        Hashtable entry = (Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[0]);
        Assert.Equal("False", entry["DidWin"]);
        // The loss is stored as the 10,000 actually lost, not the 22,900 owed.
        Assert.Equal(-10000, (double)entry["Result"]);
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.GameOver, 10));
    }

    [Fact]
    public void HistoryKeepsTheLast50GamesInARingWithLossesNegative()
    {
        // A fresh save starts the ring empty at index 0.
        GameVariables.gameSave = new GameSave();
        // Odd games are wins and even ones losses, and each result is the game's own number.
        for (int i = 1; i <= 51; i++) Manager.ReportHistory(i % 2 == 1, i);
        Assert.Equal(50, GameVariables.gameSave.historyCounts);
        // The 51st write lands in slot 0 and moves the index to 1, which is the oldest entry left.
        Assert.Equal(1, GameVariables.gameSave.historyIndex);
        Assert.Equal(50, GameVariables.HistoryData.Count);
        Assert.Equal(51.0, ((Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[0]))["Result"]);
        Hashtable second = (Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[1]);
        // Slot 1 still holds game 2, a loss, stored as a negative result.
        Assert.Equal(-2.0, second["Result"]);
        Assert.Equal("False", second["DidWin"]);
    }
}
