/*
 * Runs the shop scene: a main page plus diamond, coin and avatar-frame pages, each scaled in and
 * out by action sequences that call back into this component by method name. A button press sets
 * Destination_Page and passes "Initialization" to Utilities.ChangeScene. Initialization refreshes
 * texts and prices and starts texture loading, whose callback OnPurchaseTextureLoaded runs
 * Transition_In. Transition_Out scales the current page away and then calls a method on another
 * object. Update maps SwipeControlXY input to page positions each frame, and on the frame page it
 * snaps between twelve 18-unit pages. Purchase, subscription and query results arrive in
 * OnPurchaseItem, OnSubscribeItem and OnQuerySubscription, which credit gems, set VIP state and
 * save.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using UnityEngine;

public class Purchase : MonoBehaviour
{
    [HideInInspector]
    public GameObject purchase_Obj; //Scene Object

    /// <summary>
    /// Roots of the four pages. SetMainObject, SetDiamondObject, SetCoinObject and
    /// SetAvatarFrameObject show or hide them, picked by setObjectName in Transition_In and by
    /// Purchase_Page in SetPurchaseObject.
    /// </summary>
    public GameObject coin_Obj;
    public GameObject diamond_Obj;
    public GameObject main_Obj;
    public GameObject avatarFrame_Obj;

    //For Swipe
    public Transform main_Transform;
    /// <summary>
    /// Scale-animation targets, and for diamond and coin also the swipe target. SetStaticVariable
    /// copies them into the static fields of the same names because OutAnimation is static and
    /// reads only the static copies.
    /// </summary>
    public Transform diamond_Transform;
    public Transform coin_Transform;
    public Transform avatarFrame_Transform;
    /// <summary>
    /// Parent of every spawned frame. On the frame page it becomes swipe_Transform, so both the
    /// direct finger tracking and the snapping lerp in Update move this one object.
    /// </summary>
    public Transform avatarFrameParent_Transform;
    /// <summary>
    /// Page indicator dots. ChangePage looks for a child named currentPage + 1, and currentPage
    /// runs from 0 to 11, so the names it can match are "1" to "12".
    /// </summary>
    public Transform page_Transform;
    /// <summary>
    /// One row per coin offer. CoinExchangeCheck pairs rows with CoinExchange and GemPrice by array
    /// order, so rows beyond the fifth would index past those five-entry arrays.
    /// </summary>
    public Transform[] coin_Transforms;
    /// <summary>
    /// Diamond rows named "1" to "6". Element 0 carries the VIP badge toggled by VIPCheck, and
    /// element 5 gets the daily text in SetLanguageText instead of a reward swap.
    /// </summary>
    public Transform[] diamond_Transforms;
    /// <summary>
    /// Objects passed to Utilities.SceneResolution by ResolutionCheck. Those named "Icon" or
    /// "Discount" get false as the second argument and all others get true.
    /// </summary>
    public Transform[] resolution_Transforms;
    public tk2dSprite[] localization_Sprites;
    /// <summary>
    /// Title icons. Element 0 shows on the main page, and element 1 shows on the other pages with a
    /// sprite chosen per page by SetTitleIcon.
    /// </summary>
    public tk2dSprite[] icon_Sprites;
    /// <summary>
    /// Holding parent for frames as they are returned to the "CardSpawner" pool in
    /// SpawnAvatarFrame.
    /// </summary>
    public Transform spawner_Transform;

    //Button Setting
    public tk2dButton[] buttons;

    //Control
    public SwipeControlXY swipe_Control;
    /// <summary>
    /// Positive swipe limit, the negated value passed to SetSwipe. For example, -14 on the diamond
    /// page gives 14, so the swipe runs from 0 to 14 and the page slides from 0 to -14.
    /// </summary>
    private float maxBoundary;

    //Current Swipe Object
    public Transform swipe_Transform;

    //Current Page
    private int currentPage = 0;

    /// <summary>
    /// Page requested by the last button press. It is written in OnButtonReleased before the scene
    /// change and read by Transition_In.
    /// </summary>
    public static Page Destination_Page;

    /// <summary>
    /// Page currently shown. Update uses it to pick normal or paged swiping, and OutAnimation and
    /// SetPurchaseObject use it to pick what to scale down and hide.
    /// </summary>
    public static Page Purchase_Page = Page.Main;

    /// <summary>
    /// Coins paid for each of the five gem amounts in GemPrice. CoinExchangeCheck recalculates it
    /// every time the coin page opens.
    /// </summary>
    public static ObscuredDouble[] CoinExchange = new ObscuredDouble[5];
    /// <summary>
    /// Assigned only in CoinExchangeCheck, so the exchange buttons depend on the coin page having
    /// been opened first.
    /// </summary>
    public static ObscuredInt[] GemPrice;

    /// <summary>
    /// Row chosen on the exchange page (0 to 4). It is stored before the ExchangeCoin confirmation
    /// message is shown.
    /// </summary>
    public static int Index = 0;

    /// <summary>
    /// Compared against tk2dButton names in OnButtonReleased, so the scene objects must keep
    /// exactly these names.
    /// </summary>
    private const string COIN_BUTTON = "btn_Coin";
    private const string DIAMOND_BUTTON = "btn_Diamond";
    private const string AVATARFRAME_BUTTON = "btn_AvatarFrame";
    private const string EXCHANGE_BUTTON = "btn_Exchange";
    private const string BUY_BUTTON = "btn_Buy";

    /// <summary>
    /// This component's object. Action sequences, texture loading and message sends all address
    /// callbacks to it by name.
    /// </summary>
    public static GameObject Self_Obj;
    public static Transform Main_Transform;
    public static Transform Diamond_Transform;
    public static Transform Coin_Transform;
    public static Transform AvatarFrame_Transform;

    public static string CurrentAvatarFrame;

    /// <summary>
    /// Every frame spawned by SpawnAvatarFrame. AvatarFrameReset and DestroyAvatarFrame walk this
    /// list rather than the parent's children.
    /// </summary>
    private List<Transform> avatarFrameList_Transforms = new List<Transform>();  

    /// <summary>
    /// Buy buttons registered from outside through AddBuyButtons. SetButtons enables and disables
    /// them together with the local buttons.
    /// </summary>
    public static List<tk2dButton> Buy_Buttons = new List<tk2dButton>();

    /// <summary>
    /// Set when a subscription attempt fails. The next OnQuerySubscription then shows a success or
    /// cancelled notice and clears it.
    /// </summary>
    public bool isFromSubscribe = false;

    /// <summary>
    /// Width of one frame-page step. It matches the 18-unit spacing between groups of five frames
    /// in SpawnAvatarFrame, so page n sits at x = -18n.
    /// </summary>
    private float pageBoundary = 18f;
    /// <summary>
    /// Target x for avatarFrameParent_Transform, always currentPage * -pageBoundary once Update has
    /// run on the frame page.
    /// </summary>
    private float goal = 0f;

    public static void AddBuyButtons(tk2dButton tempButton)
    {
        Buy_Buttons.Add(tempButton);
    }

    /// <summary>
    /// SetStaticVariable must run before anything uses Self_Obj or the static transforms. That
    /// includes the static OutAnimation and any outside caller reaching this object.
    /// </summary>
    private void Start()
    {
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }

    /// <summary>
    /// Each frame, positions the current swipe target. Diamond and coin pages follow the finger
    /// directly, and the frame page steps between pages 0 to 11 with hysteresis.
    /// </summary>
    private void Update()
    {
        // Does nothing outside the purchase scene or before SetSwipe has chosen a target.
        if (GameVariables.CurrentScene == Scene.Purchase && swipe_Transform != null)
        {     
            if (Purchase_Page != Page.AvatarFrame)
            {
                // Follows the swipe directly. For example, smoothValue.x of 5 places the page at x
                // = -5, and y and z are forced to 0.
                swipe_Transform.localPosition = new Vector3(0 + -swipe_Control.smoothValue.x, 0, 0);
            }
            else
            {
                // Advances a page once the swipe passes the current page's position by 10 * Scale.
                // With Scale 1 and currentPage 2, the threshold is -36 - 10 = -46. At -198 * Scale
                // or beyond it jumps straight to the last page, 11.
                if (-swipe_Control.smoothValue.x <= currentPage * -pageBoundary - 10 * GameVariables.Scale)
                {                 
                    if (-swipe_Control.smoothValue.x <= -198 * GameVariables.Scale)
                    {
                        currentPage = 11;
                    }
                    else 
                    {
                        currentPage++;
                    }
                    
                    ChangePage();                
                }
                else if (-swipe_Control.smoothValue.x > currentPage * -pageBoundary + 10 * GameVariables.Scale)
                {                    
                    // The opposite test goes back a page once the swipe comes within 10 * Scale of
                    // the previous page. Any position at or right of 0 resets to page 0.
                    if (-swipe_Control.smoothValue.x >= 0)
                    {
                        currentPage = 0;
                        goal = 0;
                    }
                    else
                    {
                        currentPage--;
                    }

                    ChangePage();
                }

                // Clamps the page to 0 to 11 after the jumps above.
                if (currentPage <= 0)
                {
                    currentPage = 0;
                }

                if (currentPage >= 11)
                {
                    currentPage = 11;
                }

                // For example, page 3 gives goal -54.
                goal = currentPage * -pageBoundary;

                // With no touches, the swipe value snaps to the page so the next drag starts
                // there. The parent eases toward goal, covering a fraction of Time.deltaTime * 10
                // of the remaining distance each frame.
                if (Input.touchCount <= 0)
                {                
                    swipe_Control.smoothValue.x = -goal;
                    avatarFrameParent_Transform.localPosition =
                        Vector3.Lerp(avatarFrameParent_Transform.localPosition,
                                     new Vector3(goal, avatarFrameParent_Transform.localPosition.y, avatarFrameParent_Transform.localPosition.z),
                                     Time.deltaTime * 10);
                }
                else
                {
                    // While a finger is down, the parent (the same object as swipe_Transform on
                    // this page) tracks the swipe without snapping.
                    swipe_Transform.localPosition = new Vector3(0 + -swipe_Control.smoothValue.x, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Reached by name through Utilities.ChangeScene. The message argument is not read. It resets
    /// paging, refreshes texts, VIP badge and diamond prices, then loads textures, and their
    /// completion starts Transition_In.
    /// </summary>
    private void Initialization(string message = null)
    {
        currentPage = 0;
        goal = 0;
        SetLanguageText();
        Utilities.SpriteLanguageSetting(localization_Sprites);
        VIPCheck();
        UpdateReward();
        // The packed arguments are the material groups, their label, the object to notify and the
        // callback name OnPurchaseTextureLoaded.
        Utilities.StartLoadingTextures(new object[] { new Material[][] { GameMaterials.Purchase_Materials }, new string[] { "Purchase" }, Self_Obj, "OnPurchaseTextureLoaded" });
    } 
    
    /// <summary>
    /// Runs once from Start. Calling it again would add OnButtonReleased a second time to each
    /// button.
    /// </summary>
    private void SetDelegate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }

    /// <summary>
    /// Takes a string because the action sequences pass "true" or "false". LoadBool is given true
    /// as its second argument here, whereas the Set*Object methods pass false.
    /// </summary>
    private void SetButtons(string value)
    {
        bool isEnabled = Utilities.LoadBool(value, true);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = isEnabled;
        }

        // The externally registered buy buttons are toggled with the local ones, so no button can
        // be pressed during an animation.
        for (int i = 0; i < Buy_Buttons.Count; i++)
        {
            Buy_Buttons[i].enabled = isEnabled;
        }

        // The swipe is toggled too, so dragging is frozen while a page scales.
        swipe_Control.controlEnabled = isEnabled;
    }

    /// <summary>
    /// Bridges instance fields to the static ones read by the static animation helpers and other
    /// classes.
    /// </summary>
    private void SetStaticVariable()
    {
        Self_Obj = gameObject;
        Main_Transform = main_Transform;
        Coin_Transform = coin_Transform;
        Diamond_Transform = diamond_Transform;
        AvatarFrame_Transform = avatarFrame_Transform; 
    }

    /// <summary>
    /// Sets up the requested page and runs its in-animation. Each case chooses the swipe range,
    /// records Purchase_Page, and names the transform to scale and the Set*Object method to show.
    /// </summary>
    private void Transition_In(string message = null)
    {
        Transform tempTransform = null;
        string setObjectName = string.Empty;

        switch (Destination_Page)
        {
            // The main page has no swipe: the control is disabled and swipe_Transform keeps its
            // previous value.
            case Page.Main:
                swipe_Control.controlEnabled = false;
                Purchase_Page = Page.Main;
                tempTransform = main_Transform;
                setObjectName = "SetMainObject";
                break;
            case Page.Diamond:
                // A limit of -14 lets the diamond page slide 14 units.
                SetSwipe(diamond_Transform, -14f);
                Purchase_Page = Page.Diamond;
                tempTransform = diamond_Transform;
                setObjectName = "SetDiamondObject";
                SetTitleIcon(true, "Diamond");
                break;
            case Page.Coin:
                // The coin page slides up to 9 units.
                SetSwipe(coin_Transform, -9);
                Purchase_Page = Page.Coin;
                // Fills GemPrice and CoinExchange and the row texts before the page becomes
                // visible.
                CoinExchangeCheck();
                tempTransform = coin_Transform;
                setObjectName = "SetCoinObject";
                SetTitleIcon(true, "Coin");
                break;
            case Page.AvatarFrame:
                // The limit matches the -198 * Scale threshold in Update, so the swipe cannot go
                // past page 11 (11 * 18 = 198 when Scale is 1).
                SetSwipe(avatarFrameParent_Transform, -198f * GameVariables.Scale);
                Purchase_Page = Page.AvatarFrame;        
                // Rebuilds all sixty frames on every entry to this page.
                SpawnAvatarFrame();
                tempTransform = avatarFrame_Transform;
                setObjectName = "SetAvatarFrameObject";
                SetTitleIcon(true, "Frame");
                break;
        }

        InAnimation(tempTransform, setObjectName);
    }

    /// <summary>
    /// Expects paras[0] to be the GameObject to call after the page closes and paras[1] the name of
    /// its method.
    /// </summary>
    private void Transition_Out(object[] paras)
    {
        SetTitleIcon(false);

        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();

        OutAnimation(target_Obj, callBack);
    }

    /// <summary>
    /// The sequence lists, in order: lock input, show the page object, scale it from 0 to 1 over
    /// 0.5 s with a back-out ease, report entry, and unlock input.
    /// </summary>
    private static void InAnimation(Transform tempTransform, string setObjectName)
    {
        CocosAction.RunAction(Self_Obj, 
            CCSequence.Create(
                CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                CCCallFunc.Create(Self_Obj, setObjectName, "true"),
                CCEaseBackOut.Create(
                    CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation",
                        tempTransform, 0f, 1f)),
                CCCallFunc.Create(Self_Obj, "OnPurchaseAnimationComplete", "Purchase Entered"),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true")
                ));
    }

    /// <summary>
    /// Picks the transform from Purchase_Page, the page being left, so it must run before
    /// Purchase_Page changes.
    /// </summary>
    private static void OutAnimation(GameObject target_Obj, string callBack)
    {
        Transform tempTransform = null;

        switch (Purchase_Page)
        {
            case Page.Main:
                tempTransform = Main_Transform;
                break;
            case Page.Diamond:
                tempTransform = Diamond_Transform;
                break;
            case Page.Coin:
                tempTransform = Coin_Transform;
                break;
            case Page.AvatarFrame:
                tempTransform = AvatarFrame_Transform;
                break;
        }

        // Lock input, shrink over 0.25 s, hide the page, wait 0.5 s, free frame textures, call the
        // target and unlock input.
        CocosAction.RunAction(Self_Obj,
            CCSequence.Create(
                CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                CCEaseBackIn.Create(
                    CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation",
                        tempTransform, 1f, 0f)),
                CCCallFunc.Create(Self_Obj, "SetPurchaseObject", "false"),
                CCDelayTime.Create(0.5f),
                // Before the callback, which may show the frame page with new textures.
                CCCallFunc.Create(Self_Obj, "DestroyAvatarFrame", "Destroying Avatar Frames"),
                CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true")
                ));
    }

    /// <summary>
    /// Applies Utilities.SceneResolution to each listed object. Only the flag differs between
    /// objects named "Icon" or "Discount" and the rest.
    /// </summary>
    private void ResolutionCheck()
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

    /// <summary>
    /// Points the swipe at a page and resets it. It re-enables the control, sets its range to 0 to
    /// -value and clears the smoothed value, so the page starts at x = 0.
    /// </summary>
    private void SetSwipe(Transform tempTransform, float value)
    {
        swipe_Control.controlEnabled = true;
        swipe_Transform = tempTransform;
        maxBoundary = -value;
        // Swipes count only inside a band starting 0.1953125 of the screen height up and 0.65625
        // of it tall. On a 1280-pixel-high screen that is y 250 with a height of 840.
        swipe_Control.activeArea = new Rect(0, 0.1953125f * Screen.height, 1f * Screen.width, 0.65625f * Screen.height);
        swipe_Control.maxValue.x = maxBoundary;
        swipe_Control.minValue.x = 0;
        swipe_Control.smoothValue.x = 0;
        swipe_Control.Setup();
        swipe_Transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Colors one indicator dot per page. The child named currentPage + 1 gets "Slide_yellow" and
    /// every other child gets "Slide_blue".
    /// </summary>
    private void ChangePage()
    {
        foreach (Transform tempTransform in page_Transform)
        {
            if (tempTransform.name == (currentPage + 1).ToString())
            {
                tempTransform.GetComponent<tk2dSprite>().SetSprite("Slide_yellow");
            }
            else
            {
                tempTransform.GetComponent<tk2dSprite>().SetSprite("Slide_blue");
            }
        }
    }

    /// <summary>
    /// Localizes the diamond rows. Row index 5 takes name and content text from the "Daily" table.
    /// Every other row has the diamond currency word in its existing reward text swapped for the
    /// current language's version.
    /// </summary>
    private void SetLanguageText()
    {
        for (int i = 0; i < diamond_Transforms.Length; i++)
        {
            if (i == 5)
            {
                Transform title = diamond_Transforms[i].FindChild("Title");
                title.GetComponent<TextMesh>().text = Utilities.TextString("Daily", "Diamond_2", "Name_" + GameVariables.Language);
                (title.FindChild("Outline")).GetComponent<TextMesh>().text = Utilities.TextString("Daily", "Diamond_2", "Name_" + GameVariables.Language);

                Transform content = diamond_Transforms[i].FindChild("Content");

                string contentText = Utilities.TextString("Daily", "Diamond_2", "Content_" + GameVariables.Language);
                // Table text holds a literal backslash-n, which is turned into a real line break
                // here.
                contentText = contentText.Replace(@"\n", "\n");

                content.GetComponent<TextMesh>().text = contentText;
                (content.FindChild("Outline")).GetComponent<TextMesh>().text = contentText;
            }
            else
            {
                Transform reward = diamond_Transforms[i].FindChild("Reward");
                string rewardText = reward.GetComponent<TextMesh>().text;
                // Any language other than "EN_US" is given the ZH_TW word.
                if (GameVariables.Language == "EN_US")
                {
                    rewardText = rewardText.Replace(Utilities.TextString("Shop", "Diamond_1", "Name_ZH_TW"), Utilities.TextString("Shop", "Diamond_1", "Name_EN_US"));
                }
                else
                {
                    rewardText = rewardText.Replace(Utilities.TextString("Shop", "Diamond_1", "Name_EN_US"), Utilities.TextString("Shop", "Diamond_1", "Name_ZH_TW"));
                }

                reward.GetComponent<TextMesh>().text = rewardText;

                // Every child of Reward (its outline copies) receives the same text.
                foreach (Transform tempTransform in reward)
                {
                    tempTransform.GetComponent<TextMesh>().text = rewardText;
                }
            }
        }
    }

    /// <summary>
    /// The VIP badge on the first diamond row shows only for players without VIP, the same case in
    /// which buy button "1" starts a subscription instead of a purchase.
    /// </summary>
    private void VIPCheck()
    {
        if (GameVariables.IsVIP)
        {
            diamond_Transforms[0].FindChild("VIP").gameObject.SetActive(false);
        }
        else
        {
            diamond_Transforms[0].FindChild("VIP").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps row names "1" to "5" to gem amounts 200, 650, 3125, 8140 and 20375, the same amounts
    /// OnPurchaseItem credits. Row "6" is skipped, and any other name reuses the previous row's
    /// amount.
    /// </summary>
    private void UpdateReward()
    {
        int price = 0;
        foreach (Transform tempTrans in diamond_Transforms)
        {
            switch (tempTrans.name)
            {
                case "1":
                    {
                        price = 200;
                    }
                    break;
                case "2":
                    {
                        price = 650;
                    }
                    break;
                case "3":
                    {
                        price = 3125;
                    }
                    break;
                case "4":
                    {
                        price = 8140;
                    }
                    break;
                case "5":
                    {
                        price = 20375;
                    }
                    break;
            }

            if(tempTrans.name != "6")
            {
                CheckReward(tempTrans, price);
            }            
        }
    }

    /// <summary>
    /// Writes a row's displayed gem amount adjusted by the saved buyTime, then places the diamond
    /// icon left of the number.
    /// </summary>
    private void CheckReward(Transform tempTransform, int price)
    {
        Transform Diamond = tempTransform.FindChild("Diamond");
        Transform Icon_Diamond = tempTransform.FindChild("Icon_Diamond");
        Vector3 pos = Vector3.zero;

        // A buyTime of 99 shows double. For example, 650 shows as 1,300.
        if ((long)GameVariables.gameSave.buyTime == 99)
        {            
            pos = new Vector3(0.3f, 0.88f, -2);
            PriceChange(Diamond, price * 2);
        }
        else if ((long)GameVariables.gameSave.buyTime == 0)
        {
            // A buyTime of 0 shows 1.2 times, truncated. For example, 3125 shows as 3,750.
            pos = new Vector3(0.2f, 0.88f, -2);
            PriceChange(Diamond, (int)(price * 1.2f));
        }
        else
        {
            pos = new Vector3(0.2f, 0.88f, -2);
            PriceChange(Diamond, price);
        }

        // Only row "5" has its amount label moved, and it sits further right (0.3) when the amount
        // is doubled.
        if (tempTransform.name == "5")
        {
            Diamond.localPosition = pos;
        }

        // The icon shifts left by 0.1 per character. For example, "20,375" has six characters and
        // gives x = -0.7.
        Icon_Diamond.localPosition = new Vector3(-0.1f - 0.1f * Diamond.GetComponent<TextMesh>().text.Length, 0.9f, 0);
    }

    /// <summary>
    /// Writes the value with group separators ("N0") to the label and to each direct child, so
    /// outline copies match.
    /// </summary>
    private void PriceChange(Transform tempTransform, int value)
    {
        tempTransform.GetComponent<TextMesh>().text = value.ToString("N0");
        foreach (Transform tempTrans in tempTransform)
        {
            tempTrans.GetComponent<TextMesh>().text = value.ToString("N0");
        }
    }

    /// <summary>
    /// Sets coin prices from the current level. Each gem costs the level's condition divided by 200
    /// in coins, and the five gem amounts are fixed here.
    /// </summary>
    private void CoinExchangeCheck()
    {
        int level = Utilities.CurrentLevel();

        // Levels past the table's end use its last entry.
        if (level >= GameVariables.LevelInfos.Length)
        {
            level = GameVariables.LevelInfos.Length - 1;
        }

        double coin = GameVariables.LevelInfos[level].condition;
        // For example, a condition of 100,000 gives 500 coins per gem, so 200 gems exchange for
        // 100,000 coins.
        coin /= 200;

        GemPrice = new ObscuredInt[] { 200, 600, 2500, 5500, 12500 };

        for (int i = 0; i < CoinExchange.Length; i++)
        {
            CoinExchange[i] = (ObscuredDouble)(coin * (int)GemPrice[i]);
        }

        int index = 0;
        // Rows are paired with offers by position. Each row's children named "Coin" and "Price"
        // receive text, including all their descendants.
        foreach (Transform tempTrans in coin_Transforms)
        {
            foreach (Transform tempTran in tempTrans)
            {
                switch (tempTran.name)
                {
                    case "Coin":
                        ChildText(tempTran, Utilities.CurrencyType((double)CoinExchange[index]));
                        break;
                    case "Price":
                        ChildText(tempTran, Utilities.CurrencyType((double)(int)GemPrice[index]));
                        break;
                }
            }
            index++;
        }
    }

    /// <summary>
    /// Sets the text on root and, recursively, on every descendant that has a TextMesh.
    /// </summary>
    private  void ChildText(Transform root, string text)
    {
        if (root.GetComponent<TextMesh>() != null)
        {
            root.GetComponent<TextMesh>().text = text;
        }

        foreach (Transform child in root)
        {
            ChildText(child, text);
        }
    }

    /// <summary>
    /// Swaps the two title icons. With isActive true the page icon shows with spriteName, and with
    /// false the main icon returns.
    /// </summary>
    private void SetTitleIcon(bool isActive, string spriteName = "Diamond")
    {
        icon_Sprites[0].gameObject.SetActive(!isActive);
        icon_Sprites[1].gameObject.SetActive(isActive);
        icon_Sprites[1].SetSprite(spriteName);
    }

    /// <summary>
    /// Builds the frame page: ten special frames "S1" to "S10" followed by fifty basic frames "1_1"
    /// to "10_5". It writes prices into the save entries with matching ids and sets each frame's
    /// artwork, price, level label and button.
    /// </summary>
    private void SpawnAvatarFrame()
    {
        // Returns frames left from the previous visit to the pool, reparenting each under
        // spawner_Transform first. The outer loop repeats until the parent is empty.
        while (avatarFrameParent_Transform.childCount > 0)
        {            
            foreach (Transform tempTran in avatarFrameParent_Transform)
            {
                tempTran.parent = spawner_Transform;
                PoolManager.Pools["CardSpawner"].Despawn(tempTran);
            }
        }        

        // Frames are 3 units apart, with an extra 3-unit gap after every five. Trace: x = -6, -3,
        // 0, 3, 6, then startX reaches 9 = offset + 15 and jumps to 12. The next group starts at
        // 12 and the one after at 30, giving an 18-unit group width that matches pageBoundary.
        float startX = -6;
        float offset = -6;

        // Every special frame costs 2000, written into its save entry.
        long value = 2000;

        // One sprite from Manager.Self_Texture is shared by every frame's Profile.
        Sprite sprite = Sprite.Create(Manager.Self_Texture, new Rect(0, 0, Manager.Self_Texture.width, Manager.Self_Texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        
        for(int i = 0; i < 10; i++)
        {
            Transform TempTrans = PoolManager.Pools["CardSpawner"].Spawn("AvatarFrame", avatarFrameParent_Transform);
            TempTrans.name = "S" + (i + 1).ToString();
            TempTrans.localScale = new Vector3(1, 1, 1);
            avatarFrameList_Transforms.Add(TempTrans);
            TempTrans.localPosition = new Vector3(startX, 0.5f, 0);
            startX += 3;

            if(startX == offset + 15)
            {
                startX += 3;
                offset = startX;
            }

            bool levelReached = false;

            // The last save entry whose id matches gets the price. For special frames,
            // levelReached holds that entry's unlocked flag.
            for (int j = 0; j < GameVariables.gameSave.avatarFrames.Length; j++)
            {
                if (GameVariables.gameSave.avatarFrames[j].id == TempTrans.name)
                {
                    GameVariables.gameSave.avatarFrames[j].price = value;
                    levelReached = GameVariables.gameSave.avatarFrames[j].unlocked;
                }
            }

            foreach (Transform tempTran in TempTrans)
            {
                switch (tempTran.name)
                {
                    case "Profile":
                        {
                            tempTran.GetComponent<SpriteRenderer>().sprite = sprite;
                            tempTran.GetComponent<SpriteRenderer>().color = Color.white;
                            // Artwork comes from TextAsset bytes under Resources. LoadImage
                            // decodes them and resizes the empty texture to fit.
                            TextAsset bindata = Resources.Load("AvatarFrames/SpecialFrame_" + (i + 1)) as TextAsset;
                            Texture2D Frame = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                            Frame.LoadImage(bindata.bytes);
                            // Uploads the texture and marks it no longer readable from script.
                            Frame.Apply(false, true);

                            foreach (Transform subTempTran in tempTran)
                            {
                                subTempTran.gameObject.SetActive(true);
                                if (subTempTran.name == "front_Frame")
                                {
                                    Sprite frame = Sprite.Create(Frame, new Rect(0, 0, Frame.width, Frame.height), new Vector2(0.5f, 0.5f), 100.0f);
                                    subTempTran.GetComponent<SpriteRenderer>().sprite = frame;
                                    subTempTran.GetComponent<SpriteRenderer>().color = Color.white;
                                    // Special frames use material 2 and full white. Every other
                                    // child of Profile is hidden.
                                    subTempTran.GetComponent<SpriteRenderer>().material = GameVariables.AvatarFrame_Materials[2];
                                    ChangeColor(subTempTran, Color.white, true);
                                }
                                else
                                {
                                    subTempTran.gameObject.SetActive(false);
                                }
                            }
                        }
                        break;
                    case "Price":
                        {
                            // Price shows only while the special frame is locked, with a fixed
                            // "2000" label and the diamond icon.
                            if (levelReached)
                            {
                                tempTran.gameObject.SetActive(false);
                            }
                            else
                            {
                                tempTran.gameObject.SetActive(true);
                                TextMesh price = tempTran.FindChild("Price").GetComponent<TextMesh>();
                                price.text = "2000";
                                price.color = new Color(17 / 255f, 171 / 255f, 255 / 255f, 1);
                                tk2dSprite icon = tempTran.FindChild("Icon").GetComponent<tk2dSprite>();
                                icon.SetSprite("icon_s_diamond");
                                icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, 
                                                                            -0.5f, 
                                                                            icon.transform.localPosition.z);
                            }
                        }
                        break;
                    case "LevelRequirement":
                        {
                            // Special frames have no level requirement to show.
                            tempTran.gameObject.SetActive(false);
                        }
                        break;
                    case "btn_Purchase":
                        {
                            // Passes true as levelReached and the frame's unlocked flag as
                            // unlocked.
                            AvatarFrameReset("Special", tempTran, true, levelReached, TempTrans);
                        }
                        break;
                }
            }
        }

        // Basic frames continue the layout at x = 30, right after the two special groups, so each
        // index forms one 18-unit page.
        startX = 30;
        offset = 30;
        value = 0;

        for (int index = 0; index < 10; index++)
        {
            // Prices rise by 100 per index: index 0 costs 100 and index 9 costs 1000. All five
            // variants of an index share the price.
            value += 100;
            for (int subIndex = 0; subIndex < 5; subIndex++)
            {
                Transform TempTrans = PoolManager.Pools["CardSpawner"].Spawn("AvatarFrame", avatarFrameParent_Transform);
                TempTrans.name = (index + 1).ToString() + "_" + (subIndex + 1).ToString();
                TempTrans.localScale = new Vector3(1, 1, 1);
                avatarFrameList_Transforms.Add(TempTrans);
                TempTrans.localPosition = new Vector3(startX, 0.5f, 0);
                startX += 3;

                if (startX == offset + 15)
                {
                    startX += 3;
                    offset = startX;
                }             

                int levelRequirement = 0;
                bool levelReached = false;
                bool unlocked = false;

                for (int i = 0; i < GameVariables.gameSave.avatarFrames.Length; i++)
                {
                    if (GameVariables.gameSave.avatarFrames[i].id == TempTrans.name)
                    {
                        GameVariables.gameSave.avatarFrames[i].price = value;
                        levelRequirement = GameVariables.gameSave.avatarFrames[i].level;
                        unlocked = GameVariables.gameSave.avatarFrames[i].unlocked;
                    }
                }

                // The frame counts as reached when the saved title level is at least the
                // requirement. A frame with no save entry keeps requirement 0 and is reached.
                if ((int)GameVariables.gameSave.CurrentTitleLevel < levelRequirement)
                {
                    levelReached = false;
                }
                else
                {
                    levelReached = true;
                }

                foreach (Transform tempTran in TempTrans)
                {
                    switch (tempTran.name)
                    {
                        case "Profile":
                            {
                                tempTran.GetComponent<SpriteRenderer>().sprite = sprite;
                                // Unreached frames get a grey profile and half-bright frame colors
                                // through ChangeColor.
                                if (levelReached)
                                {
                                    tempTran.GetComponent<SpriteRenderer>().color = Color.white;
                                }
                                else
                                {
                                    tempTran.GetComponent<SpriteRenderer>().color = Color.grey;
                                }

                                // All five variants of an index load the same image (Frame_1 to
                                // Frame_10). Only the tint chosen from subIndex differs: silver,
                                // gold, blue, pink, red.
                                TextAsset bindata = Resources.Load("AvatarFrames/Frame_" + (index + 1)) as TextAsset;
                                Texture2D Frame = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                                Frame.LoadImage(bindata.bytes);
                                Frame.Apply(false, true);

                                foreach (Transform subTempTran in tempTran)
                                {
                                    subTempTran.gameObject.SetActive(true);
                                    if (subTempTran.name == "front_Frame")
                                    {
                                        Sprite frame = Sprite.Create(Frame, new Rect(0, 0, Frame.width, Frame.height), new Vector2(0.5f, 0.5f), 100.0f);
                                        subTempTran.GetComponent<SpriteRenderer>().sprite = frame;
                                        // front_Frame uses material 0 and color slot [0]. Every
                                        // other Profile child uses the same image with material 1
                                        // and slot [1].
                                        subTempTran.GetComponent<SpriteRenderer>().material = GameVariables.AvatarFrame_Materials[0];

                                        switch(subIndex + 1)
                                        {
                                            case 1:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.SilverColor[0], levelReached);
                                                }
                                                break;
                                            case 2:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.GoldColor[0], levelReached);
                                                }
                                                break;
                                            case 3:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.BlueColor[0], levelReached);
                                                }
                                                break;
                                            case 4:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.PinkColor[0], levelReached);
                                                }
                                                break;
                                            case 5:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.RedColor[0], levelReached);
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        Sprite lane = Sprite.Create(Frame, new Rect(0, 0, Frame.width, Frame.height), new Vector2(0.5f, 0.5f), 100.0f);
                                        subTempTran.GetComponent<SpriteRenderer>().sprite = lane;
                                        subTempTran.GetComponent<SpriteRenderer>().material = GameVariables.AvatarFrame_Materials[1];

                                        switch (subIndex + 1)
                                        {
                                            case 1:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.SilverColor[1], levelReached);
                                                }
                                                break;
                                            case 2:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.GoldColor[1], levelReached);
                                                }
                                                break;
                                            case 3:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.BlueColor[1], levelReached);
                                                }
                                                break;
                                            case 4:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.PinkColor[1], levelReached);
                                                }
                                                break;
                                            case 5:
                                                {
                                                    ChangeColor(subTempTran, GameVariables.RedColor[1], levelReached);
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        case "Price":
                            {
                                // Price hides once the frame is unlocked, whatever the level.
                                if (unlocked)
                                {
                                    tempTran.gameObject.SetActive(false);
                                }
                                else
                                {
                                    tempTran.gameObject.SetActive(true);
                                    TextMesh price = tempTran.FindChild("Price").GetComponent<TextMesh>();
                                    tk2dSprite icon = tempTran.FindChild("Icon").GetComponent<tk2dSprite>();
                                    icon.SetSprite("icon_s_diamond");
                                    price.text = Utilities.CurrencyType((double)value);
                                    price.color = new Color(17 / 255f, 171 / 255f, 255 / 255f, 1);
                                }
                            }
                            break;
                        case "LevelRequirement":
                            {
                                // Shows "LV." plus the requirement, for example "LV.12", only
                                // while the level is not reached.
                                if (!levelReached)
                                {
                                    tempTran.GetComponent<TextMesh>().text = "LV." + levelRequirement;
                                    tempTran.gameObject.SetActive(true);
                                }
                                else
                                {
                                    tempTran.gameObject.SetActive(false);
                                }
                            }
                            break;
                        case "btn_Purchase":
                            {
                                AvatarFrameReset("Basic", tempTran, levelReached, unlocked, TempTrans);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-applies price visibility and button state to every spawned frame from the current save
    /// data. Names starting with 'S' are treated as special and always as level reached.
    /// </summary>
    private void AvatarFrameReset()
    {
        foreach (Transform tempTran in avatarFrameList_Transforms)
        {
            bool levelReached = false;
            bool unlocked = false;
            int levelRequirement = 0;
            for (int i = 0; i < GameVariables.gameSave.avatarFrames.Length; i++)
            {
                if (GameVariables.gameSave.avatarFrames[i].id == tempTran.name)
                {
                    levelRequirement = GameVariables.gameSave.avatarFrames[i].level;
                    unlocked = GameVariables.gameSave.avatarFrames[i].unlocked;
                }
            }

            if ((int)GameVariables.gameSave.CurrentTitleLevel < levelRequirement)
            {
                levelReached = false;
            }
            else
            {
                levelReached = true;
            }

            if(unlocked)
            {
                tempTran.FindChild("Price").gameObject.SetActive(false);
            }
            else
            {
                tempTran.FindChild("Price").gameObject.SetActive(true);
            }

            Transform button = tempTran.FindChild("btn_Purchase");
            switch (tempTran.name[0])
            {
                case 'S':
                    {
                        AvatarFrameReset("Special", button, true, unlocked, tempTran);
                    }
                    break;
                default:
                    {
                        AvatarFrameReset("Basic", button, levelReached, unlocked, tempTran);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sets one frame's button sprites and collider. The Special branch ignores levelReached.
    /// Sprite names join a state prefix with GameVariables.Language, for example "equip_" +
    /// language.
    /// </summary>
    public void AvatarFrameReset(string type, Transform tempTransform, bool levelReached, bool unlocked, Transform parent)
    {
        switch (type)
        {
            case "Special":
                {
                    tempTransform.GetComponent<BoxCollider>().enabled = true;
                    string section = string.Empty;
                    string background = string.Empty;

                    // Unlocked special frames hide the price. The equipped one gets a disabled
                    // "current" button on black, and the others an "equip" button on green.
                    if (unlocked)
                    {
                        parent.FindChild("Price").gameObject.SetActive(false);

                        if (GameVariables.gameSave.CurrentAvatarFrame == parent.name)
                        {
                            tempTransform.GetComponent<BoxCollider>().enabled = false;
                            section = "current_" + GameVariables.Language;
                            background = "btn_bg_black";
                        }
                        else
                        {
                            tempTransform.GetComponent<BoxCollider>().enabled = true;
                            section = "equip_" + GameVariables.Language;
                            background = "btn_bg_green";
                        }
                    }
                    else
                    {
                        // Locked special frames show the price and a green "purchase" button.
                        parent.FindChild("Price").gameObject.SetActive(true);
                        tempTransform.GetComponent<BoxCollider>().enabled = true;
                        section = "purchase_" + GameVariables.Language;
                        background = "btn_bg_green";
                    }

                    // The child named "Text" gets the label sprite, and every other child gets the
                    // background sprite.
                    foreach (Transform tempTran in tempTransform)
                    {
                        if (tempTran.name == "Text")
                        {
                            tempTran.GetComponent<tk2dSprite>().SetSprite(section);
                        }
                        else
                        {
                            tempTran.GetComponent<tk2dSprite>().SetSprite(background);
                        }
                    }
                }
                break;
            case "Basic":
                {
                    tempTransform.GetComponent<BoxCollider>().enabled = true;
                    string section = string.Empty;
                    string background = string.Empty;
                    // Price is shown by default and hidden only in the reached-and-unlocked case
                    // below.
                    parent.FindChild("Price").gameObject.SetActive(true);

                    // The equipped frame gets a disabled "current" button, and the others an
                    // "equip" button.
                    if (levelReached && unlocked)
                    {
                        parent.FindChild("Price").gameObject.SetActive(false);
                        if (GameVariables.gameSave.CurrentAvatarFrame == parent.name)
                        {
                            tempTransform.GetComponent<BoxCollider>().enabled = false;
                            section = "current_" + GameVariables.Language;
                            background = "btn_bg_black";
                        }
                        else
                        {
                            tempTransform.GetComponent<BoxCollider>().enabled = true;
                            section = "equip_" + GameVariables.Language;
                            background = "btn_bg_green";
                        }
                    }
                    else if (levelReached && !unlocked)
                    {
                        // Reached but not bought: green "purchase" button, price shown.
                        tempTransform.GetComponent<BoxCollider>().enabled = true;
                        section = "purchase_" + GameVariables.Language;
                        background = "btn_bg_green";
                    }
                    else if (!levelReached)
                    {
                        // Not reached: disabled "locked" button on black, whatever the unlocked
                        // flag.
                        tempTransform.GetComponent<BoxCollider>().enabled = false;
                        section = "locked_" + GameVariables.Language;
                        background = "btn_bg_black";
                    }

                    foreach (Transform tempTran in tempTransform)
                    {
                        if (tempTran.name == "Text")
                        {
                            tempTran.GetComponent<tk2dSprite>().SetSprite(section);
                        }
                        else
                        {
                            tempTran.GetComponent<tk2dSprite>().SetSprite(background);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Unreached items keep alpha and halve red, green and blue. For example, (1, 0.8, 0.2) becomes
    /// (0.5, 0.4, 0.1).
    /// </summary>
    private void ChangeColor(Transform tempTransform, Color tempColor, bool levelReached)
    {
        if (levelReached)
        {
            tempTransform.GetComponent<SpriteRenderer>().color = tempColor;
        }
        else
        {
            tempTransform.GetComponent<SpriteRenderer>().color = new Color(tempColor.r * 0.5f, tempColor.g * 0.5f, tempColor.b * 0.5f, tempColor.a);
        }  
    }

    /// <summary>
    /// Named as the callback in Initialization's texture load, so renaming it breaks entry into the
    /// page.
    /// </summary>
    private void OnPurchaseTextureLoaded()
    {
        Transition_In();
    }

    /// <summary>
    /// Called by name from InAnimation after the scale-in, and it marks the scene as Purchase.
    /// </summary>
    private void OnPurchaseAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Purchase, Self_Obj);
    }

    /// <summary>
    /// The out-animation hides the page being left, as the in-animation showed it (Transition_In).
    /// </summary>
    private void SetPurchaseObject(string value)
    {
        switch (Purchase_Page)
        {
            case Page.Main:
                SetMainObject(value);
                break;
            case Page.Diamond:
                SetDiamondObject(value);
                break;
            case Page.Coin:
                SetCoinObject(value);
                break;
            case Page.AvatarFrame:
                SetAvatarFrameObject(value);
                break;
        }
    }
    /// <summary>
    /// The four Set*Object methods are called by name with "true" or "false". LoadBool is given
    /// false as its second argument here.
    /// </summary>
    private void SetMainObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);
        main_Obj.SetActive(isActive);
    }

    private void SetDiamondObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);
        diamond_Obj.SetActive(isActive);
    }

    private void SetCoinObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);
        coin_Obj.SetActive(isActive);
    }

    private void SetAvatarFrameObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);
        avatarFrame_Obj.SetActive(isActive);
    }

    /// <summary>
    /// Runs as the tween target. paras[0] is the current scale and paras[1] the transform, and the
    /// same value is applied on all three axes.
    /// </summary>
    private void ScaleAnimation(object[] paras)
    {
        float scale = Utilities.LoadFloat(paras[0], 0f);
        Transform target = (Transform)paras[1];
        target.localScale = new Vector3(scale, scale, scale);

        // Each step also zeroes the swipe and calls Setup, so the page cannot drift while it
        // scales.
        swipe_Control.smoothValue.x = 0;
        swipe_Control.Setup();
    }

    /// <summary>
    /// Destroys the texture behind every sprite on each frame's Profile children. Entries that are
    /// null are skipped.
    /// </summary>
    private void DestroyAvatarFrame(string message)
    {
        for (int i = 0; i < avatarFrameList_Transforms.Count; i++)
        {
            if (avatarFrameList_Transforms[i] != null)
            {
                Transform profile = avatarFrameList_Transforms[i].FindChild("Profile");
                foreach (Transform trans in profile)
                {
                    Sprite frame = trans.GetComponent<SpriteRenderer>().sprite;
                    if (frame != null)
                    {
                        Destroy(frame.texture);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a purchase result: items[0] is the success flag and items[2] the product id.
    /// </summary>
    private void OnPurchaseItem(string[] items)
    {
        if (bool.Parse(items[0]))
        {
            // The five gem products credit 200, 650, 3125, 8140 and 20375, the same amounts
            // UpdateReward shows. Each also records its row number 1 to 5. Unknown ids do nothing.
            switch (items[2])
            {
                case "com.calvinex.funbigtwo.product.gem.pile":
                    ReturnIAB(200,true);
                    Utilities.UpdateLastPurchase(1);
                    break;
                case "com.calvinex.funbigtwo.product.gem.pouch":
                    ReturnIAB(650,true);
                    Utilities.UpdateLastPurchase(2);
                    break;
                case "com.calvinex.funbigtwo.product.gem.bag":
                    ReturnIAB(3125,true);
                    Utilities.UpdateLastPurchase(3);
                    break;
                case "com.calvinex.funbigtwo.product.gem.box":
                    ReturnIAB(8140,true);
                    Utilities.UpdateLastPurchase(4);
                    break;
                case "com.calvinex.funbigtwo.product.gem.crate":
                    ReturnIAB(20375,true);
                    Utilities.UpdateLastPurchase(5);
                    break;
            }
        }
        else
        {
            // Any unsuccessful result shows the cancelled notice.
            Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_PURCHASECANCELLED", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);                 
        }
    }

    /// <summary>
    /// Credits gems and sets buyTime to the timestamp of the next day's start in every branch. The
    /// previous buyTime picks the multiplier, as CheckReward displays it: 99 doubles and 0 gives
    /// 1.2 times. removeAds is set to -99.
    /// </summary>
    private void ReturnIAB(int value, bool showMessage)
    {
        double gem = 0;

        if ((long)GameVariables.gameSave.removeAds != -99)
        {
            GameVariables.gameSave.removeAds = -99;
        }

        if ((long)GameVariables.gameSave.buyTime == 99)
        {
            GameVariables.gameSave.buyTime = (ObscuredLong)Utilities.GetTimestamp(DateTime.Today.AddDays(1));
            GameVariables.BuyTime = Utilities.ReturnTimestamp((long)GameVariables.gameSave.buyTime);
            gem = value * 2;
        }
        else if ((long)GameVariables.gameSave.buyTime == 0)
        {
            GameVariables.gameSave.buyTime = (ObscuredLong)Utilities.GetTimestamp(DateTime.Today.AddDays(1));
            GameVariables.BuyTime = Utilities.ReturnTimestamp((long)GameVariables.gameSave.buyTime);
            // For example, 650 credits 780.
            gem = value * 1.2;
        }
        else
        {
            GameVariables.gameSave.buyTime = (ObscuredLong)Utilities.GetTimestamp(DateTime.Today.AddDays(1));
            GameVariables.BuyTime = Utilities.ReturnTimestamp((long)GameVariables.gameSave.buyTime);
            gem = value;
        }

        Utilities.UpdateGem(gem);

        // showMessage false (the subscription path) shows the VIP notice instead of the gem
        // amount.
        if (showMessage)
        {         
            string text = Utilities.TextString("Message", "TEXT_NOTICE_PURCHASESUCCESS", GameVariables.Language);
            text = text.Replace("%", Utilities.CurrencyType(gem));
            Utilities.Message(text, new string[] { "Submit" }, Message.NoAction);
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_VIP_SUCCESS", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
        }
    }

    /// <summary>
    /// Handles a subscription query: per row, [0] is the product id, [1] the active flag and [2]
    /// the seconds until expiry.
    /// </summary>
    private void OnQuerySubscription(string[][] items)
    {
        if (items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                switch (items[i][0])
                {
                    case "com.calvinex.funbigtwo.product.vip":
                        GameVariables.IsVIP = Utilities.StringToBool(items[i][1]);
                        if (GameVariables.IsVIP)
                        {
                            // Expiry is today's start plus the given seconds, stored both as a
                            // DateTime and as a saved timestamp.
                            GameVariables.VipDateTime = DateTime.Today.AddSeconds(Utilities.StringToInt(items[i][2]));
                            GameVariables.gameSave.vipExpirationDate = (ObscuredLong)Utilities.GetTimestamp(GameVariables.VipDateTime);

                            // A notice is shown only when this query follows a failed
                            // subscription, and the flag is then cleared.
                            if (isFromSubscribe)
                            {
                                isFromSubscribe = false;
                                Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_VIP_SUCCESS", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                            }
                        }
                        else
                        {
                            // An inactive subscription clears the saved expiry.
                            GameVariables.gameSave.vipExpirationDate = (ObscuredLong)0;
                            if (isFromSubscribe)
                            {
                                isFromSubscribe = false;
                                Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_PURCHASECANCELLED", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                            }
                        }
                        Self_Obj.SendMessage("VIPCheck");
                        Utilities.SaveGame();
                        break;
                }
            }
        }

        // The quest list is refreshed even when no rows came back.
        Quests.Self_Obj.SendMessage("InitQuest");
    }

    /// <summary>
    /// Handles a subscription result: items[0] is the success flag, items[1] the seconds until
    /// expiry and items[3] the product id.
    /// </summary>
    private void OnSubscribeItem(string[] items)
    {
        if (items.Length > 0)
        {
            if (bool.Parse(items[0]))
            {
                switch (items[3])
                {
                    case "com.calvinex.funbigtwo.product.vip":
                        GameVariables.IsVIP = true;
                        GameVariables.VipDateTime = DateTime.Today.AddSeconds(Utilities.StringToInt(items[1]));
                        GameVariables.gameSave.vipExpirationDate = (ObscuredLong)Utilities.GetTimestamp(GameVariables.VipDateTime);
                        // Success also credits 200 gems with the usual buyTime multiplier and
                        // shows the VIP notice instead of the gem amount.
                        ReturnIAB(200,false);
                        VIPCheck();
                          Utilities.SaveGame();
                        break;
                }
            }
            else
            {
                // On failure VIP is cleared locally and the subscription is queried again.
                // isFromSubscribe makes OnQuerySubscription report the outcome.
                GameVariables.IsVIP = false;
                VIPCheck();
                GameVariables.gameSave.vipExpirationDate = (ObscuredLong)0;
                isFromSubscribe = true;
                JalreTo.QuerySubscription(Self_Obj, "OnQuerySubscription", new string[] {"com.calvinex.funbigtwo.product.vip"});
            }
        }

        Quests.Self_Obj.SendMessage("InitQuest");
    }

    /// <summary>
    /// Dispatches button presses by object name.
    /// </summary>
    private void OnButtonReleased(tk2dButton inputButton)
    {
        // Presses are ignored during a scene transition or while GameVariables.IsFingerMoving is
        // set.
        if (GameVariables.CurrentScene != Scene.Transition && !GameVariables.IsFingerMoving)
        {
            switch (inputButton.name)
            {
                case COIN_BUTTON:
                    Destination_Page = Page.Coin;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                case DIAMOND_BUTTON:
                    Destination_Page = Page.Diamond;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                case AVATARFRAME_BUTTON:
                    Destination_Page = Page.AvatarFrame;
                    Utilities.ChangeScene(Self_Obj, "Initialization");
                    break;
                case EXCHANGE_BUTTON:
                    // The exchange row comes from the button's parent name: "1" gives index 0.
                    int index = int.Parse(inputButton.transform.parent.name) - 1;

                    // Needs GemPrice, filled when the coin page opened. The message replaces %
                    // with the gem cost and $ with the coin amount.
                    if (Utilities.HasEnoughGem((int)GemPrice[index]))
                    {
                        Index = index;

                        string text = Utilities.TextString("Message", "TEXT_NOTICE_EXCHANGE", GameVariables.Language);
                        text = text.Replace("%", Utilities.CurrencyType((double)(int)GemPrice[index]));
                        text = text.Replace("$", Utilities.CurrencyType((double)CoinExchange[index]));

                        Utilities.Message(text, new string[] { "No", "Yes" }, Message.ExchangeCoin);
                    }
                    else
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language), 
                                          new string[] { "Submit" }, Message.NoGem);
                    }
                    break;
                case BUY_BUTTON:
                    // With no network, a failure notice replaces the request.
                    if (JalreTo.HasNetwork())
                    {
                        switch(inputButton.transform.parent.name)
                        {
                            case "1":
                                // Row "1" buys gems only for VIP players, and everyone else is
                                // sent to the VIP subscription.
                                if (GameVariables.IsVIP)
                                {
                                    JalreTo.PurchaseItem(Self_Obj, "OnPurchaseItem", "com.calvinex.funbigtwo.product.gem.pile");
                                }
                                else
                                {
                                    JalreTo.SubscribeItem(Self_Obj, "OnSubscribeItem", "com.calvinex.funbigtwo.product.vip");
                                }
                                break;
                            case "2":
                                JalreTo.PurchaseItem(Self_Obj, "OnPurchaseItem", "com.calvinex.funbigtwo.product.gem.pouch");
                                break;
                            case "3":
                                JalreTo.PurchaseItem(Self_Obj, "OnPurchaseItem", "com.calvinex.funbigtwo.product.gem.bag");
                                break;
                            case "4":
                                JalreTo.PurchaseItem(Self_Obj, "OnPurchaseItem", "com.calvinex.funbigtwo.product.gem.box");
                                break;
                            case "5":
                                JalreTo.PurchaseItem(Self_Obj, "OnPurchaseItem", "com.calvinex.funbigtwo.product.gem.crate");
                                break;
                            case "6":
                                // Row "6" opens the offer wall, with the callback going to
                                // Manager's object after MissionReward is reset to 0.
                                Manager.MissionReward = 0;
                                JalreTo.ShowOfferWall(Manager.Self_Obj, "OnMissionWallBack");
                                break;
                        }
                    }
                    else
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_PURCHASEFAILED", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                    }
                    break;
            }
        }
    }    
}
