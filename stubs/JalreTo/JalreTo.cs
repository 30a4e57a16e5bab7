// Stand-in for the maker's SDK (JalreTo): platform, save, sign-in, billing and ads. It sends nothing
// anywhere; every asynchronous call answers once, on the next frame, through SendMessage.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class JalreTo
{
    public enum Language { ZH_TW, EN_US }

    /// The platform (Google Play) user. The stand-in has none.
    public class PlatformUser { public string name; public string imgUrl; }

    public static Language LanguageSetting;
    public static bool DEV_HAS_NETWORK;
    public static string DEV_APP_VERSION = string.Empty;
    public static string DEV_GAME_ID = string.Empty;
    public static string DEV_USER_NAME = string.Empty;
    public static bool DEV_INSTALLED_APP;
    public static bool DEV_DEBUG;

    /// What a host or test may set and read. Files live under Application.persistentDataPath.
    public static class StandIn
    {
        public static bool Network = true;
        /// Only a test sets it: billing then succeeds.
        public static bool Paid;
        /// What would have been sent out: notifications, shares, reports, achievements.
        public static List<string> Log = new List<string>();
        /// Added to DateTime.Now for the server's clock.
        public static TimeSpan ClockOffset = TimeSpan.Zero;
        public static DateTime Now { get { return DateTime.Now + ClockOffset; } }

        public static void Reset()
        {
            Network = true;
            Paid = false;
            Log.Clear();
            ClockOffset = TimeSpan.Zero;
            uid = null;
            gameData = null;
            vipUntil = DateTime.MinValue;
            serverError = string.Empty;
            JalreToGamble.Forget();
        }
    }

    static string uid;
    static string gameData;
    static DateTime vipUntil = DateTime.MinValue;
    internal static string serverError = string.Empty;

    internal static string DataFile(string name)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        return Path.Combine(Application.persistentDataPath, name);
    }

    /// Answers `callback` on `target` at the start of the next frame (skipped without a receiver).
    internal static void Answer(GameObject target, string callback, object arg)
    {
        Engine.NextFrame(() => Send(target, callback, arg));
    }

    internal static void Send(GameObject target, string callback, object arg)
    {
        if (target != null && !string.IsNullOrEmpty(callback)) target.SendMessage(callback, arg, SendMessageOptions.DontRequireReceiver);
    }

    static void Record(string what)
    {
        StandIn.Log.Add(what);
        DebugLog("[JalreTo] " + what);
    }

    // ---- platform ----
    public static void DebugLog(string message) { Console.Error.WriteLine(message); }
    public static bool HasNetwork() { return StandIn.Network; }
    public static void InitializeWithAppKey(string appKey, string projectHashKey) { }
    public static string GetServerErrorCode() { return serverError; }

    /// A stable id for this install, kept in the data folder.
    public static string GetUID()
    {
        if (uid != null) return uid;
        string path = DataFile("jalreto_uid.txt");
        if (File.Exists(path)) uid = File.ReadAllText(path).Trim();
        if (string.IsNullOrEmpty(uid))
        {
            uid = UnityEngine.Random.Range(10000000, 100000000).ToString();
            File.WriteAllText(path, uid);
        }
        return uid;
    }

    public static void LoadAndCacheImage(string url, GameObject target, string callback, int width, int height,
        SpriteRenderer userObj, bool flag = false)
    {
        Texture2D texture = null;
        byte[] bytes = WWW.ReadFile(url);
        if (bytes != null)
        {
            texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes)) texture = null;
        }
        Answer(target, callback, new object[] { texture, userObj });
    }

    public static void ReportCrash(string condition, string stackTrace) { Record("crash: " + condition); }
    public static void Share(string title, string body, Texture2D image) { Record("share: " + title + " | " + body); }
    public static void Support(string playerName, string coins, string gems)
    {
        Record("support: " + playerName + " " + coins + " " + gems);
    }
    public static void RegisterNotification(string id, string icon, string title, string body, int delaySeconds,
        int repeatSeconds = 0)
    {
        Record("notification " + id + " in " + delaySeconds + "s" + (repeatSeconds > 0 ? " every " + repeatSeconds + "s" : "")
               + ": " + body);
    }
    public static void CancelNotification(string id) { Record("cancel notification " + id); }
    public static void ReportProgress(string achievementId) { Record("achievement " + achievementId); }

    // ---- save ----
    public static void SetGameData(string json)
    {
        gameData = json;
        File.WriteAllText(DataFile("jalreto_gamedata.json"), json ?? string.Empty);
    }

    public static string GetGameData()
    {
        if (gameData == null)
        {
            string path = DataFile("jalreto_gamedata.json");
            if (File.Exists(path)) gameData = File.ReadAllText(path);
        }
        return gameData;
    }

    // ---- sign-in: no platform account; the name is the one the game server keeps ----
    public static bool IsLoginPlatform() { return false; }
    public static PlatformUser GetPlatformUser() { return null; }
    public static string GetUserName() { return JalreToGamble.PlayerName(); }

    /// The game server checks that no other user has the name (-1000); no network gives -200.
    public static void UploadUserName(string name, GameObject target, string successCallback, string failCallback)
    {
        int code = !StandIn.Network ? -200 : JalreToGamble.ChangeName(name);
        if (code == 0) Answer(target, successCallback, null);
        else Answer(target, failCallback, code);
    }

    // ---- billing: unpaid unless a test set StandIn.Paid ----
    static bool Billing() { return StandIn.Network && StandIn.Paid; }

    public static void QueryItems(GameObject target, string callback, params string[] productIds)
    {
        var rows = new List<string[]>();
        if (Billing())
            foreach (string id in productIds) rows.Add(new[] { id, "0.99", "USD" });
        Answer(target, callback, rows.ToArray());
    }

    public static void PurchaseItem(GameObject target, string callback, string productId)
    {
        bool ok = Billing();
        Record("purchase " + productId + (ok ? " paid" : " failed"));
        Answer(target, callback, new[] { ok.ToString(), ok ? "order-" + StandIn.Log.Count : string.Empty, productId });
    }

    /// On success [1] is the expiry in seconds after today's midnight (30 days on).
    public static void SubscribeItem(GameObject target, string callback, string productId)
    {
        bool ok = Billing();
        Record("subscribe " + productId + (ok ? " paid" : " failed"));
        if (ok) vipUntil = StandIn.Now.Date.AddDays(30);
        Answer(target, callback, new[] { ok.ToString(), VipSeconds(ok), string.Empty, productId });
    }

    static string VipSeconds(bool active) { return active ? ((int)(vipUntil - DateTime.Today).TotalSeconds).ToString() : "0"; }

    /// One row per id: [id, active "True"/"False", expiry in seconds after today's midnight].
    public static void QuerySubscription(GameObject target, string callback, params string[] productIds)
    {
        if (!StandIn.Network) { Answer(target, callback, new string[0][]); return; }
        var rows = new List<string[]>();
        bool active = StandIn.Paid && vipUntil > StandIn.Now;
        foreach (string id in productIds)
            rows.Add(new[] { id, active.ToString(), VipSeconds(active) });
        Answer(target, callback, rows.ToArray());
    }

    // ---- ads, offer wall, lobby messages: nothing offered ----
    public static void InitOfferWall() { }
    public static int GetOfferCount() { return 0; }
    public static void ShowOfferWall(GameObject target, string callback) { Record("offer wall"); Answer(target, callback, 0); }
    public static void ShowAd() { }
    public static void GetLobbyPopupMessage(GameObject target, string callback, bool hasPlayed)
    {
        Answer(target, callback, new string[0]);
    }
    public static void ConfirmLobbyPopupMessage(GameObject target, string callback) { Answer(target, callback, 0); }
    public static string[] GetInGameAlertMessage() { return new string[0]; }
}
