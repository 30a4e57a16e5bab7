using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Helpers shared by every screen: text, scene flow, pop-ups, wallet, save, time, levels,
/// textures and value conversion. Inside this class the method Message hides the enum Message in
/// expressions, so enum values are written global::Message.X here.
/// </summary>
public static class Utilities
{
    static float WinRate;
    static Vector2 TouchStart;
    // A touch that moves further than this many pixels is a swipe, not a press.
    const float SWIPE_THRESHOLD = 10f;

    #region Text
    /// <summary>
    /// Reads SaveTable[category][key][field] as text. A missing entry gives an empty string, so
    /// callers can chain Replace and fall back on their own.
    /// </summary>
    public static string TextString(string category, string key, string field)
    {
        if (GameVariables.SaveTable == null || category == null || key == null || field == null)
        {
            return string.Empty;
        }

        Hashtable keys = GameVariables.SaveTable[category] as Hashtable;
        if (keys == null)
        {
            return string.Empty;
        }

        Hashtable fields = keys[key] as Hashtable;
        if (fields == null || fields[field] == null)
        {
            return string.Empty;
        }

        return Convert.ToString(fields[field], CultureInfo.InvariantCulture);
    }

    /// <summary>The number of keys under a text category (the CPU names are Name_1..Name_N).</summary>
    public static int TextStringParentCount(string category)
    {
        if (GameVariables.SaveTable == null || category == null)
        {
            return 0;
        }

        Hashtable keys = GameVariables.SaveTable[category] as Hashtable;
        return keys == null ? 0 : keys.Count;
    }

    /// <summary>Wraps text at lineLength characters, by the pop-up's rule.</summary>
    public static string ResolveTextSize(string input, int lineLength)
    {
        return PopUp.ResolveTextSize(input, lineLength);
    }

    /// <summary>A whole number with thousands separators and no sign, e.g. 12345.6 and -12345.6
    /// give "12,346": the callers put "+" or "-" in front themselves.</summary>
    public static string CurrencyType(double value)
    {
        return Math.Abs(value).ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Shows a player name, cut like a locally chosen name to 15 UTF-8 bytes, on the TextMesh and
    /// on its child TextMeshes (the outline copies).
    /// </summary>
    public static void SetAndLimitName(TextMesh text, string name)
    {
        if (text == null)
        {
            return;
        }

        string shown = name != null ? name : string.Empty;
        while (Encoding.UTF8.GetBytes(shown).Length > 15)
        {
            shown = shown.Remove(shown.Length - 1);
        }

        text.text = shown;
        foreach (Transform child in text.transform)
        {
            TextMesh childText = child.GetComponent<TextMesh>();
            if (childText != null)
            {
                childText.text = shown;
            }
        }
    }

    /// <summary>Localized sprites are named "Base_"; each gets the sprite "Base_" + language.</summary>
    public static void SpriteLanguageSetting(tk2dSprite[] sprites)
    {
        if (sprites == null)
        {
            return;
        }

        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null)
            {
                sprites[i].SetSprite(sprites[i].transform.name + GameVariables.Language);
            }
        }
    }

    /// <summary>Switches the language and keeps it for the next launch.</summary>
    public static void SetLanguage(string lang)
    {
        ObscuredPrefs.SetString("Language", lang);
        GameVariables.SetLanguage();
    }
    #endregion

    #region Scene flow
    /// <summary>Called by each screen when its in-animation has finished.</summary>
    public static void SetScene(Scene scene, GameObject obj = null)
    {
        GameVariables.CurrentScene = scene;
        GameVariables.CurrentScene_Obj = obj;
    }

    /// <summary>
    /// Leaves the current screen: its Transition_Out plays the out-animation and then calls
    /// callBack on target. Until the target sets its scene, the scene is Transition and button
    /// handlers ignore presses. Before any screen has set itself, the target is called directly.
    /// </summary>
    public static void ChangeScene(GameObject target, string callBack)
    {
        GameVariables.CurrentScene = Scene.Transition;

        if (GameVariables.CurrentScene_Obj != null)
        {
            GameVariables.CurrentScene_Obj.SendMessage("Transition_Out", new object[] { target, callBack });
        }
        else if (target != null)
        {
            target.SendMessage(callBack, "Entering Target Scene : ");
        }
    }

    /// <summary>Used by a screen with nothing to animate out: the lobby comes straight back.</summary>
    public static void ReturnToMenu()
    {
        if (Menu.Self_Obj != null)
        {
            Menu.Self_Obj.SendMessage("Initialization", "Returning To Menu");
        }
    }

    /// <summary>Closes the setting panel opened over gameplay.</summary>
    public static void CloseSetting()
    {
        if (Setting.Self_Obj != null)
        {
            Setting.Self_Obj.SendMessage("DeactivateSetting");
        }
    }

    /// <summary>
    /// The Android back key (Escape). In the lobby it asks whether to leave the game, in a game it
    /// asks whether to leave the table, and on any other screen it goes back to the lobby. It does
    /// nothing during a transition, before the lobby is up, or while a pop-up is open.
    /// </summary>
    public static void BackButton()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        if (PopUp.PopUp_Obj != null && PopUp.PopUp_Obj.activeSelf)
        {
            return;
        }

        switch (GameVariables.CurrentScene)
        {
        case Scene.Default:
        case Scene.Initialization:
        case Scene.Transition:
            break;
        case Scene.Menu:
            Setting.LeaveGamePopUp();
            break;
        case Scene.Gameplay:
        case Scene.GameOver:
            Message(TextString("Message", GameVariables.TEXT_GAMEPLAY_LEAVE, GameVariables.Language),
                new string[] { GameVariables.BTN_TEXT_NO, GameVariables.BTN_TEXT_YES }, global::Message.LeaveGameplay);
            break;
        default:
            ChangeScene(Menu.Self_Obj, "Initialization");
            break;
        }
    }

    /// <summary>
    /// Sets IsFingerMoving while a touch has moved far enough to be a swipe, so the scrolling
    /// screens ignore the button under a finger that was dragging. A new touch clears it.
    /// </summary>
    public static void CheckTouch()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            TouchStart = touch.position;
            GameVariables.IsFingerMoving = false;
        }
        else
        {
            float dx = touch.position.x - TouchStart.x;
            float dy = touch.position.y - TouchStart.y;
            if (dx * dx + dy * dy > SWIPE_THRESHOLD * SWIPE_THRESHOLD)
            {
                GameVariables.IsFingerMoving = true;
            }
        }
    }
    #endregion

    #region Pop-ups, toasts, buttons
    public static void Message(string text, string[] buttons, Message type, object[] objs = null)
    {
        PopUp.Initialization(text, buttons, type, objs);
    }

    public static void ToastMessage(Transform parent, Vector3 pos, string text)
    {
        Toast.Initialization(parent, pos, text);
    }

    /// <summary>
    /// Sends "true" or "false" to the SetButtons handler of every screen (Manager's game objects,
    /// or each screen's Self_Obj when that list is empty). The pop-up keeps its own buttons.
    /// </summary>
    public static void SetAllButtons(string value)
    {
        GameObject[] screens = Manager.Game_Objs;
        if (screens == null || screens.Length == 0)
        {
            screens = new GameObject[] { Menu.Self_Obj, Level.Self_Obj, Setting.Self_Obj, Rename.Self_Obj, PersonalInfo.Self_Obj,
                History.Self_Obj, Leaderboard.Self_Obj, Opponent.Self_Obj, SignIn.Self_Obj, Tutorial.Self_Obj, Quests.Self_Obj,
                Purchase.Self_Obj, Events.Self_Obj, Alliance.Self_Obj, Building.Self_Obj, GameOver.Self_Obj };
        }

        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i] != null && screens[i] != PopUp.Self_Obj)
            {
                screens[i].SendMessage("SetButtons", value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    #endregion

    #region Wallet
    public static void UpdateCoin(double delta)
    {
        GameVariables.gameSave.Currency = NumberLimit((double)GameVariables.gameSave.Currency + delta);
        UpdateCurrencyText();
        SaveGame();
    }

    public static void UpdateGem(double delta)
    {
        GameVariables.gameSave.Diamond = NumberLimit((double)GameVariables.gameSave.Diamond + delta);
        UpdateCurrencyText();
        SaveGame();
    }

    public static bool HasEnoughGem(double amount)
    {
        return (double)GameVariables.gameSave.Diamond >= amount;
    }

    /// <summary>A CPU balance after a round.</summary>
    public static double AddCoin(double current, double delta)
    {
        return NumberLimit(current + delta);
    }

    /// <summary>Keeps an amount within GameVariables.LIMIT.</summary>
    public static double NumberLimit(double value)
    {
        if (double.IsNaN(value))
        {
            return 0;
        }
        return Math.Max(-GameVariables.LIMIT, Math.Min(GameVariables.LIMIT, value));
    }

    /// <summary>The lobby's coin pulse; it also refreshes the coin and gem labels.</summary>
    public static void CoinAnimation()
    {
        UpdateCurrencyText();
        Pulse("CoinAnimation");
    }

    public static void GemAnimation()
    {
        UpdateCurrencyText();
        Pulse("GemAnimation");
    }

    static void Pulse(string receiver)
    {
        if (Menu.Self_Obj == null)
        {
            return;
        }

        CocosAction.RunAction(Menu.Self_Obj, CCSequence.Create(
            CCActionTween.Create(0.15f, Menu.Self_Obj, receiver, Menu.Self_Obj, 1f, 1.2f),
            CCActionTween.Create(0.15f, Menu.Self_Obj, receiver, Menu.Self_Obj, 1.2f, 1f)));
    }

    static void UpdateCurrencyText()
    {
        if (Menu.Currency_Text != null)
        {
            Menu.Currency_Text.text = CurrencyType((double)GameVariables.gameSave.Currency);
        }
        if (Menu.Gem_Text != null)
        {
            Menu.Gem_Text.text = CurrencyType((double)GameVariables.gameSave.Diamond);
        }
    }

    /// <summary>Purchase reports the pack as 1 (pile) to 5 (crate); the save keeps 0 to 4.</summary>
    public static void UpdateLastPurchase(int tier)
    {
        GameVariables.gameSave.lastPurchase = tier - 1;
        SaveGame();
    }

    /// <summary>
    /// Writes a store price: items[index] is { product id, price, currency }. The currency goes on
    /// every currency sign.
    /// </summary>
    public static void QueryPriceCheck(TextMesh price, string[][] items, int index, TextMesh[] currencySign)
    {
        string[] item = items[index];
        if (price != null && item.Length > 1 && !string.IsNullOrEmpty(item[1]))
        {
            price.text = item[1];
        }

        if (currencySign != null && item.Length > 2 && !string.IsNullOrEmpty(item[2]))
        {
            for (int i = 0; i < currencySign.Length; i++)
            {
                if (currencySign[i] != null)
                {
                    currencySign[i].text = item[2];
                }
            }
        }
    }
    #endregion

    #region Save
    /// <summary>Stores every GameSave member as one JSON object in the SDK's game data.</summary>
    public static void SaveGame()
    {
        GameSave save = GameVariables.gameSave;
        if (save == null)
        {
            return;
        }

        Hashtable data = new Hashtable();
        data["Currency"] = (double)save.Currency;
        data["Diamond"] = (double)save.Diamond;
        data["PlayerName"] = save.PlayerName;
        data["IsFirstTime"] = save.IsFirstTime;
        data["NameChanged"] = save.NameChanged;
        data["GameSpeed"] = save.GameSpeed;
        data["CurrentTitleLevel"] = save.CurrentTitleLevel;
        data["CurrentTitleLevelExp"] = save.CurrentTitleLevelExp;
        data["CurrentAvatarFrame"] = save.CurrentAvatarFrame;

        ArrayList frames = new ArrayList();
        foreach (AvatarFrame frame in save.avatarFrames)
        {
            Hashtable f = new Hashtable();
            f["id"] = frame.id;
            f["unlocked"] = frame.unlocked;
            f["level"] = frame.level;
            f["price"] = frame.price;
            frames.Add(f);
        }
        data["avatarFrames"] = frames;
        data["avatarList"] = new ArrayList(save.avatarList);

        data["gameHistory"] = new ArrayList(save.gameHistory);
        data["historyCounts"] = save.historyCounts;
        data["historyIndex"] = save.historyIndex;

        ArrayList quests = new ArrayList();
        foreach (Quest quest in save.questList)
        {
            Hashtable q = new Hashtable();
            q["id"] = quest.id;
            q["currentEXP"] = quest.currentEXP;
            q["destEXP"] = quest.destEXP;
            q["questLevel"] = quest.questLevel;
            q["rewards"] = quest.rewards;
            q["shouldRenew"] = quest.shouldRenew;
            quests.Add(q);
        }
        data["questList"] = quests;
        data["questGemCounts"] = save.questGemCounts;
        data["dailyTime"] = save.dailyTime;

        ArrayList buildings = new ArrayList();
        foreach (BuildingInfo building in save.buildingList)
        {
            Hashtable b = new Hashtable();
            b["name"] = building.name;
            b["currentLevel"] = building.currentLevel;
            b["minLevel"] = building.minLevel;
            b["maxLevel"] = building.maxLevel;
            b["secondLevel"] = building.secondLevel;
            b["previousLevel"] = building.previousLevel;
            b["currentEffect"] = building.currentEffect;
            b["nextEffect"] = building.nextEffect;
            b["secondEffect"] = building.secondEffect;
            b["upgradeCost"] = building.upgradeCost;
            b["upgradeSecondCost"] = building.upgradeSecondCost;
            b["immediateUpgradeCost"] = building.immediateUpgradeCost;
            b["immediateUpgradeSecondCost"] = building.immediateUpgradeSecondCost;
            b["upgradeTime"] = building.upgradeTime;
            b["upgradeSecondTime"] = building.upgradeSecondTime;
            b["upgradeRemainTime"] = building.upgradeRemainTime;
            b["needSync"] = building.needSync;
            b["isUpgrading"] = building.isUpgrading;
            b["upgraded"] = building.upgraded;
            // Kept as text: a ToBinary value is too long for a JSON number to hold exactly.
            b["remainDateTime"] = building.remainDateTime.ToString(CultureInfo.InvariantCulture);
            buildings.Add(b);
        }
        data["buildingList"] = buildings;

        data["lastPurchase"] = save.lastPurchase;
        data["buyTime"] = (long)save.buyTime;
        data["removeAds"] = (long)save.removeAds;
        data["removeCommision"] = save.removeCommision;
        data["expDoubleTime"] = save.expDoubleTime;
        data["vipExpirationDate"] = (long)save.vipExpirationDate;

        data["Daily_Played"] = save.Daily_Played;
        data["Daily_Win"] = save.Daily_Win;
        data["Daily_Lost"] = save.Daily_Lost;
        data["Daily_Add"] = save.Daily_Add;
        data["Daily_Share"] = save.Daily_Share;
        data["Daily_Coin"] = save.Daily_Coin;

        data["Achievement_Played"] = save.Achievement_Played;
        data["Achievement_Win"] = save.Achievement_Win;
        data["Achievement_Lost"] = save.Achievement_Lost;
        data["Achievement_Add"] = save.Achievement_Add;
        data["Achievement_Share"] = save.Achievement_Share;
        data["Achievement_LastIsTwo"] = save.Achievement_LastIsTwo;
        data["Achievement_LastIsFoak"] = save.Achievement_LastIsFoak;
        data["Achievement_LastIsFlush"] = save.Achievement_LastIsFlush;
        data["Achievement_LastIsFullHouse"] = save.Achievement_LastIsFullHouse;
        data["Achievement_LastIsStraight"] = save.Achievement_LastIsStraight;
        data["Achievement_Coin"] = save.Achievement_Coin;

        JalreTo.SetGameData(JSON.JsonEncode(data));
    }

    /// <summary>
    /// Fills GameVariables.gameSave from the decoded save. A member missing from the save keeps
    /// its default; frames and buildings are matched by id and name.
    /// </summary>
    public static void LoadSave(object decoded)
    {
        Hashtable data = decoded as Hashtable;
        GameSave save = GameVariables.gameSave;
        if (data == null || save == null)
        {
            return;
        }

        save.Currency = LoadDouble(data["Currency"], (double)save.Currency);
        save.Diamond = LoadDouble(data["Diamond"], (double)save.Diamond);
        save.PlayerName = LoadString(data["PlayerName"], save.PlayerName);
        save.IsFirstTime = LoadBool(data["IsFirstTime"], save.IsFirstTime);
        save.NameChanged = LoadBool(data["NameChanged"], save.NameChanged);
        save.GameSpeed = LoadInt(data["GameSpeed"], save.GameSpeed);
        save.CurrentTitleLevel = LoadInt(data["CurrentTitleLevel"], save.CurrentTitleLevel);
        save.CurrentTitleLevelExp = LoadDouble(data["CurrentTitleLevelExp"], save.CurrentTitleLevelExp);
        save.CurrentAvatarFrame = LoadString(data["CurrentAvatarFrame"], save.CurrentAvatarFrame);

        ArrayList frames = data["avatarFrames"] as ArrayList;
        if (frames != null)
        {
            foreach (object entry in frames)
            {
                Hashtable f = entry as Hashtable;
                if (f == null)
                {
                    continue;
                }
                string id = LoadString(f["id"], null);
                foreach (AvatarFrame frame in save.avatarFrames)
                {
                    if (frame.id == id)
                    {
                        frame.unlocked = LoadBool(f["unlocked"], frame.unlocked);
                        frame.level = LoadInt(f["level"], frame.level);
                        frame.price = LoadDouble(f["price"], frame.price);
                    }
                }
            }
        }

        ArrayList avatarList = data["avatarList"] as ArrayList;
        if (avatarList != null)
        {
            save.avatarList = new List<string>();
            foreach (object id in avatarList)
            {
                if (id != null)
                {
                    save.avatarList.Add(id.ToString());
                }
            }
        }

        ArrayList history = data["gameHistory"] as ArrayList;
        if (history != null)
        {
            for (int i = 0; i < save.gameHistory.Length; i++)
            {
                save.gameHistory[i] = i < history.Count && history[i] != null ? history[i].ToString() : null;
            }
        }
        save.historyCounts = LoadInt(data["historyCounts"], save.historyCounts);
        save.historyIndex = LoadInt(data["historyIndex"], save.historyIndex);

        ArrayList quests = data["questList"] as ArrayList;
        if (quests != null)
        {
            for (int i = 0; i < save.questList.Length && i < quests.Count; i++)
            {
                Hashtable q = quests[i] as Hashtable;
                if (q == null)
                {
                    continue;
                }
                save.questList[i] = new Quest(LoadInt(q["id"], 0), LoadDouble(q["currentEXP"]), LoadDouble(q["destEXP"]),
                    LoadInt(q["questLevel"], 0), LoadDouble(q["rewards"]), LoadBool(q["shouldRenew"], true));
            }
        }
        save.questGemCounts = LoadInt(data["questGemCounts"], save.questGemCounts);
        save.dailyTime = LoadLong(data["dailyTime"]);

        ArrayList buildings = data["buildingList"] as ArrayList;
        if (buildings != null)
        {
            foreach (object entry in buildings)
            {
                Hashtable b = entry as Hashtable;
                if (b == null)
                {
                    continue;
                }
                string name = LoadString(b["name"], null);
                foreach (BuildingInfo building in save.buildingList)
                {
                    if (building.name != name)
                    {
                        continue;
                    }
                    building.currentLevel = LoadInt(b["currentLevel"], building.currentLevel);
                    building.minLevel = LoadInt(b["minLevel"], building.minLevel);
                    building.maxLevel = LoadInt(b["maxLevel"], building.maxLevel);
                    building.secondLevel = LoadInt(b["secondLevel"], building.secondLevel);
                    building.previousLevel = LoadInt(b["previousLevel"], building.previousLevel);
                    building.currentEffect = LoadDouble(b["currentEffect"], building.currentEffect);
                    building.nextEffect = LoadDouble(b["nextEffect"], building.nextEffect);
                    building.secondEffect = LoadDouble(b["secondEffect"], building.secondEffect);
                    building.upgradeCost = LoadDouble(b["upgradeCost"], building.upgradeCost);
                    building.upgradeSecondCost = LoadDouble(b["upgradeSecondCost"], building.upgradeSecondCost);
                    building.immediateUpgradeCost = LoadDouble(b["immediateUpgradeCost"], building.immediateUpgradeCost);
                    building.immediateUpgradeSecondCost = LoadDouble(b["immediateUpgradeSecondCost"], building.immediateUpgradeSecondCost);
                    building.upgradeTime = LoadDouble(b["upgradeTime"], building.upgradeTime);
                    building.upgradeSecondTime = LoadDouble(b["upgradeSecondTime"], building.upgradeSecondTime);
                    building.upgradeRemainTime = LoadDouble(b["upgradeRemainTime"], building.upgradeRemainTime);
                    building.needSync = LoadBool(b["needSync"], building.needSync);
                    building.isUpgrading = LoadBool(b["isUpgrading"], building.isUpgrading);
                    building.upgraded = LoadBool(b["upgraded"], building.upgraded);
                    building.remainDateTime = LoadLong(b["remainDateTime"]);
                }
            }
        }

        save.lastPurchase = LoadInt(data["lastPurchase"], save.lastPurchase);
        save.buyTime = LoadLong(data["buyTime"], (long)save.buyTime);
        save.removeAds = LoadLong(data["removeAds"], (long)save.removeAds);
        save.removeCommision = LoadLong(data["removeCommision"], save.removeCommision);
        save.expDoubleTime = LoadLong(data["expDoubleTime"], save.expDoubleTime);
        save.vipExpirationDate = LoadLong(data["vipExpirationDate"], (long)save.vipExpirationDate);

        save.Daily_Played = LoadInt(data["Daily_Played"], save.Daily_Played);
        save.Daily_Win = LoadInt(data["Daily_Win"], save.Daily_Win);
        save.Daily_Lost = LoadInt(data["Daily_Lost"], save.Daily_Lost);
        save.Daily_Add = LoadInt(data["Daily_Add"], save.Daily_Add);
        save.Daily_Share = LoadInt(data["Daily_Share"], save.Daily_Share);
        save.Daily_Coin = LoadDouble(data["Daily_Coin"], save.Daily_Coin);

        save.Achievement_Played = LoadInt(data["Achievement_Played"], save.Achievement_Played);
        save.Achievement_Win = LoadInt(data["Achievement_Win"], save.Achievement_Win);
        save.Achievement_Lost = LoadInt(data["Achievement_Lost"], save.Achievement_Lost);
        save.Achievement_Add = LoadInt(data["Achievement_Add"], save.Achievement_Add);
        save.Achievement_Share = LoadInt(data["Achievement_Share"], save.Achievement_Share);
        save.Achievement_LastIsTwo = LoadInt(data["Achievement_LastIsTwo"], save.Achievement_LastIsTwo);
        save.Achievement_LastIsFoak = LoadInt(data["Achievement_LastIsFoak"], save.Achievement_LastIsFoak);
        save.Achievement_LastIsFlush = LoadInt(data["Achievement_LastIsFlush"], save.Achievement_LastIsFlush);
        save.Achievement_LastIsFullHouse = LoadInt(data["Achievement_LastIsFullHouse"], save.Achievement_LastIsFullHouse);
        save.Achievement_LastIsStraight = LoadInt(data["Achievement_LastIsStraight"], save.Achievement_LastIsStraight);
        save.Achievement_Coin = LoadDouble(data["Achievement_Coin"], save.Achievement_Coin);
    }
    #endregion

    #region Value conversion
    /// <summary>
    /// Reads a number from a boxed number of any type (tweens pass doubles, JSON gives doubles), a
    /// string, or anything whose text is a number.
    /// </summary>
    static bool TryDouble(object value, out double result)
    {
        result = 0;
        if (value == null)
        {
            return false;
        }
        if (value is bool)
        {
            return false;
        }
        if (value is IConvertible && !(value is string))
        {
            try
            {
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        return double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>Accepts a bool, "true"/"false" in any case, or a number (non-zero is true).</summary>
    public static bool LoadBool(object value, bool def = false)
    {
        if (value is bool)
        {
            return (bool)value;
        }

        bool result;
        if (value != null && bool.TryParse(value.ToString().Trim(), out result))
        {
            return result;
        }

        double number;
        if (TryDouble(value, out number))
        {
            return number != 0;
        }
        return def;
    }

    public static float LoadFloat(object value, float def = 0f)
    {
        double result;
        return TryDouble(value, out result) ? (float)result : def;
    }

    public static double LoadDouble(object value, double def = 0)
    {
        double result;
        return TryDouble(value, out result) ? result : def;
    }

    public static int LoadInt(object value, int def)
    {
        double result;
        return TryDouble(value, out result) ? (int)Math.Round(result) : def;
    }

    public static long LoadLong(object value, long def = 0L)
    {
        if (value is long)
        {
            return (long)value;
        }

        long whole;
        if (value != null && long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
        {
            return whole;
        }

        double result;
        return TryDouble(value, out result) ? (long)Math.Round(result) : def;
    }

    public static string LoadString(object value, string def)
    {
        return value == null ? def : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>A whole number of seconds sent by the store as text; 0 when it is not a number.</summary>
    public static int StringToInt(string value)
    {
        return LoadInt(value, 0);
    }

    public static bool StringToBool(string value)
    {
        return LoadBool(value, false);
    }
    #endregion

    #region Time
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Unix seconds of a local time.</summary>
    public static long GetTimestamp(DateTime time)
    {
        return (long)Math.Floor((time.ToUniversalTime() - Epoch).TotalSeconds);
    }

    /// <summary>The local time of a Unix-seconds timestamp.</summary>
    public static DateTime ReturnTimestamp(long timestamp)
    {
        return Epoch.AddSeconds(timestamp).ToLocalTime();
    }

    public static long GetTimeBinary(DateTime time)
    {
        return time.ToBinary();
    }

    public static DateTime ReturnTimeBinary(long binary)
    {
        return DateTime.FromBinary(binary);
    }
    #endregion

    #region Levels and buildings
    /// <summary>
    /// The stages from the text table's "Level" category: key "Level_n" (n = stage, 1 to 280) with
    /// the fields "Price" (coins per point) and "Condition" (coins needed), in stage order.
    /// </summary>
    public static LevelInfo[] GetLevelInfo()
    {
        Hashtable levels = GameVariables.SaveTable == null ? null : GameVariables.SaveTable[GameVariables.LEVEL] as Hashtable;
        if (levels == null)
        {
            return new LevelInfo[0];
        }

        List<LevelInfo> infos = new List<LevelInfo>();
        for (int id = 1; levels.ContainsKey("Level_" + id); id++)
        {
            Hashtable fields = levels["Level_" + id] as Hashtable;
            if (fields == null)
            {
                break;
            }
            infos.Add(new LevelInfo(id, LoadDouble(fields["Price"]), LoadDouble(fields["Condition"])));
        }
        return infos.ToArray();
    }

    /// <summary>The highest stage (1-based) whose coin condition the player meets.</summary>
    public static int CurrentLevel()
    {
        LevelInfo[] infos = GameVariables.LevelInfos;
        int level = 1;
        if (infos == null)
        {
            return level;
        }

        for (int i = 0; i < infos.Length; i++)
        {
            if ((double)GameVariables.gameSave.Currency >= (double)infos[i].condition)
            {
                level = i + 1;
            }
        }
        return level;
    }

    /// <summary>
    /// Makes the building screen open scrolled to the building at this index of the strip
    /// (0 the coin chest, 4 the allies capacity, 6 the gem chest).
    /// </summary>
    public static void GetBuildingPosition(int index)
    {
        float position = 0f;
        Transform[] buildings = Building.Building_Transforms;
        if (buildings != null && index >= 0 && index < buildings.Length && buildings[index] != null)
        {
            position = -buildings[index].localPosition.x;
        }

        // The strip scrolls from 0 to 36 units, so the start position lies between -36 and 0.
        Building.StartingPosition = Math.Max(-36f, Math.Min(0f, position));
    }

    public static string GetBuildingLevel(string name)
    {
        foreach (BuildingInfo building in GameVariables.gameSave.buildingList)
        {
            if (building.name == name)
            {
                return building.currentLevel.ToString();
            }
        }
        return "0";
    }

    /// <summary>The overall level: the levels of all buildings added up.</summary>
    public static string GetAllLevel()
    {
        int total = 0;
        foreach (BuildingInfo building in GameVariables.gameSave.buildingList)
        {
            total += building.currentLevel;
        }
        return total.ToString();
    }

    /// <summary>
    /// Counts the sign-in badge (1 while today's sign-in is open) and refreshes the lobby badges.
    /// </summary>
    public static void CheckTips()
    {
        GameVariables.SignIn_Counts = JalreToGamble.IsSignInToday ? 0 : 1;

        if (Menu.Self_Obj != null && GameVariables.CurrentScene != Scene.Gameplay && GameVariables.CurrentScene != Scene.GameOver
            && GameVariables.CurrentScene != Scene.Initialization && GameVariables.CurrentScene != Scene.Default)
        {
            Menu.UpdateTips();
        }
    }
    #endregion

    #region Win rate
    /// <summary>Recomputes the win rate from the game history.</summary>
    public static void WinRateUpdate()
    {
        int played = 0;
        int won = 0;
        if (GameVariables.HistoryData != null)
        {
            foreach (Hashtable game in GameVariables.HistoryData)
            {
                if (game == null || game["DidWin"] == null)
                {
                    continue;
                }
                played++;
                if (LoadBool(game["DidWin"]))
                {
                    won++;
                }
            }
        }
        WinRate = played == 0 ? 0f : won * 100f / played;
    }

    /// <summary>The percentage of recorded games won, 0 to 100 (0 with no games).</summary>
    public static float GetWinRate()
    {
        WinRateUpdate();
        return WinRate;
    }
    #endregion

    #region Audio
    public static void SetMusicVolume(float volume)
    {
        if (Manager.Music_AudioSource != null)
        {
            Manager.Music_AudioSource.volume = volume;
        }
    }
    #endregion

    #region Textures and sprites
    /// <summary>
    /// paras = { Material[][] groups, string[] group names, GameObject listener, string callback }.
    /// Each material i of group n without a texture gets the image "n_(i+1)_TextureType" from
    /// Resources; then the listener's callback is called with no argument.
    /// </summary>
    public static void StartLoadingTextures(object[] paras)
    {
        Material[][] groups = (Material[][])paras[0];
        string[] names = (string[])paras[1];
        GameObject listener = (GameObject)paras[2];
        string callBack = paras[3] as string;

        for (int g = 0; g < groups.Length; g++)
        {
            Material[] materials = groups[g];
            if (materials == null)
            {
                continue;
            }

            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i] == null || materials[i].mainTexture != null)
                {
                    continue;
                }

                Texture2D texture = LoadTexture(names[g] + "_" + (i + 1) + "_" + GameVariables.TextureType);
                if (texture != null)
                {
                    materials[i].mainTexture = texture;
                }
            }
        }

        if (listener != null && !string.IsNullOrEmpty(callBack))
        {
            listener.SendMessage(callBack);
        }
    }

    /// <summary>The image stored as bytes at a Resources path, or null when there is none.</summary>
    static Texture2D LoadTexture(string path)
    {
        TextAsset data = Resources.Load(path) as TextAsset;
        if (data == null)
        {
            JalreTo.DebugLog("Missing texture : " + path);
            return null;
        }

        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        texture.LoadImage(data.bytes);
        texture.Apply(false, true);
        return texture;
    }

    /// <summary>Frees the textures of the per-screen groups; the menu, coin and setting groups stay.</summary>
    public static void DestroyTextures()
    {
        DestroyBulkTextures(GameMaterials.Level_Materials);
        DestroyBulkTextures(GameMaterials.PersonalInfo_Materials);
        DestroyBulkTextures(GameMaterials.History_Materials);
        DestroyBulkTextures(GameMaterials.Leaderboard_Materials);
        DestroyBulkTextures(GameMaterials.Country_Materials);
        DestroyBulkTextures(GameMaterials.Quest_Materials);
        DestroyBulkTextures(GameMaterials.SignIn_Materials);
        DestroyBulkTextures(GameMaterials.QADaily_Materials);
        DestroyBulkTextures(GameMaterials.Purchase_Materials);
        DestroyBulkTextures(GameMaterials.Event_Materials);
        DestroyBulkTextures(GameMaterials.Alliance_Materials);
        DestroyBulkTextures(GameMaterials.Building_Materials);
    }

    /// <summary>Destroys each material's texture, so the next load really loads it again.</summary>
    public static void DestroyBulkTextures(Material[] materials)
    {
        if (materials == null)
        {
            return;
        }

        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i] != null && materials[i].mainTexture != null)
            {
                UnityEngine.Object.Destroy(materials[i].mainTexture);
                materials[i].mainTexture = null;
            }
        }
    }

    /// <summary>Shows the image baseName + TextureType at pixelsPerUnit, so HD and UHD keep one size.</summary>
    public static void LoadSprite(SpriteRenderer renderer, string baseName, int pixelsPerUnit)
    {
        Texture2D texture = LoadTexture(baseName + GameVariables.TextureType);
        if (renderer == null || texture == null)
        {
            return;
        }

        renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }

    /// <summary>
    /// Puts a frame around an avatar. "Sn" (n 1..10) is special frame n on the front_Frame child
    /// alone; "g_c" (g 1..10, c 1..5) is basic frame g in colour c (silver, gold, blue, pink, red) on
    /// front_Frame and the other children. An empty or unknown id hides the frame.
    /// </summary>
    public static void ChangeAvatarFrame(SpriteRenderer avatar, string frameId)
    {
        if (avatar == null)
        {
            return;
        }

        string id = frameId != null ? frameId : string.Empty;
        bool special = false;
        Sprite sprite = null;
        Color[] colors = null;
        int number;

        if (id.Length > 1 && id[0] == 'S' && int.TryParse(id.Substring(1), out number) && number >= 1 && number <= 10)
        {
            special = true;
            sprite = FrameSprite("S" + number, "AvatarFrames/SpecialFrame_" + number);
        }
        else
        {
            string[] parts = id.Split('_');
            int colour;
            if (parts.Length == 2 && int.TryParse(parts[0], out number) && int.TryParse(parts[1], out colour)
                && number >= 1 && number <= 10 && colour >= 1 && colour <= 5)
            {
                Color[][] themes = { GameVariables.SilverColor, GameVariables.GoldColor, GameVariables.BlueColor, GameVariables.PinkColor, GameVariables.RedColor };
                colors = themes[colour - 1];
                sprite = FrameSprite(number.ToString(), "AvatarFrames/Frame_" + number);
            }
        }

        Material[] materials = GameVariables.AvatarFrame_Materials;
        foreach (Transform child in avatar.transform)
        {
            bool front = child.name == "front_Frame";
            if (sprite == null || (special && !front))
            {
                child.gameObject.SetActive(false);
                continue;
            }

            child.gameObject.SetActive(true);
            SpriteRenderer renderer = child.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            Material material = materials == null ? null : materials[special ? 2 : (front ? 0 : 1)];
            if (material != null)
            {
                renderer.material = material;
            }
            renderer.color = special ? Color.white : colors[front ? 0 : 1];
        }
    }

    /// <summary>A frame sprite, loaded once and kept in GameVariables.AvatarFrameSprites.</summary>
    static Sprite FrameSprite(string id, string path)
    {
        AvatarFrameSprite cached = null;
        if (GameVariables.AvatarFrameSprites != null)
        {
            foreach (AvatarFrameSprite entry in GameVariables.AvatarFrameSprites)
            {
                if (entry != null && entry.id == id)
                {
                    cached = entry;
                }
            }
        }
        if (cached != null && cached.sprite != null)
        {
            return cached.sprite;
        }

        Texture2D texture = LoadTexture(path);
        if (texture == null)
        {
            return null;
        }

        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        if (cached != null)
        {
            cached.sprite = sprite;
        }
        return sprite;
    }

    /// <summary>
    /// Fits a transform to the screen: scaled by GameVariables.Scale, and with reposition also
    /// moved to the same place on the 1136 x 640 reference screen (an axis at 0 stays centred).
    /// </summary>
    public static void SceneResolution(Transform target, bool reposition)
    {
        if (target == null)
        {
            return;
        }

        if (reposition)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(target.position);
            float x = target.position.x == 0 ? 0.5f : screenPos.x / 1136;
            float y = target.position.y == 0 ? 0.5f : screenPos.y / 640;
            Vector3 worldPos = Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0));
            target.position = new Vector3(worldPos.x, worldPos.y, target.position.z);
        }

        target.localScale = new Vector3(GameVariables.Scale, GameVariables.Scale, 1);
    }
    #endregion
}
