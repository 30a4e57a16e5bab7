/*
 * Tests the end of a round: the result screen, the coin payment, history and quest progress, the
 * next-game offers, the return to the lobby, and sharing. Result boots a fresh lobby for each
 * attempt and plays stage 1 until the round ends as asked. Answer returns a pop-up's text before
 * pressing one of its buttons, and Next walks from the result to the offer that follows btn_Next.
 */
using System.Collections;
using Xunit;

public class GameOverTests
{
    /// <summary>Every seat has the coins the stage asks.</summary>
    static bool AllCanStay()
    {
        // LevelInfos is indexed from 0 while CurrentLevel starts at 1, so stage 1 reads index 0.
        double condition = GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition;
        return GameVariables.gameSave.Currency >= condition && GamePlayManager.cpu_1_Currency >= condition && GamePlayManager.cpu_2_Currency >= condition && GamePlayManager.cpu_3_Currency >= condition;
    }

    /// <summary>A fresh start with the fastest CPUs, a round at stage 1 with these coins played to win
    /// or to lose, again (at most 8 times) until it ends so (and, to stay, with every seat able to).</summary>
    static Game Result(bool win, double coins = 10000, bool stay = false)
    {
        // A failed attempt disposes its game before the next Game.Lobby, so only one game is alive
        // at a time.
        for (int tries = 1; ; tries++)
        {
            var game = Game.Lobby();
            GameVariables.gameSave.GameSpeed = 2;
            game.Host.Press("btn_Play");
            game.Host.Press("1/btn_Level");
            GameVariables.gameSave.Currency = coins;
            // The first quest is replaced so its currentEXP can be compared with the coins won.
            GameVariables.gameSave.questList[0] = new Quest(4, 0, 1e9, 1, 100, false);   // "Win % coins"
            game.PlayRound(win);
            // On the eighth try the game is returned whatever the outcome, so a mismatch then
            // shows up in the caller's assertions.
            if (tries == 8 || (GamePlayManager.didPlayerWin == win && (!stay || AllCanStay()))) return game;
            game.Dispose();
        }
    }

    [Fact]
    public void WonAndLostRoundsShowTheResultPayTheCoinsAndWriteTheHistoryAndQuestProgress()
    {
        foreach (bool win in new[] { true, false })
        {
            using var game = Result(win);
            Assert.True(Game.Root<GameOver>().gameOver_AudioSource.isPlaying);
            // paid is the signed change from 10000: positive on a win and negative on a loss.
            double paid = GameVariables.gameSave.Currency - 10000;
            Assert.Equal(win, paid > 0);
            game.Host.Press("btn_End");
            string screen = game.Show();
            // The cards left and the score lines of a loser, the amounts counted up, one sign each.
            Assert.Contains(win ? "Commission" : "Penalty", screen);
            Assert.Contains("playerCurrency \"" + (win ? "+" : "-") + Utilities.CurrencyType(paid) + "\"", screen);
            Assert.Contains("playerInGameCurrency \"" + Utilities.CurrencyType(GameVariables.gameSave.Currency) + "\"", screen);
            if (!win) Assert.Contains("cards x2", screen);
            Assert.DoesNotContain("\"--", screen);
            Assert.Equal(1, GameVariables.gameSave.Achievement_Played);
            Assert.Equal(win ? 1 : 0, GameVariables.gameSave.Achievement_Win);
            Assert.Equal(win ? paid : 0, GameVariables.gameSave.questList[0].currentEXP);
            // The newest history entry is at index 0; DidWin holds the bool's text and Result
            // holds the signed amount.
            Hashtable entry = (Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[0]);
            Assert.Equal(win.ToString(), entry["DidWin"]);
            Assert.Equal(paid, (double)entry["Result"], 6);
            double coins = GameVariables.gameSave.Currency;
            // After a restart the coins are unchanged and there is one history entry, so the
            // result was saved once.
            using var again = game.Restart();
            Assert.Equal(coins, (double)GameVariables.gameSave.Currency);
            Assert.Equal(1, GameVariables.gameSave.historyCounts);
        }
    }

    /// <summary>The pop-up on screen, answered with that button.</summary>
    static string Answer(Game game, string button)
    {
        // The screen is read before the press because the press answers the pop-up.
        string shown = game.Show();
        game.Host.Press(button);
        return shown;
    }

    /// <summary>From the result: on to the result panel, btn_Next, and the offer answered.</summary>
    static string Next(Game game, string button)
    {
        game.Host.Press("btn_End");
        game.Host.Press("btn_Next");
        return Answer(game, button);
    }

    [Fact]
    public void NextGameAddedBetAndNextStage()
    {
        // Declining the raise and accepting the next game replays the stage with 13 cards dealt to
        // the player.
        using (var game = Result(true, stay: true))
        {
            Next(game, "btn_No");
            Assert.Contains("Start the next game now?", Answer(game, "btn_Yes"));
            Assert.True(game.Host.WaitUntil(() => GamePlay.IsPlaying, 10));
            Assert.Equal(Scene.Gameplay, GameVariables.CurrentScene);
            Assert.Equal(13, Game.Root<GamePlay>().gamePlay_Manager.playerCards_Transform.childCount);
            Assert.False(Game.Root<GameOver>().gameOver_AudioSource.isPlaying);
        }
        using (var game = Result(true, stay: true))
        {
            // Accepting the raise shows X2 on the bet and counts one Achievement_Add, and the
            // following win shows price 50.
            Assert.Contains("Raise the stake to $ 50 per", Next(game, "btn_Yes"));
            Assert.True(game.Host.WaitUntil(() => GamePlay.IsPlaying, 10));
            Assert.Contains("Number \"X2\"", game.Show("bet_Transform"));
            Assert.Equal(1, GameVariables.gameSave.Achievement_Add);
            game.PlayRound(true);
            Assert.Contains("priceText \"50\"", game.Show());
        }
        using (var game = Result(false, 40000, stay: true))
        {
            // A loss starting from 40000, with every seat still able to pay, leads to an offer of
            // stage 2, and accepting it sets CurrentLevel to 2.
            Assert.Contains("enough coins for the next", Next(game, "btn_Yes"));
            Assert.True(game.Host.WaitUntil(() => GamePlay.IsPlaying, 10));
            Assert.Equal(2, GameVariables.CurrentLevel);
            Assert.True(AllCanStay());
            game.PlayRound(false);
            Assert.Contains("priceText \"62\"", game.Show());
        }
    }

    [Fact]
    public void BackToTheLobbyByChoiceOrForWantOfCoinsStopsTheResultMusic()
    {
        foreach (bool win in new[] { true, false })
        {
            // A loss from 5000 leads to the not-enough-coins message, while a win leads to the
            // raise offer and then the next-game offer; declining returns to Menu either way.
            using var game = Result(win, win ? 10000 : 5000, stay: win);
            Assert.True(Game.Root<GameOver>().gameOver_AudioSource.isPlaying);
            Assert.Contains(win ? "Raise the stake" : "Not enough coins", Next(game, "btn_No"));
            if (win) Assert.Contains("Start the next game now?", Answer(game, "btn_No"));
            Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 10));
            Assert.Contains("btn_Play", game.Show());
            Assert.False(Game.Root<GameOver>().gameOver_AudioSource.isPlaying);
            Assert.False(Game.Root<GamePlay>().gamePlay_Obj.activeSelf);
            // Leaving gameplay unloads its textures, so the first gameplay material has no
            // mainTexture.
            Assert.Null(GameMaterials.Gameplay_Materials[0].mainTexture);
        }
    }

    [Fact]
    public void ShareTheResult()
    {
        using var game = Result(false);
        game.Host.Press("btn_End");
        game.Host.Press("btn_ScreenShot");
        // The shared text gives the coins lost as 10000 minus the coins left.
        Assert.Equal("share: 《Big Two》 | Player lost " + Utilities.CurrencyType(10000 - GameVariables.gameSave.Currency) + " coins in Big Two.\nCome and win them back!",
            JalreTo.StandIn.Log.FindLast(l => l.StartsWith("share")));
        Assert.Equal(1, GameVariables.gameSave.Daily_Share);
    }
}
