using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static Quest[] Quests { get { return GameVariables.gameSave.questList; } }

    /// <summary>The lobby, then the quest hub and its daily-quest board.</summary>
    static Game Board(Game game = null)
    {
        game = game ?? Game.Lobby();
        game.Host.Press("btn_Quest");
        game.Host.Press("btn_DailyQuest");
        Assert.Equal(Scene.Quest, GameVariables.CurrentScene);
        return game;
    }

    /// <summary>
    /// The board must be open; leaving and re-entering redraws it from the current save.
    /// </summary>
    static void Reopen(Game game) { game.Host.Press("quests_Transform/btn_Exit"); game.Host.Press("btn_DailyQuest"); }

    [Fact]
    public void BoardShowsThreeSavedQuestsAndTheRefusedVipOfferAndCountsGameProgress()
    {
        using var game = Board();
        string board = game.Show();
        // Each of the first three slots holds a quest id from 1 to 18 with zero progress, and the
        // three ids differ.
        for (int i = 0; i < 3; i++)
        {
            Assert.InRange(Quests[i].id, 1, 18);
            Assert.Contains("Progress \"0/" + Utilities.CurrencyType(Quests[i].destEXP) + "\"", game.Show((i + 1) + "/Normal"));
        }
        Assert.Equal(3, Quests.Take(3).Select(q => q.id).Distinct().Count());
        Assert.Contains("Message \"VIP members get an extra quest every day.\"", board);
        game.Host.Press("4/VIP");
        Assert.False(GameVariables.IsVIP);
        Assert.Contains("\"The purchase was cancelled.\"", game.Show());
        game.Host.Press("btn_No");
        Assert.Contains("VIP members", game.Show("4"));
        JalreTo.StandIn.Paid = true;
        game.Host.Press("4/VIP");
        Assert.Contains("\"Welcome, VIP member!\"", game.Show());
        game.Host.Press("btn_No");
        Assert.True(GameVariables.IsVIP);
        Assert.InRange(Quests[3].id, 1, 18);
        Assert.Contains("Progress \"0/", game.Show("4/Normal"));

        int id = Quests[0].id;
        // One unit of progress shows as 1 after reopening, and it is still there after a restart.
        Manager.ReportQuest(id, 1);     // as GameOverManager reports a finished game
        Reopen(game);
        Assert.Contains("Progress \"1/", game.Show("1/Normal"));
        using var again = game.Restart();
        Assert.Equal(id, Quests[0].id);
        Assert.Equal(1, Quests[0].currentEXP);
    }

    [Fact]
    public void ClaimingAFinishedQuestPaysItsRewardAndDealsANewQuest()
    {
        using var game = Board();
        Quest done = Quests[0];
        // Progress past the goal is capped: reporting destEXP + 3 stores exactly destEXP.
        Manager.ReportQuest(done.id, done.destEXP + 3);
        Assert.Equal(done.destEXP, Quests[0].currentEXP);
        game.Host.Press("quests_Transform/btn_Exit");
        // The hub's daily-quest button shows a badge of 1 for the quest ready to claim.
        Assert.Contains("Number \"1\"", game.Show("btn_DailyQuest"));
        game.Host.Press("btn_DailyQuest");
        double coins = GameVariables.gameSave.Currency;
        game.Host.Press("1/Normal/btn_GetReward");
        Assert.Contains("\"You got " + Utilities.CurrencyType(done.rewards) + " coins!\"", game.Show());
        Assert.Equal(coins + done.rewards, (double)GameVariables.gameSave.Currency);
        game.Host.Press("btn_No");
        // Claiming puts a new Quest object in slot 0, with zero progress and no claim button.
        Assert.NotSame(done, Quests[0]);
        Assert.Equal(0, Quests[0].currentEXP);
        Assert.DoesNotContain("btn_GetReward", game.Show("1/Normal"));
    }

    [Fact]
    public void ThreeChangesADayAreFreeThenAChangeCostsGemsTheShortPlayerLacks()
    {
        using var game = Board();
        // The first three changes of a day are free, and each one deals a different id.
        for (int i = 0; i < 3; i++)
        {
            int before = Quests[1].id;
            game.Host.Press("2/Normal/btn_Change");
            Assert.Contains("\"Change this quest for free?\"", game.Show());
            game.Host.Press("btn_Yes");
            Assert.NotEqual(before, Quests[1].id);
        }
        // After three changes the fee reads 1. With no gems, confirming shows "Not enough gems.",
        // and both the quest and questGemCounts (3) stay as they were.
        Assert.Contains("Value \"1\"", game.Show("2/Normal/btn_Change"));
        int kept = Quests[1].id;
        game.Host.Press("2/Normal/btn_Change");
        Assert.Contains("\"Change this quest for 1 gems?\"", game.Show());
        game.Host.Press("btn_Yes");
        Assert.Contains("\"Not enough gems.\"", game.Show());
        Assert.Equal(kept, Quests[1].id);
        Assert.Equal(3, GameVariables.gameSave.questGemCounts);
    }

    [Fact]
    public void SigningInPaysTodaysGemsOnceAndClearsTheBadges()
    {
        using var game = Game.Lobby();
        // Before today's sign-in, the lobby's quest button shows 1 and the hub's sign-in button
        // shows "!".
        Assert.Contains("Number \"1\"", game.Show("btn_Quest"));
        game.Host.Press("btn_Quest");
        Assert.Contains("Number \"!\"", game.Show("btn_SignIn"));
        game.Host.Press("btn_SignIn");
        string screen = game.Show();
        Assert.Contains("Title \"Daily Sign-In\"", screen);
        Assert.Contains("Reminder_1 \"Sign in every day\\nfor bigger rewards.\"", screen);
        Assert.Contains("\"Sign in today to get your reward!\"", screen);
        Assert.Contains("btn_On", game.Show("SevenDays/List/1"));
        // Day one pays 5 gems. Afterwards SignIn_Counts reads 0 and the lobby badge is gone.
        game.Host.Press("SevenDays/List/1/btn_On");
        Assert.Equal(5, (double)GameVariables.gameSave.Diamond);
        Assert.Equal(0, GameVariables.SignIn_Counts);
        Assert.DoesNotContain("Tip", game.Show("btn_Quest"));

        game.Host.Press("SevenDays/List/1/btn_On");     // the same day again: the server refuses
        Assert.Contains("\"Something went wrong.", game.Show());
        Assert.Equal(5, (double)GameVariables.gameSave.Diamond);
        game.Host.Press("btn_No");
        game.Host.Press("btn_Quest");
        Assert.DoesNotContain("Tip", game.Show("btn_SignIn"));
        game.Host.Press("btn_SignIn");
        // Reopening shows a one-day streak, with day 1 drawn as cleared and no sign-in button.
        Assert.Contains("\"Signed in 1 days in a row\"", game.Show());
        Assert.Contains("<sign_A_clear>", game.Show("SevenDays/List/1"));
        Assert.DoesNotContain("btn_On", game.Show("SevenDays/List/1"));
    }

    [Fact]
    public void TierFollowsTheRollAndSetsGoalAndRewardAndGemTiersPayGems()
    {
        using var game = Board();
        // GenerateQuest is private. The test reseeds Unity's random state with the same seed
        // before reading the roll and before generating, relying on the generator's first draw
        // being that same Range(0, 100) roll.
        MethodInfo generate = typeof(Quests).GetMethod("GenerateQuest", BindingFlags.NonPublic | BindingFlags.Instance);
        double level = GameVariables.LevelInfos[Utilities.CurrentLevel() - 1].condition;
        var rolls = new HashSet<int>();
        Quest gemQuest = null;
        for (int seed = 0; seed < 3000; seed++)
        {
            UnityEngine.Random.InitState(seed);
            int rate = UnityEngine.Random.Range(0, 100);
            UnityEngine.Random.InitState(seed);
            Quest q = (Quest)generate.Invoke(Game.Root<Quests>(), null);
            rolls.Add(rate);
            // Tier comes from the roll: above 40 gives 1, 11 to 40 gives 2, 1 to 10 gives 3, and 0
            // gives 4. For example, a roll of 10 gives tier 3.
            int tier = rate > 40 ? 1 : rate > 10 ? 2 : rate > 0 ? 3 : 4;
            // Goals are 5, 20, 50 or 100 by tier, and for ids 4 and 5 the goal is also scaled by
            // level / 100. Tiers 1 and 2 reward 1% and 5% of the stage condition, while tiers 3
            // and 4 reward 10 and 30.
            double goal = new[] { 5, 20, 50, 100 }[tier - 1] * (q.id == 4 || q.id == 5 ? level / 100 : 1);
            double reward = new[] { level * .01, level * .05, 10, 30 }[tier - 1];
            Assert.Equal((tier, goal, reward, 0d), (q.questLevel, q.destEXP, q.rewards, q.currentEXP));
            // A tier-3 quest with an id above 5 is kept for the gem-payout check below.
            if (tier == 3 && q.id > 5) gemQuest = q;
        }
        // The roll set must include both sides of every tier boundary.
        Assert.Superset(new HashSet<int> { 0, 1, 10, 11, 40, 41 }, rolls);

        // The kept quest is placed in slot 0 and finished. Claiming it shows the Gem_1 icon and
        // pays 10 gems.
        Quests[0] = gemQuest;
        Manager.ReportQuest(gemQuest.id, gemQuest.destEXP);
        Reopen(game);
        Assert.Contains("Icon <Gem_1>", game.Show("1/Normal"));
        game.Host.Press("1/Normal/btn_GetReward");
        Assert.Contains("\"You got 10 gems!\"", game.Show());
        Assert.Equal(10, (double)GameVariables.gameSave.Diamond);
        game.Host.Press("btn_No");
    }

    [Fact]
    public void ChangeFeeRisesByAGemEachChangeAndTheNextDayMakesChangesFreeAgain()
    {
        using var game = Board();
        GameVariables.gameSave.Diamond = 10;
        // The first three changes are free, the fourth costs 1 and the fifth costs 2, so 10 gems
        // become 7 and the next fee reads 3.
        for (int i = 0; i < 5; i++) { game.Host.Press("3/Normal/btn_Change"); game.Host.Press("btn_Yes"); }
        Assert.Equal(10 - 1 - 2, (double)GameVariables.gameSave.Diamond);
        Assert.Contains("Value \"3\"", game.Show("3/Normal/btn_Change"));

        GameVariables.gameSave.dailyTime -= 24 * 3600;     // the save last reset yesterday
        // Going home and back makes the lobby run its daily reset, so questGemCounts returns to 0
        // and changes are free again.
        game.Host.Press("btn_home");
        Board(game);
        Assert.Equal(0, GameVariables.gameSave.questGemCounts);
        Assert.Contains("Value \"Free\"", game.Show("3/Normal/btn_Change"));
    }

    [Fact]
    public void SignInPaysTheStagesCoinsOnDaysTwoToSixAndGemsOnDaySevenThenShowsThirtyDays()
    {
        using var game = Game.Lobby();
        for (int day = 1; day <= 7; day++)
        {
            JalreTo.StandIn.ClockOffset = TimeSpan.FromDays(day - 1);
            double coins = GameVariables.gameSave.Currency, gems = GameVariables.gameSave.Diamond;
            game.Host.Press("btn_Quest");
            game.Host.Press("btn_SignIn");
            string cell = game.Show("SevenDays/List/" + day);
            Assert.Contains("btn_On", cell);
            double stage = GameVariables.LevelInfos[Utilities.CurrentLevel() - 1].condition;
            // Days 2 to 6 show and pay the stage's condition in coins. Day 1 pays 5 gems and day 7
            // pays 100 gems.
            if (day > 1 && day < 7) Assert.Contains("Value \"" + Utilities.CurrencyType(stage) + "\"", cell);
            game.Host.Press("SevenDays/List/" + day + "/btn_On");
            Assert.Equal(day == 1 ? 5 : day == 7 ? 100 : 0, GameVariables.gameSave.Diamond - gems);
            Assert.Equal(day == 1 || day == 7 ? 0 : stage, GameVariables.gameSave.Currency - coins);
            game.Host.Press("signIn_Transform/btn_Exit");
        }
        game.Host.Press("btn_Quest");
        game.Host.Press("btn_SignIn");
        string screen = game.Show();
        Assert.Contains("\"Signed in 7 days in a row\"", screen);
        // After seven days the screen switches to the ThirtyDays layout, with day 7 drawn as
        // cleared.
        Assert.Contains("ThirtyDays", screen);
        Assert.DoesNotContain("SevenDays", screen);
        Assert.Contains("<sign_A_clear>", game.Show("ThirtyDays/List/7"));
    }
}
