// Stand-in for the game server behind JalreToGamble: plain bookkeeping, not a rebuilt server. Its
// state is a JSON file in the data folder (jalreto_server.json); the other users it knows are input,
// never made up: an optional <data>/users.json, an array of
//   {"uid":"1001","name":"Ann","imageURL":"file:/x.png","headFrame":"2_3","country":"tw","coin":5000,
//    "totalLevel":12,"playCount":40,"winCount":15,"event01":10,"event02":3,
//    "ally":true,"friendshipLevel":30,"invitesMe":false}
// (all but uid optional; ally/friendshipLevel/invitesMe are taken the first time a uid is seen).
// Time is JalreTo.StandIn.Now.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public static partial class JalreToGamble
{
    // ---- the one small table: numbers the game cannot supply ----
    // Per building: effect at level 1, effect added per level, then coin cost, upgrade seconds and
    // gem cost (to finish at once) of the next upgrade, each times the current level.
    static readonly Dictionary<string, double[]> BuildingTable = new Dictionary<string, double[]>
    {
        { "gold_box",      new double[] { 1000, 1000, 2000,  600, 10 } }, // coin chest capacity
        { "gem_box",       new double[] {   10,   10, 5000, 1200, 20 } }, // gem chest capacity
        { "scroll",        new double[] {   10,    5, 3000,  900, 10 } }, // EXP per game
        { "crown",         new double[] {  100,   10, 4000,  900, 15 } }, // % of the scroll's EXP
        { "badge",         new double[] {    1,    1, 5000, 1200, 15 } }, // % bonus on winnings
        { "golden_member", new double[] {   10,   10, 6000, 1200, 20 } }, // % off the commission
        { "lucky_star",    new double[] {  0.5,  0.5, 8000, 1800, 25 } }, // % chance of a good deal
        { "alliance",      new double[] {   10,    2, 3000,  900, 10 } }, // most allies
    };
    static readonly double[] OtherBuilding = { 0, 1, 3000, 900, 10 };
    const int MaxBuildingLevel = 10;
    const int MaxFriendship = 100, FriendshipStep = 10;      // an upgrade costs 10 gems per step reached
    const double ChestSeconds = 4 * 3600, AlliesToFill = 10; // chest cooldown; allies' shares that fill it in that time
    const int Event01Gems = 5;                               // per game won in the free-gem hour
    static readonly int[] Event02Gems = { 100, 50, 30, 10 }; // ranks 1, 2, 3, 4-10
    const int Event02JoinedGems = 5;                         // any other rank

    class EventDef { public string Id; public int From, To; }
    static readonly EventDef E1 = new EventDef { Id = "Event01", From = 21, To = 22 };
    static readonly EventDef E2 = new EventDef { Id = "Event02", From = 15, To = 18 };

    // ---- state ----
    class User
    {
        public string uid, name, imageURL, headFrame, country;
        public double coin, event01, event02;
        public int totalLevel, playCount, winCount, friendshipLevel;
        public bool ally, invitesMe;
    }
    class EventRecord { public bool Joined, Received; public double Value; }
    class TradeRecord { public Trade Type; public string Key, UserData; public bool Done; public double Gold, Gem; }
    class State
    {
        public string Name;
        public int PlayCount, WinCount;
        public List<string> Seen = new List<string>();
        public Dictionary<string, int> Allies = new Dictionary<string, int>();
        public List<string> InvitesMe = new List<string>(), InvitesSent = new List<string>();
        public DateTime ChestAt;
        public double GainedGold, GainedGem;
        public Dictionary<string, int> Levels = new Dictionary<string, int>();
        public Dictionary<string, DateTime> Upgrades = new Dictionary<string, DateTime>(); // end times
        public Dictionary<string, EventRecord> Events = new Dictionary<string, EventRecord>();
        public DateTime LastSignIn;
        public int SignInStreak;
        public List<TradeRecord> Trades = new List<TradeRecord>(); // sent, not yet settled

        public int Level(string name) { int l; return Levels.TryGetValue(name, out l) ? l : 1; }
    }

    static State state;
    static List<User> users = new List<User>();
    static DateTime usersStamp;
    static TradeInfo latestTrade = new TradeInfo();
    static Ranking rankingCoin = new Ranking(), rankingTotalLevel = new Ranking();
    static Ranking event01Ranking = new Ranking(), event02Ranking = new Ranking();
    static AllianceData[] recommended = new AllianceData[0];
    static Friend[] randomUsers = new Friend[0];
    static int lastBonus;
    static bool wonForEvent01;   // the last reported game, for the events' Complete calls
    static double wonForEvent02;

    static DateTime Now { get { return JalreTo.StandIn.Now; } }
    static string ServerFile { get { return JalreTo.DataFile("jalreto_server.json"); } }

    static State S
    {
        get
        {
            if (state != null) return state;
            try { if (File.Exists(ServerFile)) state = JsonConvert.DeserializeObject<State>(File.ReadAllText(ServerFile)); }
            catch (JsonException e) { JalreTo.DebugLog("[JalreTo] " + ServerFile + ": " + e.Message); }
            if (state == null) state = new State();
            ReadUsers();
            return state;
        }
    }

    static string saved;
    static void Save()
    {
        string json = JsonConvert.SerializeObject(S, Formatting.Indented);
        if (json != saved) File.WriteAllText(ServerFile, saved = json);
    }

    internal static void Forget()
    {
        state = null;
        saved = null;
        users = new List<User>();
        usersStamp = default(DateTime);
        latestTrade = new TradeInfo();
        rankingCoin = new Ranking(); rankingTotalLevel = new Ranking();
        event01Ranking = new Ranking(); event02Ranking = new Ranking();
        recommended = new AllianceData[0];
        randomUsers = new Friend[0];
        lastBonus = 0;
        wonForEvent01 = false;
        wonForEvent02 = 0;
    }

    /// Re-reads <data>/users.json when it changed; relations it lists (ally, invitesMe) are taken
    /// once per uid, after which the server's own record decides.
    static void ReadUsers()
    {
        string path = JalreTo.DataFile("users.json");
        DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : default(DateTime);
        if (stamp == usersStamp) return;
        usersStamp = stamp;
        users = new List<User>();
        if (stamp == default(DateTime)) return;
        try { users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(path)) ?? users; }
        catch (JsonException e) { JalreTo.DebugLog("[JalreTo] users.json: " + e.Message); }
        users.RemoveAll(u => u == null || string.IsNullOrEmpty(u.uid));
        foreach (User u in users.Where(u => !S.Seen.Contains(u.uid)))
        {
            S.Seen.Add(u.uid);
            if (u.ally) S.Allies[u.uid] = Math.Min(u.friendshipLevel, MaxFriendship);
            if (u.invitesMe && !u.ally) S.InvitesMe.Add(u.uid);
        }
        Save();
    }

    // ---- answering ----
    /// A server call: `work` returns null on success or the error code. With no network it fails
    /// at once; an answer that finds the network gone is lost (false).
    static void Call(GameObject target, string callback, Func<string> work)
    {
        string error = "-200";
        if (JalreTo.StandIn.Network) { ReadUsers(); error = work(); Save(); }
        Reply(target, callback, error, null);
    }

    /// A call that the game has paid for (or that pays out): its trade is recorded and settled when
    /// the answer arrives, so AccomplishTrade can tell later whether it was carried out (isDone) or
    /// must be refunded. The request reaches the server on the next frame (not done if the network
    /// is gone by then), its answer a frame later. A payout that fails leaves no trade.
    static void Paid(GameObject target, string callback, Trade type, string key, string userData, Func<TradeRecord, string> work)
    {
        var trade = new TradeRecord { Type = type, Key = key ?? string.Empty, UserData = string.IsNullOrEmpty(userData) ? "{}" : userData };
        bool payout = type == Trade.GainGold || type == Trade.GainGem;
        Engine.NextFrame(() =>
        {
            string error = "-200";
            if (JalreTo.StandIn.Network)
            {
                ReadUsers();
                error = TradePending(type, trade.Key) ? "building_upgrade_2" : work(trade);
                trade.Done = error == null;
            }
            if (!payout || error == null) S.Trades.Add(trade);
            Save();
            Reply(target, callback, error, () => S.Trades.Remove(trade));
        });
    }

    static bool TradePending(Trade type, string key)
    {
        return (type == Trade.UpgradeBuilding || type == Trade.UpgradeBuildingImmediately)
               && S.Trades.Any(t => t.Key == key && (t.Type == Trade.UpgradeBuilding || t.Type == Trade.UpgradeBuildingImmediately));
    }

    static void Reply(GameObject target, string callback, string error, Action delivered)
    {
        Engine.NextFrame(() =>
        {
            bool ok = error == null && JalreTo.StandIn.Network;
            JalreTo.serverError = ok ? string.Empty : error ?? "-200";
            if (ok && delivered != null) { delivered(); Save(); }
            JalreTo.Send(target, callback, ok);
        });
    }

    static TradeRecord FindTrade(Trade type, string key)
    {
        key = key ?? string.Empty;
        return S.Trades.FirstOrDefault(t => t.Type == type && t.Key == key);
    }

    static void Accomplish(GameObject target, string callback, Trade type, string key)
    {
        TradeRecord trade = JalreTo.StandIn.Network ? FindTrade(type, key) : null;
        string error = !JalreTo.StandIn.Network ? "-200" : trade == null ? "trade_1" : null;
        Reply(target, callback, error, () =>
        {
            S.Trades.Remove(trade);
            latestTrade = new TradeInfo { isDone = trade.Done, gainGoldValue = trade.Gold, gainGemValue = trade.Gem, userData = trade.UserData };
        });
    }

    // ---- users ----
    static User Player()
    {
        return new User { uid = JalreTo.GetUID(), name = string.IsNullOrEmpty(S.Name) ? "Player" : S.Name, headFrame = string.Empty,
            country = string.Empty, coin = HeldCoins(), playCount = S.PlayCount, winCount = S.WinCount,
            totalLevel = BuildingTable.Keys.Sum(n => S.Level(n)) };
    }

    /// The coins the game holds: its last saved game data (SetGameData) carries them as "Currency".
    static double HeldCoins()
    {
        var data = JsonConvert.DeserializeAnonymousType(JalreTo.GetGameData() ?? string.Empty, new { Currency = 0d });
        return data == null ? 0 : data.Currency;
    }

    static User FindUser(string uid) { return users.FirstOrDefault(u => u.uid == uid); }

    /// The known users other than the player.
    static IEnumerable<User> Others() { string me = JalreTo.GetUID(); return users.Where(u => u.uid != me); }

    internal static string PlayerName() { return S.Name; }

    /// 0, or -1000 when another user has the name.
    internal static int ChangeName(string name)
    {
        ReadUsers();
        if (string.IsNullOrEmpty(name)) return -100;
        if (users.Any(u => string.Equals(u.name, name, StringComparison.OrdinalIgnoreCase))) return -1000;
        S.Name = name;
        Save();
        return 0;
    }

    static void Result(string result, double amount)
    {
        if (!JalreTo.StandIn.Network) return;
        S.PlayCount++;
        wonForEvent01 = result == "win";
        wonForEvent02 = wonForEvent01 ? amount : 0;
        if (result == "win") S.WinCount++;
        Save();
    }

    static List<User> Shuffled(IEnumerable<User> list)
    {
        List<User> l = list.ToList();
        for (int i = l.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            User t = l[i]; l[i] = l[j]; l[j] = t;
        }
        return l;
    }

    /// Ten known users; with fewer known, BackgroundQuery asks again every few frames (it refills below ten).
    static void PickRandomUsers()
    {
        randomUsers = Shuffled(Others()).Take(10)
            .Select(u => new Friend { name = u.name, imageURL = u.imageURL, headFrame = u.headFrame }).ToArray();
    }

    // ---- alliances ----
    static AllianceData Ally(User u)
    {
        int level;
        S.Allies.TryGetValue(u.uid, out level);
        return new AllianceData { uid = u.uid, name = u.name, avatarFrame = u.headFrame, avatarURL = u.imageURL,
            friendshipLevel = level, friendshipCost = FriendshipStep * (level / FriendshipStep + 1), totalLevel = u.totalLevel };
    }

    static AllianceData[] Alliances(IEnumerable<string> uids)
    {
        return uids.Select(FindUser).Where(u => u != null).Select(Ally).ToArray();
    }

    static void Recommend()
    {
        recommended = Shuffled(Others().Where(u => !S.Allies.ContainsKey(u.uid) && !S.InvitesMe.Contains(u.uid)
                                                && !S.InvitesSent.Contains(u.uid))).Take(7).Select(Ally).ToArray();
    }

    static string Invite(string uid)
    {
        uid = (uid ?? string.Empty).Trim();
        if (uid == JalreTo.GetUID()) return "alliance_request_send_2";
        if (FindUser(uid) == null) return "alliance_request_send_1";
        if (S.Allies.ContainsKey(uid)) return "alliance_request_send_3";
        if (S.InvitesSent.Contains(uid) || S.InvitesMe.Contains(uid)) return "alliance_request_send_4";
        if (S.Allies.Count >= GetMaxAllianceCount()) return "alliance_request_send_5";
        S.InvitesSent.Add(uid);
        return null;
    }

    static string Respond(string uid, bool accept)
    {
        if (!S.InvitesMe.Contains(uid)) return "alliance_request_respond_1";
        if (accept && S.Allies.Count >= GetMaxAllianceCount()) return "alliance_request_respond_3";
        S.InvitesMe.Remove(uid);
        if (accept) { S.Allies[uid] = 0; S.InvitesSent.Remove(uid); }
        return null;
    }

    static string UpgradeAlly(string uid)
    {
        int level;
        if (!S.Allies.TryGetValue(uid, out level)) return "alliance_upgrade_1";
        if (level >= MaxFriendship) return "alliance_upgrade_2";
        S.Allies[uid] = Math.Min(MaxFriendship, level + FriendshipStep);
        return null;
    }

    static string RemoveAlly(string uid) { return S.Allies.Remove(uid) ? null : "alliance_remove_1"; }

    // ---- chests: one time for both, full until either is first opened, then opened once per ChestSeconds
    // from the last opening; allies fill them, each ally 1/AlliesToFill of the capacity per ChestSeconds,
    // one more share per FriendshipStep ----
    static double Cooldown(DateTime at) { return Math.Max(0, Math.Ceiling((at.AddSeconds(ChestSeconds) - Now).TotalSeconds)); }
    static double Stored(DateTime at, double max)
    {
        if (at == default(DateTime)) return max;
        double shares = S.Allies.Values.Sum(l => 1 + l / FriendshipStep) / AlliesToFill;
        return Math.Floor(max * Math.Min(1, shares * Math.Max(0, (Now - at).TotalSeconds) / ChestSeconds));
    }

    static string Gain(TradeRecord trade)
    {
        bool gold = trade.Type == Trade.GainGold;
        string code = gold ? "alliance_collect_money_" : "alliance_collect_gem_";
        if (Cooldown(S.ChestAt) > 0) return code + "1";
        double amount = gold ? GetReceivableGold() : GetReceivableGem();
        if (amount <= 0) return code + "2";
        S.ChestAt = Now;
        if (gold) S.GainedGold = trade.Gold = amount;
        else S.GainedGem = trade.Gem = amount;
        return null;
    }

    // ---- buildings ----
    static double[] Row(string name) { double[] row; return BuildingTable.TryGetValue(name ?? string.Empty, out row) ? row : OtherBuilding; }
    static double Effect(string name, int level) { double[] r = Row(name); return r[0] + r[1] * (level - 1); }
    static double Price(string name, int level, int column) { return Row(name)[column] * Math.Min(level, MaxBuildingLevel); }

    static BuildingData Building(string name)
    {
        int l = S.Level(name), max = MaxBuildingLevel;
        var d = new BuildingData
        {
            currentLevel = l, maxLevel = max, secondLevel = Math.Min(l + 2, max),
            currentEffect = Effect(name, l), nextEffect = Effect(name, Math.Min(l + 1, max)), secondEffect = Effect(name, Math.Min(l + 2, max)),
            upgradeCost = Price(name, l, 2), upgradeSecondCost = Price(name, l + 1, 2),
            upgradeTime = Price(name, l, 3), upgradeSecondTime = Price(name, l + 1, 3),
            immediateUpgradeCost = Price(name, l, 4), immediateUpgradeSecondCost = Price(name, l + 1, 4)
        };
        DateTime end;
        if (S.Upgrades.TryGetValue(name ?? string.Empty, out end))
        {
            d.isUpgrading = true;
            d.upgradeRemainTime = Math.Max(0, Math.Ceiling((end - Now).TotalSeconds));
        }
        return d;
    }

    /// One upgrade slot, two for VIP; a finished upgrade holds its slot until applied.
    static string StartUpgrade(string name, bool vip)
    {
        int l = S.Level(name);
        if (l >= MaxBuildingLevel || S.Upgrades.ContainsKey(name) || S.Upgrades.Count >= (vip ? 2 : 1)) return "building_upgrade_1";
        S.Upgrades[name] = Now.AddSeconds(Price(name, l, 3));
        return null;
    }

    static string FinishUpgrade(string name, bool immediately)
    {
        DateTime end;
        if (!S.Upgrades.TryGetValue(name ?? string.Empty, out end) || (!immediately && end > Now)) return "building_upgrade_1";
        S.Upgrades.Remove(name);
        S.Levels[name] = Math.Min(S.Level(name) + 1, MaxBuildingLevel);
        return null;
    }

    // ---- daily sign-in: a run of days, 1..30 ----
    static int SignInDay()
    {
        DateTime today = Now.Date;
        if (S.LastSignIn == today) return S.SignInStreak;
        if (S.LastSignIn == today.AddDays(-1)) return S.SignInStreak % 30 + 1;
        return 1;
    }

    static string SignInNow()
    {
        if (IsSignInToday) return "signin_1";
        S.SignInStreak = SignInDay();
        S.LastSignIn = Now.Date;
        return null;
    }

    // ---- events: a daily window of local time ----
    static bool Running(EventDef e) { return Now >= Now.Date.AddHours(e.From) && Now < Now.Date.AddHours(e.To); }

    static int StartRemain(EventDef e)
    {
        if (Running(e)) return 0;
        DateTime start = Now.Date.AddHours(e.From);
        if (start <= Now) start = start.AddDays(1);
        return (int)Math.Ceiling((start - Now).TotalSeconds);
    }

    static int EndRemain(EventDef e)
    {
        if (Running(e)) return Math.Max(1, (int)Math.Ceiling((Now.Date.AddHours(e.To) - Now).TotalSeconds));
        return StartRemain(e) + (e.To - e.From) * 3600;
    }

    /// The running window's record, else the last finished one's.
    static EventRecord Record(EventDef e, bool create)
    {
        DateTime day = Now < Now.Date.AddHours(e.To) && !Running(e) ? Now.Date.AddDays(-1) : Now.Date;
        string key = e.Id + ":" + day.ToString("yyyy-MM-dd");
        EventRecord r;
        if (!S.Events.TryGetValue(key, out r) && create) S.Events[key] = r = new EventRecord();
        return r;
    }

    static string EventState(EventDef e)
    {
        if (!Running(e)) return "closed";
        EventRecord r = Record(e, false);
        return r != null && r.Joined ? "joined" : "started";
    }

    static string Join(EventDef e)
    {
        if (EventState(e) != "started") return "event_1";
        Record(e, true).Joined = true;
        return null;
    }

    static string Complete(EventDef e, string result)
    {
        if (e == E1) lastBonus = 0;
        if (EventState(e) != "joined") return "event_1";
        EventRecord r = Record(e, true);
        // Event01 gives gems for a won game; Event02 counts the coins won.
        if (e == E1 && wonForEvent01) { lastBonus = Event01Gems; r.Value += Event01Gems; }
        if (e == E2 && result == "win") r.Value += wonForEvent02;
        if (e == E1) wonForEvent01 = false; else wonForEvent02 = 0;
        return null;
    }

    static double Score(EventDef e, User u) { return e == E1 ? u.event01 : u.event02; }

    static List<User> Entrants(EventDef e)
    {
        EventRecord mine = Record(e, false);
        List<User> list = users.Where(u => Score(e, u) > 0).ToList();
        if (mine != null && mine.Joined)
        {
            User me = Player();
            if (e == E1) me.event01 = mine.Value; else me.event02 = mine.Value;
            list.Add(me);
        }
        return list.OrderByDescending(u => Score(e, u)).ToList();
    }

    static Ranking EventRank(EventDef e) { return Rank(Entrants(e), u => Score(e, u)); }

    static Ranking Rank(Func<User, double> value)
    {
        var all = new List<User>(Others()) { Player() };
        return Rank(all.OrderByDescending(value).ToList(), value);
    }

    static Ranking Rank(List<User> sorted, Func<User, double> value)
    {
        string me = JalreTo.GetUID();
        int mine = sorted.FindIndex(u => u.uid == me);
        return new Ranking
        {
            rankingDatas = sorted.Take(100).Select(u => new Ranking.Data { name = u.name, imageURL = u.imageURL, headFrame = u.headFrame,
                country = u.country, value = value(u), coin = u.coin, playCount = u.playCount, winCount = u.winCount,
                totalLevel = u.totalLevel }).ToArray(),
            myRanking = mine + 1,
            myValue = mine >= 0 ? value(sorted[mine]) : 0
        };
    }

    /// The reward of the last finished competition, by the player's rank in it (0 if not joined).
    static int RewardGem()
    {
        if (Running(E2)) return 0;
        EventRecord r = Record(E2, false);
        if (r == null || !r.Joined) return 0;
        int rank = Entrants(E2).FindIndex(u => u.uid == JalreTo.GetUID()) + 1;
        return rank <= 3 ? Event02Gems[rank - 1] : rank <= 10 ? Event02Gems[3] : Event02JoinedGems;
    }

    static bool RewardReceived() { EventRecord r = Running(E2) ? null : Record(E2, false); return r != null && r.Received; }

    static string ReceiveReward()
    {
        if (RewardGem() <= 0 || RewardReceived()) return "event_2";
        Record(E2, true).Received = true;
        return null;
    }
}
