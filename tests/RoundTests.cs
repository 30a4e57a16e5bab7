/*
 * Drives the Big Two table through the lobby with taps and presses and checks the results by
 * reading GamePlayManager's own fields. Gpm reaches the manager under the GamePlay root, and F
 * reads any of its fields by name through reflection. MyTurn, Selected and TableCards build on F
 * and on the table's transforms. Start takes a game to the end of the stage 1 deal, and TapCard
 * maps a card of the hand onto the on-screen child it must tap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Issue 4: stage select, a round of Big Two, an illegal play, pause and leave.</summary>
public class RoundTests
{
    static GamePlayManager Gpm { get { return Game.Root<GamePlay>().gamePlay_Manager; } }

    /// <summary>
    /// Reads a public or private instance field off the live manager; GetField returns null for an
    /// unknown name, so a misspelled name fails with a NullReferenceException rather than a clear
    /// assertion.
    /// </summary>
    static T F<T>(string name)
    {
        return (T)typeof(GamePlayManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Gpm);
    }

    /// <summary>
    /// Both checks are needed: the hand order has to be at the South seat and the current player
    /// has to be "Player" before the buttons act.
    /// </summary>
    static bool MyTurn() { return F<object>("handOrder").ToString() == "South" && F<string>("currentPlayer") == "Player"; }

    static List<Transform> Selected() { return F<List<Transform>>("currentTransforms"); }

    /// <summary>
    /// Only active children named "Card" count, so hidden pooled cards and other table markers such
    /// as the Pass sign are left out.
    /// </summary>
    static int TableCards() { return Gpm.playerTableTransforms.Cast<Transform>().Count(c => c.name == "Card" && c.gameObject.activeSelf); }

    /// <summary>Lobby, stage 1, until the deal is over; taps then take a tenth of a second.</summary>
    static Game Start()
    {
        Game game = Game.Lobby();
        Assert.True(game.Host.Press("btn_Play"));
        Assert.True(game.Host.Press("1/btn_Level"));
        Assert.True(game.Host.WaitUntil(() => Gpm.hasFinishedDrawing, 20));
        game.Host.Settle = 0.1f;
        return game;
    }

    /// <summary>Taps the card of the player's hand with that index in the hand order.</summary>
    static void TapCard(Game game, int index)
    {
        // The hand list and the shown children can be in different orders, so the card's position
        // among the active children is what picks the tap path.
        Transform card = F<List<Transform>>("own_DeckTransform_List")[index];
        List<Transform> shown = Gpm.playerCards_Transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
        // The path is one-based, so the first shown card is Card#1; a card that is not shown gives
        // IndexOf -1 and so Card#0.
        Assert.True(game.Host.Tap("playerCards_Transform/Card#" + (shown.IndexOf(card) + 1)));
    }

    [Fact]
    public void StageSelectStartsAGameAndTooFewCoinsAreRefused()
    {
        var game = Game.Lobby();
        Assert.True(game.Host.Press("btn_Play"));
        string level = game.Show();
        Assert.Contains("Stage 1", level);
        Assert.Contains("Stage 2", level);
        // One coin short of the stage 2 price; the refusal keeps the scene at Level and needs
        // btn_No to close its prompt.
        GameVariables.gameSave.Currency = 12399d;                       // stage 2 asks for 12,400
        Assert.True(game.Host.Press("2/btn_Level"));
        Assert.Equal(Scene.Level, GameVariables.CurrentScene);
        Assert.True(game.Host.Press("btn_No"));
        GameVariables.gameSave.Currency = 12400d;
        Assert.True(game.Host.Press("2/btn_Level"));
        Assert.True(game.Host.WaitUntil(() => Gpm.hasFinishedDrawing, 20));
        Assert.Equal(2, GameVariables.CurrentLevel);
        Assert.Equal(Scene.Gameplay, GameVariables.CurrentScene);
        // A full deal gives 13 cards to each seat, which the player's list and CPU 1's counter
        // label both show.
        Assert.Equal(13, F<List<Vector3>>("own_Deck_List").Count);
        string table = game.Show();
        Assert.Contains("count_Cpu_1 \"13\"", table);
        // Three non-empty names that are all different, so no CPU name is repeated at one table.
        Assert.Equal(3, new[] { Gpm.cpu_1_Name_Text, Gpm.cpu_2_Name_Text, Gpm.cpu_3_Name_Text }.Select(t => t.text).Where(n => n.Length > 0).Distinct().Count());
        Assert.True(GamePlay.IsPlaying);
        Assert.True(GamePlay.Gameplay_AudioSource.isPlaying);

        using var again = game.Restart();
        Assert.True(again.Host.Press("btn_Play"));
        // 4999 coins is too few for stage 1, and the prompt's Yes leads to the tutorial with the
        // coin guide shown.
        GameVariables.gameSave.Currency = 4999d;
        Assert.True(again.Host.Press("1/btn_Level"));
        Assert.Contains("coin", again.Show().ToLower());
        Assert.Equal(Scene.Level, GameVariables.CurrentScene);
        Assert.True(again.Host.Press("btn_Yes"));                       // GoLook
        Assert.True(again.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Tutorial, 5));
        Assert.True(Tutorial.Coin_Transform.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ARoundIsPlayedToItsEndWithTheButtonsWhileTheCpusPlay()
    {
        using var game = Start();
        bool triedButtons = false;
        // Each pass of the loop is one player turn, and the CPUs move while WaitUntil runs; the
        // 120 limit covers a full lap of CPU turns.
        while (!Gpm.isFinished)
        {
            Assert.True(game.Host.WaitUntil(() => MyTurn() || Gpm.isFinished, 120));
            if (Gpm.isFinished) break;
            int before = F<List<Vector3>>("own_Deck_List").Count;
            // The buttons are tried once, on the first turn, so the rest of the round runs only on
            // Tip, Pass and Play.
            if (!triedButtons)
            {
                triedButtons = true;
                TapCard(game, 0);
                Assert.Same(F<List<Transform>>("own_DeckTransform_List")[0], Assert.Single(Selected()));
                // A selected card is raised; 1.74 is the height the test treats as the line
                // between a resting card and a raised one.
                Assert.True(Selected()[0].localPosition.y > 1.74f);
                Assert.True(game.Host.Tap("btn_Reset"));
                Assert.Empty(Selected());
                if (F<int>("btn_pairCounts") > 0)
                {
                    Assert.True(game.Host.Tap("btn_Pair"));
                    List<Vector3> pair = F<List<Vector3>>("currentSelections");
                    Assert.Equal(2, pair.Count);
                    // Pair picks two cards with the same x, which is the part of the card vector a
                    // pair shares.
                    Assert.Equal(pair[0].x, pair[1].x);
                }
            }
            List<List<Transform>> tips = F<List<List<Transform>>>("tipTransform_List");
            // No tip means no legal play beats the table, so passing is the only move.
            if (tips.Count == 0)
            {
                Assert.True(game.Host.Tap("btn_Pass"));
                Assert.False(MyTurn());
                // After a pass either the Pass marker shows, or the table's x is 100 and the
                // marker may stay hidden.
                Assert.True(Gpm.playerTableTransforms.Find("Pass").gameObject.activeSelf || F<Vector4>("currentTableHands").x == 100);
                continue;
            }
            Assert.True(game.Host.Tap("btn_Tip"));
            Assert.Equal(tips[0], Selected());
            // The test treats a table x that is a multiple of 100 as the player leading; Pass is
            // then refused and the turn stays.
            if (F<Vector4>("currentTableHands").x % 100 == 0)
            {
                Assert.True(game.Host.Tap("btn_Pass"));              // a leader can't pass
                Assert.True(MyTurn());
            }
            Assert.True(game.Host.Tap("btn_Play"));
            // A play removes exactly the tipped cards, e.g. 9 cards and a 2-card tip leave 7.
            Assert.Equal(before - tips[0].Count, F<List<Vector3>>("own_Deck_List").Count);
            Assert.True(Gpm.isFinished || TableCards() == tips[0].Count);
        }
        Assert.True(triedButtons);
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.GameOver, 10));
        Assert.False(GamePlay.IsPlaying);
        Assert.Contains(Gpm.currentWinner, new[] { "Player", "CPU_1", "CPU_2", "CPU_3" });
        Assert.Equal(Gpm.currentWinner, Gpm.lastWinner);
        int left = F<List<Vector3>>("own_Deck_List").Count;
        Assert.Equal(left, GameOverManager.player_Multiplier.CardCounts);
        // The player has won exactly when no cards are left in the hand.
        Assert.Equal(left == 0, Gpm.currentWinner == "Player");
        Assert.Contains(Game.Root<GameOver>().gameOver_Manager.result, left == 0 ? new[] { "win" } : new[] { "win", "lose", "tie" });   // PreGameOver settled it
        // When the player has won, the balance must end above 10,000 coins.
        Assert.True(left > 0 || (double)GameVariables.gameSave.Currency > 10000d);
    }

    [Fact]
    public void AnIllegalPlayIsRefusedAndTheSelectionStays()
    {
        using var game = Start();
        Assert.True(game.Host.WaitUntil(MyTurn, 60));
        List<Vector3> hand = F<List<Vector3>>("own_Deck_List");
        // The second card has an x unlike the first, so the two never form a pair and the play is
        // refused.
        int other = hand.FindIndex(c => c.x != hand[0].x);
        TapCard(game, 0);
        TapCard(game, other);
        Assert.Equal(2, Selected().Count);
        Assert.True(game.Host.Tap("btn_Play"));
        Assert.True(MyTurn());
        Assert.Equal(2, Selected().Count);
        Assert.All(Selected(), c => Assert.True(c.localPosition.y > 1.74f));
        // The refused play leaves the hand at the full 13 and the table empty.
        Assert.Equal(13, hand.Count);
        Assert.Equal(0, TableCards());
    }

    [Fact]
    public void ThePlayerWhoLeadsTheFirstRoundSeesTheDealEndWithABlackPass()
    {
        using var game = Start();
        // Each try leaves to the lobby and starts a new stage 1 deal until the first lead falls to
        // South; 49 tries at most.
        for (int tries = 1; F<object>("currentUpperHandOrder").ToString() != "South"; tries++)
        {
            Assert.True(tries < 50, "the diamond 3 never came to the player");
            // Two seconds per tap give the settings overlay and the leave prompt time to show.
            game.Host.Settle = 2f;
            Assert.True(game.Host.Tap("btn_Setting") && game.Host.Press("btn_Home") && game.Host.Press("btn_Yes"));
            Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 10));
            Assert.True(game.Host.Press("btn_Play") && game.Host.Press("1/btn_Level"));
            Assert.True(game.Host.WaitUntil(() => Gpm.hasFinishedDrawing, 20));
        }
        // When the player leads the first round, Pass shows the black background and the second
        // pass word sprite.
        Assert.Equal(("btn_bg_black", "btn_word_pass2"), (Gpm.btn_Pass_Sprite.Find("Left").GetComponent<tk2dSprite>().CurrentSprite.name,
            Gpm.btn_Pass_Sprite.Find("btn_word_pass").GetComponent<tk2dSprite>().CurrentSprite.name));
    }

    [Fact]
    public void TheSettingsOverlayPausesTheGameAndLeaveGoesBackToTheLobby()
    {
        using var game = Start();
        Assert.True(game.Host.WaitUntil(MyTurn, 60));
        // Tip is used when a legal play exists, otherwise Pass, so Play then ends the player's
        // turn either way.
        Assert.True(game.Host.Tap(F<List<List<Transform>>>("tipTransform_List").Count > 0 ? "btn_Tip" : "btn_Pass"));
        Assert.True(game.Host.Tap("btn_Play"));
        Assert.False(MyTurn());
        Assert.True(game.Host.Tap("btn_Setting"));
        // Two snapshots of the manager's subtree taken five seconds apart must match, which shows
        // nothing moved while the overlay was open.
        string table = game.Show("GamePlayManager");
        game.Host.Wait(5);
        Assert.Equal(table, game.Show("GamePlayManager"));
        Assert.False(GamePlay.IsPlaying, "paused");
        Assert.True(game.Host.Press("btn_Exit"));
        Assert.True(game.Host.WaitUntil(MyTurn, 30));
        // The bar toggle is also written to ObscuredPrefs under "HideBar", so the next deal starts
        // with it.
        Assert.True(game.Host.Tap("btn_Hide"));                    // the bar toggle, kept for the next deal
        Assert.Contains("hideText \"Off\"", game.Show());
        Assert.True(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("HideBar", false));

        game.Host.Settle = 2f;
        Assert.True(game.Host.Tap("btn_Setting"));
        Assert.True(game.Host.Press("btn_Home"), "home");
        Assert.Contains("Leave this game?", game.Show());
        Assert.True(game.Host.Press("btn_Yes"), "yes");
        // On failure the screen dump is the message, which shows where the leave got stuck.
        Assert.True(game.Host.WaitUntil(() => GameVariables.CurrentScene == Scene.Menu, 10), game.Show());
        // The two extra seconds let the teardown finish before the state is checked.
        game.Host.Wait(2);
        Assert.False(GamePlay.IsPlaying, "playing");
        Assert.False(Gpm.hasFinishedDrawing, "drawing");
        Assert.DoesNotContain("setting_Obj", game.Show());
        Assert.False(Setting.Self_Obj.GetComponent<Setting>().setting_Obj.activeInHierarchy, "setting");
        // Leaving clears the hand, hides every card, frees the table material's texture and stops
        // the gameplay audio.
        Assert.Empty(F<List<Vector3>>("own_Deck_List"));
        Assert.DoesNotContain(Gpm.playerCards_Transform.Cast<Transform>(), c => c.gameObject.activeSelf);
        Assert.Null(GameMaterials.Gameplay_Materials[0].mainTexture);
        Assert.False(GamePlay.Gameplay_AudioSource.isPlaying);
    }
}
