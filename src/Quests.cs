using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/* Quests System Script
 * Controls all behaviours in Quests System (Including Initialization of setting, Animation, UI Update, and Transition event)
*/
public class Quests : MonoBehaviour
{
    #region Constant
    // Button instances
    private const string DAILYQUEST_BUTTON = "btn_DailyQuest";
    private const string SIGNIN_BUTTON = "btn_SignIn";
    private const string CHANGE_BUTTON = "btn_Change";
    private const string GETREWARD_BUTTON = "btn_GetReward";
    private const string EXIT_BUTTON = "btn_Exit";
    private const string VIP_BUTTON = "VIP";

    #endregion

    #region Public / Private Variable Declaration
    public static GameObject Self_Obj = null;

    public static Transform Quests_Transform;
    public static Transform Main_Transform;

    public static Page Quests_Page;                 //Page holder
    public static Page Destination_Page;            //Page holder for transition control

    public static int QuestChangeIndex;             //Manages which quest is going to change
    /// <summary>
    /// CheckGem sets this to 0 while questGemCounts is below 3 and to questGemCounts - 2 after
    /// that, so counts 0-2 give a free change and 3 costs 1 gem, 4 costs 2, and so on.
    /// </summary>
    public static int CurrentGem_Counts;            //Manages how much gem should deduct to change quest (i.e change Quest 1 will be 3 gems, Quest 3 will be free) 

    public GameObject quests_Obj;
    public GameObject main_Obj;

    public Transform quests_Transform;
    public Transform main_Transform;

    public Transform[] quest_Transforms;            //Instances of Quest 1 - 4
    public Transform questIcon_Transform;           //Icon of active Task counts
    public Transform signInIcon_Transform;          //Icon of Sign In statement

    public Transform[] resolution_Transforms;
    public tk2dSprite[] localization_Sprites;
    public TextMesh[] localization_TextMeshes;
    public tk2dButton[] buttons;

    // Color's (Yellow & Blue) RGBA Value
    Color coin_Color = new Color(0.9843137f, 0.9647059f, 0.45490196f, 1.0f);
    Color gem_Color = new Color(0.5529412f, 0.9137255f, 0.99215686f, 1.0f);
    #endregion

    #region Initialisation
    /// <summary>
    /// Static handles are set before any callback needs them; Initialization runs later through
    /// Utilities.ChangeScene, not from Start.
    /// </summary>
    void Start()
    {
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }

    // Initialize the setting
    void Initialization(string message = null)
    {
        SetLanguageText();                                              //Set the textual information
        InitQuest();                                                    //Set the quest
        // Run after InitQuest, because UpdateQuest increments Quest_Counts for each claimable
        // quest and InitQuest resets it to zero first.
        CheckIcons(questIcon_Transform, GameVariables.Quest_Counts, false);           //Check for Active Questing task (Due to Free quest for VIP)
        CheckIcons(signInIcon_Transform, GameVariables.SignIn_Counts, true);          //Check for Sign in button icon

        Utilities.SpriteLanguageSetting(localization_Sprites);          //Set the UI image related with Language
        // The loader calls back OnQuestsTextureLoaded on Self_Obj by name, which starts the
        // in-transition, so renaming that method breaks entering the page.
        Utilities.StartLoadingTextures(new object[] { new Material[][] { GameMaterials.Quest_Materials, GameMaterials.QADaily_Materials }, new string[] { "Quest", "Q&A&Daily" }, Self_Obj, "OnQuestsTextureLoaded" });                        //Load required materials and textures
    }
    #endregion

    #region Misc. Setting - Variable Setter, Button Behaviour, Animation Behaviour
    void SetDelegate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Subscribed once in Start; calling SetDelegate again would add a second handler and
            // fire each press twice.
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }

    void SetButtons(string value)
    {
        // A string that LoadBool cannot read counts as true here, so a malformed value leaves the
        // buttons enabled.
        bool isEnabled = Utilities.LoadBool(value, true);            //Enable / Disable all button (Used when playing animation)

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = isEnabled;
        }
    }

    void SetStaticVariable()
    {
        Self_Obj = gameObject;
        Quests_Transform = quests_Transform;
        Main_Transform = main_Transform;
    }

    // Beginning of Transition
    void Transition_In(string message = null)
    {
        Transform targetTransition = null;
        string setObjectName = string.Empty;

        // Any other Destination_Page leaves targetTransition null and the scale tween gets no
        // transform.
        switch (Destination_Page)
        {
            case Page.Main:
                Quests_Page = Page.Main;
                targetTransition = main_Transform;
                setObjectName = "SetMainObject";
                break;
            case Page.Quest:
                Quests_Page = Page.Quest;
                targetTransition = quests_Transform;
                setObjectName = "SetQuestsObject";
                break;
        }

        // Quests_Page is recorded here so that OutAnimation later shrinks the same panel that was
        // shown.
        InAnimation(targetTransition, setObjectName);
    }

    //Ending of Transition
    void Transition_Out(object[] paras)
    {
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj, callBack);
    }

    //In Animation
    static void InAnimation(Transform tempTransform, string setObjectName)
    {
        // Buttons stay disabled from the start of the sequence until the scene is set, so no press
        // lands mid-animation; the method names are invoked by string, so they must match the
        // instance methods exactly.
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
            CCCallFunc.Create(Self_Obj, setObjectName, "true"),
            CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", tempTransform, 0, 1)),
            CCCallFunc.Create(Self_Obj, "OnQuestsAnimationComplete", "Quest Entered"),
            CCCallFunc.Create(Self_Obj, "SetButtons", "true")
        ));
    }

    //Out Animation
    static void OutAnimation(GameObject target_Obj, string callBack)
    {
        Transform tempTransform = null;
        // Picks the panel to shrink from the page last entered, not from the target of the
        // outgoing transition.
        switch (Quests_Page)
        {
            case Page.Main:
                tempTransform = Main_Transform;
                break;
            case Page.Quest:
                tempTransform = Quests_Transform;
                break;
        }

        // The Quests object is hidden before the 0.5 s delay and before the target's callback
        // runs, so the next page starts on a cleared screen.
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
                CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", tempTransform, 1, 0)),
                CCCallFunc.Create(Self_Obj, "SetQuestsObject", "false"),
                CCDelayTime.Create(0.5f),
                CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true")
        ));
    }
    #endregion

    #region Misc. Setting - Resolution / Language / Check for icons
    // Move all UI Elements accordingly
    void ResolutionCheck()
    {
        for (int i = 0; i < resolution_Transforms.Length; i++)
        {
            Utilities.SceneResolution(resolution_Transforms[i], true);
        }
    }

    // Set the Language
    void SetLanguageText()
    {
        for (int i = 0; i < localization_TextMeshes.Length; i++)
        {
            localization_TextMeshes[i].text = Utilities.TextString("DailyQuest", localization_TextMeshes[i].transform.name, GameVariables.Language);
        }
    }

    // Check for active Icon
    void CheckIcons(Transform tempTransform, int count, bool exclaimation)
    {
        // A zero or negative count hides the badge completely; exclaimation shows "!" instead of
        // the number.
        if (count > 0)
        {
            tempTransform.gameObject.SetActive(true);
            if (exclaimation)
                tempTransform.FindChild("Number").GetComponent<TextMesh>().text = "!";
            else
                tempTransform.FindChild("Number").GetComponent<TextMesh>().text = count.ToString();
        }
        else
        {
            tempTransform.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Quests Logic
    // Check whether the player has enough gems to change the quest (Increment of 3 gems)
    public void CheckGem()
    {
        // Example: questGemCounts 5 gives a fee of 3 gems; values 0, 1 and 2 all give 0, which
        // UpdateQuest shows as "Free".
        if (GameVariables.gameSave.questGemCounts < 3)
            CurrentGem_Counts = 0;
        else
            CurrentGem_Counts = GameVariables.gameSave.questGemCounts - 2;
    }

    // Initialize and save the quest
    void InitQuest()
    {
        // The counter is rebuilt from scratch on every call, because UpdateQuest adds one for each
        // quest that has reached its target.
        GameVariables.Quest_Counts = 0;         //Reset Task Active Counter
        CheckGem();                             //Set Gem Counter (Used in Changing Quest)
        // Only slots flagged shouldRenew are replaced; the others keep their saved progress.
        for (int i = 0; i < GameVariables.gameSave.questList.Length; i++)
        {
            if (GameVariables.gameSave.questList[i].shouldRenew)
                GameVariables.gameSave.questList[i] = GenerateQuest();
        }

        for (int i = 0; i < GameVariables.gameSave.questList.Length; i++)
        {
            // Slots 0-2 are always shown as normal quests; slot 3 is the VIP slot.
            if (i < 3)
            {
                UpdateQuest(quest_Transforms[i], GameVariables.gameSave.questList[i], false);
            }
            else
            {
                bool enableVIPTransform = false;
                if (!GameVariables.IsVIP)
                {
                    // For non-VIP players the VIP slot is overwritten with an empty Quest each
                    // time, so any progress in it is dropped and it shows the VIP promotion
                    // instead.
                    GameVariables.gameSave.questList[i] = new Quest();
                    enableVIPTransform = true;
                }
                else
                {
                    enableVIPTransform = false;
                }

                UpdateQuest(quest_Transforms[i], GameVariables.gameSave.questList[i], enableVIPTransform);
            }
        }

        // Saves after every rebuild, so a regenerated quest or a cleared VIP slot persists right
        // away.
        Utilities.SaveGame();
    }

    // Generate the Quest
    private Quest GenerateQuest()
    {
        // Range(0, 100) with int arguments excludes the upper bound, so rate is 0-99; the tier
        // split below relies on that.
        int rate = UnityEngine.Random.Range(0, 100);        //Rate for determining which tier of Quest
        // Quest ids are 1-18; the upper bound 19 is exclusive.
        int randomIndex = UnityEngine.Random.Range(1, 19);  //Determine which Quest

        #region Comparison of Same Type Quest
        // Loop and Compare whether the generated Quest is the same as Current Quest List
        // If Yes, Generate a new random Quest
        for (int i = 0; i < GameVariables.gameSave.questList.Length; i++)
        {
            if (i < 3)
            {
                if (GameVariables.gameSave.questList[i].shouldRenew)
                {
                    while (randomIndex == GameVariables.gameSave.questList[0].id ||
                            randomIndex == GameVariables.gameSave.questList[1].id ||
                            randomIndex == GameVariables.gameSave.questList[2].id ||
                            randomIndex == GameVariables.gameSave.questList[3].id)
                    {
                        randomIndex = UnityEngine.Random.Range(1, 19);
                    }
                }

            }
            else
            {
                // The VIP slot is only taken into account while the player is VIP.
                if (GameVariables.gameSave.questList[i].shouldRenew &&
                    GameVariables.IsVIP)
                {
                    while (randomIndex == GameVariables.gameSave.questList[0].id ||
                            randomIndex == GameVariables.gameSave.questList[1].id ||
                            randomIndex == GameVariables.gameSave.questList[2].id ||
                            randomIndex == GameVariables.gameSave.questList[3].id)
                    {
                        randomIndex = UnityEngine.Random.Range(1, 19);
                    }
                }
            }
        }
        #endregion

        int tier = 0;                   //Quest Tier
        double rewards = 0;             //Gained rewards 
        double currentExp = 0;          //current acheivement
        double destExp = 0;             //destination of acheivement
        // CurrentLevel is 1-based, so it is shifted by 1 to index LevelInfos.
        double levelCondition = GameVariables.LevelInfos[Utilities.CurrentLevel() - 1].condition;     //Level data used to scale rewards and destination

        //Since it is Normal Quest, exp bar will always be reset to 0
        //41 - 99     : Easy
        //11 - 40     : Normal
        //1 - 10      : Hard
        //0           : Expert
        if (rate > 40)
        {
            tier = 1; destExp = 5;
            // Example: a level condition of 2000 pays 20 coins for an easy quest and 100 for a
            // normal one.
            rewards = levelCondition * .01;
        }
        else if (rate > 10 && rate <= 40)
        {
            tier = 2; destExp = 20;
            rewards = levelCondition * .05;
        }
        else if (rate > 0 && rate <= 10)
        {
            tier = 3; destExp = 50;
            rewards = 10;
        }
        else
        {
            tier = 4; destExp = 100;
            rewards = 30;
        }

        //Quest 4 and 5 scale their destination with the level data
        if (randomIndex == 4 || randomIndex == 5)
        {
            destExp /= 100;
            destExp *= levelCondition;
        }

        // New quests always start at zero progress with shouldRenew false, so they stay until they
        // are claimed.
        return new Quest(randomIndex, currentExp, destExp, tier, rewards, false);     // return a new Quest at the end of the method
    }

    // Update the Quest according to their tier Ex : Tier 1 will be Easy Quest, result in reward of Soft Currency
    private void UpdateQuest(Transform tempTransform, Quest tempQuest, bool isVIP)
    {
        tk2dSlicedSprite backgroundSprite = tempTransform.FindChild("Background").GetComponent<tk2dSlicedSprite>();
        tk2dTiledSprite decoSprite = tempTransform.FindChild("Background").FindChild("Deco_").GetComponent<tk2dTiledSprite>();

        Transform normalTransform = tempTransform.FindChild("Normal");
        Transform VIPTransform = tempTransform.FindChild(VIP_BUTTON);

        int tier = 0;           // over all BG
        int backgroundDeco = 0; // Deco for tempQuest

        string questName;       // variable to store Quest Info
        TextMesh progressText;  // variable to store Quest Info
        tk2dClippedSprite expBarSprite; // variable to store Quest Info
        string iconSprite;      // variable to store Quest Info
        TextMesh rewardsText, valueText;// variable to store Quest Info
        tk2dSprite getRewardButtonSprite, changeButtonSprite;   // variable to store Quest Info
        TextMesh changeButtonText;      // variable to store Quest Info
        Transform changeIconTransform;  // variable to store Quest Info
        TextMesh VIPText;               // variable to store Quest Info
        Transform VIPIconTransform;    // variable to store Quest Info

        #region Normal Quest and activated Free Quest
        // isVIP here means "show the VIP promotion", not that the player is VIP; callers pass true
        // only for a non-VIP player's locked slot.
        if (!isVIP)
        {
            tier = tempQuest.questLevel;   // set up to change Background image and Deco Image

            #region Set Background Image and Deco Image - Easy - 1, Normal - 2, Hard - 3
            // Tiers 1 and 2 share deco 1, tier 3 uses deco 2, and tier 4 or any other value uses
            // deco 3.
            if (tier <= 2)
                backgroundDeco = 1;
            else if (tier == 3)
                backgroundDeco = 2;
            else
                backgroundDeco = 3;
            #endregion

            foreach (Transform element in normalTransform)
            {
                #region Update UI of Quest
                switch (element.name)
                {
                    #region Quest Name (Name Rolling Exclusive)
                    case "Name":
                        questName = Utilities.TextString("DailyQuest", "Quest_" + tempQuest.id, GameVariables.Language);

                        // Replace your "%" with Reward dest.exp
                        questName = questName.Replace("%", Utilities.CurrencyType(tempQuest.destEXP));

                        element.GetComponent<TextMesh>().text = questName;
                        break;
                    #endregion

                    #region Progress Bar
                    case "Exp":
                        progressText = element.FindChild("Progress").GetComponent<TextMesh>();
                        expBarSprite = element.FindChild("ExpBar").GetComponent<tk2dClippedSprite>();


                        // If overshoot, set current exp to destexp
                        if (tempQuest.currentEXP >= tempQuest.destEXP)
                            tempQuest.currentEXP = tempQuest.destEXP;

                        progressText.text = string.Format("{0}/{1}",
                                                           Utilities.CurrencyType(tempQuest.currentEXP),
                                                           Utilities.CurrencyType(tempQuest.destEXP));

                        // Visual Presentation of current exp
                        expBarSprite.ClipRect = new Rect(-1 * (1 - (float)(tempQuest.currentEXP / tempQuest.destEXP)), 0, 1, 1);
                        break;
                    #endregion

                    #region Icon (Type : Soft Currency / Premium Currency)
                    case "Icon":
                        iconSprite = string.Empty;
                        // Any questLevel outside 1-4 passes an empty sprite name to SetSprite.
                        switch (tempQuest.questLevel) // Determine which icon to show
                        {
                            case 1:
                                iconSprite = "Coin_1";
                                break;
                            case 2:
                                iconSprite = "Coin_2";
                                break;
                            case 3:
                                iconSprite = "Gem_1";
                                break;
                            case 4:
                                iconSprite = "Gem_2";
                                break;
                        }
                        element.GetComponent<tk2dSprite>().SetSprite(iconSprite);
                        break;
                    #endregion

                    #region Reward
                    case "Rewards":
                        rewardsText = element.FindChild("Title").GetComponent<TextMesh>();
                        valueText = element.FindChild("Value").GetComponent<TextMesh>();

                        rewardsText.text = Utilities.TextString("DailyQuest", "Reward", GameVariables.Language);
                        valueText.text = Utilities.CurrencyType(tempQuest.rewards);

                        // This must match the coin/gem split in GETREWARD_BUTTON, where levels up
                        // to 2 pay coins and higher levels pay gems.
                        if (tempQuest.questLevel <= 2) // Type : soft currency
                            valueText.color = coin_Color;
                        else // Type : premium currency
                            valueText.color = gem_Color; 
                        break;
                    #endregion

                    #region Change Button
                    case CHANGE_BUTTON:
                        // Only unfinished quests can be changed; a finished quest shows Get Reward
                        // instead.
                        if (tempQuest.currentEXP < tempQuest.destEXP)
                        {
                            element.gameObject.SetActive(true);

                            changeButtonSprite = element.FindChild("Change_").GetComponent<tk2dSprite>();
                            changeButtonText = element.FindChild("Value").GetComponent<TextMesh>();
                            changeIconTransform = element.FindChild("Icon");

                            // Button art is stored per language as the sprite's base name plus the
                            // language code.
                            changeButtonSprite.SetSprite(changeButtonSprite.name + GameVariables.Language);

                            if (CurrentGem_Counts <= 0)
                            {
                                changeIconTransform.gameObject.SetActive(false);
                                // With no gem icon the label is centered; when a fee is shown it
                                // moves right to make room for the icon.
                                changeButtonText.transform.localPosition = new Vector3(0f, 0.3f, 0f);
                                changeButtonText.text = Utilities.TextString("DailyQuest", "Free", GameVariables.Language);
                            }
                            else
                            {
                                changeIconTransform.gameObject.SetActive(true);
                                changeButtonText.transform.localPosition = new Vector3(0.15f, 0.3f, 0f);
                                changeButtonText.text = Utilities.CurrencyType(CurrentGem_Counts);
                            }
                        }
                        else
                        {
                            element.gameObject.SetActive(false);
                        }
                        break;
                    #endregion

                    #region GetReward Button
                    case GETREWARD_BUTTON:
                        if (tempQuest.currentEXP >= tempQuest.destEXP)
                        {
                            // Adds to the count that CheckIcons shows as the badge on the main
                            // page button.
                            GameVariables.Quest_Counts++;   // add up the Quests Marks (shows in Main Page button)
                            element.gameObject.SetActive(true);

                            getRewardButtonSprite = element.FindChild("GetReward_").GetComponent<tk2dSprite>();
                            getRewardButtonSprite.SetSprite(getRewardButtonSprite.name + GameVariables.Language);
                        }
                        else
                        {
                            element.gameObject.SetActive(false);
                        }
                        break;
                    #endregion
                }
                #endregion
            }

            normalTransform.gameObject.SetActive(true);     // Active Transform Normal
            VIPTransform.gameObject.SetActive(false);       // Disable transform VIP
        }
        #endregion

        #region VIP Quest
        else
        {
            // The VIP slot always uses background 5 and deco 3, whatever quest data it holds.
            tier = 5;               // Use Setting of Tier 5 - Platinum Frame
            backgroundDeco = 3;     // Use Setting of Deco 3

            normalTransform.gameObject.SetActive(false);    // Disable transform Normal        
            VIPTransform.gameObject.SetActive(true);        // Activate transform VIP

            VIPText = VIPTransform.FindChild("Message").GetComponent<TextMesh>();   // TextMesh for VIP advertisement message
            VIPIconTransform = VIPTransform.FindChild("Icon");                      // Transform for VIP advertisement icon
            VIPText.text = Utilities.TextString("DailyQuest", VIP_BUTTON, GameVariables.Language);   // Get text string of Message

            // Reset the position of Icon
            switch (GameVariables.Language)
            {
                case "ZH_TW":
                    VIPIconTransform.localPosition = new Vector3(-2f, -.1f, 0f);
                    break;
                case "EN_US":
                    VIPIconTransform.localPosition = new Vector3(-.65f, -.1f, 0f);
                    break;
            }
        }
        backgroundSprite.SetSprite("Task_BG_" + tier.ToString());   // Plug the background image according to result
        decoSprite.SetSprite("Deco_" + backgroundDeco.ToString());  // Plug the deco image according to result
        #endregion
    }
    #endregion

    #region Event Receiver - Controller
    // Receiver for material and texture loader
    void OnQuestsTextureLoaded()
    {
        Transition_In();                                                //Transition In
    }

    // Receiver for In transition
    void OnQuestsAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Quest, Self_Obj);      //Set Scene accordingly, change scene interface
    }

    // Set quests object accordingly
    void SetMainObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        main_Obj.SetActive(isActive);
    }

    // Set quests object accordingly
    void SetQuestsObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        quests_Obj.SetActive(isActive);
    }

    // Update UI element scale
    void ScaleAnimation(object[] paras)
    {
        float scale = Utilities.LoadFloat(paras[0], 0);
        Transform target = (Transform)paras[1];
        target.localScale = new Vector3(scale, scale, scale);
    }

    // Button Control
    void OnButtonReleased(tk2dButton inputButton)
    {
        // Presses are ignored while a scene transition is running.
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            switch (inputButton.name)
            {
                #region Main - Daily Quest, Sign In
                // Transition to Quest Page
                case DAILYQUEST_BUTTON:
                    Destination_Page = Page.Quest;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                // Transition to SignIn Page
                case SIGNIN_BUTTON:
                    Utilities.ChangeScene(SignIn.Self_Obj, "Initialization");
                    break;
                #endregion

                #region Daily Quest - Change, Get Reward, VIP, Exit
                // Change button, calls for message
                case CHANGE_BUTTON:
                    // The slot number comes from the name of the quest panel two levels above the
                    // button, with names 1-4 mapped to indices 0-3.
                    QuestChangeIndex = int.Parse(inputButton.transform.parent.parent.name) - 1;

                    // The free-or-paid choice only opens a prompt; the actual change and any gem
                    // charge happen in the handler for the Message result.
                    if (GameVariables.gameSave.questGemCounts < 3)      // When there are no free changes used, this change is free
                    {
                        Utilities.Message(
                            Utilities.TextString("DailyQuest", "Change_Free", GameVariables.Language),
                            new string[] { "No", "Yes" },
                            Message.FreeQuestChange
                        );
                    }
                    else    //Deduct the required gems to change
                    {
                        // Recalculated here so the prompt shows the current fee even if the UI was
                        // drawn before questGemCounts changed.
                        CheckGem();
                        string prompt = Utilities.TextString("DailyQuest", "Change_Gem", GameVariables.Language);

                        // Replace your % with the gems needed to change
                        prompt = prompt.Replace("%", Utilities.CurrencyType(CurrentGem_Counts));
                        Utilities.Message(
                            prompt,
                            new string[] { "No", "Yes" },
                            Message.GemQuestChange);
                    }
                    break;

                // Get Reward button (Adding currency)
                case GETREWARD_BUTTON:
                    // Uses the same panel naming as CHANGE_BUTTON to find the quest index.
                    int questIndex = int.Parse(inputButton.transform.parent.parent.name) - 1;
                    string getRewardMessage = string.Empty;

                    // Use Type from Quest Tier
                    if (GameVariables.gameSave.questList[questIndex].questLevel <= 2) // Soft Currency
                    {
                        Utilities.UpdateCoin(GameVariables.gameSave.questList[questIndex].rewards);
                        getRewardMessage = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_COIN", GameVariables.Language);
                    }
                    else // Premium Currency
                    {
                        // Gem rewards are cast to int, so any fraction is dropped; coin rewards
                        // are passed as a double.
                        Utilities.UpdateGem((int)GameVariables.gameSave.questList[questIndex].rewards);
                        getRewardMessage = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_DIAMOND", GameVariables.Language);
                    }

                    // Replace your % with the actual reward
                    getRewardMessage = getRewardMessage.Replace("%", Utilities.CurrencyType(GameVariables.gameSave.questList[questIndex].rewards));

                    // Renew is flagged and InitQuest runs in the same step, so the claimed quest
                    // is replaced and saved before another press can claim it again.
                    GameVariables.gameSave.questList[questIndex].shouldRenew = true; // Flag that to generate new quest
                    InitQuest();                                                    // Init quest to generate new quest
                    Utilities.Message(getRewardMessage, new string[] { "Submit" }, Message.NoAction);
                    break;
                case VIP_BUTTON:
                    JalreTo.SubscribeItem(Purchase.Self_Obj, "OnSubscribeItem", "com.calvinex.funbigtwo.product.vip");
                    break;

                // Back to Main
                case EXIT_BUTTON:
                    Destination_Page = Page.Main;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                #endregion
            }
        }
    }
    #endregion
}
