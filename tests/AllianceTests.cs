using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class AllianceTests : ScreenTests
{
    // Ann is an ally at friendship 30; Bob and Cid invite the player; Dan and Eve are strangers.
    const string Users = "[{\"uid\":\"1001\",\"name\":\"Ann\",\"ally\":true,\"friendshipLevel\":30,\"totalLevel\":12}," +
        "{\"uid\":\"1002\",\"name\":\"Bob\",\"invitesMe\":true,\"totalLevel\":5},{\"uid\":\"1003\",\"name\":\"Cid\",\"invitesMe\":true}," +
        "{\"uid\":\"1004\",\"name\":\"Dan\"},{\"uid\":\"1005\",\"name\":\"Eve\"}]";
    /// <summary>
    /// Alliance is the hub's root component in the running game.
    /// </summary>
    static Alliance Hub { get { return Game.Root<Alliance>(); } }
    /// <summary>The shown row (ally, invitation or recommendation) of that player.</summary>
    static Transform Row(string name)
    {
        return Hub.alliesList_Transform.Cast<Transform>().Concat(Hub.addList_Transform.Cast<Transform>())
            .FirstOrDefault(r => Label(r, "Backgrounds/Name/Text") == name);
    }
    static bool On(Transform row, string part) { return row.Find(part).gameObject.activeSelf; }

    /// <summary>Boots with those users known to the server and the gems, then opens the alliance hub (and a page).</summary>
    static Game Open(string page, double gems = 0, string users = Users)
    {
        Game game = Game.Lobby(Game.NewData("users.json", users));
        Utilities.UpdateGem(gems);
        Assert.True(game.Host.Press("btn_Alliance"));
        if (page != null) Assert.True(game.Host.Press(page));
        return game;
    }

    [Fact]
    public void HubShowsBadgesThenAlliesAndInvitationsToThePlayer()
    {
        using var game = Open(null);
        // Badge 2 counts the invitations from Bob and Cid. The storage badge shows "!" instead of
        // a number.
        Assert.Equal("2", Label(Hub.alliesIcon_Transform, "Number"));
        Assert.Equal("!", Label(Hub.storageIcon_Transform, "Number"));
        game.Host.Press("btn_Allies");
        // Only Ann is an ally, so the count is 1.
        Assert.Equal("1/10", Label(Hub.allies_Transform, "Total/Value"));
        Transform bob = Row("Bob"), ann = Row("Ann");
        Assert.True(On(bob, "Request") && !On(bob, "Friend"));
        Assert.Equal(Text("Alliance", "Invitation"), Label(bob, "Request/Text"));
        Assert.NotNull(Row("Cid"));
        Assert.True(On(ann, "Friend") && !On(ann, "Request"));
        Assert.Equal("30", Label(ann, "Friend/Value"));
        // This is the next upgrade's gem price. In these tests it runs 10 above the level: 30
        // costs 40 and 40 costs 50.
        Assert.Equal("40", Label(ann, "Friend/Gem/Value"));
        Assert.False(Hub.allies_Transform.Find("None").gameObject.activeSelf);
    }

    [Fact]
    public void EveryAvatarOnScreenLoadsThoughFourLoadAtATime()
    {
        // Ten allies, each with a photo, so that more rows come on screen than load at once.
        using var game = Open("btn_Allies", 0, JsonConvert.SerializeObject(Enumerable.Range(0, 10).Select(i => new { uid = "10" + i, name = "A" + i, ally = true, imageURL = Game.Photo })));
        Assert.True(game.Host.Drag("Alliance", 0, 6.9f));                 // rows 5 to 9 come on screen at once
        var shown = Hub.alliesList_Transform.Cast<Transform>().Select(r => r.Find("Profile").GetComponent<SpriteRenderer>()).Where(p => p.isVisible).ToList();
        Assert.Equal(5, shown.Count);
        // A visible avatar still holding Manager.Original_Texture would mean its photo never
        // loaded.
        Assert.All(shown, p => Assert.NotSame(Manager.Original_Texture, p.sprite.texture));
    }

    [Fact]
    public void AcceptingMakesAnAllyAndIgnoringDropsTheInvitation()
    {
        using var game = Open("btn_Allies");
        // Row 0 is Bob's invitation. Accepting it turns the row into an ally row.
        Assert.True(game.Host.Press("0/Request/Buttons/btn_Respond"));
        Assert.True(On(Row("Bob"), "Friend"));
        // Cid's is the only invitation left, so Ignore applies to it.
        Assert.True(game.Host.Press("btn_Ignore"));
        Assert.Null(Row("Cid"));
        Assert.Equal("2/10", Label(Hub.allies_Transform, "Total/Value"));
        // This checks the server's side, not the screen: Ann plus the newly accepted Bob.
        Assert.Equal(new[] { "1001", "1002" }, JalreToGamble.GetMyAlliance().Select(a => a.uid).OrderBy(u => u));
        Assert.Empty(JalreToGamble.GetInviteMeAlliance());
    }

    [Fact]
    public void InvitesFromTheListAndByTypedIdRefreshesAndSharesTheId()
    {
        using var game = Open("btn_Add");
        // The two strangers, Dan and Eve, are recommended. Allies and inviters are not.
        Assert.Equal(2, Hub.addList_Transform.childCount);
        Transform first = Hub.addList_Transform.GetChild(0);
        string other = Label(Hub.addList_Transform.GetChild(1), "Invite/uid");
        Assert.True(game.Host.Press("btn_Invite"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_INVITESUCCESS"), Toast());
        Assert.True(On(first, "Invited") && !On(first, "Invite"));
        Assert.Equal(Text("Alliance", "Sent"), Label(first, "Invited/Text"));
        Assert.True(game.Host.Press("btn_Send"));
        // With nothing typed, Send shows the input error on screen instead of sending.
        Assert.Contains("\"" + Text("Alliance", "Input_Error") + "\"", game.Host.Show());
        Assert.True(game.Host.Press("EnterID"));
        Assert.True(game.Host.Type(other));
        Assert.True(game.Host.Press("btn_Send"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_INVITESUCCESS"), Toast());
        Assert.True(game.Host.Press("btn_Refresh"));
        // Both recommendations have been invited, so a refresh lists nobody.
        Assert.Equal(0, Hub.addList_Transform.childCount);
        Assert.True(game.Host.Press("btn_Share"));
        Assert.Contains(JalreTo.StandIn.Log, l => l.StartsWith("share: ") && l.EndsWith(JalreTo.GetUID() + "."));
    }

    [Fact]
    public void FriendshipUpgradesForGemsAndAnAllyIsRemovedForTen()
    {
        using var game = Open("btn_Allies", 50);
        Assert.True(game.Host.Press("btn_Heart"));
        // The upgrade costs 40, so 50 - 40 = 10.
        Assert.Equal(10, Gems);
        Assert.Equal("40", Label(Row("Ann"), "Friend/Value"));
        Assert.Equal("50", Label(Row("Ann"), "Friend/Gem/Value"));
        Assert.True(game.Host.Press("btn_Unfriend"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_UNFRIEND").Replace("%", "Ann"), Popup());
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_UNFRIENDSUCCESS"), Popup());
        // Removal costs 10, so 10 - 10 = 0.
        Assert.Equal(0, Gems);
        Assert.Null(Row("Ann"));
        Assert.Empty(JalreToGamble.GetMyAlliance());
    }

    [Fact]
    public void ChestsOpenWhenFilledThenCoolDownWhileAlliesFillThemAndTheGemChestIsForVip()
    {
        using var game = Open("btn_Storage");
        Assert.True(game.Host.Press("VIP/btn_Open"));
        // Without payment the VIP subscription fails and the gem chest stays locked.
        Assert.Contains("subscribe com.calvinex.funbigtwo.product.vip failed", JalreTo.StandIn.Log);
        Assert.False(GameVariables.IsVIP);
        game.Host.Press("btn_No");
        JalreTo.StandIn.Paid = true;
        Assert.True(game.Host.Press("VIP/btn_Open"));
        Assert.True(GameVariables.IsVIP);
        game.Host.Press("btn_No");
        double gems = Gems;
        // As VIP, the filled gem chest pays 10 gems.
        Assert.True(game.Host.Press("VIP/btn_Open"));
        Assert.Equal(Text("Message", "TEXT_NOTICE_REWARD_DIAMOND").Replace("%", "10"), Popup());
        Assert.Equal(gems + 10, Gems);
        game.Host.Press("btn_No");
        Assert.Equal("0/10", Label(Hub.vipChest_Transform, "Text"));
        Transform open = Hub.normalChest_Transform.Find("btn_Open");
        Assert.False(open.GetComponent<BoxCollider>().enabled);
        // Just after opening, the coin chest cools down for just under four hours, and its
        // collider is off until then.
        Assert.StartsWith("03:59:", open.Find("Counter").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("0/1,000", Label(Hub.normalChest_Transform, "Text"));
        // Moving the server clock four hours ahead ends the cooldown. Meanwhile the single ally
        // has filled the chest to 400.
        JalreTo.StandIn.ClockOffset = TimeSpan.FromHours(4);
        game.Host.Wait(0.1f);
        Assert.Equal("400/1,000", Label(Hub.normalChest_Transform, "Text"));
        Assert.True(game.Host.Press("Normal/btn_Open"));
        Assert.Equal(Text("Message", "TEXT_NOTICE_REWARD_COIN").Replace("%", "400"), Popup());
        // 10,000 starting coins + 400 = 10,400.
        Assert.Equal(10400, Coins);
        Assert.Equal("cashbox_open", Hub.normalChest_Transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    [Fact]
    public void WithoutAlliesOpenedChestsStayEmpty()
    {
        using var game = Open("btn_Storage", 0, "[]");
        JalreTo.StandIn.Paid = true;
        game.Host.Press("VIP/btn_Open");
        game.Host.Press("btn_No");
        game.Host.Press("VIP/btn_Open");
        game.Host.Press("btn_No");
        JalreTo.StandIn.ClockOffset = TimeSpan.FromHours(4);
        game.Host.Wait(0.1f);
        Assert.True(game.Host.Press("Normal/btn_Open"));
        // With no allies nothing fills either chest, so both refuse to open and coins stay at the
        // starting 10,000.
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_NOTREADYCOIN"), Popup());
        game.Host.Press("btn_No");
        Assert.True(game.Host.Press("VIP/btn_Open"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_NOTREADYGEM"), Popup());
        Assert.Equal(10000, Coins);
    }

    [Fact]
    public void ShortOfGemsNeitherUpgradesNorRemoves()
    {
        using var game = Open("btn_Allies", 9);
        // 9 gems are below both the upgrade price of 40 and the removal price of 10.
        Assert.True(game.Host.Press("btn_Heart"));
        Assert.Equal(Text("Message", "TEXT_ERROR_DIAMOND"), Popup());
        game.Host.Press("btn_No");
        Assert.True(game.Host.Press("btn_Unfriend"));
        Assert.Equal(Text("Message", "TEXT_ERROR_DIAMOND"), Popup());
        Assert.Equal(9, Gems);
        Assert.Equal(30, JalreToGamble.GetMyAlliance()[0].friendshipLevel);
    }

    /// <summary>A press whose request or answer the network loses (PressAndDrop); the game's error sends
    /// the player to the lobby, and the player opens the hub's page again.</summary>
    static void PressAndDropThenReopen(Game game, string button, int frames, string page = "btn_Allies")
    {
        // In the tests below, 0 frames keeps the request from the server, while 1 lets the server
        // apply it before the answer is lost.
        PressAndDrop(game, button, frames, "TEXT_ERROR_ERROR");
        game.Host.Press("btn_Alliance");
        game.Host.Press(page);
    }

    [Fact]
    public void AnUpgradeWhoseAnswerWasLostIsSettledAsDone()
    {
        using var game = Open("btn_Allies", 100);
        PressAndDropThenReopen(game, "btn_Heart", 1);
        // The server applied the upgrade: 100 - 40 = 60, and the level is now 40.
        Assert.Equal(60, Gems);
        Assert.Equal("40", Label(Row("Ann"), "Friend/Value"));
        Assert.True(game.Host.Press("btn_Heart"));
        // The pending trade is settled as done, so no second charge is made.
        Assert.Equal(Text("Message", "TEXT_BUILDING_SYNC"), Popup());
        Assert.Equal(60, Gems);
        Assert.False(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeAlliance, "1001"));
    }

    [Fact]
    public void PaidRequestsThatNeverArrivedAreRefunded()
    {
        using var game = Open("btn_Allies", 50);
        PressAndDropThenReopen(game, "btn_Heart", 0);
        // The gems were taken locally (50 - 40 = 10) but the level never changed on the server.
        Assert.Equal(10, Gems);
        Assert.Equal("30", Label(Row("Ann"), "Friend/Value"));
        Assert.True(game.Host.Press("btn_Heart"));
        // The next press refunds the 40 for the upgrade that never arrived.
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_ERROR_UPGRADE").Replace("%", "40"), Popup());
        Assert.Equal(50, Gems);
        game.Host.Press("btn_No");
        game.Host.Press("btn_Unfriend");
        PressAndDropThenReopen(game, "btn_Yes", 0);
        // The lost removal took 10 locally: 50 - 10 = 40.
        Assert.Equal(40, Gems);
        game.Host.Press("btn_Unfriend");
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_ERROR_REMOVE").Replace("%", "10"), Popup());
        Assert.Equal(50, Gems);
        Assert.NotNull(Row("Ann"));
    }

    [Fact]
    public void PendingTradesWhoseUserDataIsABarePriceAreRefunded()
    {
        string data = Game.NewData("users.json", Users);
        // Pending trades whose UserData holds only the price are refunded at that price.
        File.WriteAllText(Path.Combine(data, "jalreto_server.json"), "{\"Trades\":[{\"Type\":\"UpgradeAlliance\",\"Key\":\"1001\",\"UserData\":\"40\"}," +
            "{\"Type\":\"RemoveAlliance\",\"Key\":\"1001\",\"UserData\":\"10\"}]}");
        using var game = Game.Lobby(data);
        game.Host.Press("btn_Alliance");
        game.Host.Press("btn_Allies");
        Assert.True(game.Host.Press("btn_Heart"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_ERROR_UPGRADE").Replace("%", "40"), Popup());
        // Starting from 0 gems, the upgrade refund gives 40.
        Assert.Equal(40, Gems);
        game.Host.Press("btn_No");
        game.Host.Press("btn_Unfriend");
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.Equal(Text("Message", "TEXT_ALLIANCE_ERROR_REMOVE").Replace("%", "10"), Popup());
        // The removal refund then gives 40 + 10 = 50.
        Assert.Equal(50, Gems);
    }

    [Fact]
    public void UpgradeButtonsOpenTheBuildingsAtTheirBuilding()
    {
        using var game = Open("btn_Storage");
        Assert.True(game.Host.Press("btn_Upgrade_Gem"));
        Assert.Equal(Scene.Building, GameVariables.CurrentScene);
        // Each upgrade button opens the Building scene scrolled to its own building's position.
        Assert.Equal(-30f, Building.StartingPosition);
        game.Host.Back();
        game.Host.Press("btn_Alliance");
        game.Host.Press("btn_Allies");
        Assert.True(game.Host.Press("btn_Upgrade_Allies"));
        Assert.Equal(Scene.Building, GameVariables.CurrentScene);
        Assert.Equal(-20f, Building.StartingPosition);
    }

    [Fact]
    public void ACollectionWhoseAnswerWasLostIsPaidOnTheNextVisit()
    {
        using var game = Open("btn_Storage");
        PressAndDropThenReopen(game, "Normal/btn_Open", 1, "btn_Storage");
        // The server opened the full chest, so the next visit pays its 1,000 coins: 10,000 +
        // 1,000.
        Assert.Equal(Text("Message", "TEXT_NOTICE_REWARD_COIN").Replace("%", "1,000"), Popup());
        Assert.Equal(11000, Coins);
        Assert.False(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.GainGold, ""));
    }

    [Fact]
    public void RefusalsShowTheServersReasonAndOfflineActionsAskForTheInternet()
    {
        using var game = Open("btn_Add");
        game.Host.Press("EnterID");
        game.Host.Type("1001");
        Assert.True(game.Host.Press("btn_Send"));
        // Ann (1001) is already an ally, so the server refuses, and its reason is shown.
        Assert.Equal(Text("Alliance", "alliance_request_send_3"), Toast());
        game.Host.Back();
        game.Host.Press("btn_Alliance");
        game.Host.Press("btn_Allies");
        // Offline, answering an invitation asks for the internet, and No leads to the menu with
        // both invitations kept.
        game.Host.Network(false);
        Assert.True(game.Host.Press("btn_Respond"));
        Assert.Equal(Text("Message", "TEXT_ERROR_INTERNET"), Popup());
        Assert.True(game.Host.Press("btn_No"));
        Assert.Equal(Scene.Menu, GameVariables.CurrentScene);
        Assert.Equal(2, JalreToGamble.GetInviteMeAlliance().Length);
    }
}
