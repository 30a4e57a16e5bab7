/*
 * Checks the shop's pages, packs, coin exchange and avatar frames by pressing through the lobby
 * and reading the shop's objects, the save and the popups. Text, Popup, Gems, Coins and Label are
 * used from ScreenTests, and JalreTo.StandIn sets whether a store purchase is paid and logs what
 * reaches the store. Unpaid, failed and offline purchases must leave gems and flags unchanged.
 * Paid ones set gems, ad removal, purchase times and VIP, and the bonus falls from double to 1.2
 * to none as purchases go on.
 */
using System;
using UnityEngine;
using Xunit;

public class ShopTests : ScreenTests
{
    static Purchase Shop { get { return Game.Root<Purchase>(); } }
    /// <summary>
    /// Reads the sprite name on a frame's purchase button, which shows locked, equip or current.
    /// </summary>
    static string FrameButton(string id) { return Shop.avatarFrameParent_Transform.Find(id + "/btn_Purchase/Text").GetComponent<tk2dSprite>().CurrentSprite.name; }

    [Fact]
    public void ShopOpensEachPageAndHidesThePageLeft()
    {
        using var game = Game.Lobby();
        Assert.True(game.Host.Press("btn_Purchase"));
        Assert.Contains("btn_AvatarFrame [button]", game.Show());
        Assert.True(game.Host.Press("main_Transform/btn_Diamond"));
        Assert.True(Shop.diamond_Obj.activeSelf);
        Assert.False(Shop.main_Obj.activeSelf);
        Assert.Contains("Diamond \"1,300\"", game.Show());
        Assert.True(game.Host.Press("Currency_Anchor/btn_Coin"));
        Assert.True(Shop.coin_Obj.activeSelf);
        Assert.False(Shop.diamond_Obj.activeSelf);
        Assert.True(game.Host.Press("Currency_Anchor/btn_Purchase"));
        Assert.True(game.Host.Press("main_Transform/btn_AvatarFrame"));
        Assert.True(Shop.avatarFrame_Obj.activeSelf);
        Assert.False(Shop.main_Obj.activeSelf);
        Assert.False(Shop.coin_Obj.activeSelf);
        // The frame page holds 60 frames, one child each under the frame parent.
        Assert.Equal(60, Shop.avatarFrameParent_Transform.childCount);
        Assert.Contains("Price \"2000\"", game.Show());
        // Leaving the page frees the frames' own textures; coming back loads them again.
        Texture2D frame = Shop.avatarFrameParent_Transform.Find("1_1/Profile/front_Frame").GetComponent<SpriteRenderer>().sprite.texture;
        Assert.True(game.Host.Press("Currency_Anchor/btn_Purchase"));
        // Unity's == treats a destroyed texture as null, so this shows that leaving the page freed
        // it.
        Assert.True(frame == null);
        Assert.True(game.Host.Press("main_Transform/btn_AvatarFrame"));
        Assert.True(Shop.avatarFrameParent_Transform.Find("1_1/Profile/front_Frame").GetComponent<SpriteRenderer>().sprite.texture != null);
    }

    [Fact]
    public void UnpaidPacksGrantNothingVipStaysOffTheOfferWallOpensAndOfflineFails()
    {
        using var game = Game.Lobby();
        game.Host.Press("btn_Diamond");
        Assert.True(game.Host.Press("2/btn_Buy"));
        Assert.Equal(Text("TEXT_NOTICE_PURCHASECANCELLED"), Popup());
        Assert.Equal(0, Gems);
        // A cancelled diamond purchase leaves buyTime at 99 and ad removal at zero.
        Assert.Equal(99L, (long)GameVariables.gameSave.buyTime);
        Assert.Equal(0L, (long)GameVariables.gameSave.removeAds);
        game.Host.Press("btn_No");
        Assert.True(game.Host.Press("1/btn_Buy"));
        Assert.Equal(Text("TEXT_NOTICE_PURCHASECANCELLED"), Popup());
        Assert.False(GameVariables.IsVIP);
        Assert.Equal(0L, (long)GameVariables.gameSave.vipExpirationDate);
        // The VIP marker on the first pack stays while the player is not VIP.
        Assert.True(Shop.diamond_Transforms[0].Find("VIP").gameObject.activeSelf);
        game.Host.Press("btn_No");
        Assert.True(game.Host.Press("6/btn_Buy"));
        // Pack 6 opens the offer wall instead of a store purchase, so no gems arrive.
        Assert.Contains("offer wall", JalreTo.StandIn.Log);
        Assert.Equal(0, Gems);
        game.Host.Network(false);
        Assert.True(game.Host.Press("3/btn_Buy"));
        Assert.Equal(Text("TEXT_NOTICE_PURCHASEFAILED"), Popup());
        // Offline, the purchase fails before any gem bag request is logged.
        Assert.DoesNotContain(JalreTo.StandIn.Log, l => l.Contains("gem.bag"));
    }

    [Fact]
    public void GemsExchangeForCoinsAtTheStageRateAndAreSavedAndTheRateStopsAtTheLastStage()
    {
        using var game = Game.Lobby();
        Utilities.UpdateGem(1000);
        game.Host.Press("btn_Coin");
        // The second coin pack gives 37,200 coins for 600 gems at stage 1.
        Assert.Equal("37,200", Label(Shop.coin_Transforms[1], "Coin"));
        Assert.True(game.Host.Press("2/btn_Exchange"));
        Assert.Equal("Exchange 600 gems for 37,200 coins?", Popup());
        Assert.True(game.Host.Press("btn_Yes"));
        // The starting 10,000 coins plus 37,200, with 1,000 - 600 = 400 gems left.
        Assert.Equal(47200, Coins);
        Assert.Equal(400, Gems);
        Assert.True(game.Host.Press("3/btn_Exchange"));
        // The third pack costs more than the 400 gems left, so it shows the gem error.
        Assert.Equal(Text("TEXT_ERROR_DIAMOND"), Popup());
        game.Host.Press("btn_No");
        // After a restart the coins and gems are still there, so the exchange was saved.
        using var again = game.Restart();
        Assert.Equal(47200, Coins);
        Assert.Equal(400, Gems);
        LevelInfo[] levels = GameVariables.LevelInfos;
        GameVariables.gameSave.Currency = levels[levels.Length - 1].condition;
        again.Host.Press("btn_Coin");
        // At the last stage's coin condition the rate stops rising, and the fifth pack shows the
        // condition / 200 x 12,500.
        Assert.Equal(Utilities.CurrencyType(levels[levels.Length - 1].condition / 200d * 12500), Label(Shop.coin_Transforms[4], "Coin"));
    }

    [Fact]
    public void AvatarFramesAreBoughtWithGemsEquippedAndRefusedWhenShortOrBelowTheLevel()
    {
        using var game = Game.Lobby();
        Utilities.UpdateGem(250);
        game.Host.Press("btn_Purchase");
        game.Host.Press("btn_AvatarFrame");
        Transform front = Manager.Profile_Sprite.transform.Find("front_Frame");
        Assert.False(front.gameObject.activeSelf);
        // Frame 1_1 cannot be pressed until two swipes bring its page into view; page 3 then shows
        // yellow.
        Assert.False(game.Host.Press("1_1/btn_Purchase"));
        game.Host.Drag("swipe_Control", 12, 0);
        game.Host.Drag("swipe_Control", 24, 0);
        Assert.Equal("Slide_yellow", Shop.page_Transform.Find("3").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.True(game.Host.Press("1_1/btn_Purchase"));
        // The frame costs 100 gems, so 250 gems leave 150.
        Assert.Equal("Buy this frame for 100 gems?", Popup());
        Assert.True(game.Host.Press("btn_Yes"));
        Assert.Equal(150, Gems);
        Assert.Equal("1_1", GameVariables.gameSave.CurrentAvatarFrame);
        // Frame 1_1 is entry 10 of the save's frame list.
        Assert.True(GameVariables.gameSave.avatarFrames[10].unlocked);
        Assert.Equal("current_EN_US", FrameButton("1_1"));
        Assert.True(front.gameObject.activeSelf);
        // Buying equips the frame at once: the profile's front frame shows in the first silver
        // color.
        Assert.Equal(GameVariables.SilverColor[0], front.GetComponent<SpriteRenderer>().color);
        game.Host.Press("1_2/btn_Purchase");
        // Buying 1_2 equips it and costs another 100 gems, so 1_1 goes back to equip.
        game.Host.Press("btn_Yes");
        Assert.Equal("equip_EN_US", FrameButton("1_1"));
        Assert.True(game.Host.Press("1_1/btn_Purchase"));
        // Equipping a frame already owned costs nothing, so the gems stay at 50.
        Assert.Equal(50, Gems);
        Assert.Equal("1_1", GameVariables.gameSave.CurrentAvatarFrame);
        Assert.Equal("current_EN_US", FrameButton("1_1"));
        Assert.Equal("equip_EN_US", FrameButton("1_2"));
        Assert.True(game.Host.Press("1_3/btn_Purchase"));
        // 50 gems are too few for 1_3, so the gem error shows.
        Assert.Equal(Text("TEXT_ERROR_DIAMOND"), Popup());
        game.Host.Press("btn_No");
        Assert.Equal("locked_EN_US", FrameButton("2_1"));
        // Frame 2_1 is above the player's level: its button shows locked, cannot be pressed, and
        // entry 15 stays locked.
        Assert.False(game.Host.Press("2_1/btn_Purchase"));
        Assert.False(GameVariables.gameSave.avatarFrames[15].unlocked);
        Assert.Equal(50, Gems);
    }

    [Fact]
    public void PaidPackGrantsDoubleGemsRemovesAdsAndTheLobbyOffersTheSamePack()
    {
        using var game = Game.Lobby();
        JalreTo.StandIn.Paid = true;
        game.Host.Press("btn_Diamond");
        Assert.True(game.Host.Press("2/btn_Buy"));
        // The paid pack gives 1,300 gems, its amount doubled because nothing was bought before.
        Assert.Equal("Purchase complete! You got 1,300 gems.", Popup());
        Assert.Equal(1300, Gems);
        // A paid pack sets ad removal to -99 and the bonus window to end at the next midnight.
        Assert.Equal(-99L, (long)GameVariables.gameSave.removeAds);
        Assert.Equal(Utilities.GetTimestamp(DateTime.Today.AddDays(1)), (long)GameVariables.gameSave.buyTime);
        game.Host.Press("btn_No");
        // The lobby's message has the same shape a store callback would send and brings up the
        // discount offer.
        game.Host.Send("Menu", "OnMessageCallBack", "offer,Buy,Later,purchaseDiscount");
        Assert.Equal("Welcome back! Buy 650 gems.", Popup());
        Assert.True(game.Host.Press("btn_Yes"));
        // The offer is the same pack without the doubling: 650 gems, for 1,950 in all.
        Assert.Equal("Purchase complete! You got 650 gems.", Popup());
        Assert.Equal(1950, Gems);
        // lastPurchase records the pack index, 1 for the second pack.
        Assert.Equal(1, GameVariables.gameSave.lastPurchase);
    }

    [Fact]
    public void PaidVipFromTheGemChestMakesThePlayerVip()
    {
        using var game = Game.Lobby();
        JalreTo.StandIn.Paid = true;
        game.Host.Press("btn_Alliance");
        game.Host.Press("btn_Storage");
        Assert.True(game.Host.Press("VIP/btn_Open"));
        Assert.Equal(Text("TEXT_NOTICE_VIP_SUCCESS"), Popup());
        Assert.True(GameVariables.IsVIP);
        Assert.Equal(400, Gems);
        // VIP lasts 30 days from today's midnight and gives 400 gems, and the VIP marker on the
        // first pack is hidden.
        Assert.Equal(Utilities.GetTimestamp(DateTime.Today.AddDays(30)), (long)GameVariables.gameSave.vipExpirationDate);
        Assert.False(Shop.diamond_Transforms[0].Find("VIP").gameObject.activeSelf);
    }

    [Fact]
    public void PackBonusIsDoubleNeverBoughtTimesOnePointTwoFirstOfTheDayElseNone()
    {
        using var game = Game.Lobby();
        JalreTo.StandIn.Paid = true;
        game.Host.Press("btn_Diamond");
        // Never bought: the fifth pack shows double, 2 x 20,375 = 40,750.
        Assert.Equal("40,750", Label(Shop.diamond_Transforms[4], "Diamond"));
        GameVariables.BuyTime = DateTime.Now.AddMinutes(-1);
        // A buy time a minute in the past has ended, and within 0.1 seconds the save's buyTime is
        // reset to 0.
        GameVariables.gameSave.buyTime = Utilities.GetTimestamp(GameVariables.BuyTime);
        game.Host.Wait(0.1f);
        Assert.Equal(0L, (long)GameVariables.gameSave.buyTime);
        game.Host.Press("btn_Diamond");
        // The first buy of the day gives 1.2 times: 20,375 x 1.2 = 24,450.
        Assert.Equal("24,450", Label(Shop.diamond_Transforms[4], "Diamond"));
        game.Host.Press("5/btn_Buy");
        Assert.Equal(24450, Gems);
        game.Host.Press("btn_No");
        game.Host.Press("btn_Diamond");
        // After that buy no bonus is left, so the pack shows its plain 20,375.
        Assert.Equal("20,375", Label(Shop.diamond_Transforms[4], "Diamond"));
        game.Host.Press("5/btn_Buy");
        Assert.Equal(24450 + 20375, Gems);
        // The fifth pack is index 4.
        Assert.Equal(4, GameVariables.gameSave.lastPurchase);
    }
}
