/*
 * Runs a tutorial screen with four pages: main, coin, diamond and how-to-play. A page button sets
 * Destination_Page and passes the method name Initialization to Utilities.ChangeScene for this
 * object. Initialization localizes texts and sprites and starts the Q&A/Daily texture load, whose
 * callback runs Transition_In. Transition_In sets up swiping and the title icon, then runs a Cocos
 * action sequence that scales the page in and marks the scene as Tutorial. Transition_Out scales
 * the current page out, hides every page and calls a method on another object. Many steps are
 * called by method name with string arguments, so renaming any of them breaks those sequences.
 */
using UnityEngine;
using System;
public class Tutorial : MonoBehaviour {
    /// <summary>
    /// Compared against the pressed button's GameObject name in OnButtonReleased.
    /// </summary>
    private const string HOWTOPLAY_BUTTON = "btn_HowToPlay";
    private const string COIN_BUTTON = "btn_Coin";
    private const string DIAMOND_BUTTON = "btn_Diamond";
    private const string EXIT_BUTTON = "btn_Exit";
    private const string EXCHANGE_BUTTON = "btn_GoToExchange";
    private const string CHEST_BUTTON = "btn_GoToChest";
    private const string QUEST_BUTTON = "btn_GoToQuest";
    private const string SIGNIN_BUTTON = "btn_GoToSignIn";
    private const string PURCHASE_BUTTON = "btn_GoToPurchase";
    private const string MISSION_BUTTON = "btn_GoToMission";
    private const string FRIEND_BUTTON = "btn_GoToFriend";
    /// <summary>
    /// These statics let the static InAnimation and OutAnimation, and other screens, reach this
    /// instance. SetStaticVariable sets them from Start.
    /// </summary>
    public static GameObject Self_Obj;
    public static Transform Main_Transform;
    public static Transform Diamond_Transform;
    public static Transform Coin_Transform;
    public static Transform HowToPlay_Transform;
    /// <summary>
    /// Tutorial_Page is the page on screen, starting at Main. Destination_Page is the requested
    /// page, and Transition_In copies it into Tutorial_Page.
    /// </summary>
    public static Page Tutorial_Page = Page.Main;
    public static Page Destination_Page;
    public GameObject tutorial_Obj;
    public GameObject coin_Obj;
    public GameObject diamond_Obj;
    public GameObject main_Obj;
    public GameObject howToPlay_Obj;
    public Transform main_Transform;
    public Transform diamond_Transform;
    public Transform coin_Transform;
    public Transform howToPlay_Transform;
    public Transform tutorial_Transform;
    public Transform[] coin_Transforms;
    public Transform[] diamond_Transforms;
    public Transform[] resolution_Transforms;
    public tk2dSprite[] localization_Sprites;
    public tk2dSprite[] icon_Sprites;
    public TextMesh tutorial_TextMesh;
    public TextMesh tutorialTitle_TextMesh;
    public tk2dButton[] buttons;
    public SwipeControlXY swipe_Control;
    /// <summary>
    /// maxBoundary holds the negated x limit given to SetSwipe. rulesBoundary is the vertical
    /// scroll limit for how-to-play, set per language in SetTextLegnth.
    /// </summary>
    private float maxBoundary = 0;
    private float rulesBoundary = 0;
    /// <summary>
    /// Wrap width passed to ResolveTextSize. SetTextLegnth overrides it for EN_US (80) and ZH_TW
    /// (57).
    /// </summary>
    private int text_Length = 65;
    public Transform swipe_Transform;
    void Start() {
        // Runs first so that Self_Obj exists before anything that refers to it.
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }
    void Update() {
        if(GameVariables.CurrentScene == Scene.Tutorial) {
            if(swipe_Transform != null) {
                if(Tutorial_Page != Page.HowToPlay) {
                    // x is negated, so a swipe value of 5 (the limit for the coin and diamond
                    // pages) puts the content at x = -5, sliding it left.
                    swipe_Transform.localPosition = new Vector3(0 + -swipe_Control.smoothValue.x,0,0);
                }
                else {
                    // The how-to-play page scrolls vertically from 0 up to rulesBoundary, for
                    // example 27 in EN_US.
                    swipe_Transform.localPosition = new Vector3(0,0 + swipe_Control.smoothValue.y,0);
                }
            }
        }
    }
    // Tutorial Process
    private void Initialization(string message = null) {
        // Must run before SetLanguageText, because it sets text_Length; it also sets
        // rulesBoundary, which Transition_In reads later.
        SetTextLegnth();
        SetLanguageText();
        SetSpriteLanguage();
        // The last two entries name this object and OnTutorialTextureLoaded, which runs
        // Transition_In once loading ends.
        object[] parameters = new object[]{new Material[][]{GameMaterials.QADaily_Materials},new string[]{"Q&A&Daily"},Self_Obj,"OnTutorialTextureLoaded"};
        Utilities.StartLoadingTextures(parameters);
    }
    // Button Set
    private void SetDelegate() {
        for(int i = 0;i < buttons.Length;i++) {
            // Every button goes through OnButtonReleased. Start subscribes once, and subscribing
            // again would fire each press twice.
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }
    private void SetButtons(string value) {
        // The argument is a string because CCCallFunc sequences pass "true" and "false".
        bool isActive = Utilities.LoadBool(value,true);
        for(int i = 0;i < buttons.Length;i++) {
            buttons[i].enabled = isActive;
        }
        // The main page has no scrolling content, so its swipe stays off.
        swipe_Control.controlEnabled = isActive && Tutorial_Page != Page.Main;
    }
    // Object
    private void SetStaticVariable() {
        Self_Obj = this.gameObject;
        Main_Transform = main_Transform;
        Coin_Transform = coin_Transform;
        Diamond_Transform = diamond_Transform;
        HowToPlay_Transform = howToPlay_Transform;
    }
    // Transition
    private void Transition_In(string message = null) {
        // If Destination_Page is none of the four cases, the transform stays null and the method
        // name stays empty.
        Transform tempTransform = null;
        string setObjectName = string.Empty;
        switch(Destination_Page) {
            case Page.Main:
                swipe_Control.controlEnabled = false;
                tempTransform = main_Transform;
                setObjectName = "SetMainObject";
                break;
            case Page.Diamond:
                // An xValue of -5 gives maxBoundary 5, so the page can slide 5 units left;
                // vertical travel is 0.
                SetSwipe(diamond_Transform,-5f,0f);
                tempTransform = diamond_Transform;
                setObjectName = "SetDiamondObject";
                SetTitleIcon(true,"Diamond");
                break;
            case Page.Coin:
                SetSwipe(coin_Transform,-5f,0f);
                tempTransform = coin_Transform;
                setObjectName = "SetCoinObject";
                SetTitleIcon(true,"Coin");
                break;
            case Page.HowToPlay:
                // The swipe moves tutorial_Transform, while the scale animation acts on
                // howToPlay_Transform.
                SetSwipe(tutorial_Transform,0f,rulesBoundary);
                tempTransform = howToPlay_Transform;
                setObjectName = "SetHowToPlayObject";
                SetTitleIcon(true,"All");
                break;
        }
        // Set before the animation starts so that Update picks the right axis and a later
        // OutAnimation scales this page.
        Tutorial_Page = Destination_Page;
        InAnimation(tempTransform,setObjectName);
    }
    private void Transition_Out(object[] paras) {
        // Passing false shows icon_Sprites[0] and hides the page icon.
        SetTitleIcon(false,"Diamond");
        // paras[0] is the object to notify and paras[1] is the method name called on it after the
        // page has closed.
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj,callBack);
    }
    private static void InAnimation(Transform tempTransform,string setObjectName) {
        // Buttons stay disabled from before the page appears until after the 0.5 s ease-back scale
        // from 0 to 1 and the scene change, so no second transition can start midway.
        CocosAction.RunAction(Self_Obj,CCSequence.Create(new CCFiniteTimeAction[]{
            CCCallFunc.Create(Self_Obj,"SetButtons","false"),
            CCCallFunc.Create(Self_Obj,setObjectName,"true"),
            CCEaseBackOut.Create(CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",tempTransform,0,1)),
            CCCallFunc.Create(Self_Obj,"OnTutorialAnimationComplete","Tutorial Entered"),
            CCCallFunc.Create(Self_Obj,"SetButtons","true"),
        }));
    }
    private static void OutAnimation(GameObject target_Obj,string callBack) {
        Transform tempTransform = null;
        // Chooses the transform of the page now shown, which is Main until a transition has run.
        switch(Tutorial_Page) {
            case Page.Main:
                tempTransform = Main_Transform;
                break;
            case Page.Diamond:
                tempTransform = Diamond_Transform;
                break;
            case Page.Coin:
                tempTransform = Coin_Transform;
                break;
            case Page.HowToPlay:
                tempTransform = HowToPlay_Transform;
                break;
        }
        // All four page objects are hidden whichever page was shown, and the target is called
        // after a further 0.5 s delay.
        CocosAction.RunAction(Self_Obj,CCSequence.Create(new CCFiniteTimeAction[]{
            CCCallFunc.Create(Self_Obj,"SetButtons","false"),
            CCEaseBackIn.Create(CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",tempTransform,1,0)),
            CCCallFunc.Create(Self_Obj,"SetMainObject","false"),
            CCCallFunc.Create(Self_Obj,"SetDiamondObject","false"),
            CCCallFunc.Create(Self_Obj,"SetCoinObject","false"),
            CCCallFunc.Create(Self_Obj,"SetHowToPlayObject","false"),
            CCDelayTime.Create(0.5f),
            CCCallFunc.Create(target_Obj,callBack,"Entering Target Scene : "),
            CCCallFunc.Create(Self_Obj,"SetButtons","true"),
        }));
    }
    //Resolution
    private void ResolutionCheck() {
        for(int i = 0;i < resolution_Transforms.Length;i++) {
            // Objects named Icon pass false to SceneResolution; all others pass true.
            if(resolution_Transforms[i].name != "Icon") {
                Utilities.SceneResolution(resolution_Transforms[i],true);
            }
            else {
                Utilities.SceneResolution(resolution_Transforms[i],false);
            }
        }
    }
    //Swipe
    private void SetSwipe(Transform tempTransform,float xValue,float yValue) {
        swipe_Control.controlEnabled = true;
        swipe_Transform = tempTransform;
        // The x limit is stored negated and the minimum is 0. Smoothing is reset so that each page
        // opens at its origin.
        maxBoundary = -xValue;
        // Full width, starting 19.53125% up the screen and spanning 65.625% of its height. On a
        // 1024-pixel-high screen that gives y 200 and height 672.
        swipe_Control.activeArea = new Rect(0,0.1953125f * Screen.height,1f * Screen.width,0.65625f * Screen.height);
        swipe_Control.maxValue.x = maxBoundary;
        swipe_Control.maxValue.y = yValue;
        swipe_Control.minValue.x = 0;
        swipe_Control.smoothValue.x = 0;
        swipe_Control.smoothValue.y = 0;
        swipe_Control.Setup();
        // Matches the zeroed smoothValue, so Update makes no jump on the next frame.
        swipe_Transform.localPosition = new Vector3(0,0,0);
    }
    // Text
    private void SetLanguageText() {
        string rulesString = Utilities.TextString("Others","HowToPlay",GameVariables.Language);
        // Turns the literal backslash-n sequences in the localized text into real line breaks.
        rulesString = rulesString.Replace(@"\n","\n");
        if(GameVariables.Language != "EN_US") {
            // Only non-English text is wrapped by ResolveTextSize.
            rulesString = Utilities.ResolveTextSize(rulesString,text_Length);
        }
        tutorialTitle_TextMesh.text = Utilities.TextString("Others","RulesTitle",GameVariables.Language);
        tutorial_TextMesh.text = rulesString;
        TextLocalization(coin_Transforms);
        TextLocalization(diamond_Transforms);
    }
    private void TextLocalization(Transform[] tempTransforms) {
        for(int i = 0;i < tempTransforms.Length;i++) {
            foreach(Transform child in tempTransforms[i]) {
                // Only children named Title and Content are filled, using the Daily entry named
                // after the parent transform. Each has an Outline child that gets the same text.
                switch(child.name){
                    case "Title":
                        string titleString = Utilities.TextString("Daily",tempTransforms[i].name,"Name_" + GameVariables.Language);
                        titleString  = titleString.Replace(@"\n","\n");
                        child.GetComponent<TextMesh>().text = titleString;
                        child.FindChild("Outline").GetComponent<TextMesh>().text = titleString;
                        break;
                    case "Content":
                        string textString = Utilities.TextString("Daily",tempTransforms[i].name,"Content_" + GameVariables.Language);
                        textString  = textString.Replace(@"\n","\n");
                        child.GetComponent<TextMesh>().text = textString;
                        child.FindChild("Outline").GetComponent<TextMesh>().text = textString;
                        break;
                }
            }
        }
    }
    private void SetTextLegnth() {
        // For any other language both fields keep their current values, which are 65 and 0 at
        // first.
        switch(GameVariables.Language) {
            case "EN_US":
                text_Length = 80;
                rulesBoundary = 27;
                break;
            case "ZH_TW":
                rulesBoundary = 15;
                text_Length = 57;
                break;
        }
    }
    // Sprite Language
    private void SetSpriteLanguage() {
        for(int i = 0;i < localization_Sprites.Length;i++) {
            string tempString = localization_Sprites[i].transform.name;
            string spriteName = tempString;
            // These five names get the language appended, so Coin_Word_ becomes Coin_Word_EN_US.
            // Other sprites use Btn_GO_Word in EN_US and their own name otherwise.
            if(tempString != "All_Word_" && tempString != "Get_Coin_" && tempString != "Get_Gem_" && tempString != "Coin_Word_" && tempString != "Diamond_Word_") {
                switch(GameVariables.Language) {
                    case "EN_US":
                        spriteName = "Btn_GO_Word";
                        break;
                    case "ZH_TW":
                        spriteName = localization_Sprites[i].transform.name;
                        break;
                }
                localization_Sprites[i].SetSprite(spriteName);
            }
            else {
                localization_Sprites[i].SetSprite(tempString + GameVariables.Language);
            }
        }
    }
    private void SetTitleIcon(bool isActive,string spriteName = "Diamond") {
        // Index 0 is the default icon and index 1 the page icon, so the array needs at least two
        // entries.
        icon_Sprites[0].gameObject.SetActive(!isActive);
        icon_Sprites[1].gameObject.SetActive(isActive);
        icon_Sprites[1].SetSprite(spriteName);
    }

    #region Callback
    // Tutorial Process
    private void OnTutorialTextureLoaded() {
        Transition_In();
    }
    private void OnTutorialAnimationComplete(string message) {
        JalreTo.DebugLog(message);
        // Sets the scene to Tutorial, which turns on swipe movement in Update.
        Utilities.SetScene(Scene.Tutorial,Self_Obj);
    }
    // Object
    private void SetMainObject(string value) {
        // The same string-argument pattern as SetButtons, called by name from the animation
        // sequences.
        bool isActive = Utilities.LoadBool(value,false);
        main_Obj.SetActive(isActive);
    }
    private void SetDiamondObject(string value) {
        bool isActive = Utilities.LoadBool(value,false);
        diamond_Obj.SetActive(isActive);
    }
    private void SetCoinObject(string value) {
        bool isActive = Utilities.LoadBool(value,false);
        coin_Obj.SetActive(isActive);
    }
    private void SetHowToPlayObject(string value) {
        bool isActive = Utilities.LoadBool(value,false);
        howToPlay_Obj.SetActive(isActive);
    }
    // Transform
    private void ScaleAnimation(object[] paras) {
        // paras[0] is the tweened scale and paras[1] the transform to scale, uniformly on all
        // three axes.
        float scale = Utilities.LoadFloat(paras[0],0f);
        Transform tempTransform = (Transform)paras[1];
        tempTransform.localScale = new Vector3(scale,scale,scale);
    }
    // Button
    private void OnButtonReleased(tk2dButton inputButton) {
        // Presses are ignored while the scene is Transition.
        if(GameVariables.CurrentScene != Scene.Transition) {
            switch(inputButton.name) {
                // The page buttons rerun this screen's Initialization. The other buttons set a
                // destination on another screen's static fields and start that screen's
                // Initialization.
                case COIN_BUTTON:
                    Destination_Page = Page.Coin;
                    Utilities.ChangeScene(Self_Obj,"Initialization");
                    break;
                case DIAMOND_BUTTON:
                    Destination_Page = Page.Diamond;
                    Utilities.ChangeScene(Self_Obj,"Initialization");
                    break;
                case HOWTOPLAY_BUTTON:
                    Destination_Page = Page.HowToPlay;
                    Utilities.ChangeScene(Self_Obj,"Initialization");
                    break;
                case EXIT_BUTTON:
                    Destination_Page = Page.Main;
                    Utilities.ChangeScene(Self_Obj,"Initialization");
                    break;
                case EXCHANGE_BUTTON:
                    Purchase.Destination_Page = Page.Coin;
                    Utilities.ChangeScene(Purchase.Self_Obj,"Initialization");
                    break;
                case QUEST_BUTTON:
                    Quests.Destination_Page = Page.Quest;
                    Utilities.ChangeScene(Quests.Self_Obj,"Initialization");
                    break;
                case SIGNIN_BUTTON:
                    Utilities.ChangeScene(SignIn.Self_Obj,"Initialization");
                    break;
                case PURCHASE_BUTTON:
                    Purchase.Destination_Page = Page.Diamond;
                    Utilities.ChangeScene(Purchase.Self_Obj,"Initialization");
                    break;
                case MISSION_BUTTON:
                    // The reward is cleared before the offer wall opens, and Manager's
                    // OnMissionWallBack handles the return.
                    Manager.MissionReward = 0;
                    JalreTo.ShowOfferWall(Manager.Self_Obj,"OnMissionWallBack");
                    break;
                case CHEST_BUTTON:
                    Alliance.Destination_Page = Page.Storage;
                    Utilities.ChangeScene(Alliance.Self_Obj,"Initialization");
                    break;
                case FRIEND_BUTTON:
                    Alliance.Destination_Page = Page.Allies;
                    Utilities.ChangeScene(Alliance.Self_Obj,"Initialization");
                    break;
            }
        }
    }
    #endregion
}
