// Stand-in for the maker's game-server SDK (JalreToGamble): the calls and data types the game uses.
// The server itself is the plain bookkeeping in Server.cs. Every call answers `bool isSuccess` once,
// on the next frame; the int[] error-code lists are accepted and not used.
using System;
using UnityEngine;

public static partial class JalreToGamble
{
    /// The game's side of the SDK's pop-up relay (Manager implements it).
    public interface IBehavior
    {
        void PopupMessage(string message, string[] buttons, GameObject listener, string callBack);
    }

    public enum Trade { GainGold, GainGem, RemoveAlliance, UpgradeAlliance, UpgradeBuilding, UpgradeBuildingImmediately }

    public class TradeInfo
    {
        public bool isDone;
        public double gainGoldValue;
        public double gainGemValue;
        /// The JSON the game sent with the paid call.
        public string userData = "{}";
    }

    public class AllianceData
    {
        public string uid, name, avatarFrame, avatarURL;
        public int friendshipLevel, friendshipCost, totalLevel;
    }

    public class BuildingData
    {
        public int currentLevel, maxLevel, secondLevel;
        public double currentEffect, nextEffect, secondEffect;
        public double upgradeCost, upgradeSecondCost, upgradeTime, upgradeSecondTime;
        public double immediateUpgradeCost, immediateUpgradeSecondCost;
        public double upgradeRemainTime;
        public bool isUpgrading;
    }

    public class Friend { public string name, imageURL, headFrame; }

    public class Ranking
    {
        public class Data
        {
            public string name, imageURL, headFrame, country;
            public double value, coin;
            public int playCount, winCount, totalLevel;
        }
        public Data[] rankingDatas = new Data[0];
        /// 1-based; 0 when the player is not ranked.
        public int myRanking;
        public double myValue;
    }

    // ---- sign-in (local: always succeeds) ----
    public static void Login(IBehavior behavior, GameObject target, string callback)
    {
        JalreTo.Answer(target, callback, true);
    }

    // ---- alliances ----
    public static void QueryAllianceInfo(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => null);
    }
    public static void QueryAllianceRecommend(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => { Recommend(); return null; });
    }
    public static void InviteAlliance(IBehavior b, GameObject target, string callback, string uid, int[] codes)
    {
        Call(target, callback, () => Invite(uid));
    }
    public static void RespondAlliance(IBehavior b, GameObject target, string callback, string uid, bool accept, int[] codes)
    {
        Call(target, callback, () => Respond(uid, accept));
    }
    public static void UpgradeAlliance(IBehavior b, GameObject target, string callback, string uid, string userData, int[] codes)
    {
        Paid(target, callback, Trade.UpgradeAlliance, uid, userData, t => UpgradeAlly(uid));
    }
    public static void RemoveAlliance(IBehavior b, GameObject target, string callback, string uid, string userData, int[] codes)
    {
        Paid(target, callback, Trade.RemoveAlliance, uid, userData, t => RemoveAlly(uid));
    }
    public static void GainGold(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Paid(target, callback, Trade.GainGold, string.Empty, "{}", Gain);
    }
    public static void GainGem(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Paid(target, callback, Trade.GainGem, string.Empty, "{}", Gain);
    }
    public static void AccomplishTrade(IBehavior b, GameObject target, string callback, Trade type, string key, int[] codes)
    {
        Accomplish(target, callback, type, key);
    }

    public static bool HasUnaccomplishedTrade(Trade type, string key) { return FindTrade(type, key) != null; }
    public static TradeInfo GetLatestAccomplishedTrade() { return latestTrade; }
    public static AllianceData[] GetInviteMeAlliance() { return Alliances(S.InvitesMe); }
    public static AllianceData[] GetMyAlliance() { return Alliances(S.Allies.Keys); }
    public static AllianceData[] GetRecommendAlliance() { return recommended; }
    public static int GetMaxAllianceCount() { return (int)Effect("alliance", S.Level("alliance")); }
    public static int GetMaxAllianceFriendshipLevel() { return MaxFriendship; }
    public static double GetReceivableCoolDown() { return Cooldown(S.ChestAt); }
    public static double TreasureCooldown { get { return GetReceivableCoolDown(); } }
    public static double GetReceivableGold() { return Stored(S.ChestAt, GetGoldBoxMax()); }
    public static double GetReceivableGem() { return Stored(S.ChestAt, GetGemBoxMax()); }
    public static double GetGoldBoxMax() { return Effect("gold_box", S.Level("gold_box")); }
    public static double GetGemBoxMax() { return Effect("gem_box", S.Level("gem_box")); }
    public static double GetGainedGold() { return S.GainedGold; }
    public static double GetGainedGem() { return S.GainedGem; }

    // ---- buildings ----
    public static void QueryBuildingInfo(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => null);
    }
    public static void UpgradeBuilding(IBehavior b, GameObject target, string callback, string name, string vip, string userData, int[] codes)
    {
        Paid(target, callback, Trade.UpgradeBuilding, name, userData, t => StartUpgrade(name, vip == "vip"));
    }
    public static void UpgradeBuildingImmediately(IBehavior b, GameObject target, string callback, string name, string userData, int[] codes)
    {
        Paid(target, callback, Trade.UpgradeBuildingImmediately, name, userData, t => FinishUpgrade(name, true));
    }
    public static void ApplyBuilding(IBehavior b, GameObject target, string callback, string name, int[] codes)
    {
        Call(target, callback, () => FinishUpgrade(name, false));
    }
    public static BuildingData GetBuildingData(string name) { return Building(name); }

    // ---- rankings and opponents ----
    public static void QueryGambleRanking(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => { rankingCoin = Rank(u => u.coin); rankingTotalLevel = Rank(u => u.totalLevel); return null; });
    }
    public static Ranking RankingCoin { get { return rankingCoin; } }
    public static Ranking RankingTotalLevel { get { return rankingTotalLevel; } }
    public static void QueryRandomUser(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => { PickRandomUsers(); return null; });
    }
    public static Friend[] GetRandomUsers { get { return randomUsers; } }
    /// Synchronous: a finished game ("win" with the amount won, "lose" with the amount lost).
    public static void ReportResult(string result, double amount) { Result(result, amount); }

    // ---- daily sign-in ----
    public static void QueryGambleSignIn(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => null);
    }
    public static void GambleSignIn(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, SignInNow);
    }
    public static int SignInContinuous { get { return SignInDay(); } }
    public static bool IsSignInToday { get { return S.LastSignIn == Now.Date; } }

    // ---- events ----
    public static void QueryAllEventInfo(IBehavior b, GameObject target, string callback, int[] codes, bool isDev)
    {
        Call(target, callback, () => { event01Ranking = EventRank(E1); event02Ranking = EventRank(E2); return null; });
    }
    public static void QueryEvent01Info(IBehavior b, GameObject target, string callback, int[] codes, bool isDev)
    {
        Call(target, callback, () => { event01Ranking = EventRank(E1); return null; });
    }
    public static void QueryEvent02Info(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => { event02Ranking = EventRank(E2); return null; });
    }
    public static void JoinEvent01(IBehavior b, GameObject target, string callback, int[] codes, bool isDev)
    {
        Call(target, callback, () => Join(E1));
    }
    public static void JoinEvent02(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => Join(E2));
    }
    public static void CompleteEvent01(IBehavior b, GameObject target, string callback, int[] codes, bool isDev)
    {
        Call(target, callback, () => Complete(E1, null));
    }
    public static void CompleteEvent02(string result, IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, () => Complete(E2, result));
    }
    public static void ReceiveEvent02(IBehavior b, GameObject target, string callback, int[] codes)
    {
        Call(target, callback, ReceiveReward);
    }
    public static int GetEvent01StartRemain() { return StartRemain(E1); }
    public static int GetEvent01EndRemain() { return EndRemain(E1); }
    public static int GetEvent02StartRemain() { return StartRemain(E2); }
    public static int GetEvent02EndRemain() { return EndRemain(E2); }
    /// "started" (running, not joined), "joined" (running, joined) or "closed".
    public static string GetEvent01State() { return EventState(E1); }
    public static string GetEvent02State() { return EventState(E2); }
    public static Ranking GetEvent01Ranking() { return event01Ranking; }
    public static Ranking GetEvent02Ranking() { return event02Ranking; }
    public static int GetEvent01BonusGem() { return lastBonus; }
    public static int GetEvent02RewardGem() { return RewardGem(); }
    public static bool IsEvent02RewardReceived() { return RewardReceived(); }
}
