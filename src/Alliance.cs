/*
 * Runs an alliance screen with a main menu and Allies, Storage and Add pages. Each page is shown
 * by scaling its root from 0 to 1 and hidden by scaling it back to 0. Entry goes through
 * Initialization, which localizes text and loads the page textures; the texture callback queries
 * alliance info, and that reply sets the badge counts and calls Transition_In for
 * Destination_Page. The in-animation ends by calling the page's own Query method, whose named
 * callback fills the data arrays and spawns pooled row cards. Repeating Cocos actions poll the
 * chest timers and load avatars for visible rows until StopAllAction ends them on exit.
 */
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One live instance is assumed: Start copies this object and its page roots into the static fields
/// below, and the static animation helpers and callbacks reach the scene only through them, so the
/// last instance to run Start owns them.
/// </summary>
public class Alliance : MonoBehaviour
{
    /// <summary>
    /// These names are compared with the GameObject name of the pressed tk2dButton in
    /// OnButtonReleased, so renaming a button in the scene disconnects it from its case without any
    /// error.
    /// </summary>
    private const string ALLIES_BUTTON = "btn_Allies";

    private const string STORAGE_BUTTON = "btn_Storage";

    private const string ADD_BUTTON = "btn_Add";

    private const string OPENCHEST_BUTTON = "btn_Open";

    private const string UPGRADECOIN_BUTTON = "btn_Upgrade_Coin";

    private const string UPGRADEGEM_BUTTON = "btn_Upgrade_Gem";

    private const string UPGRADEALLIES_BUTTON = "btn_Upgrade_Allies";

    private const string REFRESH_BUTTON = "btn_Refresh";

    private const string SHARE_BUTTON = "btn_Share";

    private const string ENTERID_BUTTON = "EnterID";

    private const string SEND_BUTTON = "btn_Send";

    /// <summary>
    /// Every CCCallFunc in this class targets this object by method name, so each callback string
    /// used here must match a method name on this object exactly.
    /// </summary>
    public static GameObject Self_Obj;

    public static Transform Main_Transform;

    public static Transform Allies_Transform;

    public static Transform Storage_Transform;

    public static Transform Add_Transform;

    public static Transform InvitedRow_Transform;

    /// <summary>
    /// Page currently on screen. OutAnimation reads it to pick the root to shrink, and
    /// Transition_In overwrites it with Destination_Page, which a page button sets before the scene
    /// change starts.
    /// </summary>
    public static Page Alliance_Page = Page.Main;

    public static Page Destination_Page;

    /// <summary>
    /// Filled from outside through AddAlliesButtons. SetButtons enables and disables these along
    /// with this object's own buttons, so registered row buttons can't be pressed while a page
    /// animates.
    /// </summary>
    public static List<tk2dButton> Allies_Buttons = new List<tk2dButton>();

    public GameObject alliance_Obj;

    public GameObject main_Obj;

    public GameObject allies_Obj;

    public GameObject storage_Obj;

    public GameObject add_Obj;

    public GameObject background_Obj;

    public GameObject refresh_Obj;

    public Transform alliance_Transform;

    public Transform main_Transform;

    public Transform allies_Transform;

    public Transform storage_Transform;

    public Transform add_Transform;

    public Transform alliesList_Transform;

    public Transform normalChest_Transform;

    public Transform vipChest_Transform;

    public Transform addList_Transform;

    public Transform alliesIcon_Transform;

    public Transform storageIcon_Transform;

    /// <summary>
    /// Created in OnQueryAlliance with one slot per invitation and per ally. Its length is the row
    /// count that drives the scroll limit and the ally total.
    /// </summary>
    private Transform[] allies_Transforms;

    public Transform[] right_Transforms;

    public Transform[] resolution_Transforms;

    public tk2dSprite[] localization_Sprites;

    /// <summary>
    /// Non-null only while a keyboard opened by the EnterID button has not yet been read.
    /// KeyBoardCheck takes its text and sets it back to null.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Whole-texture sprite of Manager.Original_Texture, shown for rows without a usable avatar URL
    /// and for failed downloads. DespawnList leaves a texture alone when it is Original_Texture.
    /// </summary>
    private Sprite default_Sprite;

    public TextMesh[] description_TextMeshes;

    public TextMesh coinChestTitle_TextMesh;

    public TextMesh gemChestTitle_TextMesh;

    public TextMesh inviteCode_TextMesh;

    private bool shouldRefresh;

    /// <summary>
    /// Set by OpenChest so that ChestUpdate stops putting the closed-chest sprite back on each
    /// tick. Transition_In clears it every time the Storage page is entered.
    /// </summary>
    private bool hasOpened;

    /// <summary>
    /// Reply data kept between calls: invitations and allies fill the Allies list, recommendations
    /// fill the Add grid, and UpdatingProfile reads all three to find avatar URLs.
    /// </summary>
    private JalreToGamble.AllianceData[] invitation_Data;

    private JalreToGamble.AllianceData[] allies_Data;

    private JalreToGamble.AllianceData[] add_Data;

    public Transform spawner_Transform;

    private int loadingQueue;

    public tk2dButton[] buttons;

    public SwipeControlXY swipe_Control;

    /// <summary>
    /// Largest scroll offset for the allies list. OnQueryAlliance computes it from the row count,
    /// and SetSwipe hands it to the swipe control as its maximum y.
    /// </summary>
    private float maxBoundary;

    /// <summary>
    /// Row buttons registered here are switched by SetButtons together with the buttons array.
    /// </summary>
    public static void AddAlliesButtons(tk2dButton tempButton)
    {
        Allies_Buttons.Add(tempButton);
    }

    /// <summary>
    /// Start only wires the instance: statics first, because later calls by name go through
    /// Self_Obj. No data loads until something invokes Initialization by name.
    /// </summary>
    private void Start()
    {
        this.SetStaticVariable();
        this.SetDelegate();
        this.ResolutionCheck();
    }

    private void Update()
    {
        // Keyboards that leave the app its focus finish without OnApplicationFocus, so the result
        // is also looked for every frame.
        this.KeyBoardCheck();
        if (GameVariables.CurrentScene == Scene.Alliance && Alliance.Alliance_Page == Page.Allies)
        {
            // The list's local y follows the swipe control's smoothed y on every frame. A smoothed
            // value of 3 puts the list at y = 3, and SetSwipe limits that value to maxBoundary.
            this.alliesList_Transform.localPosition = new Vector3(0f, 0f + this.swipe_Control.smoothValue.y, 0f);
        }
    }

    /// <summary>
    /// Called by name through Utilities.ChangeScene. It ends by starting the texture load, whose
    /// callback OnAllianceTextureLoaded continues to the network query. The message argument is not
    /// read.
    /// </summary>
    private void Initialization(string message = null)
    {
        this.SetTextLanguage();
        this.SetDefaultSprite();
        Utilities.SpriteLanguageSetting(this.localization_Sprites);
        // The arguments are the material sets to fill, the texture group name, the object to call
        // back and the name of the method to call on it when loading finishes.
        Utilities.StartLoadingTextures(new object[] { new Material[][] { GameMaterials.Alliance_Materials }, new string[] { "Alliance" }, Alliance.Self_Obj, "OnAllianceTextureLoaded" });
    }

    private void SetDelegate()
    {
        for (int i = 0; i < this.buttons.Length; i++)
        {
            // Each inspector button reports presses to OnButtonReleased. Start subscribes once; a
            // second call here would add the handler again and run it twice per press.
            this.buttons[i].ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(this.OnButtonReleased);
        }
    }

    private void SetButtons(string value)
    {
        // The flag comes as a string because CCCallFunc passes it that way. LoadBool falls back to
        // true when the text doesn't parse, so a bad value leaves the buttons usable.
        bool isEnabled = Utilities.LoadBool(value, true);
        for (int i = 0; i < this.buttons.Length; i++)
        {
            this.buttons[i].enabled = isEnabled;
        }
        for (int j = 0; j < Alliance.Allies_Buttons.Count; j++)
        {
            Alliance.Allies_Buttons[j].enabled = isEnabled;
        }
    }

    private void SetStaticVariable()
    {
        // These must be set before any animation or callback runs, since the static helpers and
        // every CCCallFunc read Self_Obj and the page transforms from here.
        Alliance.Self_Obj = base.gameObject;
        Alliance.Main_Transform = this.main_Transform;
        Alliance.Allies_Transform = this.allies_Transform;
        Alliance.Storage_Transform = this.storage_Transform;
        Alliance.Add_Transform = this.add_Transform;
    }

    private void Transition_In(string message = null)
    {
        Transform tempTransform = null;
        string setObjectName = string.Empty;
        string setActionName = string.Empty;
        // Each case picks the root to grow, the method that shows it, and the query to run after
        // the animation. Allies and Add start the avatar polling loop, Storage starts the chest
        // loop, and only Allies turns swipe on. Main has no query name.
        switch (Alliance.Destination_Page)
        {
            case Page.Main:
                this.swipe_Control.controlEnabled = false;
                tempTransform = this.main_Transform;
                setObjectName = "SetMainObject";
                break;
            case Page.Allies:
                this.swipe_Control.controlEnabled = true;
                this.StartUpdatingProfile(null);
                tempTransform = this.allies_Transform;
                setObjectName = "SetAlliesObject";
                setActionName = "QueryAlliance";
                break;
            case Page.Storage:
                this.swipe_Control.controlEnabled = false;
                // hasOpened is cleared before the chest loop starts, so the first tick already
                // shows the closed chest sprites.
                this.hasOpened = false;
                this.UpdatingChest();
                tempTransform = this.storage_Transform;
                setObjectName = "SetStorageObject";
                setActionName = "QueryStorage";
                break;
            case Page.Add:
                this.swipe_Control.controlEnabled = false;
                this.StartUpdatingProfile(null);
                tempTransform = this.add_Transform;
                setObjectName = "SetAddObject";
                setActionName = "QueryAdd";
                break;
        }
        // Alliance_Page is updated before the animation begins, so a Transition_Out that starts
        // during the in-animation shrinks the new page.
        Alliance.Alliance_Page = Alliance.Destination_Page;
        Alliance.InAnimation(tempTransform, setObjectName, setActionName);
    }

    private void Transition_Out(object[] paras)
    {
        // paras holds the object to call after the page is hidden and the name of the method to
        // call on it.
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        Alliance.OutAnimation(target_Obj, callBack);
    }

    private static void InAnimation(Transform tempTransform, string setObjectName, string setActionName)
    {
        // The steps run in order: buttons off, page root on, a 0.5 s scale from 0 to 1 with
        // back-out easing, scene marked as Alliance, buttons on, and last the page query, so no
        // query starts until the page is fully shown.
        CocosAction.RunAction(Alliance.Self_Obj, CCSequence.Create(new CCFiniteTimeAction[] { CCCallFunc.Create(Alliance.Self_Obj, "SetButtons", "false"), CCCallFunc.Create(Alliance.Self_Obj, setObjectName, "true"), CCEaseBackOut.Create((CCActionInterval)CCActionTween.Create(0.5f, Alliance.Self_Obj, "ScaleAnimation", tempTransform, 0.0, 1.0)), CCCallFunc.Create(Alliance.Self_Obj, "OnAllianceAnimationComplete", "Events Entered"), CCCallFunc.Create(Alliance.Self_Obj, "SetButtons", "true"), CCCallFunc.Create(Alliance.Self_Obj, setActionName, "Calling specific function") }));
    }

    private static void OutAnimation(GameObject target_Obj, string callBack)
    {
        Transform transform = null;
        string setObjectName = string.Empty;
        // The root to shrink comes from Alliance_Page, not from the caller, so whatever page is
        // shown is the one closed.
        switch (Alliance.Alliance_Page)
        {
            case Page.Main:
                transform = Alliance.Main_Transform;
                setObjectName = "SetMainObject";
                break;
            case Page.Allies:
                transform = Alliance.Allies_Transform;
                setObjectName = "SetAlliesObject";
                break;
            case Page.Storage:
                transform = Alliance.Storage_Transform;
                setObjectName = "SetStorageObject";
                break;
            case Page.Add:
                transform = Alliance.Add_Transform;
                setObjectName = "SetAddObject";
                break;
        }
        // The steps run in order: buttons off, a 0.25 s scale to 0 with back-in easing, page root
        // hidden, a 0.5 s wait, the target's callback, buttons on, rows returned to the pool, and
        // last every action on Self_Obj stopped, which also ends the chest and avatar loops.
        CocosAction.RunAction(Alliance.Self_Obj, CCSequence.Create(new CCFiniteTimeAction[] { CCCallFunc.Create(Alliance.Self_Obj, "SetButtons", "false"), CCEaseBackIn.Create((CCActionInterval)CCActionTween.Create(0.25f, Alliance.Self_Obj, "ScaleAnimation", transform, 1.0, 0.0)), CCCallFunc.Create(Alliance.Self_Obj, setObjectName, "false"), CCDelayTime.Create(0.5f), CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "), CCCallFunc.Create(Alliance.Self_Obj, "SetButtons", "true"), CCCallFunc.Create(Alliance.Self_Obj, "DespawnList", "Despawning List"), CCCallFunc.Create(Alliance.Self_Obj, "StopAllAction", "Stopping All Action") }));
    }

    private void RefreshAnimation()
    {
        // The refresh button is hidden for 3 seconds after each press, so this button can re-query
        // recommendations at most about once every 3 seconds.
        CocosAction.RunAction(Alliance.Self_Obj, CCSequence.Create(new CCFiniteTimeAction[] { CCCallFunc.Create(Alliance.Self_Obj, "SetRefreshObject", "false"), CCDelayTime.Create(3f), CCCallFunc.Create(Alliance.Self_Obj, "SetRefreshObject", "true") }));
    }

    private void ResolutionCheck()
    {
        for (int i = 0; i < this.resolution_Transforms.Length; i++)
        {
            Utilities.SceneResolution(this.resolution_Transforms[i], true);
        }
    }

    /// <summary>
    /// Resets the list to the top, sets the touch area and the scroll limit, then calls Setup.
    /// OnQueryAlliance calls it after every reply, including a failed one.
    /// </summary>
    private void SetSwipe()
    {
        this.alliesList_Transform.localPosition = new Vector3(0f, 0f, 0f);
        // The touch area is a fixed share of the screen in pixels. On a 1136×640 screen it starts
        // at about (365, 135) and is about 635 wide and 420 high.
        this.swipe_Control.activeArea = new Rect(0.32130283f * (float)Screen.width, 0.2109375f * (float)Screen.height, 0.55897886f * (float)Screen.width, 0.65625f * (float)Screen.height);
        this.swipe_Control.maxValue.y = this.maxBoundary;
        this.swipe_Control.smoothValue.y = 0f;
        this.swipe_Control.Setup();
    }

    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            this.KeyBoardCheck();
        }
    }

    private void KeyBoardCheck()
    {
        if (this.keyboard != null && this.keyboard.done)
        {
            // An empty result puts the localized placeholder back. The Send button compares the
            // text against that placeholder to refuse sending it as an ID.
            if (string.IsNullOrEmpty(this.keyboard.text))
            {
                this.inviteCode_TextMesh.text = Utilities.TextString("Alliance", "EnterID", GameVariables.Language);
            }
            else
            {
                // Typed IDs are upper-cased before display, and the Send button sends this
                // displayed text as the invite code.
                this.inviteCode_TextMesh.text = this.keyboard.text.ToUpper();
            }
            // The result is taken once, so the field is not written over again afterwards.
            this.keyboard = null;
        }
    }

    private void SetDefaultSprite()
    {
        // The sprite covers the whole texture, pivots on its center and uses 100 pixels per unit,
        // the same settings LoadUserImage uses for downloaded avatars.
        this.default_Sprite = Sprite.Create(Manager.Original_Texture, new Rect(0f, 0f, (float)Manager.Original_Texture.width, (float)Manager.Original_Texture.height), new Vector2(0.5f, 0.5f), 100f);
    }

    private void SetTextLanguage()
    {
        for (int i = 0; i < this.description_TextMeshes.Length; i++)
        {
            // Each description TextMesh is looked up by its GameObject name in the Alliance text
            // table, so renaming one in the scene changes which string it shows.
            string key = this.description_TextMeshes[i].name;
            string description = Utilities.TextString("Alliance", key, GameVariables.Language);
            // The stored strings hold a backslash followed by n, which is turned into a real
            // newline here so TextMesh breaks the line.
            description = description.Replace("\\n", "\n");
            this.description_TextMeshes[i].text = description;
        }
        // Only the Add page children named Share and Refresh get text. Share shows the localized
        // ID label followed by this player's UID, and other children are left as they are.
        foreach (Transform transform in this.add_Transform)
        {
            string name = transform.name;
            if (name != null)
            {
                if (!(name == "Share"))
                {
                    if (name == "Refresh")
                    {
                        transform.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Refresh", GameVariables.Language);
                        continue;
                    }
                }
                else 
                {
                    transform.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "MY_ID", GameVariables.Language) + JalreTo.GetUID();
                    continue;
                }
            }
        }
        this.inviteCode_TextMesh.text = Utilities.TextString("Alliance", "EnterID", GameVariables.Language);
        // The chest titles come from the Buildings table, with a column chosen by prefixing the
        // language with Title_.
        this.coinChestTitle_TextMesh.text = Utilities.TextString("Buildings", "gold_box", "Title_" + GameVariables.Language);
        this.gemChestTitle_TextMesh.text = Utilities.TextString("Buildings", "gem_box", "Title_" + GameVariables.Language);
    }

    private void Generate(JalreToGamble.AllianceData data, string backgroundName, bool isInvitation, float position, int counter)
    {
        // Rows come from the CardSpawner pool under the list transform. Scale is reset because a
        // reused pooled row may come back with a scale that isn't 1.
        Transform row = PoolManager.Pools["CardSpawner"].Spawn("Ally", this.alliesList_Transform);
        // Rows sit at x = 2, and the caller moves y down 1.5 per row, so row 0 is at 2, row 1 at
        // 0.5 and row 2 at -1.
        row.localPosition = new Vector3(2f, position, 0f);
        // The row is named by its running index across invitations and allies, not by UID.
        row.name = counter.ToString();
        row.localScale = new Vector3(1f, 1f, 1f);
        foreach (Transform part in row)
        {
            string partName = part.name;
            if (partName != null)
            {
                if (!(partName == "Backgrounds"))
                {
                    if (!(partName == "Request"))
                    {
                        if (!(partName == "Friend"))
                        {
                            if (partName == "Profile")
                            {
                                // The avatar frame is set at once, and UpdatingProfile fills in
                                // the picture later, once the row becomes visible.
                                Utilities.ChangeAvatarFrame(part.GetComponent<SpriteRenderer>(), data.avatarFrame);
                            }
                        }
                        else if (isInvitation)
                        {
                            // Invitation rows keep Friend hidden but still write the UID into
                            // btn_Unfriend/uid, because UpdateProfile reads the UID from that path
                            // for every row of the Allies list.
                            part.gameObject.SetActive(false);
                            foreach (Transform friendChild in part)
                            {
                                string friendChildName = friendChild.name;
                                if (friendChildName != null && friendChildName == "btn_Unfriend")
                                {
                                    friendChild.FindChild("uid").GetComponent<TextMesh>().text = data.uid;
                                }
                            }
                        }
                        else
                        {
                            part.gameObject.SetActive(true);
                            foreach (Transform friendChild in part)
                            {
                                string friendChildName = friendChild.name;
                                if (friendChildName != null)
                                {
                                    if (!(friendChildName == "Icon"))
                                    {
                                        if (!(friendChildName == "Value"))
                                        {
                                            if (!(friendChildName == "Description"))
                                            {
                                                if (!(friendChildName == "Gem"))
                                                {
                                                    if (!(friendChildName == "btn_Heart"))
                                                    {
                                                        if (friendChildName == "btn_Unfriend")
                                                        {
                                                            friendChild.FindChild("uid").GetComponent<TextMesh>().text = data.uid;
                                                        }
                                                    }
                                                    else if (data.friendshipLevel >= JalreToGamble.GetMaxAllianceFriendshipLevel())
                                                    {
                                                        // At or above the maximum friendship level the heart
                                                        // button is hidden, so no further friendship upgrade
                                                        // can be started from this row.
                                                        friendChild.gameObject.SetActive(false);
                                                    }
                                                    else
                                                    {
                                                        friendChild.gameObject.SetActive(true);
                                                    }
                                                }
                                                else if (data.friendshipLevel >= JalreToGamble.GetMaxAllianceFriendshipLevel())
                                                {
                                                    friendChild.gameObject.SetActive(false);
                                                }
                                                else
                                                {
                                                    friendChild.gameObject.SetActive(true);
                                                    // Below the maximum level the Gem child shows the
                                                    // upgrade cost, so 2500 shows as 2,500 under a
                                                    // culture that groups thousands with commas.
                                                    friendChild.FindChild("Value").GetComponent<TextMesh>().text = data.friendshipCost.ToString("N0");
                                                }
                                            }
                                            else
                                            {
                                                friendChild.GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "FriendLevel", GameVariables.Language);
                                            }
                                        }
                                        else
                                        {
                                            friendChild.GetComponent<TextMesh>().text = data.friendshipLevel.ToString("N0");
                                        }
                                    }
                                    else
                                    {
                                        int friendshipLevel = data.friendshipLevel;
                                        string faceNumber = string.Empty;
                                        // The face sprite comes from the friendship level in bands
                                        // of 25: 0–25 gives Face_1, 26–50 Face_2, 51–75 Face_3 and
                                        // 76–100 Face_4, so level 60 shows Face_3.
                                        if (friendshipLevel >= 0 && friendshipLevel <= 25)
                                        {
                                            faceNumber = "1";
                                        }
                                        else if (friendshipLevel >= 26 && friendshipLevel <= 50)
                                        {
                                            faceNumber = "2";
                                        }
                                        else if (friendshipLevel >= 51 && friendshipLevel <= 75)
                                        {
                                            faceNumber = "3";
                                        }
                                        else if (friendshipLevel >= 76 && friendshipLevel <= 100)
                                        {
                                            faceNumber = "4";
                                        }
                                        friendChild.GetComponent<tk2dSprite>().SetSprite("Face_" + faceNumber);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                    else if (isInvitation)
                    {
                        // Only invitation rows show Request. Its accept and ignore buttons get
                        // sprites named for the current language, and the Ignored label starts
                        // hidden with its text already set.
                        part.gameObject.SetActive(true);
                        foreach (Transform requestChild in part)
                        {
                            string requestChildName = requestChild.name;
                            if (requestChildName != null)
                            {
                                if (!(requestChildName == "Text"))
                                {
                                    if (!(requestChildName == "Buttons"))
                                    {
                                        if (requestChildName == "Ignored")
                                        {
                                            requestChild.gameObject.SetActive(false);
                                            requestChild.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Ignored", GameVariables.Language);
                                        }
                                    }
                                    else
                                    {
                                        requestChild.gameObject.SetActive(true);
                                        foreach (Transform buttonChild in requestChild)
                                        {
                                            string buttonChildName = buttonChild.name;
                                            if (buttonChildName != null)
                                            {
                                                if (!(buttonChildName == "btn_Respond"))
                                                {
                                                    if (!(buttonChildName == "btn_Ignore"))
                                                    {
                                                        if (buttonChildName == "uid")
                                                        {
                                                            // The UID is stored in a TextMesh beside the respond
                                                            // and ignore buttons, so the row's UID can be read
                                                            // back from the row itself.
                                                            buttonChild.GetComponent<TextMesh>().text = data.uid;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        buttonChild.FindChild("Ignore_").GetComponent<tk2dSprite>().SetSprite("Ignore_" + GameVariables.Language);
                                                    }
                                                }
                                                else
                                                {
                                                    buttonChild.FindChild("Sure_").GetComponent<tk2dSprite>().SetSprite("Sure_" + GameVariables.Language);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    requestChild.GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Invitation", GameVariables.Language);
                                }
                            }
                        }
                    }
                    else
                    {
                        part.gameObject.SetActive(false);
                    }
                }
                else
                {
                    foreach (Transform backgroundChild in part)
                    {
                        string backgroundChildName = backgroundChild.name;
                        if (backgroundChildName != null)
                        {
                            if (!(backgroundChildName == "Background"))
                            {
                                if (!(backgroundChildName == "Name"))
                                {
                                    if (backgroundChildName == "Level")
                                    {
                                        backgroundChild.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Level", GameVariables.Language) + " " + data.totalLevel.ToString("N0");
                                    }
                                }
                                else
                                {
                                    backgroundChild.FindChild("Text").GetComponent<TextMesh>().text = data.name;
                                }
                            }
                            else
                            {
                                // Invitation rows use BG_S1 and ally rows BG_S2, so the two kinds
                                // look different in the same list.
                                backgroundChild.GetComponent<tk2dSlicedSprite>().SetSprite(backgroundName);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one Add_Ally card at the given grid position, with the same Backgrounds and Profile
    /// handling as ally rows and an Invite/Invited pair.
    /// </summary>
    private void GenerateAdd(JalreToGamble.AllianceData data, float x_Position, float y_Position)
    {
        Transform row = PoolManager.Pools["CardSpawner"].Spawn("Add_Ally", this.addList_Transform);
        row.localPosition = new Vector3(x_Position, y_Position, 0f);
        row.localScale = new Vector3(1f, 1f, 1f);
        foreach (Transform part in row)
        {
            string partName = part.name;
            if (partName != null)
            {
                if (!(partName == "Backgrounds"))
                {
                    if (!(partName == "Invite"))
                    {
                        if (!(partName == "Invited"))
                        {
                            if (partName == "Profile")
                            {
                                Utilities.ChangeAvatarFrame(part.GetComponent<SpriteRenderer>(), data.avatarFrame);
                            }
                        }
                        else
                        {
                            part.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Sent", GameVariables.Language);
                            // "Invited" starts hidden and "Invite" shown. OnInviteAlliance swaps
                            // them on the row kept in InvitedRow_Transform.
                            part.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        part.gameObject.SetActive(true);
                        // The UID in Invite/uid is what UpdateProfile reads for the AddFriend list
                        // to find this card's avatar.
                        part.FindChild("uid").GetComponent<TextMesh>().text = data.uid;
                    }
                }
                else
                {
                    foreach (Transform backgroundChild in part)
                    {
                        string backgroundChildName = backgroundChild.name;
                        if (backgroundChildName != null)
                        {
                            if (!(backgroundChildName == "Background"))
                            {
                                if (!(backgroundChildName == "Name"))
                                {
                                    if (backgroundChildName == "Level")
                                    {
                                        backgroundChild.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Level", GameVariables.Language) + " " + data.totalLevel.ToString("N0");
                                    }
                                }
                                else
                                {
                                    // The name goes through SetAndLimitName, unlike ally rows,
                                    // which set the text directly.
                                    Utilities.SetAndLimitName(backgroundChild.FindChild("Text").GetComponent<TextMesh>(), data.name);
                                }
                            }
                            else
                            {
                                backgroundChild.GetComponent<tk2dSlicedSprite>().SetSprite("BG_S2");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Settles pending chest trades one after another: a gold trade first, with its callback
    /// running the VIP check, then a gem trade. When no trade is pending, the chain ends by closing
    /// the loading indicator. A null type or any other string does nothing.
    /// </summary>
    private void CheckChestStatus(string type)
    {
        string text = type;
        if (text != null)
        {
            if (!(text == "Normal"))
            {
                if (text == "VIP")
                {
                    // AccomplishTrade answers through OnAccomplishGem on Self_Obj, which closes
                    // the loading indicator, so only the branch with no pending trade closes it
                    // here.
                    if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.GainGem, string.Empty))
                    {
                        JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishGem", JalreToGamble.Trade.GainGem, string.Empty, new int[]
						{
							-200,
							-500,
							-501
						});
                    }
                    else
                    {
                        Loading.LoadingAnimation(false);
                    }
                }
            }
            else if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.GainGold, string.Empty))
            {
                JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishGold", JalreToGamble.Trade.GainGold, string.Empty, new int[]
				{
					-200,
					-500,
					-501
				});
            }
            else
            {
                // With no pending gold trade, the gem check runs at once, so a single storage
                // refresh always reaches the VIP chest.
                this.CheckChestStatus("VIP");
            }
            return;
        }
    }

    /// <summary>
    /// Runs every tick of the chest loop for one chest root. It updates the collected/maximum text,
    /// the closed icon while nothing has been opened, and the open button's collider, tint,
    /// countdown and Open_ label from the shared cool-down.
    /// </summary>
    private void ChestUpdate(Transform main, double min, double max)
    {
        foreach (Transform transform in main)
        {
            string name = transform.name;
            if (name != null)
            {
                if (!(name == "Text"))
                {
                    if (!(name == "Icon"))
                    {
                        if (!(name == OPENCHEST_BUTTON))
                        {
                            continue;
                        }
                        // Both chests use the same receivable cool-down. Adding seconds to now and
                        // then subtracting now leaves a span of about that many seconds, so a
                        // cool-down of 3725 gives 1 h 2 min 5 s.
                        DateTime dateTime = DateTime.Now.AddSeconds(JalreToGamble.GetReceivableCoolDown());
                        TimeSpan timeSpan = dateTime.Subtract(DateTime.Now);
                        bool flag = false;
                        // flag is true for the Normal chest and, for the VIP chest, only when the
                        // player is VIP. It decides the grey or white tint and whether the VIP
                        // collider is managed at all.
                        if (GameVariables.IsVIP && transform.parent.name == "VIP")
                        {
                            flag = true;
                        }
                        else if (!GameVariables.IsVIP && transform.parent.name == "VIP")
                        {
                            flag = false;
                        }
                        else if (transform.parent.name != "VIP")
                        {
                            flag = true;
                        }
                        // The VIP collider is switched only for VIP players, on while the
                        // cool-down has run out. For non-VIP players it keeps its scene state, so
                        // a press can reach the subscribe branch in OnButtonReleased.
                        if (flag && transform.parent.name == "VIP")
                        {
                            if (timeSpan.TotalSeconds > 0.0)
                            {
                                transform.GetComponent<BoxCollider>().enabled = false;
                            }
                            else
                            {
                                transform.GetComponent<BoxCollider>().enabled = true;
                            }
                        }
                        if (transform.parent.name == "Normal")
                        {
                            if (timeSpan.TotalSeconds > 0.0)
                            {
                                transform.GetComponent<BoxCollider>().enabled = false;
                            }
                            else
                            {
                                transform.GetComponent<BoxCollider>().enabled = true;
                            }
                        }
                        // A false flag tints the button grey, so a non-VIP player sees a greyed
                        // VIP chest.
                        this.ChangeColor(transform, true, flag);
                        foreach (Transform transform2 in transform)
                        {
                            string name2 = transform2.name;
                            if (name2 == null)
                            {
                                continue;
                            }
                            if (!(name2 == "Open_"))
                            {
                                if (!(name2 == "Counter"))
                                {
                                    continue;
                                }
                                // While the cool-down runs, Counter shows it and Open_ is hidden.
                                // At zero or below, Counter hides and Open_ shows.
                                if (timeSpan.TotalSeconds <= 0.0)
                                {
                                    transform2.gameObject.SetActive(false);
                                    continue;
                                }
                                transform2.gameObject.SetActive(true);
                                // The countdown shows the hours, minutes and seconds fields with
                                // two digits each, so a span of 1 h 2 min 5 s reads 01:02:05.
                                transform2.GetComponent<tk2dTextMesh>().text = string.Concat(new string[]
								{
									timeSpan.Hours.ToString("00"),
									":",
									timeSpan.Minutes.ToString("00"),
									":",
									timeSpan.Seconds.ToString("00")
								});
                                continue;
                            }
                            else
                            {
                                if (timeSpan.TotalSeconds <= 0.0)
                                {
                                    transform2.gameObject.SetActive(true);
                                }
                                else
                                {
                                    transform2.gameObject.SetActive(false);
                                }
                                // The Open_ label sprite is its own name with the language
                                // appended and gets the same tint as its button.
                                transform2.GetComponent<tk2dSprite>().SetSprite(transform2.name + GameVariables.Language);
                                this.ChangeColor(transform2, true, flag);
                            }
                        }
                    }
                    else
                    {
                        string text = string.Empty;
                        // Until a chest is opened, each tick resets the icon to its closed sprite.
                        // After OpenChest, the open sprite stays until the next Storage entry.
                        if (!this.hasOpened)
                        {
                            string name3 = main.name;
                            if (name3 != null)
                            {
                                if (!(name3 == "Normal"))
                                {
                                    if (name3 == "VIP")
                                    {
                                        text = "gembox_close";
                                        transform.GetComponent<tk2dSprite>().SetSprite(text);
                                    }
                                }
                                else
                                {
                                    text = "cashbox_close";
                                    transform.GetComponent<tk2dSprite>().SetSprite(text);
                                }
                            }
                        }
                    }
                }
                else
                {
                    transform.gameObject.SetActive(true);
                    // Shows the collected amount over the chest's capacity, both formatted by
                    // CurrencyType.
                    transform.GetComponent<TextMesh>().text = Utilities.CurrencyType(min) + "/" + Utilities.CurrencyType(max);
                }
            }
        }
    }

    private void UpdatingChest()
    {
        // Repeats the UpdateChest call on every step of the action for as long as the action runs.
        // Only StopAllActions on Self_Obj ends it, which OutAnimation does.
        CocosAction.RunAction(Alliance.Self_Obj, CCRepeatForever.Create((CCActionInterval)CCSpawn.Create(new CCFiniteTimeAction[]
		{
			CCCallFunc.Create(Alliance.Self_Obj, "UpdateChest", "Updating Chest")
		})));
    }

    private void UpdateChest()
    {
        // Normal shows receivable gold against the gold box maximum, and VIP shows receivable gems
        // against the gem box maximum.
        this.ChestUpdate(this.normalChest_Transform, JalreToGamble.GetReceivableGold(), JalreToGamble.GetGoldBoxMax());
        this.ChestUpdate(this.vipChest_Transform, JalreToGamble.GetReceivableGem(), JalreToGamble.GetGemBoxMax());
    }

    private void UpdateAdd()
    {
        // Cards fill a two-column grid from the top: x alternates 0 and 5, and y drops 1.5 after
        // each second card, so card 2 sits at (0, 0.5) and card 3 at (5, 0.5).
        float yPosition = 2f;
        float xPosition = 0f;
        if (this.add_Data.Length > 0)
        {
            for (int i = 0; i < this.add_Data.Length; i++)
            {
                // At most seven cards are built, so the last one is card 6 at (0, -2.5). Later
                // entries in add_Data get no card.
                if (i < 7)
                {
                    this.GenerateAdd(this.add_Data[i], xPosition, yPosition);
                    if (xPosition == 0f)
                    {
                        xPosition = 5f;
                    }
                    else
                    {
                        xPosition = 0f;
                        yPosition -= 1.5f;
                    }
                }
            }
        }
    }

    private void OpenChest(Transform main)
    {
        // Marks the chest as opened before the sprite swap, so the next UpdateChest tick doesn't
        // put the closed sprite back.
        this.hasOpened = true;
        string id = string.Empty;
        string message = string.Empty;
        if (main.name == "Normal")
        {
            id = "cashbox_open";
            double gainedGold = JalreToGamble.GetGainedGold();
            message = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_COIN", GameVariables.Language);
            // The % in the localized notice is replaced with the formatted amount gained, as read
            // from JalreToGamble at this moment.
            message = message.Replace("%", Utilities.CurrencyType(gainedGold));
            Utilities.Message(message, new string[]
			{
				"Submit"
			}, Message.NoAction, null);
        }
        else
        {
            id = "gembox_open";
            double gainedGem = JalreToGamble.GetGainedGem();
            message = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_DIAMOND", GameVariables.Language);
            message = message.Replace("%", Utilities.CurrencyType(gainedGem));
            Utilities.Message(message, new string[]
			{
				"Submit"
			}, Message.NoAction, null);
        }
        main.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(id);
        // Queries storage again so the counts and any pending trades are refreshed after the chest
        // has been collected.
        this.QueryStorage(null);
    }

    /// <summary>
    /// isVIP only chooses the color: false gives grey and true gives white. The first argument
    /// chooses between a tk2dSprite and a tk2dTextMesh on the same transform.
    /// </summary>
    private void ChangeColor(Transform temp, bool isSprite, bool isVIP)
    {
        if (isSprite)
        {
            tk2dSprite sprite = temp.GetComponent<tk2dSprite>();
            if (!isVIP)
            {
                sprite.color = Color.grey;
            }
            else
            {
                sprite.color = Color.white;
            }
        }
        else
        {
            tk2dTextMesh textMesh = temp.GetComponent<tk2dTextMesh>();
            if (!isVIP)
            {
                textMesh.color = Color.grey;
            }
            else
            {
                textMesh.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Shows the badge when count is above zero. exclaimation shows "!" in place of the number, so
    /// a chest count of 1 reads "!" while 3 invitations read "3". A count of zero or less hides the
    /// badge.
    /// </summary>
    private void CheckIcons(Transform tempTransform, int count, bool exclaimation)
    {
        if (count > 0)
        {
            tempTransform.gameObject.SetActive(true);
            if (exclaimation)
            {
                tempTransform.FindChild("Number").GetComponent<TextMesh>().text = "!";
            }
            else
            {
                tempTransform.FindChild("Number").GetComponent<TextMesh>().text = count.ToString();
            }
        }
        else
        {
            tempTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scans the rows under one list and starts an avatar download for each row that is visible and
    /// not yet handled, finding the URL by the row's stored UID in data_1 and then data_2.
    /// </summary>
    private void UpdateProfile(Transform tempTransforms, JalreToGamble.AllianceData[] data_1, JalreToGamble.AllianceData[] data_2, string type)
    {
        foreach (Transform transform in tempTransforms)
        {
            // Only rows the camera is drawing now get avatars, so scrolling the list brings
            // off-screen rows in on a later tick.
            if (!transform.FindChild("Profile").GetComponent<SpriteRenderer>().GetComponent<Renderer>().isVisible)
            {
                continue;
            }
            // The row's local z marks progress: 0 means no avatar asked for yet, and -0.1 means
            // already started or already given the default sprite, so each row is handled once.
            if (transform.localPosition.z == 0f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.1f);
                string tempUid = string.Empty;
                string text = type;
                if (text != null)
                {
                    if (!(text == "Allies"))
                    {
                        if (text == "AddFriend")
                        {
                            // Add cards keep their UID under Invite/uid, and Allies rows,
                            // invitations included, keep it under Friend/btn_Unfriend/uid.
                            tempUid = transform.FindChild("Invite").FindChild("uid").GetComponent<TextMesh>().text;
                        }
                    }
                    else
                    {
                        tempUid = transform.FindChild("Friend").FindChild("btn_Unfriend").FindChild("uid").GetComponent<TextMesh>().text;
                    }
                }
                int matchIndex = -1;
                JalreToGamble.AllianceData[] matchData = data_1;
                // data_1 is scanned first and its last matching entry wins. data_2 is scanned only
                // when data_1 has no match, so an Allies row finds its UID among allies before
                // invitations.
                for (int i = 0; i < data_1.Length; i++)
                {
                    if (data_1[i].uid == tempUid)
                    {
                        matchIndex = i;
                        matchData = data_1;
                    }
                }
                if (data_2 != null && data_2.Length > 0 && matchIndex == -1)
                {
                    for (int j = 0; j < data_2.Length; j++)
                    {
                        if (data_2[j].uid == tempUid)
                        {
                            matchIndex = j;
                            matchData = data_2;
                        }
                    }
                }
                // Empty or null URLs and the one fixed URL compared here get the default sprite at
                // once, without a download.
                if (matchData[matchIndex].avatarURL != null && matchData[matchIndex].avatarURL != string.Empty && matchData[matchIndex].avatarURL != "https://lh3.googleusercontent.com/-XdUIqdMkCWA/AAAAAAAAAAI/AAAAAAAAAAA/4252rscbv5M/photo.jpg")
                {
                    // loadingQueue counts downloads in flight. LoadUserImage decrements it, and
                    // rows skipped here go back to z = 0 so that a later scan asks again.
                    if (this.loadingQueue <= 3)
                    {
                        this.loadingQueue++;
                        JalreTo.LoadAndCacheImage(matchData[matchIndex].avatarURL, base.gameObject, "LoadUserImage", 129, 129, transform.FindChild("Profile").GetComponent<SpriteRenderer>(), false);
                    }
                    else
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
                    }
                }
                else
                {
                    transform.FindChild("Profile").GetComponent<SpriteRenderer>().sprite = this.default_Sprite;
                }
            }
        }
    }

    private void OnAllianceTextureLoaded()
    {
        // The network check comes first, so without a connection the player gets the no-internet
        // message and the page never animates in.
        if (JalreTo.HasNetwork())
        {
            this.QueryMainAlliance(null);
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    /// <summary>
    /// QueryMainAlliance, QueryAlliance and QueryStorage send the same alliance info request and
    /// differ only in the method called with the reply.
    /// </summary>
    private void QueryMainAlliance(string message = null)
    {
        if (JalreTo.HasNetwork())
        {
            Loading.LoadingAnimation(true);
            // The int array is passed with every request here, unchanged from call to call.
            JalreToGamble.QueryAllianceInfo(Manager.Manager_Static, Alliance.Self_Obj, "OnQueryMainAlliance", new int[]
			{
				-200,
				-500,
				-501
			});
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void QueryAlliance(string message = null)
    {
        if (JalreTo.HasNetwork())
        {
            Loading.LoadingAnimation(true);
            JalreToGamble.QueryAllianceInfo(Manager.Manager_Static, Alliance.Self_Obj, "OnQueryAlliance", new int[]
			{
				-200,
				-500,
				-501
			});
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void QueryStorage(string message = null)
    {
        if (JalreTo.HasNetwork())
        {
            Loading.LoadingAnimation(true);
            JalreToGamble.QueryAllianceInfo(Manager.Manager_Static, Alliance.Self_Obj, "OnQueryStorage", new int[]
			{
				-200,
				-500,
				-501
			});
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void QueryAdd(string message = null)
    {
        if (JalreTo.HasNetwork())
        {
            Loading.LoadingAnimation(true);
            // The recommendation request replies to base.gameObject, which is the same object
            // Self_Obj holds after Start.
            JalreToGamble.QueryAllianceRecommend(Manager.Manager_Static, base.gameObject, "OnQueryAdd", new int[]
			{
				-200,
				-500,
				-501
			});
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnQueryMainAlliance(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            // The badge counts are reset before being recomputed, so a failed step can't leave
            // counts from the last visit.
            GameVariables.Allies_Counts = 0;
            GameVariables.Chest_Counts = 0;
            JalreToGamble.AllianceData[] inviteMeAlliance = JalreToGamble.GetInviteMeAlliance();
            GameVariables.Allies_Counts = inviteMeAlliance.Length;
            // One chest badge is shown once the shared cool-down has run out, the same test
            // ChestUpdate uses for the open buttons.
            DateTime readyTime = DateTime.Now.AddSeconds((double)JalreToGamble.GetReceivableCoolDown());
            TimeSpan timeSpan = readyTime.Subtract(DateTime.Now);
            if (timeSpan.TotalSeconds <= 0.0)
            {
                GameVariables.Chest_Counts = 1;
            }
            this.CheckIcons(this.alliesIcon_Transform, GameVariables.Allies_Counts, false);
            this.CheckIcons(this.storageIcon_Transform, GameVariables.Chest_Counts, true);
            // The page transition starts only after a successful reply, so the badges already hold
            // fresh counts when the page grows in.
            this.Transition_In(null);
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnQueryAlliance(bool isSuccess)
    {
        if (isSuccess)
        {
            // Old rows go back to the pool before the new ones are built, so a re-query after
            // respond, upgrade or remove doesn't stack duplicate rows.
            this.DespawnList(null);
            this.invitation_Data = JalreToGamble.GetInviteMeAlliance();
            this.allies_Data = JalreToGamble.GetMyAlliance();
            this.allies_Transforms = new Transform[this.invitation_Data.Length + this.allies_Data.Length];
            int rowIndex = 0;
            float yPosition = 2f;
            // Invitations are listed first and allies below them, sharing one running index and
            // one y that drops 1.5 per row.
            if (this.invitation_Data.Length > 0)
            {
                for (int i = 0; i < this.invitation_Data.Length; i++)
                {
                    this.Generate(this.invitation_Data[i], "BG_S1", true, yPosition, rowIndex);
                    rowIndex++;
                    yPosition -= 1.5f;
                }
            }
            if (this.allies_Data.Length > 0)
            {
                for (int j = 0; j < this.allies_Data.Length; j++)
                {
                    this.Generate(this.allies_Data[j], "BG_S2", false, yPosition, rowIndex);
                    rowIndex++;
                    yPosition -= 1.5f;
                }
            }
            // Lists of five rows or fewer don't scroll. With more, the limit is 1.5 per row beyond
            // four, so 8 rows allow a scroll of 1.5 × 4 = 6.
            if (this.allies_Transforms != null && this.allies_Transforms.Length > 5)
            {
                this.maxBoundary = 1.5f * (this.allies_Transforms.Length - 4);
            }
            else
            {
                this.maxBoundary = 0f;
            }
            this.allies_Transform.gameObject.SetActive(true);
            double allyCount = 0.0;
            double maxAllianceCount = JalreToGamble.GetMaxAllianceCount();
            if (this.allies_Transforms != null && this.allies_Transforms.Length > 0)
            {
                // The ally total is all rows less the invitations, shown against the maximum
                // alliance count, so 2 invitations and 7 allies read 7 over the maximum.
                allyCount = (double)(this.allies_Transforms.Length - this.invitation_Data.Length);
            }
            this.allies_Transform.FindChild("Total").FindChild("Value").GetComponent<TextMesh>().text = Utilities.CurrencyType(allyCount) + "/" + Utilities.CurrencyType(maxAllianceCount);
            Transform transform = this.allies_Transform.FindChild("None");
            // The None placeholder shows only when there are no invitations and no allies.
            if (this.invitation_Data.Length == 0 && this.allies_Data.Length == 0)
            {
                transform.gameObject.SetActive(true);
                transform.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "NoAllies", GameVariables.Language);
            }
            else
            {
                transform.gameObject.SetActive(false);
            }
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
        // SetSwipe runs on failure as well, so the list returns to the top with the limit from the
        // last successful reply.
        this.SetSwipe();
        Loading.LoadingAnimation(false);
    }

    private void OnQueryStorage(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            // Storage replies start the trade chain from the Normal chest, and CheckChestStatus
            // moves on to VIP by itself.
            this.CheckChestStatus("Normal");
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnQueryAdd(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            this.DespawnList(null);
            this.add_Data = JalreToGamble.GetRecommendAlliance();
            this.UpdateAdd();
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnAccomplishGold(bool isSuccess)
    {
        if (isSuccess)
        {
            JalreToGamble.TradeInfo latestAccomplishedTrade = JalreToGamble.GetLatestAccomplishedTrade();
            // A settled gold trade that isn't done credits nothing and shows nothing, and the gem
            // check still follows.
            if (latestAccomplishedTrade.isDone)
            {
                double gainedGold = latestAccomplishedTrade.gainGoldValue;
                // The coin total is updated with the amount the settled trade reports, and the
                // same amount replaces % in the notice.
                Utilities.UpdateCoin(gainedGold);
                string message = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_COIN", GameVariables.Language);
                message = message.Replace("%", Utilities.CurrencyType(gainedGold));
                Utilities.Message(message, new string[]
				{
					"Submit"
				}, Message.StorageGoldReturn, null);
            }
            // The gem check runs after any settled gold trade, done or not. The loading indicator
            // stays up until the gem check closes it.
            this.CheckChestStatus("VIP");
        }
        else
        {
            Loading.LoadingAnimation(false);
            Utilities.Message(Utilities.TextString("Message", "TEXT_ALLIANCE_ERROR_SYNC", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnAccomplishGem(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            JalreToGamble.TradeInfo latestAccomplishedTrade = JalreToGamble.GetLatestAccomplishedTrade();
            if (latestAccomplishedTrade.isDone)
            {
                double gainedGem = latestAccomplishedTrade.gainGemValue;
                Utilities.UpdateGem(gainedGem);
                string message = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_DIAMOND", GameVariables.Language);
                message = message.Replace("%", Utilities.CurrencyType(gainedGem));
                Utilities.Message(message, new string[]
				{
					"Submit"
				}, Message.StorageGoldReturn, null);
            }
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ALLIANCE_ERROR_SYNC", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoNetwork, null);
        }
    }

    private void OnGainGold(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            // Collecting clears the chest badge count before CheckTips, credits the gold, and then
            // OpenChest swaps the icon, shows the notice and re-queries storage.
            GameVariables.Chest_Counts = 0;
            Utilities.CheckTips();
            Manager.ReportQuest(12, 1.0);
            Utilities.UpdateCoin(JalreToGamble.GetGainedGold());
            this.OpenChest(this.normalChest_Transform);
        }
        else
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            // These two server codes have their own localized text in the Alliance table and are
            // shown as a toast. Any other failure gets the generic error dialog.
            if (serverErrorCode == "alliance_collect_money_1" || serverErrorCode == "alliance_collect_money_2")
            {
                Utilities.ToastMessage(this.alliance_Transform, Vector3.zero, Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language));
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
    }

    private void OnGainGem(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            GameVariables.Chest_Counts = 0;
            Utilities.CheckTips();
            Manager.ReportQuest(12, 1.0);
            Utilities.UpdateGem(JalreToGamble.GetGainedGem());
            this.OpenChest(this.vipChest_Transform);
        }
        else
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            if (serverErrorCode == "alliance_collect_gem_1" || serverErrorCode == "alliance_collect_gem_2")
            {
                Utilities.ToastMessage(this.alliance_Transform, Vector3.zero, Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language));
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
    }

    private void OnInviteAlliance(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (!isSuccess)
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            // Known send errors have their own Alliance text and show as a toast at the same spot
            // as the success toast. Unknown errors get the generic dialog.
            if (serverErrorCode == "alliance_request_send_1" || serverErrorCode == "alliance_request_send_2" || serverErrorCode == "alliance_request_send_3" || serverErrorCode == "alliance_request_send_4" || serverErrorCode == "alliance_request_send_5" || serverErrorCode == "alliance_request_send_6" || serverErrorCode == "alliance_request_send_7")
            {
                Utilities.ToastMessage(this.alliance_Transform, new Vector3(-5.15f, -2.1f, -10f), Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language));
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
        else
        {
            // InvitedRow_Transform is set only when a recommended card sent the invite. Invites typed
            // in by ID skip the card update.
            if (!(Alliance.InvitedRow_Transform == null))
            {
                foreach (Transform child in Alliance.InvitedRow_Transform)
                {
                    string childName = child.name;
                    if (childName != null)
                    {
                        if (!(childName == "Invite"))
                        {
                            if (childName == "Invited")
                            {
                                child.gameObject.SetActive(true);
                                child.FindChild("Text").GetComponent<TextMesh>().text = Utilities.TextString("Alliance", "Sent", GameVariables.Language);
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }
            Utilities.ToastMessage(this.alliance_Transform, new Vector3(-5.15f, -2.1f, -10f), Utilities.TextString("Message", "TEXT_ALLIANCE_INVITESUCCESS", GameVariables.Language));
            // The input is reset to the placeholder after success, so the same ID isn't resent by
            // pressing Send again.
            Manager.ReportQuest(10, 1.0);
            this.inviteCode_TextMesh.text = Utilities.TextString("Alliance", "EnterID", GameVariables.Language);
        }
        // The stored row is cleared on success and on failure, so a later ID-typed invite can't
        // update a card from an earlier invite.
        Alliance.InvitedRow_Transform = null;
    }

    private void OnRespondAlliance(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (!isSuccess)
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            if (serverErrorCode == "alliance_request_respond_1" || serverErrorCode == "alliance_request_respond_2" || serverErrorCode == "alliance_request_respond_3" || serverErrorCode == "alliance_request_respond_4" || serverErrorCode == "alliance_request_respond_5")
            {
                Utilities.ToastMessage(this.alliance_Transform, new Vector3(-5.15f, -2.1f, -10f), Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language));
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
        else
        {
            // After a response the invitation badge count is cleared and the Allies list is
            // re-queried, so the answered invitation leaves the list.
            GameVariables.Allies_Counts = 0;
            Utilities.CheckTips();
            this.QueryAlliance(null);
            Manager.ReportQuest(11, 1.0);
        }
    }

    private void OnUpgradeAlliance(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (!isSuccess)
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            if (serverErrorCode == "alliance_upgrade_1" || serverErrorCode == "alliance_upgrade_2" || serverErrorCode == "alliance_upgrade_3" || serverErrorCode == "alliance_upgrade_4")
            {
                // Upgrade failures with known codes show their own Alliance text in a dialog, not
                // a toast, unlike invite and respond failures.
                Utilities.Message(Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoAction, null);
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
        else
        {
            // A successful upgrade only re-queries the list; OnQueryAlliance rebuilds the rows
            // with the new levels and costs.
            this.QueryAlliance(null);
            Manager.ReportQuest(13, 1.0);
        }
    }

    private void OnRemoveAlliance(bool isSuccess)
    {
        Loading.LoadingAnimation(false);
        if (!isSuccess)
        {
            string serverErrorCode = JalreTo.GetServerErrorCode();
            if (serverErrorCode == "alliance_remove_1" || serverErrorCode == "alliance_remove_2")
            {
                Utilities.Message(Utilities.TextString("Alliance", serverErrorCode, GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoAction, null);
            }
            else
            {
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
				{
					"Submit"
				}, Message.NoNetwork, null);
            }
        }
        else
        {
            // Removing an ally clears the invitation badge count, rebuilds the list and confirms
            // with a dialog.
            GameVariables.Allies_Counts = 0;
            Utilities.CheckTips();
            this.QueryAlliance(null);
            Utilities.Message(Utilities.TextString("Message", "TEXT_ALLIANCE_UNFRIENDSUCCESS", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoAction, null);
        }
    }

    private void OnAccomplishUpgradeAlliance(bool isSuccess)
    {
        // userData is decoded before the success check; it is a JSON object with "Price", or else
        // a plain number (or nothing), which leaves hashtable null.
        Hashtable hashtable = JSON.JsonDecode(JalreToGamble.GetLatestAccomplishedTrade().userData) as Hashtable;
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            // A trade that is done only shows the sync notice. A trade that isn't done refunds its
            // price in gems and says so.
            JalreToGamble.TradeInfo latestAccomplishedTrade = JalreToGamble.GetLatestAccomplishedTrade();
            if (latestAccomplishedTrade.isDone)
            {
                string text = Utilities.TextString("Message", "TEXT_BUILDING_SYNC", GameVariables.Language);
                Utilities.Message(text, new string[]
				{
					"Submit"
				}, Message.NoAction, null);
                Manager.ReportQuest(13, 1.0);
            }
            else
            {
                string refundMessage = Utilities.TextString("Message", "TEXT_ALLIANCE_ERROR_UPGRADE", GameVariables.Language);
                double price = 0.0;
                if (hashtable != null && hashtable["Price"] != null)
                {
                    price = Utilities.LoadDouble(hashtable["Price"], price);
                }
                else
                {
                    price = Utilities.LoadDouble(latestAccomplishedTrade.userData, price);
                }
                refundMessage = refundMessage.Replace("%", Utilities.CurrencyType(price));
                // The refund is cast to int before UpdateGem, so a price of 12.7 returns 12 gems,
                // while the message shows the full amount through CurrencyType.
                Utilities.UpdateGem((int)price);
                Utilities.Message(refundMessage, new string[]
				{
					"Submit"
				}, Message.NoAction, null);
            }
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoAction, null);
        }
    }

    private void OnAccomplishRemoveAlliance(bool isSuccess)
    {
        // Same refund handling as the upgrade case, using the remove message, and without a quest
        // report on success.
        Hashtable hashtable = JSON.JsonDecode(JalreToGamble.GetLatestAccomplishedTrade().userData) as Hashtable;
        Loading.LoadingAnimation(false);
        if (isSuccess)
        {
            JalreToGamble.TradeInfo latestAccomplishedTrade = JalreToGamble.GetLatestAccomplishedTrade();
            if (latestAccomplishedTrade.isDone)
            {
                string text = Utilities.TextString("Message", "TEXT_BUILDING_SYNC", GameVariables.Language);
                Utilities.Message(text, new string[]
				{
					"Submit"
				}, Message.NoAction, null);
            }
            else
            {
                string refundMessage = Utilities.TextString("Message", "TEXT_ALLIANCE_ERROR_REMOVE", GameVariables.Language);
                double price = 0.0;
                if (hashtable != null && hashtable["Price"] != null)
                {
                    price = Utilities.LoadDouble(hashtable["Price"], price);
                }
                else
                {
                    price = Utilities.LoadDouble(latestAccomplishedTrade.userData, price);
                }
                refundMessage = refundMessage.Replace("%", Utilities.CurrencyType(price));
                // The price is cast to int here as well, so any fraction is dropped from the gems
                // returned.
                Utilities.UpdateGem((int)price);
                Utilities.Message(refundMessage, new string[]
				{
					"Submit"
				}, Message.NoAction, null);
            }
        }
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_ERROR", GameVariables.Language), new string[]
			{
				"Submit"
			}, Message.NoAction, null);
        }
    }

    private void LoadUserImage(object[] datas)
    {
        // datas[0] is the downloaded texture, or null on failure, and datas[1] is the row's
        // renderer passed into LoadAndCacheImage.
        SpriteRenderer spriteRenderer = (SpriteRenderer)datas[1];
        if (datas[0] != null)
        {
            Texture2D texture2D = (Texture2D)datas[0];
            // The texture is rescaled to 129×129, the size also passed to the loader, before a
            // whole-texture sprite is made from it.
            TextureScale.Bilinear(texture2D, 129, 129);
            spriteRenderer.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100f);
        }
        else
        {
            spriteRenderer.sprite = this.default_Sprite;
        }
        // The counter drops on success and on failure, so a failed download frees its place for
        // the next visible row.
        this.loadingQueue--;
    }

    private void OnAllianceAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        // Runs in the middle of the in-animation, after the scale-up and before the buttons come
        // back on.
        Utilities.SetScene(Scene.Alliance, Alliance.Self_Obj);
    }

    private void StartUpdatingProfile(string message = null)
    {
        // Repeats UpdatingProfile on every step until StopAllActions, so rows that scroll into
        // view get avatars later.
        CocosAction.RunAction(Alliance.Self_Obj, CCRepeatForever.Create((CCActionInterval)CCSpawn.Create(new CCFiniteTimeAction[]
		{
			CCCallFunc.Create(Alliance.Self_Obj, "UpdatingProfile", "Updating Profile")
		})));
    }

    private void UpdatingProfile()
    {
        // Both lists are scanned on every tick whichever page is shown. Rows already handled are
        // skipped by the z marker.
        this.UpdateProfile(this.alliesList_Transform, this.allies_Data, this.invitation_Data, "Allies");
        this.UpdateProfile(this.addList_Transform, this.add_Data, null, "AddFriend");
    }

    private void StopAllAction(string message)
    {
        // Also stops the repeating chest and avatar loops, which have no stop of their own.
        CocosAction.StopAllActions(Alliance.Self_Obj);
    }

    private void DespawnList(string message = null)
    {
        // Each row is moved under spawner_Transform before despawning, so the list loses a child
        // every time. The outer loop scans again until no child is left, catching rows the inner
        // pass misses as the child list shrinks.
        while (this.alliesList_Transform.childCount > 0)
        {
            foreach (Transform row in this.alliesList_Transform)
            {
                row.parent = this.spawner_Transform;
                Transform profile = row.FindChild("Profile");
                PoolManager.Pools["CardSpawner"].Despawn(row);
                // Downloaded avatar textures and their sprites are destroyed to free memory. Rows
                // whose texture is Original_Texture keep it, since default_Sprite and other rows
                // use it.
                if (!(profile == null) && !(profile.GetComponent<SpriteRenderer>() == null) && !(profile.GetComponent<SpriteRenderer>().material.mainTexture == null) && !(profile.GetComponent<SpriteRenderer>().material.mainTexture == Manager.Original_Texture))
                {
                    UnityEngine.Object.Destroy(profile.GetComponent<SpriteRenderer>().material.mainTexture);
                    profile.GetComponent<SpriteRenderer>().material.mainTexture = null;
                    UnityEngine.Object.Destroy(profile.GetComponent<SpriteRenderer>().sprite);
                    profile.GetComponent<SpriteRenderer>().sprite = null;
                }
            }
        }
        while (this.addList_Transform.childCount > 0)
        {
            foreach (Transform row in this.addList_Transform)
            {
                row.parent = this.spawner_Transform;
                Transform profile = row.FindChild("Profile");
                PoolManager.Pools["CardSpawner"].Despawn(row);
                if (!(profile == null) && !(profile.GetComponent<SpriteRenderer>() == null) && !(profile.GetComponent<SpriteRenderer>().material.mainTexture == null) && !(profile.GetComponent<SpriteRenderer>().material.mainTexture == Manager.Original_Texture))
                {
                    UnityEngine.Object.Destroy(profile.GetComponent<SpriteRenderer>().material.mainTexture);
                    profile.GetComponent<SpriteRenderer>().material.mainTexture = null;
                    UnityEngine.Object.Destroy(profile.GetComponent<SpriteRenderer>().sprite);
                    profile.GetComponent<SpriteRenderer>().sprite = null;
                }
            }
        }
    }

    private void SetMainObject(string value)
    {
        // Unlike SetButtons, an unparsable value falls back to false here and hides the page.
        bool active = Utilities.LoadBool(value, false);
        this.main_Obj.SetActive(active);
    }

    private void SetAlliesObject(string value)
    {
        bool active = Utilities.LoadBool(value, false);
        this.allies_Obj.SetActive(active);
        // Allies, Storage and Add share background_Obj, so hiding any of them also hides the
        // shared background.
        this.background_Obj.SetActive(active);
    }

    private void SetStorageObject(string value)
    {
        bool active = Utilities.LoadBool(value, false);
        this.storage_Obj.SetActive(active);
        this.background_Obj.SetActive(active);
    }

    private void SetRefreshObject(string value)
    {
        bool active = Utilities.LoadBool(value, false);
        this.refresh_Obj.SetActive(active);
    }

    private void SetAddObject(string value)
    {
        bool active = Utilities.LoadBool(value, false);
        this.add_Obj.SetActive(active);
        this.background_Obj.SetActive(active);
    }

    private void ScaleAnimation(object[] paras)
    {
        // The tween passes the current value first and the target transform second. The value goes
        // from 0 to 1 on the way in and from 1 to 0 on the way out, and all three axes get it.
        float scale = Utilities.LoadFloat(paras[0], 0f);
        Transform target = (Transform)paras[1];
        target.localScale = new Vector3(scale, scale, scale);
    }

    private void OnButtonReleased(tk2dButton inputButton)
    {
        // Presses are ignored during a scene transition and while a finger is moving, so ending a
        // swipe on a row button doesn't trigger it.
        if (GameVariables.CurrentScene != Scene.Transition && !GameVariables.IsFingerMoving)
        {
            switch (inputButton.name)
            {
                // Page buttons only set Destination_Page and restart Initialization, which queries
                // again and then runs Transition_In for that page.
                case ALLIES_BUTTON:
                    Alliance.Destination_Page = Page.Allies;
                    Utilities.ChangeScene(Alliance.Self_Obj, "Initialization");
                    break;
                case STORAGE_BUTTON:
                    Alliance.Destination_Page = Page.Storage;
                    Utilities.ChangeScene(Alliance.Self_Obj, "Initialization");
                    break;
                case ADD_BUTTON:
                    Alliance.Destination_Page = Page.Add;
                    Utilities.ChangeScene(Alliance.Self_Obj, "Initialization");
                    break;
                case UPGRADECOIN_BUTTON:
                    // The building index is passed before the Building scene's Initialization
                    // runs. The three upgrade buttons differ only in that index.
                    Utilities.GetBuildingPosition(0);
                    Utilities.ChangeScene(Building.Self_Obj, "Initialization");
                    break;
                case UPGRADEGEM_BUTTON:
                    Utilities.GetBuildingPosition(6);
                    Utilities.ChangeScene(Building.Self_Obj, "Initialization");
                    break;
                case UPGRADEALLIES_BUTTON:
                    Utilities.GetBuildingPosition(4);
                    Utilities.ChangeScene(Building.Self_Obj, "Initialization");
                    break;
                case REFRESH_BUTTON:
                    // The refresh button is hidden first and the recommendation query is sent at
                    // once. OnQueryAdd rebuilds the grid from the reply.
                    this.RefreshAnimation();
                    this.QueryAdd(null);
                    break;
                case SHARE_BUTTON:
                    {
                        string shareTitle = Utilities.TextString("Others", "Share_Title", GameVariables.Language);
                        string shareText = Utilities.TextString("Alliance", "Share", GameVariables.Language);
                        // The % in the localized share text is replaced with this player's UID, so
                        // friends can type it in with EnterID.
                        shareText = shareText.Replace("%", JalreTo.GetUID().ToString());
                        JalreTo.Share(shareTitle, shareText, null);
                        break;
                    }
                case ENTERID_BUTTON:
                    // The input field is blanked while the keyboard is open. Update and
                    // OnApplicationFocus then read the typed result through KeyBoardCheck.
                    this.keyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
                    this.inviteCode_TextMesh.text = string.Empty;
                    break;
                case SEND_BUTTON:
                    // Sending needs real text: an empty field, such as one left while the keyboard
                    // is still open, or the placeholder, shows an input error toast.
                    if (this.inviteCode_TextMesh.text.Length > 0 && this.inviteCode_TextMesh.text != Utilities.TextString("Alliance", "EnterID", GameVariables.Language))
                    {
                        string inviteCode = this.inviteCode_TextMesh.text;
                        Loading.LoadingAnimation(true);
                        JalreToGamble.InviteAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnInviteAlliance", inviteCode, new int[]
						{
							-200,
							-500,
							-501
						});
                    }
                    else
                    {
                        Utilities.ToastMessage(this.alliance_Transform, new Vector3(-5.15f, -2.1f, -10f), Utilities.TextString("Alliance", "Input_Error", GameVariables.Language));
                    }
                    break;
                case OPENCHEST_BUTTON:
                    {
                        // The chest is chosen by the parent's name, Normal or VIP, the same names
                        // ChestUpdate uses, so both open buttons share this one case.
                        string text2 = inputButton.transform.parent.name;
                        if (text2 != null)
                        {
                            if (!(text2 == "Normal"))
                            {
                                if (text2 == "VIP")
                                {
                                    if (JalreTo.HasNetwork())
                                    {
                                        // Non-VIP players pressing the VIP chest are sent to the
                                        // subscription purchase. VIP players collect only when the
                                        // receivable gem amount is above zero.
                                        if (GameVariables.IsVIP)
                                        {
                                            if (JalreToGamble.GetReceivableGem() > 0)
                                            {
                                                Loading.LoadingAnimation(true);
                                                JalreToGamble.GainGem(Manager.Manager_Static, Alliance.Self_Obj, "OnGainGem", new int[]
                                                {
													-200,
													-500,
													-501
                                                });
                                            }
                                            else
                                            {
                                                Utilities.Message(Utilities.TextString("Message", "TEXT_ALLIANCE_NOTREADYGEM", GameVariables.Language), new string[]
                                                {
													"Submit"
                                                }, Message.NoAction, null);
                                            }
                                        }
                                        else
                                        {
                                            JalreTo.SubscribeItem(Purchase.Self_Obj, "OnSubscribeItem", "com.calvinex.funbigtwo.product.vip");
                                        }
                                    }
                                    else
                                    {
                                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
                                        {
											"Submit"
                                        }, Message.NoNetwork, null);
                                    }
                                }
                            }
                            else if (JalreTo.HasNetwork())
                            {
                                // Gold is collected only when the receivable amount is above zero.
                                // Otherwise a not-ready message is shown and no request is sent.
                                if (JalreToGamble.GetReceivableGold() > 0.0)
                                {
                                    Loading.LoadingAnimation(true);
                                    JalreToGamble.GainGold(Manager.Manager_Static, Alliance.Self_Obj, "OnGainGold", new int[]
                                    {
										-200,
										-500,
										-501
                                    });
                                }
                                else
                                {
                                    Utilities.Message(Utilities.TextString("Message", "TEXT_ALLIANCE_NOTREADYCOIN", GameVariables.Language), new string[]
                                    {
										"Submit"
                                    }, Message.NoAction, null);
                                }
                            }
                            else
                            {
                                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[]
                                {
									"Submit"
                                }, Message.NoNetwork, null);
                            }
                        }
                        break;
                    }
            }
        }
    }
}
