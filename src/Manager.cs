/*
 * Boots the game and keeps shared state current. Start copies inspector references into static
 * fields, then logs in through JalreToGamble. A successful login runs a chained sequence of
 * loaders: save data, player name, profile image, history, avatar frames, timed items and store
 * prices. The price callback finishes the boot: it hides the loading animation, saves, opens the
 * menu and sets BootUpComplete. The static Report methods change counters in
 * GameVariables.gameSave, Update checks timed purchases and VIP expiry each frame, and on Android
 * focus changes schedule or cancel local notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Start overwrites every static field with this instance's values, so if more than one Manager
/// starts, the last one to start is what the statics point to.
/// </summary>
public class Manager : MonoBehaviour, JalreToGamble.IBehavior
{
    //IAB PRODUCT ID
    public const string IAB_ITEM_PILE = GameVariables.IAB_ITEM_PILE;
    public const string IAB_ITEM_POUCH = GameVariables.IAB_ITEM_POUCH;
    public const string IAB_ITEM_BAG = GameVariables.IAB_ITEM_BAG;
    public const string IAB_ITEM_BOX = GameVariables.IAB_ITEM_BOX;
    public const string IAB_ITEM_CRATE = GameVariables.IAB_ITEM_CRATE;
    /// <summary>
    /// The subscription id is not part of the QueryIAB price query; it is used only when VIP
    /// expires in OtherPuchaseCheck.
    /// </summary>
    public const string IAB_SUBSCRIPTION = GameVariables.IAB_SUBSCRIPTION;

    public SpriteRenderer profile_Sprite;
    /// <summary>
    /// The static mirrors are filled by SetStaticVariable in Start and stay null until then.
    /// </summary>
    public static SpriteRenderer Profile_Sprite;
    /// <summary>
    /// Holds the texture the profile sprite is currently built from: either the downloaded image or
    /// Original_Texture.
    /// </summary>
    public static Texture2D Self_Texture;
    /// <summary>
    /// Captured in Initilization from the profile sprite before any downloaded image replaces it,
    /// so it can be restored when no image is available.
    /// </summary>
    public static Texture2D Original_Texture;
    public static Transform PlayerProfile_Transform;

    public string purchaseID;
    /// <summary>
    /// The whole array is passed to Utilities.QueryPriceCheck for every priced product in
    /// OnQueryItems.
    /// </summary>
    public TextMesh[] currencySign;
    public TextMesh pilePrice;
    public TextMesh pouchPrice;
    public TextMesh bagPrice;
    public TextMesh boxPrice;
    public TextMesh cratePrice;

    public GameObject[] game_Objs;
    public static GameObject[] Game_Objs;
    public static GameObject Self_Obj;
    public static Manager Manager_Static;

    public Camera main_Camera;
    public static Camera Main_Camera;

    /// <summary>
    /// PopupMessage stores the listener and callback name here for whichever code handles the popup
    /// answer; a new popup replaces the previous pair.
    /// </summary>
    public static GameObject PopUpListener;
    public static string PopUpCallBack;
    /// <summary>
    /// Running total across all OnMissionWallBack calls, never reset in this class.
    /// </summary>
    public static int MissionReward;

    public AudioSource music_AudioSource;
    public static AudioSource Music_AudioSource;
    public AudioClip[] effect_Clips;
    public static AudioClip[] Effect_Clips;

    // 設定成就參數
    public static void ReportProgress(Achievement achievement, double value)
    {
        // Integer form used by the count fields; the Coins case uses the raw double instead.
        var valueInt = Utilities.LoadInt(value, 0);

        switch (achievement)
        {
            case Achievement.Played:
                GameVariables.gameSave.Daily_Played += valueInt;
                GameVariables.gameSave.Achievement_Played += valueInt;

                // Achievements are sent only while logged into the platform. Every threshold
                // already reached is sent again on each call, so at 120 plays the 1, 10, 50 and
                // 100 ids are all reported.
                if (JalreTo.IsLoginPlatform())
                {
                    if (GameVariables.gameSave.Achievement_Played >= 1)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_1_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 10)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_10_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 50)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_50_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 100)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_100_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 500)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_500_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 1000)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_1000_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 5000)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_5000_TIME_PLAYED");
                    }

                    if (GameVariables.gameSave.Achievement_Played >= 10000)
                    {
                        JalreTo.ReportProgress("ACHIEVEMENT_ID_10000_TIME_PLAYED");
                    }
                }
                break;
            case Achievement.EXP:
                // expGain takes the currentEffect of the last building named "scroll" and stays 0
                // if there is none. In this case value is used only as a flag.
                double expGain = 0;
                for (var i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                {
                    if (GameVariables.gameSave.buildingList[i].name == "scroll")
                    {
                        expGain = GameVariables.gameSave.buildingList[i].currentEffect;
                    }
                }

                // Only a value of exactly 1 applies the crown bonus as a percentage. For example,
                // a scroll effect of 20 and a crown effect of 150 give 20 * 150 / 100 = 30.
                if (value == 1)
                {
                    for (var i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                    {
                        if (GameVariables.gameSave.buildingList[i].name == "crown")
                        {
                            expGain *= GameVariables.gameSave.buildingList[i].currentEffect / 100;
                        }
                    }
                }

                // Level 1000 is the cap; at or above it, EXP is no longer added.
                if (GameVariables.gameSave.CurrentTitleLevel < 1000)
                {
                    GameVariables.gameSave.CurrentTitleLevelExp += expGain;

                    float maxExp = float.Parse(Utilities.TextString("TitleLevel", "TitleLevel_1000", "EXP"));
                    // Clamping to the level-1000 threshold keeps stored EXP from growing past what
                    // the top level needs.
                    if (GameVariables.gameSave.CurrentTitleLevelExp >= maxExp)
                    {
                        GameVariables.gameSave.CurrentTitleLevelExp = maxExp;
                    }

                    // Can climb several levels in one call. For example, at level 3 with 500 EXP
                    // and rounded thresholds of 300, 450 and 600 for levels 4 to 6, the loop stops
                    // at level 5.
                    while (GameVariables.gameSave.CurrentTitleLevelExp >=
                           Mathf.Round(float.Parse(Utilities.TextString("TitleLevel",
                               "TitleLevel_" + (GameVariables.gameSave.CurrentTitleLevel + 1), "EXP"))))
                    {
                        GameVariables.gameSave.CurrentTitleLevel++;
                    }
                }

                break;
            case Achievement.Wins:
                GameVariables.gameSave.Daily_Win += valueInt;
                GameVariables.gameSave.Achievement_Win += valueInt;
                break;
            case Achievement.Loses:
                GameVariables.gameSave.Daily_Lost += valueInt;
                GameVariables.gameSave.Achievement_Lost += valueInt;
                break;
            case Achievement.Raised:
                GameVariables.gameSave.Daily_Add += valueInt;
                GameVariables.gameSave.Achievement_Add += valueInt;
                break;
            case Achievement.Coins:
                // Coin totals keep the fractional double value rather than valueInt.
                GameVariables.gameSave.Daily_Coin += value;
                GameVariables.gameSave.Achievement_Coin += value;
                break;
            case Achievement.Shares:
                GameVariables.gameSave.Daily_Share += valueInt;
                GameVariables.gameSave.Achievement_Share += valueInt;
                break;
            case Achievement.LastIsTwo:
                // The LastIs counters only have achievement totals, with no daily field.
                GameVariables.gameSave.Achievement_LastIsTwo += valueInt;
                break;
            case Achievement.LastIsFoak:
                GameVariables.gameSave.Achievement_LastIsFoak += valueInt;
                break;
            case Achievement.LastIsFlush:
                GameVariables.gameSave.Achievement_LastIsFlush += valueInt;
                break;
            case Achievement.LastIsFullHouse:
                GameVariables.gameSave.Achievement_LastIsFullHouse += valueInt;
                break;
            case Achievement.LastIsStraight:
                GameVariables.gameSave.Achievement_LastIsStraight += valueInt;
                break;
        }
    }

    //宣告當天任務狀態
    public static void ReportQuest(int id, double value)
    {
        // Every quest whose id matches receives the value, capped at destEXP. For example,
        // currentEXP 8, destEXP 10 and value 5 give 10. An unmatched id changes nothing.
        for (var i = 0; i < GameVariables.gameSave.questList.Length; i++)
        {
            if (GameVariables.gameSave.questList[i].id == id)
            {
                if (GameVariables.gameSave.questList[i].currentEXP + value >
                    GameVariables.gameSave.questList[i].destEXP)
                {
                    GameVariables.gameSave.questList[i].currentEXP =
                        GameVariables.gameSave.questList[i].destEXP;
                }
                else
                {
                    GameVariables.gameSave.questList[i].currentEXP += value;
                }
            }
        }
    }

    //更新勝場資訊
    public static void ReportHistory(bool didWin, double result)
    {
        double newResult = result;

        // Losses are stored as negative results, so a lost 300 is recorded as -300.
        if (!didWin)
        {
            newResult = -newResult;
        }

        long currentTimetamp = Utilities.GetTimestamp(DateTime.Now);
        GameHistory thisGame = new GameHistory(currentTimetamp, didWin, newResult);

        Hashtable hashtable = new Hashtable();
        hashtable.Add("Date", thisGame.Date);
        hashtable.Add("DidWin", thisGame.DidWin.ToString());
        hashtable.Add("Result", thisGame.Result);
        string entryJson = JSON.JsonEncode(hashtable);

        // The history is a 50-slot ring. historyIndex is the 1-based slot of the newest entry and
        // historyCounts stops at 50. The 51st game wraps the index to 1 and overwrites slot 0.
        GameVariables.gameSave.historyCounts += 1;
        GameVariables.gameSave.historyIndex += 1;

        if (GameVariables.gameSave.historyCounts > 50)
            GameVariables.gameSave.historyCounts = 50;

        if (GameVariables.gameSave.historyIndex > 50)
            GameVariables.gameSave.historyIndex = 1;

        GameVariables.gameSave.gameHistory[GameVariables.gameSave.historyIndex - 1] = entryJson;

        // HistoryData is rebuilt in slot order, not play order, skipping empty slots and entries
        // that fail to decode.
        GameVariables.HistoryData = new List<Hashtable>();
        for (var i = 0; i < GameVariables.gameSave.gameHistory.Length; i++)
        {
            if (GameVariables.gameSave.gameHistory[i] == null) continue;

            var entry = (Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[i]);
            if (entry != null)
                GameVariables.HistoryData.Add(entry);
        }

        // Runs after HistoryData is rebuilt, so any win-rate calculation that reads it sees the
        // new game.
        Utilities.WinRateUpdate();
    }

    //程式啟動
    private void Start()
    {
        // Statics are set before Login so that code reached during login and loading can use
        // Manager's static references.
        SetStaticVariable();
        Login();
    }

    //每個frame執行
    private void Update()
    {
        // Runs every frame, including during boot; the expiry checks inside only act outside the
        // Initialization scene.
        OtherPuchaseCheck();
        Utilities.CheckTouch();
    }

    private void Login()
    {
        // The loading animation stays on until OnQueryItems or PopupMessage turns it off.
        Loading.LoadingAnimation(true);
        // The result comes back by name to OnLogin on this GameObject.
        JalreToGamble.Login(this, gameObject, "OnLogin");
    }

    private void Initilization()
    {
        // Must happen before LoadProfileImage can swap the sprite; otherwise the fallback texture
        // would be the downloaded one.
        Original_Texture = profile_Sprite.sprite.texture;

        const string queryIAB = "QueryIAB";

        // CocosAction calls these methods by name in order, passing each string as its message
        // argument. LoadSave must come first because the later steps read gameSave. QueryIAB is
        // last because its callback completes the boot.
        CocosAction.RunAction(gameObject,
            CCSequence.Create(
                CCCallFunc.Create(gameObject, "LoadSave", "Loading Save"),
                CCCallFunc.Create(gameObject, "AssignName", "Retrieving Player Name"),
                CCCallFunc.Create(gameObject, "LoadProfileImage", "Downloading Player Image"),
                CCCallFunc.Create(gameObject, "LoadHistoryData", "Loading HistoryData"),
                CCCallFunc.Create(gameObject, "LoadAvatarFrame", "Loading Avatar Frame"),
                CCCallFunc.Create(gameObject, "LoadInGameItems", "Checking In-Game Items"),
                CCCallFunc.Create(gameObject, queryIAB, "Querying IAB")
            )
        );
    }

    private void SetStaticVariable()
    {
        Self_Obj = gameObject;
        Game_Objs = game_Objs;
        Manager_Static = this;
        Profile_Sprite = profile_Sprite;
        Main_Camera = main_Camera;
        Music_AudioSource = music_AudioSource;
        Effect_Clips = effect_Clips;
    }

    private void LoadSave(string message)
    {
        JalreTo.DebugLog(message);

        // An empty response or an empty JSON object leaves gameSave unchanged.
        if (!string.IsNullOrEmpty(JalreTo.GetGameData()) && !JalreTo.GetGameData().Equals("{}"))
        {
            object list = JSON.JsonDecode(JalreTo.GetGameData());
            Utilities.LoadSave(list);
        }

        //讀取音量
        GameVariables.MusicVolume = ObscuredPrefs.GetFloat("MusicVolume", 1f);
        GameVariables.SfxVolume = ObscuredPrefs.GetFloat("EffectVolume", 1f);
    }

    private void AssignName(string message)
    {
        JalreTo.DebugLog(message);

        // Only a first-run save gets a name. Preference order: the platform user name (with
        // network), then JalreTo.GetUserName, then "Player".
        if (GameVariables.gameSave.IsFirstTime)
        {
            if (JalreTo.HasNetwork())
            {
                if (JalreTo.GetPlatformUser() != null &&
                    !string.IsNullOrEmpty(JalreTo.GetPlatformUser().name))
                {
                    string playerName = JalreTo.GetPlatformUser().name;

                    var playerNameByte = Encoding.UTF8.GetBytes(playerName);
                    // Removes characters from the end until the UTF-8 form fits in 15 bytes. For
                    // example, six 3-byte characters (18 bytes) lose one character and end at 15
                    // bytes.
                    while (playerNameByte.Length > 15)
                    {
                        playerName = playerName.Remove(playerName.Length - 1);
                        playerNameByte = Encoding.UTF8.GetBytes(playerName);
                    }

                    GameVariables.gameSave.PlayerName = playerName;
                    // Only the name taken from the platform user is uploaded; the other branches
                    // just store a name locally.
                    JalreTo.UploadUserName(GameVariables.gameSave.PlayerName, gameObject, string.Empty,
                        string.Empty);
                }
                else if (JalreTo.GetUserName() != null && JalreTo.GetUserName() != String.Empty)
                {
                    GameVariables.gameSave.PlayerName = JalreTo.GetUserName();
                }
                else
                {
                    GameVariables.gameSave.PlayerName = "Player";
                }
            }
            else if (JalreTo.GetUserName() != null && JalreTo.GetUserName() != String.Empty)
            {
                GameVariables.gameSave.PlayerName = JalreTo.GetUserName();
            }
            else
            {
                GameVariables.gameSave.PlayerName = "Player";
            }

            // Cleared so later boots keep the stored name. It reaches storage through the SaveGame
            // call in OnQueryItems.
            GameVariables.gameSave.IsFirstTime = false;
        }
    }

    private void LoadProfileImage(string message)
    {
        JalreTo.DebugLog(message);

        if (JalreTo.GetPlatformUser() != null && !string.IsNullOrEmpty(JalreTo.GetPlatformUser().imgUrl))
        {
            // Requests a 129 by 129 image. The texture and this sprite renderer come back together
            // in OnLoadProfileImage's datas array.
            JalreTo.LoadAndCacheImage(JalreTo.GetPlatformUser().imgUrl, gameObject, "OnLoadProfileImage", 129, 129,
                profile_Sprite);
        }
        else
        {
            // With no platform image URL, the default texture is rebuilt into a centred sprite at
            // 100 pixels per unit.
            Self_Texture = Original_Texture;
            Sprite s = Sprite.Create(Self_Texture, new Rect(0, 0, Self_Texture.width, Self_Texture.height),
                new Vector2(0.5f, 0.5f), 100.0f);
            profile_Sprite.sprite = s;
        }
    }

    private void LoadHistoryData(string message)
    {
        JalreTo.DebugLog(message);
        GameVariables.HistoryData = new List<Hashtable>();

        for (var i = 0; i < GameVariables.gameSave.gameHistory.Length; i++)
        {
            // Each non-null slot is decoded and added in slot order.
            if (GameVariables.gameSave.gameHistory[i] == null) continue;

            var entry = (Hashtable)JSON.JsonDecode(GameVariables.gameSave.gameHistory[i]);
            GameVariables.HistoryData.Add(entry);
        }
    }

    private void LoadAvatarFrame(string message)
    {
        JalreTo.DebugLog(message);

        // Frames 0 to 9 require level 0.
        for (var i = 0; i < 10; i++)
        {
            GameVariables.gameSave.avatarFrames[i].level = 0;
        }

        // Frames 10 to 59 are set in groups of five, and group i gets level i * 10. For example,
        // frame 27 is in group 3 (frames 25 to 29) and needs level 30. The avatarFrames array must
        // hold at least 60 entries.
        var index = 10;
        for (var i = 0; i < 10; i++)
        {
            for (var j = 0; j < 5; j++)
            {
                GameVariables.gameSave.avatarFrames[index].level = i * 10 - 10 + 10;
                index++;
            }
        }

        // Applied after the levels are set, using the frame saved as current.
        Utilities.ChangeAvatarFrame(profile_Sprite, GameVariables.gameSave.CurrentAvatarFrame);
    }

    private void LoadInGameItems(string message)
    {
        JalreTo.DebugLog(message);

        // Converts the stored timestamps into DateTime fields that OtherPuchaseCheck compares with
        // the current time. A zero value skips the conversion.
        if (GameVariables.gameSave.expDoubleTime > 0)
        {
            GameVariables.ExpDoubleTime =
                Utilities.ReturnTimestamp(GameVariables.gameSave.expDoubleTime);
        }

        if (GameVariables.gameSave.removeCommision > 0)
        {
            GameVariables.RemoveCommision =
                Utilities.ReturnTimestamp(GameVariables.gameSave.removeCommision);
        }

        //0.是未購買 -99.是不過期 >0才表示有買過
        if (GameVariables.gameSave.removeAds > 0)
        {
            GameVariables.RemoveAds =
                Utilities.ReturnTimestamp(GameVariables.gameSave.removeAds);
        }

        // A buyTime of 99 is never converted, matching the checks in OtherPuchaseCheck that also
        // exclude 99.
        if (GameVariables.gameSave.buyTime != 99 && GameVariables.gameSave.buyTime > 0)
        {
            GameVariables.BuyTime =
                Utilities.ReturnTimestamp(GameVariables.gameSave.buyTime);
        }

        if (GameVariables.gameSave.vipExpirationDate > 0)
        {
            GameVariables.VipDateTime = Utilities.ReturnTimestamp(GameVariables.gameSave.vipExpirationDate);
        }
    }

    private void QueryIAB(string message)
    {
        JalreTo.DebugLog(message);

        // Only the five coin products are priced here; the answer arrives in OnQueryItems.
        JalreTo.QueryItems(gameObject, "OnQueryItems", IAB_ITEM_PILE, IAB_ITEM_POUCH, IAB_ITEM_BAG, IAB_ITEM_BOX,
            IAB_ITEM_CRATE);
    }

    private void PurchaseCheck()
    {
        // lastPurchase values 0 to 4 map to pile through crate; any other value keeps the pile
        // default.
        string purchaseItem = IAB_ITEM_PILE;

        switch (GameVariables.gameSave.lastPurchase)
        {
            case 0:
                purchaseItem = IAB_ITEM_PILE;
                break;
            case 1:
                purchaseItem = IAB_ITEM_POUCH;
                break;
            case 2:
                purchaseItem = IAB_ITEM_BAG;
                break;
            case 3:
                purchaseItem = IAB_ITEM_BOX;
                break;
            case 4:
                purchaseItem = IAB_ITEM_CRATE;
                break;
        }

        // The purchase result goes to the Purchase object's OnPurchaseItem, not to this Manager.
        JalreTo.PurchaseItem(Purchase.Self_Obj, "OnPurchaseItem", purchaseItem);
    }

    //回來 - 成功登入
    private void OnLogin(bool isSuccess)
    {
        if (isSuccess)
        {
            Initilization();
        }
        else
        {
            // A failed login immediately starts another attempt with the same callback, so boot
            // does not continue until one succeeds.
            JalreToGamble.Login(this, gameObject, "OnLogin");
        }
    }

    //回來 - 下載完照片
    private void OnLoadProfileImage(object[] datas)
    {
        // datas[0] is the downloaded texture or null, and datas[1] is the renderer passed in
        // LoadProfileImage.
        var target = (SpriteRenderer)datas[1];

        if (datas[0] != null)
        {
            Self_Texture = (Texture2D)datas[0];
            // Resized in place to 129 by 129 before the sprite is built, because the sprite
            // rectangle is taken from the texture's own size.
            TextureScale.Bilinear(Self_Texture, 129, 129);
            Sprite s = Sprite.Create(Self_Texture, new Rect(0, 0, Self_Texture.width, Self_Texture.height),
                new Vector2(0.5f, 0.5f), 100.0f);
            target.sprite = s;
        }
        else
        {
            Self_Texture = Original_Texture;
            Sprite s = Sprite.Create(Self_Texture, new Rect(0, 0, Self_Texture.width, Self_Texture.height),
                new Vector2(0.5f, 0.5f), 100.0f);
            target.sprite = s;
        }
    }

    //回來 - QueryIAB
    private void OnQueryItems(string[][] items)
    {
        if (items.Length > 0)
        {
            for (var i = 0; i < items.Length; i++)
            {
                // items[i][0] is the product id; unknown ids are ignored. QueryPriceCheck gets the
                // whole array and the row index.
                switch (items[i][0])
                {
                    case IAB_ITEM_PILE:
                        Utilities.QueryPriceCheck(pilePrice, items, i, currencySign);
                        break;
                    case IAB_ITEM_POUCH:
                        Utilities.QueryPriceCheck(pouchPrice, items, i, currencySign);
                        break;
                    case IAB_ITEM_BAG:
                        Utilities.QueryPriceCheck(bagPrice, items, i, currencySign);
                        break;
                    case IAB_ITEM_BOX:
                        Utilities.QueryPriceCheck(boxPrice, items, i, currencySign);
                        break;
                    case IAB_ITEM_CRATE:
                        Utilities.QueryPriceCheck(cratePrice, items, i, currencySign);
                        break;
                }
            }
        }

        // These steps run even when no prices came back, so the boot still completes.
        Loading.LoadingAnimation(false);

        Utilities.SaveGame();

        //可以進主頁選單
        Menu.Self_Obj.SendMessage("Initialization", string.Empty);

        // OnApplicationFocus does nothing until this flag is set.
        GameVariables.BootUpComplete = true;
    }

    private void EditorFunction(string message)
    {
        // Runs the same finishing steps as OnQueryItems, except that it does not set
        // BootUpComplete.
        JalreTo.DebugLog("this is editor");

        Loading.LoadingAnimation(false);

        Utilities.SaveGame();

        //可以進主頁選單
        Menu.Self_Obj.SendMessage("Initialization", string.Empty);
    }

    private void OtherPuchaseCheck()
    {
        // Compares the DateTime fields filled by LoadInGameItems, but only once the current scene
        // is no longer Initialization. An expired timer sets its save field to 0, which stops
        // further checks on it.
        if (GameVariables.CurrentScene != Scene.Initialization)
        {
            if (GameVariables.gameSave.expDoubleTime > 0)
            {
                GameVariables.ExpDoubleTimeSpan = GameVariables.ExpDoubleTime.Subtract(DateTime.Now);
                if (GameVariables.ExpDoubleTimeSpan.TotalSeconds <= 0)
                {
                    GameVariables.gameSave.expDoubleTime = 0;
                }
            }

            if (GameVariables.gameSave.removeCommision > 0)
            {
                GameVariables.RemoveCommisionSpan = GameVariables.RemoveCommision.Subtract(DateTime.Now);
                if (GameVariables.RemoveCommisionSpan.TotalSeconds <= 0)
                {
                    GameVariables.gameSave.removeCommision = 0;
                }
            }

            // When buyTime is not 99, a positive removeAds becomes -99, the never-expiring marker,
            // and the > 0 test skips it afterwards. When buyTime is 99, it counts down like the
            // other timers.
            if (GameVariables.gameSave.removeAds > 0)
            {
                if (GameVariables.gameSave.buyTime != 99)
                {
                    GameVariables.gameSave.removeAds = -99;
                }
                else
                {
                    GameVariables.RemoveAdsSpan = GameVariables.RemoveAds.Subtract(DateTime.Now);
                    if (GameVariables.RemoveAdsSpan.TotalSeconds <= 0)
                    {
                        GameVariables.gameSave.removeAds = 0;
                    }
                }
            }

            if (GameVariables.gameSave.buyTime != 99 && GameVariables.gameSave.buyTime > 0)
            {
                var expirationTime = GameVariables.BuyTime.Subtract(DateTime.Now);

                if (expirationTime.TotalSeconds <= 0)
                {
                    GameVariables.gameSave.buyTime = 0;
                }
            }

            // IsVIP is set to true on every frame while the expiry date is positive. On expiry the
            // date is zeroed, so the subscription is re-queried through the Purchase object only
            // once.
            if (GameVariables.gameSave.vipExpirationDate > 0)
            {
                GameVariables.IsVIP = true;
                GameVariables.VipSpan = GameVariables.VipDateTime.Subtract(DateTime.Now);

                if (GameVariables.VipSpan.TotalSeconds <= 0)
                {
                    GameVariables.IsVIP = false;
                    GameVariables.gameSave.vipExpirationDate = 0;
                    JalreTo.QuerySubscription(Purchase.Self_Obj, "OnQuerySubscription", IAB_SUBSCRIPTION);
                }
            }
        }
    }

    public void PopupMessage(string message, string[] buttons, GameObject listener, string callBack)
    {
        // Only the most recent listener and callback are kept, in static fields.
        PopUpListener = listener;
        PopUpCallBack = callBack;

        Utilities.Message(message, buttons, Message.JalreTo);
        Loading.LoadingAnimation(false);
    }

    private void OnMissionWallBack(int diamond)
    {
        // The total grows even for zero or negative amounts, but only positive ones show a
        // message.
        MissionReward += diamond;

        if (diamond > 0)
        {
            string message = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_DIAMOND",
                GameVariables.Language);
            // The message shows the running total while UpdateGem gets only this call's amount.
            // For example, calls of 5 and then 3 display 8 but add 3 gems the second time.
            message = message.Replace("%", Utilities.CurrencyType(MissionReward));
            Utilities.Message(message, new []{"Submit"}, Message.NoAction);
            Utilities.UpdateGem(diamond);
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Before boot completes, focus changes do nothing.
        if (GameVariables.BootUpComplete)
        {
            if (focusStatus)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // Regaining focus cancels the three notification ids that losing focus may
                    // have registered.
                    JalreTo.CancelNotification("3000");
                    JalreTo.CancelNotification("4000");
                    JalreTo.CancelNotification("4001");
                }
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // The chest notification is set only while a cooldown is running, with the
                    // delay cast to whole seconds.
                    if (JalreToGamble.TreasureCooldown > 0)
                    {
                        JalreTo.RegisterNotification("3000", "icon",
                            Utilities.TextString("Others", "Game", GameVariables.Language),
                            Utilities.TextString("Notification", "Chest", GameVariables.Language),
                            (int) JalreToGamble.GetReceivableCoolDown());
                    }

                    if (!JalreToGamble.IsSignInToday)
                    {
                        // Targets 19:00 today and is skipped once that time has passed. For
                        // example, at 17:30 the delay is 5400 seconds.
                        var timestamp = DateTime.Today.AddHours(19);
                        var signInDelay = timestamp.Subtract(DateTime.Now);

                        if (signInDelay.TotalSeconds > 0)
                        {
                            JalreTo.RegisterNotification("4000", "icon",
                                Utilities.TextString("Others", "Game", GameVariables.Language),
                                Utilities.TextString("Notification", "SignIn", GameVariables.Language),
                                (int) signInDelay.TotalSeconds);
                        }
                    }

                    // Today's midnight plus 43 hours is 19:00 tomorrow, repeating every 86400
                    // seconds. It is registered on every loss of focus, whether or not the player
                    // signed in today.
                    var repeat = DateTime.Today.AddHours(43);
                    var repeatDelay = repeat.Subtract(DateTime.Now);
                    JalreTo.RegisterNotification("4001", "icon",
                        Utilities.TextString("Others", "Game", GameVariables.Language),
                        Utilities.TextString("Notification", "SignIn", GameVariables.Language),
                        (int) repeatDelay.TotalSeconds, 86400);
                }
            }
        }
    }
}
