using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Everything the player keeps between runs (GameVariables.gameSave). A new GameSave holds the
/// values of a first run; Utilities.LoadSave fills it from the stored JSON and Utilities.SaveGame
/// writes every member back.
/// </summary>
public class GameSave
{
    // WALLET
    /// <summary>Coins. Entering a stage needs at least 5000, so a new player starts above that.</summary>
    public ObscuredDouble Currency = 10000d;
    /// <summary>Gems.</summary>
    public ObscuredDouble Diamond = 0d;

    // PLAYER
    public string PlayerName = "Player";
    /// <summary>Set until the first boot has picked a name.</summary>
    public bool IsFirstTime = true;
    /// <summary>The first rename is free; later ones cost gems.</summary>
    public bool NameChanged = false;
    /// <summary>0 slow, 1 normal, 2 fast.</summary>
    public int GameSpeed = 1;
    public int CurrentTitleLevel = 1;
    /// <summary>Level 1 starts at its floor of 11, so the progress bar starts empty.</summary>
    public double CurrentTitleLevelExp = 11;

    // AVATAR FRAMES
    /// <summary>A frame id: "S1".."S10" or "g_c"; empty means no frame.</summary>
    public string CurrentAvatarFrame = string.Empty;
    /// <summary>[0..9] are "S1".."S10"; [10 + 5(g-1) + (c-1)] is "g_c" for g 1..10, c 1..5.</summary>
    public AvatarFrame[] avatarFrames = NewAvatarFrames();
    /// <summary>Ids of the frames bought.</summary>
    public List<string> avatarList = new List<string>();

    // HISTORY
    /// <summary>A ring of 50 JSON records {Date, DidWin, Result}; null slots are empty.</summary>
    public string[] gameHistory = new string[50];
    public int historyCounts = 0;
    /// <summary>The slot last written, 1 to 50; 0 before the first game.</summary>
    public int historyIndex = 0;

    // QUESTS
    /// <summary>Three quests and the VIP slot (index 3).</summary>
    public Quest[] questList = { new Quest(), new Quest(), new Quest(), new Quest() };
    public int questGemCounts = 0;
    /// <summary>GetTimestamp of the day the quest counters were last reset.</summary>
    public long dailyTime = 0;

    // BUILDINGS
    /// <summary>One entry per building of the building strip, in the strip's order.</summary>
    public BuildingInfo[] buildingList = NewBuildingList();

    // SHOP
    /// <summary>The gem pack bought last, 0 (pile) to 4 (crate).</summary>
    public int lastPurchase = 0;
    /// <summary>99: never bought (the first purchase pays double); 0: the 1.2x offer; else a timestamp.</summary>
    public ObscuredLong buyTime = 99L;
    /// <summary>0: none; -99: for good; above 0: the timestamp it ends.</summary>
    public ObscuredLong removeAds = 0L;
    public long removeCommision = 0;
    public long expDoubleTime = 0;
    public ObscuredLong vipExpirationDate = 0L;

    // DAILY COUNTS
    public int Daily_Played = 0;
    public int Daily_Win = 0;
    public int Daily_Lost = 0;
    public int Daily_Add = 0;
    public int Daily_Share = 0;
    public double Daily_Coin = 0;

    // ACHIEVEMENT COUNTS
    public int Achievement_Played = 0;
    public int Achievement_Win = 0;
    public int Achievement_Lost = 0;
    public int Achievement_Add = 0;
    public int Achievement_Share = 0;
    public int Achievement_LastIsTwo = 0;
    public int Achievement_LastIsFoak = 0;
    public int Achievement_LastIsFlush = 0;
    public int Achievement_LastIsFullHouse = 0;
    public int Achievement_LastIsStraight = 0;
    public double Achievement_Coin = 0;

    /// <summary>The names of the buildings in the order of the building strip.</summary>
    static readonly string[] BuildingNames = { "gold_box", "scroll", "crown", "badge", "alliance", "golden_member", "gem_box", "lucky_star" };

    static AvatarFrame[] NewAvatarFrames()
    {
        AvatarFrame[] frames = new AvatarFrame[60];
        for (int i = 0; i < 10; i++)
        {
            frames[i] = new AvatarFrame();
            frames[i].id = "S" + (i + 1);
        }
        for (int g = 1; g <= 10; g++)
        {
            for (int c = 1; c <= 5; c++)
            {
                AvatarFrame frame = new AvatarFrame();
                frame.id = g + "_" + c;
                frames[10 + 5 * (g - 1) + (c - 1)] = frame;
            }
        }
        return frames;
    }

    static BuildingInfo[] NewBuildingList()
    {
        BuildingInfo[] list = new BuildingInfo[BuildingNames.Length];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = new BuildingInfo();
            list[i].name = BuildingNames[i];
        }
        return list;
    }
}
