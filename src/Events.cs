/*
 * Runs an events screen with a main page and two event pages. Each page shows countdown timers,
 * and each event page also shows a scrollable leaderboard. Entering is a chain: an event button
 * records the destination page and requests Initialization, which loads textures, queries Event01
 * and then Event02, and finally runs Transition_In, which builds the page and scales it in. Many
 * methods are reached only by name, through CCCallFunc, the texture loader or ChangeScene, so
 * renaming any of them breaks the chain without an error from the compiler. Static fields let the
 * static animation helpers reach this instance, and repeating actions refresh the timers and
 * avatars until OutAnimation stops them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Expects one live instance, because Start writes Self_Obj and the static page transforms, and
/// every static helper and named callback reads them afterwards.
/// </summary>
public class Events : MonoBehaviour
{
    #region Game Object
    /// <summary>
    /// These strings are compared against tk2dButton object names in OnButtonReleased, so the scene
    /// objects must carry exactly these names.
    /// </summary>
    private const string EVENT01_BUTTON = "btn_Event01";
    private const string EVENT02_BUTTON = "btn_Event02";
    private const string RANK_BUTTON = "btn_Rank";
    private const string RANKREWARD_BUTTON = "btn_RankReward";

    /// <summary>
    /// EventUpdate renames the enter button's parent at runtime to "btn_Enter_" plus the event
    /// name, which produces these two strings. During the countdown it renames the parent to
    /// "btn_Next_..." instead, which matches no case in OnButtonReleased.
    /// </summary>
    private const string ENTER01_BUTTON = "btn_Enter_Event01";
    private const string ENTER02_BUTTON = "btn_Enter_Event02";

    private const string GETREWARD_BUTTON = "btn_Comp_GetReward";


    /// <summary>
    /// Set in SetStaticVariable so that static InAnimation and OutAnimation can target this object.
    /// The last instance whose Start runs is the one stored.
    /// </summary>
    public static GameObject Self_Obj;
    public static Transform Main_Transform, Events_Transform, FreeGem_Transform, Competition_Transform;
    #endregion Game Object

    #region Transform
    public GameObject main_Obj, events_Obj, event01_Obj, event02_Obj;
    public Transform main_Transform, events_Transform, mainFreeGem_Transform, mainCompetition_Transform, freeGem_Transform, competition_Transform,
      event01_Transform, event02_Transform, event01Text_Transform, event02Text_Transform, event01Tab_Transform,
      participationText_Transform, rewardButton_Transform,
      eventIcon_Transform;
    /// <summary>
    /// Every entry is scaled once by ResolutionCheck. Entries named "Icon" or "Discount" receive
    /// the other flag value.
    /// </summary>
    public Transform[] resolution_Transforms;
    public Transform spawner_Transform;
    /// <summary>
    /// Set the first time EventUpdate sees a pending start, so the rank tab is forced only once
    /// instead of on every refresh. Nothing in this class clears it again.
    /// </summary>
    private bool hasChecked;
    #endregion Transform

    #region TextMesh
    public TextMesh event01Timer_TextMesh, event01Title_TextMesh, event01Message_TextMesh,
    event02Timer_TextMesh, event02Title_TextMesh, event02Message_TextMesh;
    #endregion TextMesh

    #region tk2d
    public tk2dSpriteCollectionData sprite_Data;
    private Sprite default_Sprite;
    public tk2dSprite event01_Sprite, event02_Sprite;
    /// <summary>
    /// Counts avatar downloads started by UpdateProfile and not yet reported back through
    /// LoadUserImage. It rises by one per request and falls by one per callback.
    /// </summary>
    private int loadingQueue;
    #endregion tk2d

    #region Button, Swipe
    public tk2dButton[] buttons;
    public SwipeControlXY swipe_Control;
    /// <summary>
    /// Scroll limit for the leaderboard now shown; SetSwipe passes it to the swipe control as its
    /// maximum y.
    /// </summary>
    private float maxBoundary;
    /// <summary>
    /// The list transform that Update moves with the swipe. It is null until the first SetSwipe, so
    /// Update does nothing before any leaderboard has been spawned.
    /// </summary>
    private Transform swipe_Transform;
    #endregion Button, Swipe

    /// <summary>
    /// Rows spawned for the current leaderboard, in rank order. UpdateProfile walks this list, and
    /// DespawnLeaderboard removes each row from it as the row returns to the pool.
    /// </summary>
    private List<Transform> leaderboardList_Transforms = new List<Transform>();

    /// <summary>
    /// Main and child text colours for the player's own summary row in SpawnLeaderboard. They are
    /// applied both when that row is blanked and when it is filled.
    /// </summary>
    private Color dark_Color = new Color(40f / 255f, 0f / 255f, 0f / 255f, 255f / 255f);
    private Color light_Color = new Color(245f / 255f, 225f / 255f, 170f / 255f, 255f / 255f);

    #region States
    /// <summary>
    /// The page currently shown. OutAnimation reads it to pick the page to shrink, EventUpdate
    /// switches on it, and SpawnLeaderboard uses it to show the s_Icon only on Event01.
    /// </summary>
    public static Page Events_Page = Page.Main;
    public static Tab Events_Tab = Tab.Rank;
    #endregion States

    #region Persistent Data
    /// <summary>
    /// Page requested by the last event button press; Transition_In copies it into Events_Page once
    /// the queries have finished.
    /// </summary>
    public static Page Destination_Page;
    /// <summary>
    /// The last loaded ranking. OnQueryEvent02 fills it with Event02 data, and SpawnLeaderboard
    /// replaces it with the ranking of the page being shown. UpdateProfile indexes it by row name,
    /// so it must describe the rows currently spawned.
    /// </summary>
    public static JalreToGamble.Ranking Ranking;
    /// <summary>
    /// Filled from the server in OnQueryEvent02. MainPage and EventUpdate read it to decide whether
    /// the reward button and the "!" badge appear.
    /// </summary>
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool HasEvent02RewardReceived;
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Event02RewardGem;
    #endregion Persistent Data

    #region Unity Monobehaviour Functions
    // Use this for initialization
    void Start()
    {
        // The statics have to be set first, because every animation and callback that runs later
        // addresses Self_Obj and the static page transforms.
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }

    // Update is called once per frame
    void Update()
    {
        // The list follows the swipe only after OnEventsAnimationComplete has switched the scene
        // to Events, so it stays still during the scale-in animation.
        if (GameVariables.CurrentScene == Scene.Events && swipe_Transform != null)
        {
            // Only y tracks the smoothed swipe value, and x and z of the list are held at zero.
            // The rows' own z values, which UpdateProfile uses as flags, are untouched.
            swipe_Transform.localPosition = new Vector3(0f, 0 + swipe_Control.smoothValue.y);
        }
    }
    #endregion Unity Monobehaviour Functions

    #region Initialization
    /// <summary>
    /// Reached by name through Utilities.ChangeScene from the event buttons. It builds the default
    /// avatar first, so that rows spawned later have a sprite to fall back on. It then asks the
    /// loader to fill the Event and Countries materials; the loader calls OnEventsTextureLoaded on
    /// this object when done.
    /// </summary>
    void Initialization(string message = null)
    {
        SetDefaultSprite();
        // The array bundles four things: the material arrays to fill, their matching folder names,
        // the object to notify and the name of the method to call.
        object[] textureParas = new object[] { new Material[][] { GameMaterials.Event_Materials, GameMaterials.Country_Materials }, new string[] { "Event", "Countries" }, Self_Obj, "OnEventsTextureLoaded" };
        Utilities.StartLoadingTextures(textureParas);
    }

    /// <summary>
    /// Subscribes OnButtonReleased to every listed button. This runs once from Start; calling it
    /// again would add a second handler and double every press.
    /// </summary>
    void SetDelegate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }

    /// <summary>
    /// Reached by name from both animation sequences with "true" or "false", so that buttons are
    /// off while a page is scaling. true is passed to LoadBool as the fallback value.
    /// </summary>
    void SetButtons(string value)
    {
        bool isEnabled = Utilities.LoadBool(value, true);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = isEnabled;
        }
    }

    void SetStaticVariable()
    {
        Self_Obj = gameObject;
        Main_Transform = main_Transform;
        Events_Transform = events_Transform;
        FreeGem_Transform = freeGem_Transform;
        Competition_Transform = competition_Transform;
    }
    #endregion Initialization

    #region Transition
    /// <summary>
    /// Runs after both queries succeed. It resets the tab to Rank and then prepares the destination
    /// page. The main page turns the swipe off and fills its lock and ready panels. An event page
    /// builds its leaderboard and runs one EventUpdate, so the timer is filled before the page
    /// appears. The chosen show-object and updater names go to InAnimation as strings.
    /// </summary>
    void Transition_In(string message = null)
    {
        Transform page_Transform = null;
        string objectName = string.Empty, actionName = string.Empty;
        Events_Tab = Tab.Rank;
        // This assignment must come before SpawnLeaderboard and EventUpdate, because both read
        // Events_Page rather than Destination_Page.
        Events_Page = Destination_Page;
        switch (Destination_Page)
        {
            case Page.Main:
                // The main page has no list to scroll. SetSwipe turns the control back on when a
                // leaderboard is spawned.
                swipe_Control.controlEnabled = false;
                MainPage();
                page_Transform = main_Transform;
                objectName = "SetMainObject";
                actionName = "MainUpdate";
                break;
            case Page.Event01:
                ChangeTab(Tab.Rank);
                SpawnLeaderboard(JalreToGamble.GetEvent01Ranking(), event01_Transform, event01Text_Transform);
                page_Transform = freeGem_Transform;
                objectName = "SetFreeGemObject";
                actionName = "EventUpdate";
                EventUpdate(null);
                break;
            case Page.Event02:
                ChangeTab(Tab.Rank);
                SpawnLeaderboard(JalreToGamble.GetEvent02Ranking(), event02_Transform, event02Text_Transform);
                page_Transform = competition_Transform;
                objectName = "SetCompetitionObject";
                actionName = "EventUpdate";
                EventUpdate(null);
                break;
        }
        InAnimation(page_Transform, objectName, actionName);
    }

    /// <summary>
    /// paras[0] is the object to notify and paras[1] the name of its method. That method is called
    /// once this page has shrunk away.
    /// </summary>
    void Transition_Out(object[] paras)
    {
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj, callBack);
    }

    /// <summary>
    /// The sequence runs in this order: disable buttons, show the page object, scale the page from
    /// 0 to 1 over 0.5 s with an overshooting ease, mark the scene as Events, re-enable buttons,
    /// then start the repeating updater named by setActionName. Buttons stay off for the whole
    /// tween, so a press cannot start a second transition halfway.
    /// </summary>
    static void InAnimation(Transform page_Transform, string setObjectName, string setActionName)
    {
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
            CCCallFunc.Create(Self_Obj, setObjectName, "true"),
            CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", page_Transform, 0.0f, 1.0f)),
                CCCallFunc.Create(Self_Obj, "OnEventsAnimationComplete", "Events Entered"),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true"),
                CCCallFunc.Create(Self_Obj, "UpdatingEvent", setActionName)
            )
        );
    }

    /// <summary>
    /// Shrinks the page named by Events_Page over 0.25 s, hides it and waits 0.5 s. It then calls
    /// the target's callback, re-enables buttons, returns the leaderboard rows to the pool, and
    /// finally stops every action on this object. That last step also ends the repeating updaters
    /// that InAnimation started.
    /// </summary>
    static void OutAnimation(GameObject target_Obj, string callBack)
    {
        Transform page_Transform = null;
        string objectName = string.Empty;
        switch (Events_Page)
        {
            case Page.Main:
                page_Transform = Main_Transform;
                objectName = "SetMainObject";
                break;
            case Page.Event01:
                page_Transform = FreeGem_Transform;
                objectName = "SetFreeGemObject";
                break;
            case Page.Event02:
                page_Transform = Competition_Transform;
                objectName = "SetCompetitionObject";
                break;
        }
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
            CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", page_Transform, 1.0f, 0.0f)),
                CCCallFunc.Create(Self_Obj, objectName, "false"),
                CCDelayTime.Create(0.5f),
                CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true"),
                CCCallFunc.Create(Self_Obj, "DespawnLeaderboard", "DispawningLeaderboard"),
                CCCallFunc.Create(Self_Obj, "StopAllAction", "Stopping All Action")
            )
        );
    }
    #endregion Transition

    #region Resolution
    /// <summary>
    /// Runs once from Start. Every listed transform is passed to SceneResolution: those named
    /// "Icon" or "Discount" get false and all others get true.
    /// </summary>
    void ResolutionCheck()
    {
        for (int i = 0; i < resolution_Transforms.Length; i++)
        {
            if (resolution_Transforms[i].name != "Icon" && resolution_Transforms[i].name != "Discount")
            {
                Utilities.SceneResolution(resolution_Transforms[i], true);
            }
            else
            {
                Utilities.SceneResolution(resolution_Transforms[i], false);
            }
        }
    }
    #endregion Resolution

    #region Ranking System
    /// <summary>
    /// Puts the list back at the origin and configures the swipe control before calling Setup:
    /// active screen area, limit and smoothed value. This way each new leaderboard starts scrolled
    /// to the top. The area is given as fractions of the current screen width and height.
    /// </summary>
    void SetSwipe(Transform list_Transform, float boundary)
    {
        swipe_Control.controlEnabled = true;
        swipe_Transform = list_Transform;
        maxBoundary = boundary;
        swipe_Transform.localPosition = new Vector3(0f, 0f, 0f);
        swipe_Control.activeArea = new Rect(0.33890846f * Screen.width, 0.359375f * Screen.height, 0.55457747f * Screen.width, 0.55f * Screen.height);
        swipe_Control.maxValue.y = maxBoundary;
        swipe_Control.smoothValue.y = 0f;
        swipe_Control.Setup();
    }

    /// <summary>
    /// Builds the fallback avatar from the whole of Manager.Original_Texture, with a centred pivot
    /// and 100 pixels per unit. New rows start with it, and UpdateProfile and LoadUserImage fall
    /// back to it.
    /// </summary>
    void SetDefaultSprite()
    {
        default_Sprite = Sprite.Create(Manager.Original_Texture,
                       new Rect(0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height),
                       new Vector2(0.5f, 0.5f), 100.0f);
    }
    #endregion Ranking System

    #region Events / Competition
    /// <summary>
    /// Runs once from Transition_In and then repeatedly through UpdatingEvent while an event page
    /// is open. It picks the event's remaining times and widgets from Events_Page. It then shows
    /// either the countdown to the start or the time left in the running event, and refreshes the
    /// competition texts and reward button.
    /// </summary>
    void EventUpdate(string message = null)
    {
        float StartTime = 0f;
        float EndTime = 0f;
        tk2dSprite button_Sprite = null;
        TextMesh timer_TextMesh = null;
        string EventName = string.Empty;
        // On any page other than the two event pages, button_Sprite and timer_TextMesh keep their
        // null defaults. This method is scheduled only from the event-page branches.
        switch (Events_Page)
        {
            case Page.Event01:
                StartTime = JalreToGamble.GetEvent01StartRemain();
                EndTime = JalreToGamble.GetEvent01EndRemain();
                button_Sprite = event01_Sprite;
                timer_TextMesh = event01Timer_TextMesh;
                EventName = "Event01";
                break;
            case Page.Event02:
                StartTime = JalreToGamble.GetEvent02StartRemain();
                EndTime = JalreToGamble.GetEvent02EndRemain();
                button_Sprite = event02_Sprite;
                timer_TextMesh = event02Timer_TextMesh;
                EventName = "Event02";
                break;
        }

        // The span stays zero when the event has neither a pending start nor time left, so the
        // timer then reads 0:00:00.
        TimeSpan duration = new TimeSpan();
        if (StartTime > 0f)
        {
            // Adding the seconds to now and subtracting now again gives a span of about StartTime
            // seconds. For example, 90.5 is shown as 0:01:30.
            DateTime countdownDate = DateTime.Now.AddSeconds(StartTime);
            duration = countdownDate.Subtract(DateTime.Now);
            button_Sprite.SetSprite("next_" + GameVariables.Language);
            // OnButtonReleased matches the renamed parent. No case exists for "btn_Next_", so
            // presses do nothing until the event starts.
            button_Sprite.transform.parent.name = "btn_Next_" + EventName;
            if (!hasChecked)
            {
                ChangeTab(Tab.Rank);
                hasChecked = true;
            }
        }
        // Timer ended
        else if (StartTime <= 0f && EndTime > 0f)
        {
            DateTime countdownDate = DateTime.Now.AddSeconds(EndTime);
            duration = countdownDate.Subtract(DateTime.Now);
            button_Sprite.SetSprite("enter_" + GameVariables.Language);
            // The new name equals ENTER01_BUTTON or ENTER02_BUTTON, which makes the entry case in
            // OnButtonReleased reachable.
            button_Sprite.transform.parent.name = "btn_Enter_" + EventName;
        }

        if (duration.TotalSeconds >= 0f)
        {
            // TimeConversion supplies each of the three parts; hours are unpadded, while minutes
            // and seconds always have two digits.
            timer_TextMesh.text = TimeConversion(duration.TotalSeconds, "Hour") + ":" + TimeConversion(duration.TotalSeconds, "Minute") + ":" + TimeConversion(duration.TotalSeconds, "Second");
        }

        // The main page's competition title is refreshed on each tick as well, so a language
        // change shows without reopening the page.
        TextMesh competitionTitle_TextMesh = mainCompetition_Transform.FindChild("Banner").FindChild("Title").GetComponent<TextMesh>();
        SetTextLanguage(competitionTitle_TextMesh, "Competition_1");
        SetTextLanguage(event02Title_TextMesh, "Competition_1");
        // The reward branch needs three things at once: the next Event02 is still counting down,
        // the reward is not yet received, and the stored gem amount is positive. The message then
        // has "%" replaced by the player's rank and "$" by the gem amount.
        if (JalreToGamble.GetEvent02StartRemain() > 0f && !HasEvent02RewardReceived && Event02RewardGem > 0)
        {
            CheckIcons(eventIcon_Transform, 1, true);

            tk2dSprite reward_Sprite = rewardButton_Transform.FindChild("get_price_").GetComponent<tk2dSprite>();
            reward_Sprite.SetSprite(reward_Sprite.name + GameVariables.Language);
            rewardButton_Transform.gameObject.SetActive(true);

            SetTextLanguage(event02Message_TextMesh, "Competition_3");
            event02Message_TextMesh.text = event02Message_TextMesh.text.Replace("%", Utilities.CurrencyType(Ranking.myRanking));
            event02Message_TextMesh.text = event02Message_TextMesh.text.Replace("$", Utilities.CurrencyType((int)Event02RewardGem));
        }
        else if (JalreToGamble.GetEvent02StartRemain() > 0f && HasEvent02RewardReceived)
        {
            // Every other combination hides the badge and the reward button and shows the plain
            // competition message, whatever the event state is.
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
        else if (JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f)
        {
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
        else
        {
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
    }

    /// <summary>
    /// Scheduled repeatedly by UpdatingEvent while the main page is open. For each event still
    /// counting down, it rewrites only the Text and Timer children of that panel's lock. MainPage
    /// shows or hides the panels themselves once, on entry.
    /// </summary>
    void MainUpdate(string log)
    {
        Transform lockTransform;
        if (JalreToGamble.GetEvent02StartRemain() > 0f)
        {
            lockTransform = mainCompetition_Transform.FindChild("Lock");
            foreach (Transform child in lockTransform)
            {
                switch (child.name)
                {
                    case "Text":
                        string textKey = string.Empty;
                        // "Event02_GetGem" is chosen only when the reward is untaken and the
                        // server reports a positive gem amount. Every other case falls back to
                        // "Event02_Next".
                        if (HasEvent02RewardReceived)
                        {
                            textKey = "Event02_Next";
                        }
                        else if (!HasEvent02RewardReceived && JalreToGamble.GetEvent02RewardGem() > 0)
                        {
                            textKey = "Event02_GetGem";
                        }
                        else
                        {
                            textKey = "Event02_Next";
                        }
                        child.GetComponent<TextMesh>().text = Utilities.TextString("Events", textKey, GameVariables.Language);
                        break;
                    case "Timer":
                        DateTime countdownDate = DateTime.Now.AddSeconds(JalreToGamble.GetEvent02StartRemain());
                        TimeSpan duration = new TimeSpan();
                        duration = countdownDate.Subtract(DateTime.Now);
                        child.GetComponent<TextMesh>().text = TimeConversion(duration.TotalSeconds, "Hour") + ":" + TimeConversion(duration.TotalSeconds, "Minute") + ":" + TimeConversion(duration.TotalSeconds, "Second");
                        break;
                }
            }
        }

        if (JalreToGamble.GetEvent01StartRemain() > 0f)
        {
            lockTransform = mainFreeGem_Transform.FindChild("Lock");
            foreach (Transform child in lockTransform)
            {
                switch (child.name)
                {
                    case "Text":
                        // The free gem lock panel always uses the Event02_Next text key.
                        string textKey = "Event02_Next";
                        child.GetComponent<TextMesh>().text = Utilities.TextString("Events", textKey, GameVariables.Language);
                        break;
                    case "Timer":
                        DateTime countdownDate = DateTime.Now.AddSeconds(JalreToGamble.GetEvent01StartRemain());
                        TimeSpan duration = new TimeSpan();
                        duration = countdownDate.Subtract(DateTime.Now);
                        child.GetComponent<TextMesh>().text = TimeConversion(duration.TotalSeconds, "Hour") + ":" + TimeConversion(duration.TotalSeconds, "Minute") + ":" + TimeConversion(duration.TotalSeconds, "Second");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Fills the page's leaderboard under anchor from tempRanking, and the player's summary row in
    /// selfText. The summary is blanked first, so that values from an earlier page do not remain
    /// when the player has no rank. tempRanking is also stored in Ranking, which UpdateProfile
    /// later reads by row name.
    /// </summary>
    void SpawnLeaderboard(JalreToGamble.Ranking tempRanking, Transform anchor, Transform selfText)
    {
        ChangeTextAndColor(selfText.FindChild("Name"), string.Empty, light_Color, dark_Color);
        ChangeTextAndColor(selfText.FindChild("Rank"), string.Empty, light_Color, dark_Color);
        ChangeTextAndColor(selfText.FindChild("Value"), string.Empty, light_Color, dark_Color);
        Ranking = tempRanking;
        // With a null or empty list, no rows are spawned and the swipe keeps the settings of the
        // previous leaderboard.
        if (Ranking.rankingDatas != null && Ranking.rankingDatas.Length > 0)
        {
            int entryCounter = Ranking.rankingDatas.Length;
            // At most 100 rows are spawned; any entries beyond the hundredth are ignored.
            if (entryCounter > 100)
            {
                entryCounter = 100;
            }

            // Six rows fit without scrolling, and each extra row adds 0.95 to the scroll limit.
            // For example, 10 entries give (10 − 6) × 0.95 = 3.8.
            if (entryCounter > 6)
            {
                SetSwipe(anchor, 0f + ((entryCounter - 6) * 0.95f));
            }
            else
            {
                SetSwipe(anchor, 0f);
            }

            string valuePrefix = Utilities.TextString("Events", "Win", GameVariables.Language);
            // The Event01 page shows values with the "Gem" prefix, and the other page with the
            // "Win" prefix.
            if (anchor == event01_Transform)
            {
                valuePrefix = Utilities.TextString("Events", "Gem", GameVariables.Language);
            }

            anchor.localPosition = Vector3.zero;
            // A fresh list is made here. Rows from an earlier spawn are expected to have been
            // returned already by DespawnLeaderboard at the end of OutAnimation.
            leaderboardList_Transforms = new List<Transform>();

            // The summary row is filled only when both the player's rank and value are non-zero;
            // otherwise it stays blank from the steps above.
            if (Ranking.myRanking != 0 && Ranking.myValue != 0)
            {
                ChangeTextAndColor(selfText.FindChild("Name"), GameVariables.gameSave.PlayerName, light_Color, dark_Color);
                ChangeTextAndColor(selfText.FindChild("Rank"), Ranking.myRanking.ToString(), light_Color, dark_Color);
                ChangeTextAndColor(selfText.FindChild("Value"), valuePrefix + Utilities.CurrencyType(Ranking.myValue), light_Color, dark_Color);
            }

            for (int i = 0; i < entryCounter; i++)
            {
                // Rows come from the "CardSpawner" pool and are parented directly to anchor, which
                // DespawnLeaderboard later empties.
                Transform row = PoolManager.Pools["CardSpawner"].Spawn("Comp_Rank", anchor);
                // The name holds the row's 1-based rank. UpdateProfile parses it back into an
                // index into rankingDatas, so it must stay a plain number.
                row.name = (i + 1).ToString();
                row.localScale = new Vector3(1f, 1f, 1f);
                // Rows are 0.95 apart going down from y 0.6: rank 1 sits at 0.6 and rank 2 at
                // −0.35. A z of 0 tells UpdateProfile that the avatar has not been requested yet.
                row.localPosition = new Vector3(2f, 0.6f - ((i + 1) - 1) * 0.95f, 0f);
                leaderboardList_Transforms.Add(row);
                foreach (Transform child in row)
                {
                    switch (child.name)
                    {
                        case "Profile":
                            // Each row starts with the default avatar. UpdateProfile swaps in the
                            // downloaded image once the row becomes visible on screen.
                            child.GetComponent<SpriteRenderer>().sprite = default_Sprite;
                            Utilities.ChangeAvatarFrame(child.GetComponent<SpriteRenderer>(), Ranking.rankingDatas[i].headFrame);
                            break;
                        case "Frame":
                            foreach (Transform frame_Child in child)
                            {
                                // The player's own row is red at any rank. Other rows in the top
                                // three are gold, and all rows below third are black.
                                if ((i + 1) < 4)
                                {
                                    if (Ranking.myRanking == (i + 1))
                                    {
                                        frame_Child.GetComponent<tk2dSlicedSprite>().SetSprite("Rank_bg_Red");
                                    }
                                    else
                                    {
                                        frame_Child.GetComponent<tk2dSlicedSprite>().SetSprite("Rank_bg_Gold");
                                    }
                                }
                                else
                                {
                                    if (Ranking.myRanking == (i + 1))
                                    {
                                        frame_Child.GetComponent<tk2dSlicedSprite>().SetSprite("Rank_bg_Red");
                                    }
                                    else
                                    {
                                        frame_Child.GetComponent<tk2dSlicedSprite>().SetSprite("Rank_bg_Black");
                                    }
                                }
                            }
                            break;
                        case "Icon":
                            // Ranks 1 to 3 get a gold, silver or bronze medal. Lower ranks hide
                            // the medal, and their Rank text is shown instead.
                            switch (i + 1)
                            {
                                default:
                                    child.gameObject.SetActive(false);
                                    break;
                                case 1:
                                    child.gameObject.SetActive(true);
                                    child.GetComponent<tk2dSprite>().SetSprite("Rank_Gold");
                                    break;
                                case 2:
                                    child.gameObject.SetActive(true);
                                    child.GetComponent<tk2dSprite>().SetSprite("Rank_Silver");
                                    break;
                                case 3:
                                    child.gameObject.SetActive(true);
                                    child.GetComponent<tk2dSprite>().SetSprite("Rank_Bronze");
                                    break;
                            }
                            break;
                        case "Country":
                            int countrySpriteId = sprite_Data.GetSpriteIdByName(Ranking.rankingDatas[i].country);
                            // A sprite id of 0 from the lookup is treated as not found, and the
                            // row falls back to the "default" flag sprite.
                            if (countrySpriteId != 0)
                            {
                                child.GetComponent<tk2dSprite>().SetSprite(Ranking.rankingDatas[i].country);
                            }
                            else
                            {
                                child.GetComponent<tk2dSprite>().SetSprite("default");
                            }
                            break;
                        case "s_Icon":
                            if (Events_Page == Page.Event01)
                            {
                                child.gameObject.SetActive(true);
                            }
                            else
                            {
                                child.gameObject.SetActive(false);
                            }
                            break;
                        case "Texts":
                            foreach (Transform text in child)
                            {
                                switch (text.name)
                                {
                                    case "Rank":
                                        // The Rank text is hidden for ranks 1 to 3, where the
                                        // medal replaces it, but its text is still written.
                                        if (i + 1 > 3)
                                        {
                                            text.gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            text.gameObject.SetActive(false);
                                        }
                                        ChangeTextAndMat(text, row.name, GameMaterials.Light_Material, GameMaterials.Dark_Material);
                                        break;
                                    case "Name":
                                        // On gold rows that are not the player's, the two
                                        // materials are swapped. The player's own row and all rows
                                        // below third keep light on the root and dark on the
                                        // children.
                                        if ((i + 1) < 4)
                                        {
                                            if (Ranking.myRanking == (i + 1))
                                            {
                                                ChangeTextAndMat(text, Ranking.rankingDatas[i].name, GameMaterials.Light_Material, GameMaterials.Dark_Material);
                                            }
                                            else
                                            {
                                                ChangeTextAndMat(text, Ranking.rankingDatas[i].name, GameMaterials.Dark_Material, GameMaterials.Light_Material);
                                            }
                                        }
                                        else
                                        {
                                            ChangeTextAndMat(text, Ranking.rankingDatas[i].name, GameMaterials.Light_Material, GameMaterials.Dark_Material);
                                        }
                                        break;
                                    case "Value":
                                        if (i + 1 < 4)
                                        {
                                            string tempValue = string.Empty;
                                            tempValue = valuePrefix + Utilities.CurrencyType(Ranking.rankingDatas[i].value);
                                            if (Ranking.myRanking == (i + 1))
                                            {
                                                ChangeTextAndMat(text, tempValue, GameMaterials.Light_Material, GameMaterials.Dark_Material);
                                            }
                                            else
                                            {
                                                ChangeTextAndMat(text, tempValue, GameMaterials.Dark_Material, GameMaterials.Light_Material);
                                            }
                                        }
                                        else
                                        {
                                            string tempValue = string.Empty;
                                            tempValue = valuePrefix + Utilities.CurrencyType(Ranking.rankingDatas[i].value);
                                            ChangeTextAndMat(text, tempValue, GameMaterials.Light_Material, GameMaterials.Dark_Material);
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves every row under both event anchors back to spawner_Transform and returns it to the
    /// pool. Reparenting during the foreach changes the set of children being walked, so the outer
    /// while repeats passes until the anchor is empty. Reached by name at the end of OutAnimation.
    /// </summary>
    void DespawnLeaderboard(string message)
    {
        while (event02_Transform.childCount > 0)
        {
            foreach (Transform child in event02_Transform)
            {
                child.parent = spawner_Transform;
                leaderboardList_Transforms.Remove(child);
                PoolManager.Pools["CardSpawner"].Despawn(child);
            }
        }

        while (event01_Transform.childCount > 0)
        {
            foreach (Transform child in event01_Transform)
            {
                child.parent = spawner_Transform;
                leaderboardList_Transforms.Remove(child);
                PoolManager.Pools["CardSpawner"].Despawn(child);
            }
        }
    }

    /// <summary>
    /// Runs once when the main page is entered. For each event it shows the lock panel, with
    /// description, text and countdown, while the start is pending. Once the event is running it
    /// shows the ready panel instead. If neither holds, both panels keep their current state. It
    /// then sets the titles and the Event02 reward state in the same way EventUpdate does.
    /// </summary>
    void MainPage()
    {
        Transform lockTransform = mainFreeGem_Transform.FindChild("Lock");
        Transform readyTransform = mainFreeGem_Transform.FindChild("Ready");
        if (JalreToGamble.GetEvent01StartRemain() > 0f)
        {
            lockTransform.gameObject.SetActive(true);
            string desText = Utilities.TextString("Events", "Event01", GameVariables.Language);
            // The "%" and "$" placeholders in the description are filled with fixed start and end
            // times written into the code.
            desText = desText.Replace("%", "21:00");
            desText = desText.Replace("$", "22:00");
            lockTransform.FindChild("Description").GetComponent<TextMesh>().text = desText;
            lockTransform.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Events", "Event02_Next", GameVariables.Language);
            DateTime countdownDate = DateTime.Now.AddSeconds(JalreToGamble.GetEvent01StartRemain());
            TimeSpan duration = new TimeSpan();
            duration = countdownDate.Subtract(DateTime.Now);
            lockTransform.FindChild("Timer").GetComponent<TextMesh>().text = TimeConversion(duration.TotalSeconds, "Hour") + ":" + TimeConversion(duration.TotalSeconds, "Minute") + ":" + TimeConversion(duration.TotalSeconds, "Second");

            readyTransform.gameObject.SetActive(false);
        }
        else if (JalreToGamble.GetEvent01StartRemain() <= 0f && JalreToGamble.GetEvent01EndRemain() > 0f)
        {
            lockTransform.gameObject.SetActive(false);
            readyTransform.gameObject.SetActive(true);
            readyTransform.FindChild("ready_").GetComponent<tk2dSprite>().SetSprite("ready_" + GameVariables.Language);
        }

        TextMesh freeGemTitle_TextMesh = mainFreeGem_Transform.FindChild("Banner").FindChild("Title").GetComponent<TextMesh>();
        SetTextLanguage(freeGemTitle_TextMesh, "FreeGem_1");
        SetTextLanguage(event01Title_TextMesh, "FreeGem_1");
        SetTextLanguage(event01Message_TextMesh, "FreeGem_2");

        // The competition panel follows the same pattern, except that its lock text also depends
        // on the reward state.
        lockTransform = mainCompetition_Transform.FindChild("Lock");
        readyTransform = mainCompetition_Transform.FindChild("Ready");
        if (JalreToGamble.GetEvent02StartRemain() > 0f)
        {
            readyTransform.gameObject.SetActive(false);
            lockTransform.gameObject.SetActive(true);

            foreach (Transform child in lockTransform)
            {
                switch (child.name)
                {
                    case "Description":
                        string desText = Utilities.TextString("Events", "Event02", GameVariables.Language);
                        desText = desText.Replace("%", "15:00");
                        desText = desText.Replace("$", "18:00");
                        child.GetComponent<TextMesh>().text = desText;
                        break;
                    case "Text":
                        string textKey = string.Empty;
                        if (HasEvent02RewardReceived)
                        {
                            textKey = "Event02_Next";
                        }
                        else if (!HasEvent02RewardReceived && JalreToGamble.GetEvent02RewardGem() > 0)
                        {
                            textKey = "Event02_GetGem";
                        }
                        else
                        {
                            textKey = "Event02_Next";
                        }
                        child.GetComponent<TextMesh>().text = Utilities.TextString("Events", textKey, GameVariables.Language);
                        break;
                    case "Timer":
                        DateTime countdownDate = DateTime.Now.AddSeconds(JalreToGamble.GetEvent02StartRemain());
                        TimeSpan duration = new TimeSpan();
                        duration = countdownDate.Subtract(DateTime.Now);
                        child.GetComponent<TextMesh>().text = TimeConversion(duration.TotalSeconds, "Hour") + ":" + TimeConversion(duration.TotalSeconds, "Minute") + ":" + TimeConversion(duration.TotalSeconds, "Second");
                        break;
                }
            }
        }
        else if (JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f)
        {
            lockTransform.gameObject.SetActive(false);
            readyTransform.gameObject.SetActive(true);
            readyTransform.FindChild("ready_").GetComponent<tk2dSprite>().SetSprite("ready_" + GameVariables.Language);
        }

        TextMesh competitionTitle_TextMesh = mainCompetition_Transform.FindChild("Banner").FindChild("Title").GetComponent<TextMesh>();
        SetTextLanguage(competitionTitle_TextMesh, "Competition_1");
        SetTextLanguage(event02Title_TextMesh, "Competition_1");
        if (JalreToGamble.GetEvent02StartRemain() > 0f && !HasEvent02RewardReceived && Event02RewardGem > 0)
        {
            CheckIcons(eventIcon_Transform, 1, true);

            tk2dSprite reward_Sprite = rewardButton_Transform.FindChild("get_price_").GetComponent<tk2dSprite>();
            reward_Sprite.SetSprite(reward_Sprite.name + GameVariables.Language);
            rewardButton_Transform.gameObject.SetActive(true);

            SetTextLanguage(event02Message_TextMesh, "Competition_3");
            event02Message_TextMesh.text = event02Message_TextMesh.text.Replace("%", Utilities.CurrencyType(Ranking.myRanking));
            event02Message_TextMesh.text = event02Message_TextMesh.text.Replace("$", Utilities.CurrencyType((int)Event02RewardGem));
        }
        else if (JalreToGamble.GetEvent02StartRemain() > 0f && HasEvent02RewardReceived)
        {
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
        else if (JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f)
        {
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
        else
        {
            CheckIcons(eventIcon_Transform, 0, false);

            rewardButton_Transform.gameObject.SetActive(false);

            SetTextLanguage(event02Message_TextMesh, "Competition_2");
        }
    }

    /// <summary>
    /// Records the tab and switches the competition page between the rank list and the reward list.
    /// The active button gets the pressed sprite and shows its "Back" child; the other button gets
    /// the plain sprite. Choosing Rewards also refreshes the participation text. All labels are
    /// rewritten in the current language on every call.
    /// </summary>
    void ChangeTab(Tab tab)
    {
        Events_Tab = tab;
        Transform rankButton_Transform = competition_Transform.FindChild(RANK_BUTTON);
        Transform rankRewardButton_Transform = competition_Transform.FindChild(RANKREWARD_BUTTON);
        Transform rankList_Transform = competition_Transform.FindChild("List");
        Transform rankRewardList_Transform = competition_Transform.FindChild("Reward_List");
        switch (tab)
        {
            case Tab.Rank:
                rankButton_Transform.GetComponent<tk2dSprite>().SetSprite("btn_red_press");
                rankButton_Transform.FindChild("Back").gameObject.SetActive(true);
                rankRewardButton_Transform.GetComponent<tk2dSprite>().SetSprite("btn_blue");
                rankRewardButton_Transform.FindChild("Back").gameObject.SetActive(false);
                rankList_Transform.gameObject.SetActive(true);
                rankRewardList_Transform.gameObject.SetActive(false);
                break;
            case Tab.Rewards:
                ChangeText(participationText_Transform, Utilities.TextString("Events", "Participate", GameVariables.Language));
                rankButton_Transform.GetComponent<tk2dSprite>().SetSprite("btn_red");
                rankButton_Transform.FindChild("Back").gameObject.SetActive(false);
                rankRewardButton_Transform.GetComponent<tk2dSprite>().SetSprite("btn_blue_press");
                rankRewardButton_Transform.FindChild("Back").gameObject.SetActive(true);
                rankList_Transform.gameObject.SetActive(false);
                rankRewardList_Transform.gameObject.SetActive(true);
                break;
        }
        Transform rankText = rankButton_Transform.FindChild("Rank");
        Transform rankRewardText = rankRewardButton_Transform.FindChild("Rank");
        ChangeText(event01Tab_Transform, Utilities.TextString("Events", "Top", GameVariables.Language));
        ChangeText(rankText, Utilities.TextString("Events", "Top", GameVariables.Language));
        ChangeText(rankRewardText, Utilities.TextString("Events", "Rewards", GameVariables.Language));
    }

    /// <summary>
    /// A count above zero shows the badge, containing either "!" or the count itself. Zero or a
    /// negative count hides it. Callers here pass either 1 with "!" or 0.
    /// </summary>
    void CheckIcons(Transform icon_Transform, int count, bool exclaimation)
    {
        if (count > 0)
        {
            icon_Transform.gameObject.SetActive(true);
            if (exclaimation)
            {
                icon_Transform.FindChild("Number").GetComponent<TextMesh>().text = "!";
            }
            else
            {
                icon_Transform.FindChild("Number").GetComponent<TextMesh>().text = count.ToString();
            }
        }
        else
        {
            icon_Transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Converts time
    /// </summary>
    string TimeConversion(double totalSeconds, string type)
    {
        // Each call returns one part of an h:mm:ss string. For example, 3725 s gives "1", "02" and
        // "05". Hours are neither padded nor wrapped at 24, so 90000 s gives "25". Fractions of a
        // second are cut off.
        switch (type)
        {
            case "Hour":
                int hourTime = (int)(totalSeconds / 3600);
                return hourTime.ToString();
            case "Minute":
                int minuteTime = (int)(totalSeconds % 3600 / 60);
                return minuteTime.ToString("00");
            case "Second":
                int secondTime = (int)(totalSeconds % 60);
                return secondTime.ToString("00");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Called repeatedly once an event page is open. For each visible row whose z is still 0, it
    /// sets z to −1 and then either starts a download or sets the default avatar. Rows off screen
    /// keep z 0 and are checked again on a later call.
    /// </summary>
    public void UpdateProfile()
    {
        if (leaderboardList_Transforms.Count > 0)
        {
            foreach (Transform child in leaderboardList_Transforms)
            {
                if (child.FindChild("Profile").GetComponent<SpriteRenderer>().GetComponent<Renderer>().isVisible)
                {
                    if (child.localPosition.z == 0)
                    {
                        child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, -1f);
                        // The row name is the 1-based rank written in SpawnLeaderboard, so
                        // subtracting one gives the rankingDatas index.
                        int leaderboardNumber = int.Parse(child.name) - 1;
                        // An empty address, or the single address excluded here, gets the default
                        // avatar without any download.
                        if (!string.IsNullOrEmpty(Ranking.rankingDatas[leaderboardNumber].imageURL) && Ranking.rankingDatas[leaderboardNumber].imageURL != "https://lh3.googleusercontent.com/-XdUIqdMkCWA/AAAAAAAAAAI/AAAAAAAAAAA/4252rscbv5M/photo.jpg")
                        {
                            // No new download starts while more than three are in flight;
                            // LoadUserImage lowers the count when each one finishes. A row skipped
                            // here goes back to z 0, so it is asked for again later.
                            if (loadingQueue <= 3)
                            {
                                // The loader is asked for a 129 by 129 image and reports back to
                                // LoadUserImage on this object, passing the texture and the target
                                // renderer.
                                JalreTo.LoadAndCacheImage(Ranking.rankingDatas[leaderboardNumber].imageURL,
                                                          gameObject, "LoadUserImage", 129, 129,
                                                          child.FindChild("Profile").GetComponent<SpriteRenderer>(), false);
                                loadingQueue++;
                            }
                            else
                            {
                                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0f);
                            }
                        }
                        else
                        {
                            child.FindChild("Profile").GetComponent<SpriteRenderer>().sprite = default_Sprite;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the key in the "Events" text table and turns literal backslash-n sequences into
    /// real line breaks.
    /// </summary>
    void SetTextLanguage(TextMesh textMesh, string type)
    {
        textMesh.text = Utilities.TextString("Events", type, GameVariables.Language);
        textMesh.text = textMesh.text.Replace(@"\n", "\n");
    }
    #endregion Events / Competition

    #region Visual
    // Change text + material
    void ChangeTextAndMat(Transform root, string text, Material rootMaterial, Material childMaterial)
    {
        // Both shared materials are pointed at the texture of the root's current material, so the
        // text keeps its font texture after the swap. These are shared GameMaterials objects, so
        // the change reaches every renderer using them.
        rootMaterial.mainTexture = root.GetComponent<MeshRenderer>().material.mainTexture;
        childMaterial.mainTexture = root.GetComponent<MeshRenderer>().material.mainTexture;

        text = text.Replace(@"\n", "\n");
        root.GetComponent<TextMesh>().text = text;
        root.GetComponent<MeshRenderer>().sharedMaterial = rootMaterial;
        // Every child must carry a TextMesh and a MeshRenderer; each gets the same text with the
        // child material.
        foreach (Transform child in root)
        {
            child.GetComponent<TextMesh>().text = text;
            child.GetComponent<MeshRenderer>().sharedMaterial = childMaterial;
        }
    }

    /// <summary>
    /// Works like ChangeTextAndMat but sets text colours instead of materials: the root gets color
    /// and each child gets childColor.
    /// </summary>
    void ChangeTextAndColor(Transform root, string text, Color color, Color childColor)
    {
        text = text.Replace(@"\n", "\n");
        root.GetComponent<TextMesh>().text = text;
        root.GetComponent<TextMesh>().color = color;

        foreach (Transform child in root)
        {
            child.GetComponent<TextMesh>().text = text;
            child.GetComponent<TextMesh>().color = childColor;
        }
    }

    /// <summary>
    /// Every child of root must also carry a TextMesh, since each receives the same text.
    /// </summary>
    void ChangeText(Transform root, string text)
    {
        root.GetComponent<TextMesh>().text = text;
        foreach (Transform child in root)
        {
            child.GetComponent<TextMesh>().text = text;
        }
    }
    #endregion Visual

    /// <summary>
    /// Loader callback once Initialization's textures are ready. Without a network connection the
    /// chain stops here with a message, and no page opens.
    /// </summary>
    void OnEventsTextureLoaded()
    {
        if (JalreTo.HasNetwork())
        {
            QueryEvent01();
        }
        else
        {
            // Need internet connection.
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork);
        }
    }

    #region Query
    /// <summary>
    /// Starts the loading animation, which stays on until OnQueryEvent02 runs or the Event01 query
    /// fails. The int array is passed to the query together with the callback name.
    /// </summary>
    void QueryEvent01()
    {
        Loading.LoadingAnimation(true);
        JalreToGamble.QueryEvent01Info(Manager.Manager_Static, Self_Obj, "OnQueryEvent01", new int[] { -200, -500, -501 }, GameVariables.IsDev);
    }

    /// <summary>
    /// Event_Counts is reset here and then raised by one for each event currently running, across
    /// this callback and OnQueryEvent02. A running Event01 whose state is "started" is also joined.
    /// Event02 is queried only after Event01 has succeeded.
    /// </summary>
    void OnQueryEvent01(bool isSuccess)
    {
        GameVariables.Event_Counts = 0;
        if (isSuccess)
        {
            if (JalreToGamble.GetEvent01StartRemain() <= 0f && JalreToGamble.GetEvent01EndRemain() > 0f)
            {
                GameVariables.Event_Counts++;
                if (JalreToGamble.GetEvent01State() == "started")
                {
                    JalreToGamble.JoinEvent01(Manager.Manager_Static, Self_Obj, "OnJoinEvent01", GameVariables.ErrorCodes, GameVariables.IsDev);
                    JalreTo.DebugLog("Event01 - Joined");
                }
            }
            QueryEvent02();
        }
        else
        {
            Loading.LoadingAnimation(false);
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork);
        }
    }

    void QueryEvent02()
    {
        JalreToGamble.QueryEvent02Info(Manager.Manager_Static, Self_Obj, "OnQueryEvent02", new int[] { -200, -500, -501 });
    }

    /// <summary>
    /// On success, stores the Event02 reward state and ranking in the statics and opens the page.
    /// On failure, the loading animation is already off and only the error message appears.
    /// </summary>
    void OnQueryEvent02(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            if (JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f)
            {
                GameVariables.Event_Counts++;
                if (JalreToGamble.GetEvent02State() == "started")
                {
                    JalreToGamble.JoinEvent02(Manager.Manager_Static, Self_Obj, "OnJoinEvent02", GameVariables.ErrorCodes);
                    JalreTo.DebugLog("Event02 - Joined");
                }
            }

            HasEvent02RewardReceived = JalreToGamble.IsEvent02RewardReceived();
            Event02RewardGem = JalreToGamble.GetEvent02RewardGem();
            // Stored before Transition_In so that MainPage can put the player's rank into the
            // reward message. On event pages, SpawnLeaderboard replaces it again.
            Ranking = JalreToGamble.GetEvent02Ranking();

            Transition_In();
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork);
        }
    }
    #endregion Query

    /// <summary>
    /// datas[0] is the downloaded texture or null, and datas[1] is the renderer to fill. The
    /// texture is scaled to 129 by 129 and then made into a sprite with the same pivot and scale as
    /// the default. loadingQueue is lowered in both cases, which lets UpdateProfile start another
    /// download.
    /// </summary>
    void LoadUserImage(object[] datas)
    {
        SpriteRenderer target_Sprite = (SpriteRenderer)datas[1];

        if (datas[0] != null)
        {
            Texture2D texture = (Texture2D)datas[0];
            TextureScale.Bilinear(texture, 129, 129);
            Sprite sprite = Sprite.Create(texture,
                          new Rect(0, 0, texture.width, texture.height),
                          new Vector2(0.5f, 0.5f), 100.0f);
            target_Sprite.sprite = sprite;
        }
        else
        {
            target_Sprite.sprite = default_Sprite;
        }
        loadingQueue--;
    }

    #region Actions
    /// <summary>
    /// Marks the scene as Events when the scale-in finishes, which is when Update starts following
    /// the swipe.
    /// </summary>
    void OnEventsAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Events, Self_Obj);
    }

    /// <summary>
    /// Reached by name from the animation sequences. false is passed to LoadBool as the fallback
    /// value.
    /// </summary>
    void SetMainObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        main_Obj.SetActive(isActive);
    }

    /// <summary>
    /// Repeats, without end, a call to the method named by message. For "EventUpdate" a second
    /// repeating action also refreshes avatars. Both keep running until StopAllAction clears every
    /// action on this object.
    /// </summary>
    void UpdatingEvent(string message = null)
    {
        CocosAction.RunAction(Self_Obj, CCRepeatForever.Create(
            (CCActionInterval)(CCSpawn.Create(
                CCCallFunc.Create(Self_Obj, message, "Updating Events")
        ))));

        if (message == "EventUpdate")
        {
            UpdatingProfile();
        }
    }

    void UpdatingProfile(string message = null)
    {
        CocosAction.RunAction(Self_Obj, CCRepeatForever.Create(
            (CCActionInterval)(CCSpawn.Create(
                CCCallFunc.Create(Self_Obj, "UpdateProfile", "Updating Profile")
        ))));
    }

    /// <summary>
    /// Stops every action on Self_Obj, including the repeating updaters. OutAnimation calls this as
    /// its last step.
    /// </summary>
    void StopAllAction(string message)
    {
        CocosAction.StopAllActions(Self_Obj);
    }

    void SetEventsObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        events_Obj.SetActive(isActive);
    }

    /// <summary>
    /// Reached by name from the animation sequences to show or hide the Event01 page object.
    /// </summary>
    void SetFreeGemObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        event01_Obj.SetActive(isActive);
    }

    /// <summary>
    /// Reached by name from the animation sequences to show or hide the Event02 page object.
    /// </summary>
    void SetCompetitionObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        event02_Obj.SetActive(isActive);
    }

    /// <summary>
    /// Tween callback. paras[0] is the current tween value and paras[1] the page transform chosen
    /// by InAnimation or OutAnimation; all three axes get the same scale.
    /// </summary>
    void ScaleAnimation(object[] paras)
    {
        float scale = Utilities.LoadFloat(paras[0], 0f);
        Transform target_Transform = (Transform)paras[1];

        target_Transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Receive responses from button - Released.
    /// </summary>
    /// <param name="inputButton">Pressed button</param>
    void OnButtonReleased(tk2dButton inputButton)
    {
        // Presses are ignored during a scene transition or while a finger is moving, so a swipe
        // over the leaderboard does not count as a button press.
        if (GameVariables.CurrentScene != Scene.Transition && !GameVariables.IsFingerMoving)
        {
            switch (inputButton.name)
            {
                case EVENT01_BUTTON:
                    // Event buttons only record the destination page. The page opens later, when
                    // the texture loading and query chain reaches Transition_In.
                    Destination_Page = Page.Event01;
                    Events_Tab = Tab.Rank;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                case EVENT02_BUTTON:
                    Destination_Page = Page.Event02;
                    Events_Tab = Tab.Rank;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                case RANK_BUTTON:
                    ChangeTab(Tab.Rank);
                    break;
                case RANKREWARD_BUTTON:
                    ChangeTab(Tab.Rewards);
                    break;
                case ENTER01_BUTTON:
                case ENTER02_BUTTON:
                    // Entering an event needs at least 5000 currency. Below that, a message offers
                    // a way to the coin page.
                    if (GameVariables.gameSave.Currency < 5000)
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_COIN", GameVariables.Language), new string[] { "Close", "GoLook" }, Message.GoToCoin);
                    }
                    else
                    {
                        GameVariables.CurrentLevel = Utilities.CurrentLevel();

                        // Play starts through GamePlay's own Initialization, reached by name on
                        // its static object.
                        Utilities.ChangeScene(GamePlay.Self_Obj, "Initialization");
                    }
                    break;
                case GETREWARD_BUTTON:
                    if (JalreTo.HasNetwork())
                    {
                        Loading.LoadingAnimation(true);
                        // The reward result goes to BackgroundQuery's object rather than this one,
                        // so nothing in this class updates HasEvent02RewardReceived after the
                        // request.
                        JalreToGamble.ReceiveEvent02(Manager.Manager_Static, BackgroundQuery.Self_Obj, "OnReceiveEvent02", new int[] { -200, -500, -501 });
                    }
                    else
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                    }
                    break;
            }
        }
    }
    #endregion Actions
}
