/*
 * Drives a daily sign-in panel. Start publishes the panel's objects to static fields, hooks every
 * button to one release handler and applies resolution scaling. Initialization sets the localized
 * text and starts a texture load whose callback queries the sign-in state. A successful query
 * stores the streak day in signInDay and plays the entry sequence, which picks the seven-day or
 * thirty-day layout and restyles each day cell. Pressing the current day's button requests a
 * sign-in, and its callback animates that cell and grants coins or gems. Animation steps and
 * callbacks are invoked by method name on Self_Obj, so Start must have set it first.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
public class SignIn : MonoBehaviour {
    /// <summary>
    /// Sprite suffixes for UpdateInfo, appended to a child's name, so "sign_A_" with ON selects the
    /// sprite "sign_A_on".
    /// </summary>
    private const string ON = "on";
    private const string OFF = "off";
    private const string CLEAR = "clear";
    private const string PAST = "past";
    /// <summary>
    /// Arrow frame suffixes, used as "FrameLine_" plus LIGHT or NORMAL.
    /// </summary>
    private const string LIGHT = "light";
    private const string NORMAL = "normal";

    /// <summary>
    /// Matched against the pressed button's GameObject name in OnButtonReleased; SIGNIN_BUTTON is
    /// also the child name that UpdateInfo shows or hides in each day cell.
    /// </summary>
    private const string EXIT_BUTTON = "btn_Exit";
    private const string SIGNIN_BUTTON = "btn_On";

    /// <summary>
    /// Channels given on a 0–255 scale and divided by 255 to get Unity's 0–1 range; past_Color
    /// tints earlier days' titles and on_Color today's title.
    /// </summary>
    private Color past_Color = new Color(200f / 255f, 191f / 255f, 165f / 255f, 255f / 255f);
    private Color on_Color = new Color(230f / 255f, 226f / 255f, 102f / 255f, 255f / 255f);
    //--------------------------------------------------------------------------
    public static GameObject Self_Obj;
    //--------------------------------------------------------------------------
    public static GameObject            SignIn_Obj;
    /// <summary>
    /// Starts as the inspector root; SignInCheck reassigns it to whichever layout, seven-day or
    /// thirty-day, is being shown.
    /// </summary>
    public static Transform             SignIn_Transform;
    /// <summary>
    /// Current streak day, copied from JalreToGamble.SignInContinuous in OnQuerySignIn and compared
    /// against cell names parsed as day numbers.
    /// </summary>
    public static ObscuredInt           signInDay;
    //--------------------------------------------------------------------------
    public GameObject  signIn_Obj;
    public Transform   signIn_Transform;
    public Transform   sevenDay_Transform;
    public Transform   thirtyDay_Transform;

    /// <summary>
    /// The "List" child of the active layout; its children are day cells named by their day number,
    /// walked by both SignInCheck and OnSignInNow.
    /// </summary>
    private static Transform current_Transform;
    public Transform[]          resolution_Transforms;
    //--------------------------------------------------------------------------
    public TextMesh             reminder_1_TextMesh;
    public TextMesh             reminder_2_TextMesh;
    public TextMesh[]           title_TextMeshes;
    public TextMesh[]           notice_TextMeshes;

    /// <summary>
    /// Reward recorded by the last successful sign-in under the keys "Type" and "Rewards", or null
    /// when nothing was recorded.
    /// </summary>
    private Hashtable               lastSignIn_Info;
    //--------------------------------------------------------------------------
    public tk2dButton[]             buttons;

    public AudioSource signIn_AudioSource;
    //--------------------------------------------------------------------------
    void Start() {
        // Must run before anything else, because the by-name callbacks and InAnimation read
        // Self_Obj and SignIn_Transform.
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }
    //--------------------------------------------------------------------------
    void Initialization(string message = null) {
         SetLanguageText();
        // The arguments name Self_Obj and "OnSignInTextureLoaded" as the target for when the
        // SignIn materials finish loading, and that method starts the sign-in query.
        Utilities.StartLoadingTextures(new object[] { new Material[][] { GameMaterials.SignIn_Materials }, new string[] { "SignIn" }, Self_Obj, "OnSignInTextureLoaded" });
    }
    //--------------------------------------------------------------------------
    void SetDelegate() {
        for (int i = 0; i < buttons.Length; i++) {
            // Every button shares one handler, which dispatches on the button's GameObject name.
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }
    //--------------------------------------------------------------------------
    void SetButtons(string value) {
        // Called by name from the animation sequences with "true" or "false" to block input while
        // the panel scales.
        bool isEnabled = Utilities.LoadBool(value, true);
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].enabled = isEnabled;
        }
    }
    //.......................................................................
    // Set Static Variable
    //.......................................................................
    void SetStaticVariable() {
        Self_Obj = gameObject;
        SignIn_Obj = signIn_Obj;
        SignIn_Transform = signIn_Transform;
    }
    //.......................................................................
    // Transition
    //.......................................................................
    void Transition_In(string message = null) {
        InAnimation();
    }
    //.......................................................................
    void Transition_Out(object[] paras) {
        // paras holds the destination object and the name of the method to call on it once the
        // panel has closed.
        GameObject  target_Obj  = (GameObject)paras[0];
        string      callBack    = paras[1].ToString();

        OutAnimation(target_Obj, callBack);
    }
    //.......................................................................
    static void InAnimation() {
        // Buttons stay disabled through the whole entry. The panel is activated and SignInCheck
        // picks the layout and styles the cells before the scale tween from 0 to 1, so the cells
        // are already correct as they grow. Buttons are re-enabled last.
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
                    CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                    CCCallFunc.Create(Self_Obj, "SetSignInObject", "true"),
                    CCCallFunc.Create(Self_Obj, "SignInCheck", "Checking Sign In"),
                    CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", SignIn_Transform, 0, 1)),
                    CCCallFunc.Create(Self_Obj, "OnSignInAnimationComplete", "Sign In Entered"),
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true")
                    ));
    }
    static void OutAnimation(GameObject target_Obj, string callBack) {
        // If the panel was never shown there is nothing to shrink, so control returns to the menu
        // instead of reaching the target callback.
        if (SignIn_Obj.activeSelf) {
            // Shrinks the panel to 0 in 0.25 s, hides it, waits half a second, then calls callBack
            // on target_Obj; buttons come back only after that call is issued.
            CocosAction.RunAction(Self_Obj, CCSequence.Create(
                        CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                        CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", SignIn_Transform, 1, 0)),
                        CCCallFunc.Create(Self_Obj, "SetSignInObject", "false"),
                        CCDelayTime.Create(0.5f),
                        CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
                        CCCallFunc.Create(Self_Obj, "SetButtons", "true")
                        ));
        }
        else {
            Utilities.ReturnToMenu();
        }
    }
    //.......................................................................
    // Check Resolution
    //.......................................................................
    void ResolutionCheck() {
        for (int i = 0; i < resolution_Transforms.Length; i++) {
            Utilities.SceneResolution(resolution_Transforms[i], true);
        }
    }
    //--------------------------------------------------------------------------
    // Sign In Check
    //--------------------------------------------------------------------------
    double GetRewardValue() {
        // The reward is the condition of the level-info entry one below the current level. Level 5
        // reads entry 4, and a level of 0 or less reads entry 0. A level at or past the array
        // length, such as 15 with 10 entries, is clamped to 10 and reads entry 9. LevelInfos is
        // reloaded on each call.
        int currentLevel = Utilities.CurrentLevel();
        GameVariables.LevelInfos = Utilities.GetLevelInfo();

        if (currentLevel >= GameVariables.LevelInfos.Length) {
            currentLevel = GameVariables.LevelInfos.Length;
        }
        if (currentLevel <= 0) {
            currentLevel = 0;
        }
        else {
            currentLevel = currentLevel - 1;
        }
        return GameVariables.LevelInfos[currentLevel].condition;

    }
    //--------------------------------------------------------------------------
    // Set Language Text
    //--------------------------------------------------------------------------
    void SetLanguageText() {
        reminder_1_TextMesh.text = Utilities.TextString("Others", "SignInReminder_1", GameVariables.Language);
        // Localized strings hold line breaks as a backslash followed by n; this turns them into
        // real newlines.
        reminder_1_TextMesh.text = reminder_1_TextMesh.text.Replace("\\n", "\n");

        reminder_2_TextMesh.text = Utilities.TextString("Others", "SignInReminder_2", GameVariables.Language);
        reminder_2_TextMesh.text = reminder_2_TextMesh.text.Replace("\\n", "\n");

        foreach (TextMesh titleTextMesh in title_TextMeshes) {
            string signInTitle = Utilities.TextString("SignIn", "SignIn", GameVariables.Language);
            titleTextMesh.text = signInTitle;
        }
    }
    void ResetTransformScale(string message) {
        // Collapses both layouts to zero scale, the same start value the entry tween grows from.
        sevenDay_Transform.localScale = Vector3.zero;
        thirtyDay_Transform.localScale= Vector3.zero;
    }
    /// <summary>
    /// Runs inside the entry sequence. It sets the streak notice, picks the layout, then styles
    /// every day cell from signInDay and from whether today is already signed.
    /// </summary>
    void SignInCheck(string log = null) {
        // check if first time sign in
            if (signInDay <= 1 && !JalreToGamble.IsSignInToday) {
                foreach (TextMesh noticeTextMesh in notice_TextMeshes) {
                    string incomplete= Utilities.TextString("SignIn", "InComplete", GameVariables.Language);
                    noticeTextMesh.text =incomplete;
                }
            }
            else if (JalreToGamble.IsSignInToday) {
                // Once today is signed the streak includes today, so signInDay 4 fills the "%"
                // marker with 4.
                long numDay = 0;
                if (signInDay == 1 && JalreToGamble.IsSignInToday) {
                    numDay = 1;
                }
                else {
                    numDay = signInDay;
                }
                foreach (TextMesh noticeTextMesh in notice_TextMeshes) {
                    string complete = Utilities.TextString("SignIn", "Completed", GameVariables.Language);
                    complete=complete.Replace("%",numDay.ToString());
                    noticeTextMesh.text =complete;
                }
            }
            else if (!JalreToGamble.IsSignInToday) {
                // Today is not signed yet, so it isn't counted: signInDay 4 shows 3 completed
                // days.
                long numDay = (int)signInDay - 1;
                foreach (TextMesh noticeTextMesh in notice_TextMeshes) {
                    string complete = Utilities.TextString("SignIn", "Completed", GameVariables.Language);
                    complete=complete.Replace("%",numDay.ToString());
                    noticeTextMesh.text =complete;
                }
            } 

        // check the day
        if (signInDay < 7) {
            // Days below 7, and day 7 before signing, use the seven-day grid. Day 7 after signing
            // moves on to the thirty-day grid, as does every day past 7.
            sevenDay_Transform.gameObject.SetActive(true);
            thirtyDay_Transform.gameObject.SetActive(false);

            current_Transform = sevenDay_Transform.FindChild("List");
            SignIn_Transform = sevenDay_Transform; 

        }
        else if (signInDay == 7  && !JalreToGamble.IsSignInToday) {
            sevenDay_Transform.gameObject.SetActive(true);
            thirtyDay_Transform.gameObject.SetActive(false);


            current_Transform = sevenDay_Transform.FindChild("List");
            SignIn_Transform = sevenDay_Transform;
        }
        else if (signInDay == 7 && JalreToGamble.IsSignInToday) {
            sevenDay_Transform.gameObject.SetActive(false);
            thirtyDay_Transform.gameObject.SetActive(true);

            current_Transform = thirtyDay_Transform.FindChild("List");
            SignIn_Transform = thirtyDay_Transform;
        }
        else {
            sevenDay_Transform.gameObject.SetActive(false);
            thirtyDay_Transform.gameObject.SetActive(true);

            current_Transform = thirtyDay_Transform.FindChild("List");
            SignIn_Transform = thirtyDay_Transform;
        }
        // sign in info check
        foreach (Transform cell in current_Transform) {
            // Cell names must parse as integers or int.Parse throws; the number is compared
            // against signInDay below.
            int day = int.Parse(cell.name);
            string title = string.Empty;

            // Within the first week every cell gets a "Day %" title. Past day 7 only cell "30"
            // gets one, and the rest keep their current text because UpdateInfo skips empty
            // titles.
            if (signInDay <= 7) {
                title = Utilities.TextString("SignIn", "Day", GameVariables.Language);
                title = title.Replace("%", cell.name);
            }
            else if (cell.name == "30") {
                title = Utilities.TextString("SignIn", "Day", GameVariables.Language);
                title = title.Replace("%", cell.name);
            }

            // Each cell falls into exactly one of four states. Today unsigned is ON, idling with
            // its sign-in button shown. Later days are OFF and greyed. Today signed is CLEAR and
            // earlier days are PAST, both showing the check mark.
            if (day == signInDay && !JalreToGamble.IsSignInToday) {
                UpdateInfo(cell, ON, title, LIGHT, false, on_Color, Color.white, true, true);
            }
            else if (day > signInDay) {
                UpdateInfo(cell, OFF, title, NORMAL, false, Color.white, Color.grey, false, false);
            }
            else if (day == signInDay && JalreToGamble.IsSignInToday) {
                UpdateInfo(cell, CLEAR, title, LIGHT, true, on_Color, Color.white, false, false);
            }
            else if (day < signInDay) {
                UpdateInfo(cell, PAST, title, LIGHT, true, past_Color, Color.grey, false, false);
            }
        
        }

        SignIn_Transform.gameObject.SetActive(true);
    }
    //--------------------------------------------------------------------------
    // Update Single Sign In Info
    //--------------------------------------------------------------------------
    void UpdateInfo(Transform cell, string signSpriteName, string titleText, string arrowName, bool isCleared, Color titleColor, Color valueColor, bool isIdle, bool isColliderOn) {
        
     // Children are handled by name. The four sign sprites switch to their own name plus the state
     // suffix, and any child whose name isn't listed is deactivated.
     foreach (Transform child in cell) {
           switch(child.name) {
                case "sign_A_":
                    child.GetComponent<tk2dSprite>().SetSprite(child.name + signSpriteName);
                    break;
                case "sign_a_":
                    child.GetComponent<tk2dSprite>().SetSprite(child.name + signSpriteName);
                    break;
                 case "sign_B_":
                    child.GetComponent<tk2dSprite>().SetSprite(child.name + signSpriteName);
                    break;
                 case "sign_b_":
                    child.GetComponent<tk2dSprite>().SetSprite(child.name + signSpriteName);
                    break;
                case "Value":
                    // Cells 1, 7 and 30 keep their authored value text because those days grant
                    // gems rather than the level-based coin amount.
                    if (cell.name != "1" && cell.name != "7" && cell.name != "30") {
                        child.GetComponent<tk2dTextMesh>().text = Utilities.CurrencyType(GetRewardValue());
                    }
                    child.GetComponent<tk2dTextMesh>().color = valueColor;
                    break;
                case "Title":
                    // A null or empty title leaves the existing text, but the colour is still
                    // applied.
                    if (titleText != null && titleText != string.Empty) {
                        child.GetComponent<TextMesh>().text = titleText;
                    }
                    child.GetComponent<TextMesh>().color = titleColor;
                    break;
                case "Check":
                    if (isCleared) {
                        child.gameObject.SetActive(true);
                    }
                    else {
                        child.gameObject.SetActive(false);
                    }
                    break;
                case "Arrow":
                    child.GetComponent<tk2dSprite>().SetSprite("FrameLine_" + arrowName);
                    break;
                // Only the ON state passes isColliderOn true, so only today's unsigned cell shows
                // its sign-in button; OnButtonReleased still checks the cell's day.
                case SIGNIN_BUTTON:
                    if (isColliderOn) {
                        child.gameObject.SetActive(true);
                    }
                    else {
                        child.gameObject.SetActive(false);
                    }
                    break;
                default:
                    child.gameObject.SetActive(false);
                    break;
            }
            
        }

        // Only the ON state passes isIdle true; every other state stops whatever clip the cell was
        // playing.
        if (isIdle) {
            cell.GetComponent<Animation>().Play("Sign_Idle");
        }
        else {
            cell.GetComponent<Animation>().Stop();
        }
    }
    //--------------------------------------------------------------------------
    // Sign In Now
    //--------------------------------------------------------------------------
    void SignInNow() {
        // Buttons and the loading animation stay in this state until OnSignInNow, named as the
        // callback on gameObject, restores them.
        if (JalreTo.HasNetwork()) {
            Utilities.SetAllButtons("false");
            Loading.LoadingAnimation(true);
            JalreToGamble.GambleSignIn(null, gameObject, "OnSignInNow", new int[] { -200, -500, -501});
        } else {
           Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_SIGNIN", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }

    }
    //--------------------------------------------------------------------------
    void OnSignInTextureLoaded() {
        // Without a network the query never starts, so the panel isn't opened and only the error
        // message appears.
        if (JalreTo.HasNetwork()) {
            QuerySignIn();
        }else{
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_SIGNIN", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }
    }
    void OnSignInAnimationComplete(string message) {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Quest, Self_Obj);
    }
    void QuerySignIn() {
        Loading.LoadingAnimation(true);
        // The reply arrives at OnQuerySignIn on Self_Obj.
        JalreToGamble.QueryGambleSignIn(Manager.Manager_Static, Self_Obj, "OnQuerySignIn", new int[] { -200, -500, -501});
    }
    void OnQuerySignIn(bool isSuccess) {
        Loading.LoadingAnimation(false);
        if (isSuccess) {
            // The streak day has to be set before Transition_In, because SignInCheck reads it
            // inside the entry sequence.
            signInDay = JalreToGamble.SignInContinuous;
            Utilities.CheckTips();

            Transition_In();
        }
        else {     
             Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_SIGNIN", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }

    }
    void OnSignInNow(bool isSuccess) {
        // Undoes what SignInNow disabled, on both success and failure.
        Utilities.SetAllButtons("true");
        Loading.LoadingAnimation(false);
        if (isSuccess) {
            Utilities.CheckTips();

            signIn_AudioSource.PlayOneShot(Manager.Effect_Clips[2]);

            // Stopping first clears the idle loop before the day just signed plays its "Signed"
            // clip.
            foreach (Transform cell in current_Transform) {
                int day = int.Parse(cell.name);
                if (day == signInDay) {
                    cell.GetComponent<Animation>().Stop();
                    cell.GetComponent<Animation>().Play("Signed");
                }
            }

            string rewardType = string.Empty;
            double rewardValue = 0;

            // Day 1 grants 5 gems, days 7 and 30 grant 100 gems, and any other day grants the
            // level-based coin amount. Only days past 7 are recorded, so day 4 grants coins with
            // no record, while day 12 records "Coin" and its amount.
            if (signInDay != 1 && signInDay != 7 && signInDay != 30) {
                Utilities.UpdateCoin(GetRewardValue());
                if (signInDay > 7) {
                    rewardType = "Coin";
                    rewardValue = GetRewardValue();
                }
            }
            else if (signInDay == 1) {
                Utilities.UpdateGem(5);
            }
            else {
                Utilities.UpdateGem(100);
                if (signInDay > 7) {
                    rewardType = "Gem";
                    rewardValue = 100;
                }
            }
            lastSignIn_Info = new Hashtable();
            if (rewardType != string.Empty && rewardValue != 0) {
                lastSignIn_Info.Add("Type", rewardType);
                lastSignIn_Info.Add("Rewards", rewardValue);
            } else {
                // An empty type or a zero amount leaves lastSignIn_Info null rather than an empty
                // table.
                lastSignIn_Info = null;
            }
        } else {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }
    }
    //--------------------------------------------------------------------------
    // Set Object Value
    //--------------------------------------------------------------------------
    void SetSignInObject(string value) {
        // Called by name with "true" or "false" from the entry and exit sequences.
        bool isActive = Utilities.LoadBool(value, false);
        signIn_Obj.SetActive(isActive);
    }
    //--------------------------------------------------------------------------
    // Animation
    //--------------------------------------------------------------------------
    void ScaleAnimation(object[] paras) {
        // paras[0] is the tweened value, and both layouts are scaled by it together.
        float currentValue = Utilities.LoadFloat(paras[0], 0);
        sevenDay_Transform.localScale = new Vector3(currentValue, currentValue, currentValue);
         thirtyDay_Transform.localScale = new Vector3(currentValue, currentValue,currentValue);
    }
    //--------------------------------------------------------------------------
    // Controller
    //--------------------------------------------------------------------------
    void OnButtonReleased(tk2dButton inputButton) {
        // Input is ignored while a scene transition is running.
        if (GameVariables.CurrentScene != Scene.Transition) {
            switch (inputButton.name) {
                case EXIT_BUTTON:
                    // Leaves the panel through a scene change that runs the menu's Initialization.
                    Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                    break;
                case SIGNIN_BUTTON:
                    // The button's parent is a day cell named by its number, and only the cell
                    // matching signInDay starts a sign-in.
                    if (signInDay == int.Parse(inputButton.transform.parent.name)) {
                        SignInNow();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
