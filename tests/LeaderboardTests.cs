using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
    /// <summary>Boots to the lobby with the other users the server knows (its users.json).</summary>
    static Game Lobby(params object[] users)
    {
        // The users are serialised as the server's users.json, which the boot reads.
        return Game.Lobby(Game.NewData("users.json", JsonConvert.SerializeObject(users)));
    }

    static Transform Row(int rank) { return Game.Root<Leaderboard>().leaderboardListParent_Transform.GetChild(rank - 1); }
    static Texture2D Picture(int rank) { return Row(rank).Find("Profile").GetComponent<SpriteRenderer>().sprite.texture; }

    [Fact]
    public void CoinLeaderboardShowsTheTopHundredWithMedalsFlagsPhotosAndYourOwnLine()
    {
        // Coins rise by 100 per user, so User120 leads with 12,000. Only User120 has a flag and a
        // photo.
        using var game = Lobby(Enumerable.Range(1, 120).Select(i => (object)new
            { uid = "u" + i, name = "User" + i, coin = 100 * i, country = i == 120 ? "tw" : "xx", imageURL = i == 120 ? Game.Photo : null }).ToArray());
        game.Host.Press("btn_Leaderboard");
        Assert.Equal(Scene.Leaderboard, GameVariables.CurrentScene);
        // 120 users are known, but only the top 100 are listed.
        Assert.Equal(100, Game.Root<Leaderboard>().leaderboardListParent_Transform.childCount);
        string first = game.Show("List/1"), fourth = game.Show("List/4");
        Assert.Contains("Name \"User120\"", first);
        Assert.Contains("Value \"12,000\"", first);
        Assert.Contains("Icon <Rank_Gold>", first);
        Assert.Contains("Country <tw>", first);
        Assert.Contains("Background <Rank_Buttom_Gold>", first);
        // The top three show a medal in place of a rank number.
        Assert.DoesNotContain("Rank \"", first);
        Assert.Contains("Icon <Rank_Silver>", game.Show("List/2"));
        Assert.Contains("Icon <Rank_Bronze>", game.Show("List/3"));
        Assert.Contains("Rank \"4\"", fourth);
        Assert.Contains("Country <default>", fourth);
        Assert.Contains("Background <Rank_Buttom_Black>", fourth);
        Assert.DoesNotContain("Icon <Rank_", fourth);
        // A loaded photo is 129 pixels wide. Rows without one keep Manager.Original_Texture.
        Assert.Equal(129, Picture(1).width);
        Assert.Same(Manager.Original_Texture, Picture(2));
        string self = game.Show("SelfStat");
        Assert.Contains("Name \"Player\"", self);
        // The player's 10,000 coins are beaten by User101 to User120, and tied with User100, which
        // is placed first. That leaves 21 lines above the player, so the rank is 22.
        Assert.Contains("Rank \"22\"", self);
        Assert.Contains("Value \"10,000\"", self);
    }

    [Fact]
    public void TotalLevelTabRanksByLevelWithYourRowInRedAndCoinTabSwitchesBack()
    {
        // The player's total level is the sum of its eight buildings' levels: 8.
        using var game = Lobby(new { uid = "a", name = "Ann", coin = 20000, totalLevel = 20 },
                               new { uid = "b", name = "Bob", coin = 90000, totalLevel = 3 });
        game.Host.Press("btn_Leaderboard");
        game.Host.Press("btn_All_Level");
        Assert.Contains("btn_All_Level <btn_All_Level_Press>", game.Show());
        Assert.Contains("Name \"Ann\"", game.Show("List/1"));
        string mine = game.Show("List/2");
        Assert.Contains("Name \"Player\"", mine);
        Assert.Contains("Value \"8\"", mine);
        Assert.Contains("Background <Rank_Buttom_Red>", mine);
        Assert.Contains("s_Icon <Rank_icon>", mine);
        // By level, Ann (20) ranks above the player (8), and the player above Bob (3). By coins,
        // Bob (90000) and Ann (20000) both rank above the player (10000), so the player is third.
        Assert.Contains("Rank \"2\"", game.Show("SelfStat"));
        game.Host.Press("btn_Coin");
        Assert.Contains("btn_Coin <btn_Coin_Press>", game.Show());
        Assert.Contains("Name \"Bob\"", game.Show("List/1"));
        Assert.Contains("s_Icon <s_coin_1>", game.Show("List/1"));
        Assert.Contains("Rank \"3\"", game.Show("SelfStat"));
    }

    [Fact]
    public void OpponentQuickInfoClosesOnATapElsewhereAndOpensTheFullDetails()
    {
        using var game = Lobby(new { uid = "a", name = "Ann", coin = 50000, totalLevel = 12, playCount = 20, winCount = 7, headFrame = "2_3" },
                               new { uid = "b", name = "Bob", coin = 30000, totalLevel = 4 });
        game.Host.Press("btn_Leaderboard");
        Leaderboard lb = Game.Root<Leaderboard>();
        game.Host.Press("2/btn_Opponent");
        // Bob has no play count, so the win rate shows 0 %.
        Assert.Contains("WinRate \"0 % Win Rate\"", game.Show("opponent_Obj"));
        // A tap on the info panel itself keeps it open. The tap on the level tab only closes the
        // panel and leaves the page on Coin.
        game.Host.Tap("Leaderboard_Info");
        Assert.True(lb.opponent_Obj.activeSelf);
        game.Host.Tap("btn_All_Level");
        Assert.False(lb.opponent_Obj.activeSelf);
        Assert.Equal(Page.Coin, Leaderboard.Leaderboard_Page);

        game.Host.Press("1/btn_Opponent");
        string info = game.Show("opponent_Obj");
        Assert.Contains("Name \"Ann\"", info);
        Assert.Contains("Level \"12\"", info);
        // 7 wins out of 20 plays is 35 %, and 20 - 7 gives the 13 losses shown below.
        Assert.Contains("WinRate \"35 % Win Rate\"", info);
        // A head frame set for Ann turns on the front frame over her picture.
        Assert.True(lb.opponent_Sprite.transform.Find("front_Frame").gameObject.activeSelf);
        game.Host.Press("opponent_Transform/btn_Opponent");
        Assert.Equal(Scene.Opponent, GameVariables.CurrentScene);
        string details = game.Show();
        foreach (string line in new[] { "\"Ann\"", "\"7 Wins\"", "\"13 Losses\"", "\"0 Draws\"", "\"35 % Win Rate\"", "\"50,000\"", "\"12\"" })
            Assert.Contains(line, details);
        game.Host.Press("btn_Exit");
        Assert.Equal(Scene.Leaderboard, GameVariables.CurrentScene);
        Assert.False(lb.opponent_Obj.activeSelf);
    }

    [Fact]
    public void WithoutNetworkTheLeaderboardErrorLeadsBackToTheLobby()
    {
        using var game = Game.Lobby();
        game.Host.Network(false);
        game.Host.Press("btn_Leaderboard");
        Assert.Contains("Text \"The leaderboard is not available right\\nnow.\"", game.Show());
        game.Host.Press("btn_No");
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
        Assert.False(Game.Root<Leaderboard>().leaderboard_Obj.activeSelf);
    }

    [Fact]
    public void PhotosLoadOnlyForRowsOnScreenAndOnlyThoseRowsTakeTaps()
    {
        using var game = Lobby(Enumerable.Range(1, 10).Select(i => (object)new { uid = "u" + i, name = "User" + i, coin = 100 * i, imageURL = Game.Photo }).ToArray());
        game.Host.Press("btn_Leaderboard");
        Assert.Equal(129, Picture(4).width);
        Assert.Same(Manager.Original_Texture, Picture(8));
        // Rows off screen have their tap collider turned off.
        Assert.False(Row(8).Find("btn_Opponent").GetComponent<BoxCollider>().enabled);
        game.Host.Drag("Leaderboard", 0, 6.4f);                     // rows 5 to 9 come on screen at once; four load at a time
        Assert.Equal(129, Picture(8).width);
        Assert.All(Enumerable.Range(5, 5), r => Assert.NotSame(Manager.Original_Texture, Picture(r)));
        Assert.True(Row(8).Find("btn_Opponent").GetComponent<BoxCollider>().enabled);
        // After the drag, row 1 is off screen and stops taking taps.
        Assert.False(Row(1).Find("btn_Opponent").GetComponent<BoxCollider>().enabled);
    }
}
