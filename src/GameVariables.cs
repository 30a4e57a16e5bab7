/*
 * Holds the game's process-wide state in static fields: boot settings, theme colors, save data,
 * badge counts, avatar frame slots, timers, and constant keys for text lookup, buttons and store
 * products. Initialization first picks the language from stored prefs or the system language. It
 * then calls InitializeDefaultValues, which builds a fresh save, decodes a JSON table from
 * Resources, fills 21 avatar frame slots with ids and no sprites, loads three frame materials,
 * zeroes the time spans, loads level info and switches the scene. TextureTypeCheck runs separately
 * and reads screen size and orientation to pick a texture tier, pixels per unit and a scale
 * relative to 16:9. Callers read and write these fields directly, with no locking or change
 * notification.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameVariables 
{
    // BOOT UP SETTINGS
    public static bool IsDev = false;
    public static bool IsFingerMoving = false;
    /// <summary>
    /// Resources path with no file extension, because Resources.Load takes paths relative to a
    /// Resources folder and without extensions; InitializeDefaultValues decodes this asset into
    /// SaveTable.
    /// </summary>
    public static string TextPath = "Data/InGameText";
    /// <summary>
    /// Set only by TextureTypeCheck, to "UHD" or "HD"; it stays null until that method has run.
    /// </summary>
    public static string TextureType;
    /// <summary>
    /// Set by SetLanguage to "ZH_TW" or "EN_US", or to whatever other string was already stored
    /// under the "Language" pref.
    /// </summary>
    public static string Language;
    /// <summary>
    /// Set by TextureTypeCheck as the screen's long-side over short-side ratio divided by 16/9, so
    /// a 16:9 screen gives 1 and taller screens give more.
    /// </summary>
    public static float Scale;
    /// <summary>
    /// 100 when TextureType is "UHD" and 50 when it is "HD", as chosen together in
    /// TextureTypeCheck.
    /// </summary>
    public static int pixelsPerUnit;
    /// <summary>
    /// Each theme holds two colors, written as byte/255f so the components land in Unity's 0 to 1
    /// range.
    /// </summary>
    public static Color[] GoldColor = { new Color(225/255f, 209/255f, 116/255f, 255/255f), new Color(75/255f, 26/255f, 0/255f, 255/255f) };
    public static Color[] SilverColor = { new Color(225/255f, 240/255f, 225/255f, 255/255f), new Color(20/255f, 0/255f, 21/255f, 255/255f) };
    public static Color[] BlueColor = { new Color(65/255f, 177/255f, 193/255f, 255/255f), new Color(52/255f, 43/255f, 88/255f, 255/255f) };
    public static Color[] PinkColor = { new Color(172/255f, 72/255f, 132/255f, 255/255f), new Color(88/255f, 84/255f, 84/255f, 255/255f) };
    /// <summary>
    /// The last component, 255/255, is integer division and gives 1, the same value as 255/255f in
    /// the other entries.
    /// </summary>
    public static Color[] RedColor = { new Color(154/255f, 64/255f, 64/255f, 255/255f), new Color(112/255f, 0, 0, 255/255) };
    public static bool HasPlayed;
    public static int CurrentLevel;
    /// <summary>
    /// Replaced by a new GameSave on every call to InitializeDefaultValues, so calling it again
    /// drops the earlier save object.
    /// </summary>
    public static GameSave gameSave;
    /// <summary>
    /// Holds the JSON decoded from the TextPath asset; the cast in InitializeDefaultValues throws
    /// unless the top-level JSON value is an object.
    /// </summary>
    public static Hashtable SaveTable;
    public static float MusicVolume;
    public static float SfxVolume;
    public static bool IsVIP = false;

    /// <summary>
    /// Reset to an empty list on every InitializeDefaultValues call.
    /// </summary>
    public static List<Hashtable> HistoryData;

    // SCENES
    public static Scene CurrentScene;
    public static GameObject CurrentScene_Obj;

    // BADGE COUNT
    public static int Quest_Counts;
    public static int SignIn_Counts;
    public static int Allies_Counts;
    public static int Chest_Counts;
    public static int Event_Counts;
    
    //ERROR CODE CHEAT GUARD
    public static int[] ErrorCodes = { -100, -200, -300, -400, -500, -501, -600, -700, -800, -900, -1000, -1100 };

    // SPECIAL FRAME STUFF

    public static AvatarFrameSprite[] AvatarFrameSprites;

    /// <summary>
    /// Fixed slot order: two basic frame materials at 0 and 1, then the special frame material at
    /// 2.
    /// </summary>
    public static Material[] AvatarFrame_Materials;

    /// <summary>
    /// DateTime is a struct, so these fields hold DateTime.MinValue until something assigns them.
    /// </summary>
    public static DateTime ExpDoubleTime;
    public static DateTime RemoveCommision;
    public static DateTime RemoveAds;
    public static DateTime BuyTime;
    public static DateTime VipDateTime;

    /// <summary>
    /// Set to new TimeSpan(), which is TimeSpan.Zero, by InitializeDefaultValues.
    /// </summary>
    public static TimeSpan ExpDoubleTimeSpan;
    public static TimeSpan RemoveCommisionSpan;
    public static TimeSpan RemoveAdsSpan;
    public static TimeSpan VipSpan;
    
    // IAB ITEMS
    public const string IAB_ITEM_PILE = "com.calvinex.funbigtwo.product.gem.pile";
    public const string IAB_ITEM_POUCH = "com.calvinex.funbigtwo.product.gem.pouch";
    public const string IAB_ITEM_BAG = "com.calvinex.funbigtwo.product.gem.bag";
    public const string IAB_ITEM_BOX = "com.calvinex.funbigtwo.product.gem.box";
    public const string IAB_ITEM_CRATE = "com.calvinex.funbigtwo.product.gem.crate";
    public const string IAB_SUBSCRIPTION = "com.calvinex.funbigtwo.product.vip";
    
    //Level Infomation
    public static LevelInfo[] LevelInfos;

    //BOOT UP COMPLETE
    public static bool BootUpComplete = false;



    //GPGS
    public const string Achievement_1 = "YOUR_ACHIEVEMENT_ID_1";
    public const string Achievement_2 = "YOUR_ACHIEVEMENT_ID_2";
    public const string Achievement_3 = "YOUR_ACHIEVEMENT_ID_3";
    public const string Achievement_4 = "YOUR_ACHIEVEMENT_ID_4";
    public const string Achievement_5 = "YOUR_ACHIEVEMENT_ID_5";
    public const string Achievement_6 = "YOUR_ACHIEVEMENT_ID_6";
    public const string Achievement_7 = "YOUR_ACHIEVEMENT_ID_7";
    public const string Achievement_8 = "YOUR_ACHIEVEMENT_ID_8";
    public const string leaderboard = "YOUR_LEADERBOARD_ID";
    
    //BANKS
    public const int PILE = 200;
    public const int POUCH = 650;
    public const int BAG = 3125;
    public const int BOX = 8140;
    public const int CRATE = 20375;
    /// <summary>
    /// 1e+300 is below double's maximum of about 1.8e308, so it is stored exactly as a finite
    /// double.
    /// </summary>
    public const double LIMIT = 1e+300;

    // TEXT CATEGORIES
    public const string QUEST = "Quest";
    public const string MESSAGE = "Message";
    public const string CPU = "CPU";
    public const string TITLELEVEL = "TitleLevel";
    public const string DIAMOND = "Diamond";
    public const string COIN = "Coin";
    public const string LEVEL = "Level";
    public const string ACHIEVEMENT = "Achievement";
    public const string TITLE = "Title";
    public const string NOTIFICATION = "Notification";
    public const string SETTING = "Setting";
    public const string OTHERS = "Others";
    public const string DAILY = "Daily";
    public const string SHOP = "Shop";
    public const string BUTTONS = "Buttons";
    public const string COINUPGRADE = "CoinUpgrade";
    public const string BUILDINGS = "Buildings";
    public const string ALLIANCE = "Alliance";
    public const string SIGNIN = "SignIn";
    public const string EVENTS = "Events";
    public const string DAILYQUEST = "DailyQuest";

    // BUTTON TEXTS
    public const string BTN_TEXT_SUBMIT = "Submit";
    public const string BTN_TEXT_YES = "Yes";
    public const string BTN_TEXT_NO = "No";
    public const string BTN_TEXT_RETRY = "Retry";
    public const string BTN_TEXT_CLOSE = "Close";
    public const string BTN_TEXT_UPDATE = "Update";
    public const string BTN_TEXT_NEXTTIME = "NextTime";
    public const string BTN_TEXT_GOLOOK = "GoLook";
    public const string BTN_TEXT_RETURN = "Return";
    public const string BTN_TEXT_LEAVEGAME = "LeaveGame";

    // TEXT KEYS
    public const string TEXT_NOTICE_QUIT = "TEXT_NOTICE_QUIT";
    public const string TEXT_NOTICE_REWARD_DIAMOND = "TEXT_NOTICE_REWARD_DIAMOND";
    public const string TEXT_NOTICE_PURCHASESUCCESS = "TEXT_NOTICE_PURCHASESUCCESS";
    public const string TEXT_NOTICE_GEM = "TEXT_NOTICE_GEM";
    public const string TEXT_NOTICE_NAMECHANGESUCCESS = "TEXT_NOTICE_NAMECHANGESUCCESS";
    public const string TEXT_NOTICE_NOVICE = "TEXT_NOTICE_NOVICE";
    public const string TEXT_NOTICE_FIRSTNOVICE = "TEXT_NOTICE_FIRSTNOVICE";
    public const string TEXT_NOTICE_UNLOCK = "TEXT_NOTICE_UNLOCK";
    public const string TEXT_NOTICE_COIN_UPGRADE = "TEXT_NOTICE_COIN_UPGRADE";
    public const string TEXT_NOTICE_DIAMOND_UPGRADE = "TEXT_NOTICE_DIAMOND_UPGRADE";
    public const string TEXT_NOTICE_REWARD_COIN = "TEXT_NOTICE_REWARD_COIN";
    public const string TEXT_NOTICE_EXCHANGE = "TEXT_NOTICE_EXCHANGE";
    public const string TEXT_NOTICE_ITEMS = "TEXT_NOTICE_ITEMS";
    public const string TEXT_NOTICE_DIAMOND_AVATARFRAME = "TEXT_NOTICE_DIAMOND_AVATARFRAME";
    public const string TEXT_NOTICE_COIN_AVATARFRAME = "TEXT_NOTICE_COIN_AVATARFRAME";
    public const string TEXT_NOTICE_NAMECHANGE = "TEXT_NOTICE_NAMECHANGE";
    public const string TEXT_NOTICE_FREENAMECHANGE = "TEXT_NOTICE_FREENAMECHANGE";
    public const string TEXT_NOTICE_PURCHASEFAILED = "TEXT_NOTICE_PURCHASEFAILED";
    public const string TEXT_NOTICE_COINUPGRADE = "TEXT_NOTICE_COINUPGRADE";
    public const string TEXT_NOTICE_COINUPGRADE_SUCCESS = "TEXT_NOTICE_COINUPGRADE_SUCCESS";
    public const string TEXT_NOTICE_TUTORIAL = "TEXT_NOTICE_TUTORIAL";
    public const string TEXT_ERROR_FRIEND = "TEXT_ERROR_FRIEND";
    public const string TEXT_ERROR_LEADERBOARD = "TEXT_ERROR_LEADERBOARD";
    public const string TEXT_ERROR_SIGNIN = "TEXT_ERROR_SIGNIN";
    public const string TEXT_ERROR_CHEST = "TEXT_ERROR_CHEST";
    public const string TEXT_ERROR_NAMECHANGE = "TEXT_ERROR_NAMECHANGE";
    public const string TEXT_ERROR_SAMENAME = "TEXT_ERROR_SAMENAME";
    public const string TEXT_ERROR_NAMECHANGEFAILED = "TEXT_ERROR_NAMECHANGEFAILED";
    public const string TEXT_ERROR_COIN_DIAMOND = "TEXT_ERROR_COIN_DIAMOND";
    public const string TEXT_ERROR_DIAMOND = "TEXT_ERROR_DIAMOND";
    public const string TEXT_ERROR_COIN = "TEXT_ERROR_COIN";
    public const string TEXT_ERROR_NAMECHANGESAME = "TEXT_ERROR_NAMECHANGESAME";
    public const string TEXT_ERROR_COINUPGRADE = "TEXT_ERROR_COINUPGRADE";
    public const string TEXT_ERROR_LEVELCOIN = "TEXT_ERROR_LEVELCOIN";
    public const string TEXT_ERROR_ERROR = "TEXT_ERROR_ERROR";
    public const string TEXT_ERROR_BUILDING = "TEXT_ERROR_BUILDING";
    public const string TEXT_GAMEPLAY_NOTENOUGHMONEY = "TEXT_GAMEPLAY_NOTENOUGHMONEY";
    public const string TEXT_GAMEPLAY_NOVICETOOMUCH = "TEXT_GAMEPLAY_NOVICETOOMUCH";
    public const string TEXT_GAMEPLAY_CPUBANKCRUPT = "TEXT_GAMEPLAY_CPUBANKCRUPT";
    public const string TEXT_GAMEPLAY_TOOMUCH = "TEXT_GAMEPLAY_TOOMUCH";
    public const string TEXT_GAMEPLAY_ADD = "TEXT_GAMEPLAY_ADD";
    public const string TEXT_GAMEPLAY_AGAIN = "TEXT_GAMEPLAY_AGAIN";
    public const string TEXT_GAMEPLAY_AGAINBANKCRUPT = "TEXT_GAMEPLAY_AGAINBANKCRUPT";
    public const string TEXT_GAMEPLAY_NOVICENOTENOUGH = "TEXT_GAMEPLAY_NOVICENOTENOUGH";
    public const string TEXT_GAMEPLAY_CPUBANKCRUPTS = "TEXT_GAMEPLAY_CPUBANKCRUPTS";
    public const string TEXT_GAMEPLAY_AGAINNOW = "TEXT_GAMEPLAY_AGAINNOW";
    public const string TEXT_GAMEPLAY_AGAINADDNOW = "TEXT_GAMEPLAY_AGAINADDNOW";
    public const string TEXT_GAMEPLAY_LEAVE = "TEXT_GAMEPLAY_LEAVE";
    public const string TEXT_GAMEPLAY_AGAINADD = "TEXT_GAMEPLAY_AGAINADD";
    public const string TEXT_RETURN_COINLEVEL = "TEXT_RETURN_COINLEVEL";
    public const string TEXT_RETURN_TITLE = "TEXT_RETURN_TITLE";
    public const string TEXT_RETURN_LEVEL = "TEXT_RETURN_LEVEL";
    public const string TEXT_BUILDING_COIN = "TEXT_BUILDING_COIN";
    public const string TEXT_BUILDING_SPEED = "TEXT_BUILDING_SPEED";
    public const string TEXT_BUILDING_GEM = "TEXT_BUILDING_GEM";
    public const string TEXT_BUILDING_VIP = "TEXT_BUILDING_VIP";
    public const string TEXT_BUILDING_COMPLETE = "TEXT_BUILDING_COMPLETE";
    public const string TEXT_BUILDING_ERROR = "TEXT_BUILDING_ERROR";
    public const string TEXT_BUILDING_ERROR_COIN = "TEXT_BUILDING_ERROR_COIN";
    public const string TEXT_BUILDING_ERROR_GEM = "TEXT_BUILDING_ERROR_GEM";
    public const string TEXT_BUILDING_SYNC = "TEXT_BUILDING_SYNC";
    public const string TEXT_BUILDING_APPLY = "TEXT_BUILDING_APPLY";
    public const string TEXT_BUILDING_NOTICE_APPLY = "TEXT_BUILDING_NOTICE_APPLY";
    public const string TEXT_ALLIANCE_NOVIP = "TEXT_ALLIANCE_NOVIP";
    public const string TEXT_ALLIANCE_CORRECTID = "TEXT_ALLIANCE_CORRECTID";
    public const string TEXT_ALLIANCE_INCORRECTID = "TEXT_ALLIANCE_INCORRECTID";
    public const string TEXT_ALLIANCE_UNFRIEND = "TEXT_ALLIANCE_UNFRIEND";
    public const string TEXT_ALLIANCE_FRIENDSHIPLEVEL = "TEXT_ALLIANCE_FRIENDSHIPLEVEL";
    public const string TEXT_ALLIANCE_UNFRIENDSUCCESS = "TEXT_ALLIANCE_UNFRIENDSUCCESS";
    public const string TEXT_ALLIANCE_UPGRADESUCCESS = "TEXT_ALLIANCE_UPGRADESUCCESS";
    public const string TEXT_ALLIANCE_INVITESUCCESS = "TEXT_ALLIANCE_INVITESUCCESS";
    public const string TEXT_ALLIANCE_ERROR_REMOVE = "TEXT_ALLIANCE_ERROR_REMOVE";
    public const string TEXT_ALLIANCE_ERROR_UPGRADE = "TEXT_ALLIANCE_ERROR_UPGRADE";
    public const string TEXT_ALLIANCE_ERROR_SYNC = "TEXT_ALLIANCE_ERROR_SYNC";
    public const string TEXT_ALLIANCE_NOTREADYGEM = "TEXT_ALLIANCE_NOTREADYGEM";
    public const string TEXT_ALLIANCE_NOTREADYCOIN = "TEXT_ALLIANCE_NOTREADYCOIN";
    public const string TEXT_ERROR_INTERNET = "TEXT_ERROR_INTERNET";
    public const string TEXT_ERROR_NEEDSYNC = "TEXT_ERROR_NEEDSYNC";

    /// <summary>
    /// SetLanguage runs first, so Language and JalreTo.LanguageSetting are already set when
    /// InitializeDefaultValues ends by switching the scene through Utilities.SetScene.
    /// </summary>
    public static void Initialization()
    {
        SetLanguage();
        InitializeDefaultValues();
    }
    public static void InitializeDefaultValues()
    {
        gameSave = new GameSave();
        // Resources.Load returns null when the asset is missing, so this line throws if nothing
        // exists at TextPath. The cast needs the decoded JSON to have an object
        // at its top level.
        SaveTable = (Hashtable)JSON.JsonDecode(((TextAsset)Resources.Load(TextPath)).text);
        // Starts empty; each run clears any history collected before it.
        HistoryData = new List<Hashtable>();

        //LOAD AVATAR FRAME SPRITES--------------------------------------------------------
        AvatarFrameSprites = new AvatarFrameSprite[21]; //10 user frames + 11 special frames
        //load user frame
        for (int i = 0; i < 10; i++)
        {
            // Slots 0 to 9 hold the user frames with ids "S1" to "S10"; for example, i = 0 gives
            // slot 0 the id "S1".
            AvatarFrameSprites[i] = new AvatarFrameSprite();
            AvatarFrameSprites[i].id = "S" + (i + 1);
            AvatarFrameSprites[i].sprite = null;
        }

        //load special frame
        int slot = 10;
        // The loop bound is inclusive, so i runs 0 to 10, which is 11 passes that fill slots 10 to
        // 20. Slot 10 gets an empty id and slots 11 to 20 get "1" to "10"; for example, i = 3
        // writes id "3" into slot 13. The total of 21 matches the array size.
        for (int i = 0; i <= 10; i++)
        {
            AvatarFrameSprites[slot] = new AvatarFrameSprite();

            if (i == 0)
            {
                AvatarFrameSprites[slot].id = string.Empty;
            }
            else
            {
                AvatarFrameSprites[slot].id = i.ToString();

            }

            // No sprite is assigned here; every slot starts with a null sprite.
            AvatarFrameSprites[slot].sprite = null;
            
            // slot starts at 10 and is always i + 10, so the special frames never overlap the user
            // frames in slots 0 to 9.
            slot++;
        }

        //LOAD MATERIAL
        AvatarFrame_Materials = new Material[3];
        // Unlike the cast used for SaveTable, "as Material" yields null instead of throwing when
        // the asset is missing or has another type.
        AvatarFrame_Materials[0] = Resources.Load("Materials/BasicFrame_Material_1") as Material;
        AvatarFrame_Materials[1] = Resources.Load("Materials/BasicFrame_Material_2") as Material;
        AvatarFrame_Materials[2] = Resources.Load("Materials/SpecialFrame_Material") as Material;

        //INITIALIZE TIMESPAN
        RemoveAdsSpan = new TimeSpan();
        RemoveCommisionSpan = new TimeSpan();
        ExpDoubleTimeSpan = new TimeSpan();
        VipSpan = new TimeSpan();

        // Replaces LevelInfos with whatever Utilities.GetLevelInfo returns.
        LevelInfos = Utilities.GetLevelInfo();

        // Runs last, after all the defaults above are in place.
        Utilities.SetScene(Scene.Initialization);
    }
    public static void TextureTypeCheck()
    {
        float width = 0;
        float height = 0;
        // Any orientation other than the two portrait values, including AutoRotation or Unknown,
        // takes the else branch and swaps the axes. This makes height mean the portrait-long
        // dimension when the device is held in landscape.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            height = Screen.height;
            width = Screen.width;
        }
        else
        {
            height = Screen.width;
            width = Screen.height;
        }

        // Example: a 1080x1920 portrait screen has height 1920, so it gets "UHD" and 100 pixels
        // per unit; a 720x1280 screen has height 1280, so it gets "HD" and 50.
        if (height >= 1500)
        {
            TextureType = "UHD";
            pixelsPerUnit = 100;
        }
        else
        {
            TextureType = "HD";
            pixelsPerUnit = 50;
        }

        float aspectRatio = 0;
        // The larger side is always divided by the smaller, so aspectRatio is at least 1 whichever
        // way the swap above went.
        if (height < width)
        {
            aspectRatio = width / height;
        }
        else
        {
            aspectRatio = height / width;
        }

        // 16 / 9f is float division (about 1.7778); plain 16 / 9 would be the integer 1. Example:
        // 1080x2340 gives 2340 / 1080 = 2.1667, and 2.1667 / 1.7778 = 1.21875.
        Scale = aspectRatio / (16 / 9f);
    }
    /// <summary>
    /// A stored "Language" pref takes priority over the device language; only when none exists is
    /// the system language used, and the result is saved.
    /// </summary>
    public static void SetLanguage()
    {
        if (ObscuredPrefs.HasKey("Language"))
        {
            // HasKey has already confirmed the key exists, so the "EN_US" fallback does not apply
            // here. If the stored value is neither "ZH_TW" nor "EN_US", Language keeps that value
            // and JalreTo.LanguageSetting is not changed.
            Language = ObscuredPrefs.GetString("Language", "EN_US");
            switch (Language)
            {
                case "ZH_TW":
                    JalreTo.LanguageSetting = JalreTo.Language.ZH_TW;
                    break;
                case "EN_US":
                    JalreTo.LanguageSetting = JalreTo.Language.EN_US;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Only SystemLanguage.Chinese maps to ZH_TW. Unity's separate ChineseSimplified and
            // ChineseTraditional values, like every other language, fall through to EN_US.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    Language = "ZH_TW";
                    JalreTo.LanguageSetting = JalreTo.Language.ZH_TW;
                    break;
                default:
                    Language = "EN_US";
                    JalreTo.LanguageSetting = JalreTo.Language.EN_US;
                    break;
            }
            // Storing the choice means later launches take the HasKey branch and keep this
            // language even if the device language changes.
            ObscuredPrefs.SetString("Language", Language);
        }

    }
}
