/*
 * Drives one modal pop-up. The static Initialization sets the message, shows one, two or three
 * buttons and plays a scale-in animation. A button press plays the scale-out and then acts on the
 * stored Message type. Start copies the scene-wired instance references into static fields, so
 * Initialization needs that instance to have started first. Animation steps run as CocosAction
 * sequences that call this component's private methods by name on Self_Obj. The message and the
 * button labels are wrapped by ResolveTextSize to a per-language width kept in TextLength.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopUp : MonoBehaviour
{
    /// <summary>
    /// Matched against the pressed tk2dButton's GameObject name in OnButtonReleased, so the scene
    /// objects must carry exactly these names.
    /// </summary>
    private const string YES_BUTTON = "btn_Yes";
    private const string NO_BUTTON = "btn_No";
    private const string LEAVE_BUTTON = "btn_Leave";
    /// <summary>
    /// Static mirrors of the inspector fields below, filled by SetStaticVariable so the static
    /// methods can reach the scene instance.
    /// </summary>
    public static GameObject PopUp_Obj;
    public GameObject popUp_Obj;
    public static Transform PopUp_Transform;
    public static Transform Yes_Transform;
    public static Transform No_Transform;
    public static Transform Leave_Transform;
    public static TextMesh PopUp_TextMesh;
    public GameObject mask_Obj;
    public Transform popUp_Transform;
    public Transform yes_Transform;
    public Transform no_Transform;
    public Transform leave_Transform;
    public TextMesh popUp_TextMesh;
    public Transform[] resolution_Transforms;
    public tk2dButton[] buttons;
    /// <summary>
    /// Target of every animation sequence; CCCallFunc and CCActionTween name the private methods to
    /// run on it.
    /// </summary>
    public static GameObject Self_Obj = null;
    /// <summary>
    /// Set on each Initialization and read when a button is pressed to choose what the press does.
    /// </summary>
    public static Message MessageType;
    /// <summary>
    /// Maximum characters per line for ResolveTextSize; it stays unchanged when the language is
    /// neither EN_US nor ZH_TW.
    /// </summary>
    private static int TextLength;
    /// <summary>
    /// Extra arguments for the pending pop-up. They keep the previous call's value when
    /// Initialization gets null or an empty array. The Unfriend branch reads the first entry as the
    /// friend id.
    /// </summary>
    public static object[] Objects;
    
    // Methods
    public static void Initialization(string message, string[] button, Message type, object[] tempObj = null)
    {
        // Disables buttons elsewhere in the game while the pop-up is up; OnTransitionOutComplete
        // turns them back on.
        Utilities.SetAllButtons("false");
        MessageType = type;
        if ((tempObj != null) && (tempObj.Length > 0))
        {
            Objects = tempObj;
        }
        // Must run before any TextChange call, because wrapping reads TextLength; the button
        // labels set in UpdateButton are wrapped as well.
        SetTextLength();
        TextChange(PopUp_TextMesh, message);
        UpdateButton(button);
        Transition_In();
    }
    
    private void Start()
    {
        SetStaticVariable();
        SetDelegate();
    }
    
    private void SetDelegate()
    {
        // Each press ends in OnButtonReleased, which reads the button's name to choose a branch.
        for (int a = 0; a < this.buttons.Length; a++)
        {
            this.buttons[a].ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(this.OnButtonReleased);
        }
    }
    
    private void SetButtons(string value)
    {
        // The value arrives as a string from a CCCallFunc step; a value LoadBool cannot read falls
        // back to enabled.
        bool isEnabled = Utilities.LoadBool(value, true);
        for (int a = 0; a < this.buttons.Length; a++)
        {
            this.buttons[a].enabled = isEnabled;
        }
    }
    
    private void SetStaticVariable()
    {
        Self_Obj = base.gameObject;
        PopUp_Obj = this.popUp_Obj;
        PopUp_Transform = this.popUp_Transform;
        Yes_Transform = this.yes_Transform;
        No_Transform = this.no_Transform;
        Leave_Transform = this.leave_Transform;
        PopUp_TextMesh = this.popUp_TextMesh;
    }
    
    private static void Transition_In()
    {
        // Stops any running sequence on Self_Obj, such as a half-finished scale-out, so two
        // sequences never drive the scale at once.
        CocosAction.StopAllActions(Self_Obj);
        InAnimation();
    }
    
    private void Transition_Out()
    {
        OutAnimation();
    }
    
    private static void InAnimation()
    {
        // Steps run in order: lock the pop-up buttons, show the pop-up and mask, scale
        // PopUp_Transform from 0 to 1 over 0.5 s with a back-out ease, log, then unlock. Presses
        // are ignored until the scale-in ends.
        CCFiniteTimeAction[] actionArray1 = new CCFiniteTimeAction[5];
        actionArray1[0] = CCCallFunc.Create(Self_Obj, "SetButtons", "false");
        actionArray1[1] = CCCallFunc.Create(Self_Obj, "SetPopUpObject", "true");
        actionArray1[2] = CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", PopUp_Transform, 0d, 1d));
        actionArray1[3] = CCCallFunc.Create(Self_Obj, "OnPopUpAnimationComplete", "PopUp Active");
        actionArray1[4] = CCCallFunc.Create(Self_Obj, "SetButtons", "true");
        CocosAction.RunAction(Self_Obj, CCSequence.Create(actionArray1));
    }
    
    private static void OutAnimation()
    {
        // Mirrors InAnimation at half the duration: lock, scale from 1 to 0 over 0.25 s with a
        // back-in ease, then hide the pop-up and mask. OnTransitionOutComplete then restores the
        // game's other buttons. The pop-up buttons are unlocked last, so they are enabled for the
        // next Initialization.
        CCFiniteTimeAction[] actionArray1 = new CCFiniteTimeAction[5];
        actionArray1[0] = CCCallFunc.Create(Self_Obj, "SetButtons", "false");
        actionArray1[1] = CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", PopUp_Transform, 1d, 0d));
        actionArray1[2] = CCCallFunc.Create(Self_Obj, "SetPopUpObject", "false");
        actionArray1[3] = CCCallFunc.Create(Self_Obj, "OnTransitionOutComplete", "Set All Buttons Active");
        actionArray1[4] = CCCallFunc.Create(Self_Obj, "SetButtons", "true");
        CocosAction.RunAction(Self_Obj, CCSequence.Create(actionArray1));
    }
    
    private void ResolutionCheck()
    {
        // Hands each listed transform to Utilities.SceneResolution with true as the second
        // argument.
        for (int a = 0; a < this.resolution_Transforms.Length; a++)
        {
            Utilities.SceneResolution(this.resolution_Transforms[a], true);
        }
    }
    
    private static void SetTextLength()
    {
        switch (GameVariables.Language)
        {
        case "EN_US":
            TextLength = 40;
            break;
        case "ZH_TW":
            TextLength = 20;
            break;
        }
    }
    
    private static void UpdateButton(string[] button)
    {
        // Two labels: button[0] goes on the No button at the left (x -2) and button[1] on Yes at
        // the right (x 2). Callers therefore pass the negative choice first, as in { "No", "Yes"
        // }.
        if (button.Length > 1 && button.Length <= 2)
        {
            Yes_Transform.gameObject.SetActive(true);
            No_Transform.gameObject.SetActive(true);
            Leave_Transform.gameObject.SetActive(false);
            Yes_Transform.localPosition = new Vector3(2f, -1.5f, 0f);
            No_Transform.localPosition = new Vector3(-2f, -1.5f, 0f);
            TextChange(Yes_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[1]));
            TextChange(No_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[0]));
        }
        else if (button.Length <= 1)
        {
            // One label: only No is shown, centred at x 0, with its text from button[0].
            Yes_Transform.gameObject.SetActive(false);
            No_Transform.gameObject.SetActive(true);
            Leave_Transform.gameObject.SetActive(false);
            No_Transform.localPosition = new Vector3(0f, -1.5f, 0f);
            TextChange(No_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[0]));
        }
        else if (button.Length > 2)
        {
            // Three labels: button[0] goes on No at the left (x -2.7), button[1] on Leave in the
            // centre and button[2] on Yes at the right (x 2.7).
            Yes_Transform.gameObject.SetActive(true);
            No_Transform.gameObject.SetActive(true);
            Leave_Transform.gameObject.SetActive(true);
            Yes_Transform.localPosition = new Vector3(2.7f, -1.5f, 0f);
            Leave_Transform.localPosition = new Vector3(0, -1.5f, 0f);
            No_Transform.localPosition = new Vector3(-2.7f, -1.5f, 0f);
            TextChange(Yes_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[2]));
            TextChange(Leave_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[1]));
            TextChange(No_Transform.FindChild("Text").GetComponent<TextMesh>(), GetButtonText(button[0]));
        }
    }
    
    private static string GetButtonText(string name)
    {
        // Looks the key up in the Buttons table for the current language. A null or empty result
        // falls back to the key itself, so "Submit" is shown as typed when it has no entry.
        string translated = Utilities.TextString("Buttons", name, GameVariables.Language);
        if (!string.IsNullOrEmpty(translated))
        {
            return translated;
        }
        return name;
    }
    
    private static void TextChange(TextMesh tempText, string message)
    {
        // Turns a literal backslash-n in the source text into a real line break before wrapping.
        // Inside an English word that break still counts toward the line length.
        message = message.Replace(@"\n", "\n");
        message = ResolveTextSize(message, TextLength);
        tempText.text = message;
        if (tempText.transform.childCount > 0)
        {
            // Every child of the text object gets the same wrapped string, so each child must
            // carry a TextMesh.
            foreach (Transform child in tempText.transform)
            {
                child.GetComponent<TextMesh>().text = message;
            }
        }
    }
    
    private void OnPopUpTextureLoaded()
    {
        Transition_In();
    }
    
    private void OnPopUpAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
    }
    
    private void OnTransitionOutComplete(string message)
    {
        JalreTo.DebugLog(message);
        // Runs only after the scale-out finishes, so the rest of the game stays locked during the
        // animation. In the Building scene the building view is also notified.
        Utilities.SetAllButtons("true");
        if (GameVariables.CurrentScene == Scene.Building)
        {
            Building.Self_Obj.SendMessage("ReturnToBuildingPop");
        }
    }
    
    private void SetPopUpObject(string value)
    {
        // Values LoadBool cannot read default to hidden; the mask is always toggled together with
        // the pop-up.
        bool isActive = Utilities.LoadBool(value, false);
        this.popUp_Obj.SetActive(isActive);
        this.mask_Obj.SetActive(isActive);
    }
    
    private void ScaleAnimation(object[] paras)
    {
        // The tween passes its current value in paras[0] and the target transform in paras[1].
        // Equal scale on all three axes keeps proportions, and 0 makes the pop-up vanish.
        float scale = Utilities.LoadFloat(paras[0], 0f);
        Transform target = (Transform) paras[1];
        target.localScale = new Vector3(scale, scale, scale);
    }
    
    private void OnButtonReleased(tk2dButton inputButton)
    {
        // The scale-out starts before the action runs; MessageType still holds this pop-up's type
        // when the switch reads it.
        this.Transition_Out();
        switch (inputButton.name)
        {
        case YES_BUTTON:
            switch (MessageType)
            {
            case Message.JalreTo:
                // The listener is cleared before it is called, so a later pop-up cannot reach it
                // again. Yes sends 1 to the callback and No sends 0; DontRequireReceiver stops a
                // missing handler from raising an error.
                GameObject listener = Manager.PopUpListener;
                Manager.PopUpListener = null;
                if (listener != null)
                {
                    listener.SendMessage(Manager.PopUpCallBack, 1, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case Message.Lobby:
                Manager.MissionReward = 0;
                JalreTo.ConfirmLobbyPopupMessage(Manager.Self_Obj, "OnMissionWallBack");
                break;
            case Message.LobbyPurchase:
                Manager.Self_Obj.SendMessage("PurchaseCheck");
                break;
            case Message.FreeQuestChange:
                GameVariables.gameSave.questGemCounts++;
                GameVariables.gameSave.questList[Quests.QuestChangeIndex].shouldRenew = true;
                Quests.Self_Obj.SendMessage("InitQuest");
                break;
            case Message.GemQuestChange:
                // Unlike FreeQuestChange, this path checks the gem balance first and spends
                // Quests.CurrentGem_Counts. Without enough gems a NoGem message appears instead
                // and the quest is left as it is.
                if (Utilities.HasEnoughGem(Quests.CurrentGem_Counts))
                {
                    GameVariables.gameSave.questGemCounts++;
                    GameVariables.gameSave.questList[Quests.QuestChangeIndex].shouldRenew = true;
                    Utilities.UpdateGem(-Quests.CurrentGem_Counts);
                    Quests.Self_Obj.SendMessage("InitQuest");
                }
                else
                {
                    Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language), new string[] { "Submit" }, Message.NoGem, null);
                }
                break;
            case Message.ExchangeCoin:
            {
                // Purchase.Index picks matching entries from the parallel CoinExchange and
                // GemPrice arrays; coins are added and gems spent before the game is saved.
                int index = Purchase.Index;
                Utilities.UpdateCoin((double) Purchase.CoinExchange[index]);
                Utilities.UpdateGem(-(int) Purchase.GemPrice[index]);
                Purchase.Self_Obj.SendMessage("CoinExchangeCheck");
                Utilities.SaveGame();
                break;
            }
            case Message.BuyFrame:
            {
                // The price stays 0 when no frame id matches, so no gems are taken. If several
                // frames share the id, each is unlocked and added to avatarList, and the last
                // one's price is charged.
                double price = 0.0;
                GameVariables.gameSave.CurrentAvatarFrame = Purchase.CurrentAvatarFrame;
                for (int i = 0; i < GameVariables.gameSave.avatarFrames.Length; i++)
                {
                    if (GameVariables.gameSave.avatarFrames[i].id == Purchase.CurrentAvatarFrame)
                    {
                        price = GameVariables.gameSave.avatarFrames[i].price;
                        GameVariables.gameSave.avatarFrames[i].unlocked = true;
                        GameVariables.gameSave.avatarList.Add(Purchase.CurrentAvatarFrame);
                    }
                }
                Utilities.UpdateGem(-price);
                Utilities.ChangeAvatarFrame(Manager.Profile_Sprite, GameVariables.gameSave.CurrentAvatarFrame);
                Purchase.Self_Obj.SendMessage("AvatarFrameReset");
                Utilities.SaveGame();
                break;
            }
            case Message.Rename:
                JalreTo.UploadUserName(Rename.NameHolder, Rename.Self_Obj, "RenameSuccess", "RenameFailed");
                break;
            case Message.Unfriend:
                // Without a network no removal is tried and a NoNetwork message is shown instead;
                // its No button leads back to the menu.
                if (JalreTo.HasNetwork())
                {
                    Loading.LoadingAnimation(true);
                    string friendId = "0";
                    // friendId defaults to "0" when no Objects came with the pop-up.
                    if ((Objects != null) && (Objects.Length > 0))
                    {
                        friendId = Utilities.LoadString(Objects[0], "0");
                    }
                    // An earlier removal for this friend that never finished is completed here
                    // instead of starting a new one. This branch charges no gems.
                    if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.RemoveAlliance, friendId))
                    {
                        int[] show_fail = new int[] { -200, -500, -501 };
                        JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishRemoveAlliance", JalreToGamble.Trade.RemoveAlliance, friendId, show_fail);
                    }
                    else
                    {
                        Hashtable hashtable = new Hashtable();
                        hashtable.Add("Price", "10");
                        hashtable.Add("Type", "Remove");
                        string payload = JSON.JsonEncode(hashtable);
                        // Gems are deducted locally before the server call; the payload records
                        // the same price of 10.
                        Utilities.UpdateGem(-10d);
                        int[] show_fail = new int[] { -200, -500, -501 };
                        JalreToGamble.RemoveAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnRemoveAlliance", friendId, payload, show_fail);
                    }
                }
                else
                {
                    Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
                }
                break;
            case Message.ReturnToBuildingPop:
                Building.Self_Obj.SendMessage("ReturnToBuildingPop");
                break;
            case Message.LeaveGame:
                Manager.MissionReward = 0;
                JalreTo.ShowOfferWall(Manager.Self_Obj, "OnMissionWallBack");
                Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                break;
            case Message.LeaveGameplay:
                Utilities.CloseSetting();
                GamePlay.IsPlaying = false;
                Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                break;
            case Message.NextGameAdd:
                GameOverManager.HasAddedBet = true;
                // Raises the bet by one and counts the add in the daily and achievement tallies.
                // The game is saved before NewGame restarts the round.
                GamePlayManager.currentBetCounts++;
                Manager.ReportQuest(7, 1);
                GameVariables.gameSave.Daily_Add++;
                GameVariables.gameSave.Achievement_Add++;
                Utilities.SaveGame();
                GameOver.Self_Obj.SendMessage("NewGame");
                break;
            case Message.NextGame:
                GameOverManager.HasAddedBet = false;
                GamePlayManager.currentBetCounts = 0;
                GameOver.Self_Obj.SendMessage("NewGame");
                break;
            case Message.NextLevel:
                // The level is raised before ColorCheck runs, so that check sees the new level;
                // the bet then resets to zero.
                GameVariables.CurrentLevel++;
                GamePlayManager.Self_Obj.SendMessage("ColorCheck");
                GameOverManager.HasAddedBet = false;
                GamePlayManager.currentBetCounts = 0;
                GameOver.Self_Obj.SendMessage("NewGame");
                break;
            case Message.GoToCoin:
                Tutorial.Destination_Page = Page.Coin;
                Utilities.ChangeScene(Tutorial.Self_Obj, "Initialization");
                break;
            }
            break;
        case NO_BUTTON:
            switch (MessageType)
            {
            case Message.NoNetwork:
                // In the Transition scene the menu is animated in directly; in any other scene it
                // is loaded through ChangeScene.
                if (GameVariables.CurrentScene == Scene.Transition)
                {
                    Menu.Transition_In();
                }
                else
                {
                    Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                }
                break;
            case Message.ReturnToBuildingPop:
                Building.Self_Obj.SendMessage("ReturnToBuildingPop");
                break;
            case Message.JalreTo:
            {
                GameObject listener = Manager.PopUpListener;
                Manager.PopUpListener = null;
                if (listener != null)
                {
                    listener.SendMessage(Manager.PopUpCallBack, 0, SendMessageOptions.DontRequireReceiver);
                }
                break;
            }
            case Message.LeaveGameplay:
                // Declining during gameplay or on the game-over screen leaves the player where
                // they are; from any other scene it returns to the menu.
                if (GameVariables.CurrentScene != Scene.Gameplay && GameVariables.CurrentScene != Scene.GameOver)
                {
                    Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                }
                break;
            case Message.NotEnoughCoin:
                GamePlay.IsPlaying = false;
                Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                break;
            case Message.NextLevel:
                // Declining the next level drops the bet and asks again with a No/Yes pop-up of
                // type NextGame. A No there lands in the NextGame case below and returns to the
                // menu.
                GameOverManager.HasAddedBet = false;
                GamePlayManager.currentBetCounts = 0;
                Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_AGAINNOW", GameVariables.Language), new string[] { "No", "Yes" }, Message.NextGame, null);
                break;
            case Message.NextGameAdd:
                GameOverManager.HasAddedBet = false;
                GamePlayManager.currentBetCounts = 0;
                Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_AGAINNOW", GameVariables.Language), new string[] { "No", "Yes" }, Message.NextGame, null);
                break;
            case Message.NextGame:
                GameOverManager.HasAddedBet = false;
                GamePlayManager.currentBetCounts = 0;
                Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                break;
            }
            break;
        case LEAVE_BUTTON:
            // Only the three-button layout shows Leave, so this exit is reachable only from those
            // pop-ups.
            Application.Quit();
            break;
        }
    }
    
    public static string ResolveTextSize(string input, int lineLength)
    {
        // ZH_TW text is cut into single characters and EN_US text into space-separated words. For
        // any other language no tokens exist and the result is an empty string.
        string[] tokens = new string[0];
        switch (GameVariables.Language)
        {
        case "ZH_TW":
            tokens = new string[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                tokens[i] = Convert.ToString(input[i]);
            }
            break;
        case "EN_US":
            tokens = input.Split(new char[] { ' ' });
            break;
        }
        string result = string.Empty;
        string line = string.Empty;
        foreach (string token in tokens)
        {
            string candidate = string.Empty;
            switch (GameVariables.Language)
            {
            case "ZH_TW":
                // Chinese joins with no separator. English puts a space before every word,
                // including the first, and the end of the method strips that space.
                candidate = line + string.Empty + token;
                break;
            case "EN_US":
                candidate = line + " " + token;
                break;
            }
            // A token that would push the line past lineLength starts a new line. With lineLength
            // 10 and "Hello big world", " Hello" (6) and " Hello big" (10) fit, but " Hello big
            // world" (16) does not. So result gets " Hello big" plus a break, and line restarts as
            // "world".
            if (candidate.Length > lineLength)
            {
                result = result + line + "\n";
                line = token;
            }
            else
            {
                line = candidate;
            }
        }
        result = result + line;
        // Removes the leading space the first English word picked up, so the example returns
        // "Hello big" and "world" on two lines. Later lines begin with a bare token and need no
        // trimming.
        if (result.Length > 0 && result.Substring(0, 1) == " ")
        {
            return result.Substring(1, result.Length - 1);
        }
        return result;
    }
}
