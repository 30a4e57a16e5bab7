/*
 * Runs the rename panel. Start caches static references, hooks every button to one handler and
 * lays out the UI, and Initialization localizes the text and plays the scale-in sequence. The
 * input button opens the on-screen keyboard, and KeyBoardCheck filters its text when the app
 * regains focus. The rename button checks byte length, difference from the saved name and gem
 * balance before opening a Yes/No dialog. RenameSuccess and RenameFailed handle the outcome; both
 * clear the input and re-enable the rename button's collider.
 */
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/* Rename System Script
 * Controls all behaviours in Rename System (Including Initialization of setting, Animation, UI Update, and Transition event)
*/
public class Rename : MonoBehaviour
{
    #region Constant
    // Button instance
    private const string RENAME_BUTTON = "btn_Rename";
    private const string EXIT_BUTTON = "btn_Exit";
    private const string INPUT_BUTTON = "InputField";
    #endregion

    #region Public / Private Variable Declaration
    /// <summary>
    /// Set in Start; the static animation methods use it as the target of their CocosAction
    /// callbacks, which call this object's methods by name.
    /// </summary>
    public static GameObject Self_Obj;

    public static Transform Rename_Transform;
    /// <summary>
    /// Filled from the input field when the rename button is pressed and emptied again by
    /// ResetText.
    /// </summary>
    public static string NameHolder;    // Holder of desired Name

    public GameObject rename_Obj;

    public Transform rename_Transform;

    public tk2dSprite[] localization_Sprites;
    public Transform[] resolution_Transforms;
    public TextMesh inputField_TextMesh, title_TextMesh, reminder_TextMesh, reminder_1_TextMesh, reminder_2_TextMesh;

    /// <summary>
    /// Opened by the input button and read in KeyBoardCheck; it stays set until the keyboard
    /// reports done with non-empty text.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    public tk2dButton[] buttons;
    #endregion

    #region Initialization
    /// <summary>
    /// SetStaticVariable has to run first, because InAnimation reads Self_Obj and Rename_Transform.
    /// </summary>
    void Start()
    {
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }

    /// <summary>
    /// Called by method name as a scene-change callback; the message argument is not used.
    /// </summary>
    void Initialization(string message = null)
    {
        Utilities.SpriteLanguageSetting(localization_Sprites);

        // Text Setting according to Language
        TextChange(title_TextMesh, "NameChange_Title");
        TextChange(reminder_TextMesh, "NameChangeReminder");
        TextChange(reminder_1_TextMesh, "NameChangeReminder_1");
        TextChange(reminder_2_TextMesh, "NameChangeReminder_2");

        Transition_In();
    }

    void SetDelegate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }

    /// <summary>
    /// The value arrives as a string from the animation callbacks; LoadBool falls back to true.
    /// </summary>
    void SetButtons(string value)
    {
        bool isEnabled = Utilities.LoadBool(value, true);            //Enable / Disable all button (Used when playing animation)

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = isEnabled;
        }
    }

    void SetStaticVariable()
    {
        Self_Obj = gameObject;
        Rename_Transform = rename_Transform;
    }
    #endregion

    #region Display Animation
    void Transition_In()
    {
        InAnimation();
    }

    /// <summary>
    /// paras[0] must be the GameObject to call next and paras[1] the name of its callback method.
    /// </summary>
    void Transition_Out(object[] paras)
    {
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj, callBack);
    }

    /// <summary>
    /// Buttons stay disabled for the 0.5 second back-out tween from scale 0 to 1 and are re-enabled
    /// only after the scene is set, so a press cannot start a second transition mid-animation.
    /// </summary>
    static void InAnimation()
    {
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
            CCCallFunc.Create(Self_Obj, "SetRenameObject", "true"),
            CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Rename_Transform, 0, 1)),
            CCCallFunc.Create(Self_Obj, "OnRenameAnimationComplete", "Rename Entered"),
            CCCallFunc.Create(Self_Obj, "SetButtons", "true")
        ));
    }

    /// <summary>
    /// Mirrors InAnimation: a 0.25 second shrink from 1 to 0, then the panel is hidden, then a 0.5
    /// second pause, and only then is callBack invoked on target_Obj.
    /// </summary>
    static void OutAnimation(GameObject target_Obj, string callBack)
    {
        CocosAction.RunAction(Self_Obj, CCSequence.Create(
            CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
            CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Rename_Transform, 1, 0)),
            CCCallFunc.Create(Self_Obj, "SetRenameObject", "false"),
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
            Utilities.SceneResolution(resolution_Transforms[i], false);
        }
    }

    /// <summary>
    /// Localization strings hold a literal backslash-n, which is turned into a real line break
    /// here. Every child of textMesh is expected to carry a TextMesh and receives the same text.
    /// </summary>
    static void TextChange(TextMesh textMesh, string key)
    {
        string localizedText = Utilities.TextString("Others", key, GameVariables.Language);
        localizedText = localizedText.Replace("\\n", "\n");
        textMesh.text = localizedText;

        foreach (Transform child in textMesh.transform)
        {
            child.GetComponent<TextMesh>().text = localizedText;
        }
    }

    #endregion

    #region Rename Methods
    void ResetText()
    {
        inputField_TextMesh.text = string.Empty;
        NameHolder = string.Empty;
    }
    #endregion

    #region Event Receiver - Controller
    // Receiver on transition complete
    void OnRenameAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Rename, Self_Obj);   //Set Scene accordingly, change scene interface
    }

    // Set the Level Part accordingly
    void SetRenameObject(string value)
    {
        bool isActive = Utilities.LoadBool(value, false);

        rename_Obj.SetActive(isActive);
    }

    // Control UI Scale operation
    void ScaleAnimation(object[] paras)
    {
        // Called on each tween step with the interpolated scale in paras[0] and the target
        // transform in paras[1].
        float scale = Utilities.LoadFloat(paras[0], 0);
        Transform targetTrans = (Transform)paras[1];
        targetTrans.localScale = new Vector3(scale, scale, scale);
    }

    // Update save to rename player name
    void RenameSuccess()
    {
        // The first rename only sets NameChanged. Every later rename deducts the 250 gems whose
        // balance was checked when the rename button was pressed.
        if (GameVariables.gameSave.NameChanged == true)
        {
            Utilities.UpdateGem(-250);
        }
        else
        {
            GameVariables.gameSave.NameChanged = true;
        }

        // PlayerName is read from the input field here, before ResetText clears it a few lines
        // below.
        GameVariables.gameSave.PlayerName = inputField_TextMesh.text;
        Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_NAMECHANGESUCCESS", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
        Utilities.SetAndLimitName(Menu.Name_Text, GameVariables.gameSave.PlayerName);

        Utilities.SaveGame();
        ResetText();

        // Enable box collider
        rename_Obj.transform.FindChild(RENAME_BUTTON).GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Error codes other than -1000 all show the generic failure message.
    /// </summary>
    void RenameFailed(int errorCode)
    {
        ResetText();

        // Enable box collider
        rename_Obj.transform.FindChild(RENAME_BUTTON).GetComponent<BoxCollider>().enabled = true;

        // If name has been used, Error Code will be -1000
        if (errorCode == -1000)
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_SAMENAME", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
        else
        {
            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_NAMECHANGEFAILED", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
        }
    }

    /// <summary>
    /// Keyboard input is collected when the app regains focus after the on-screen keyboard closes.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            KeyBoardCheck();
        }
    }

    // Check and Filter what character / how many character user can input in the field
    void KeyBoardCheck()
    {
        if (keyboard != null)
        {
            if (keyboard.done && !string.IsNullOrEmpty(keyboard.text))
            {
                byte[] byteCheck = Encoding.UTF8.GetBytes(keyboard.text);
                // The limit counts UTF-8 bytes, not characters. For example, five CJK characters
                // take 15 bytes and pass, six take 18 and are rejected, and fifteen ASCII letters
                // pass.
                if (byteCheck.Length <= 15)     //Check whether the input exceed 15 bytes
                {
                    inputField_TextMesh.text = keyboard.text;
                    if (inputField_TextMesh.text.Length > 5)    // Beyond 5 characters - Autoresize the font size
                    {
                        // Shrinks the font by one point per character beyond five. A 9-character
                        // name gets 50 - 4 = 46, and a 15-character ASCII name gets 40.
                        inputField_TextMesh.fontSize = 50 - (inputField_TextMesh.text.Length - 5);
                    }
                    else
                    {
                        inputField_TextMesh.fontSize = 50;
                    }

                    if (Regex.IsMatch(inputField_TextMesh.text, @"[^\u4e00-\u9fa5_a-zA-Z0-9\s]"))   // Check whether there is a special character
                    {
                        ResetText();
                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_NAMECHANGE", GameVariables.Language), new string[] { "Submit" }, Message.RenameError);
                    }
                }
                else
                {
                    ResetText();
                    Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_NAMECHANGE", GameVariables.Language), new string[] { "Submit" }, Message.RenameError);
                }

                // Cleared only after a finished, non-empty result, so a keyboard that was
                // cancelled or left empty is checked again on the next focus.
                keyboard = null;
            }
        }
    }

    // Button Control
    void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            switch (inputButton.name)
            {
                case RENAME_BUTTON:
                    // Captured before validation, so it holds the text even when the checks below
                    // reject it.
                    NameHolder = inputField_TextMesh.text;

                    var byteArray = System.Text.Encoding.UTF8.GetBytes(inputField_TextMesh.text);
                    // Uses the same byte count as KeyBoardCheck, with a lower bound added. A
                    // single CJK character is 3 bytes and passes, while "ab" is 2 bytes and is
                    // rejected.
                    if (byteArray.Length >= 3 && byteArray.Length <= 15) // Based on char data 3 - 15, we can define users input string size
                    {
                        // Submitting the name already saved gets the generic name-change error.
                        if (inputField_TextMesh.text != GameVariables.gameSave.PlayerName)
                        {
                            // Check what type of rename, and required diamond
                            if (GameVariables.gameSave.NameChanged == true)
                            {
                                // Only the balance is checked here; the gems are taken in
                                // RenameSuccess.
                                if (Utilities.HasEnoughGem(250)) // Deduct 250 after success rename, else - Diamond Lack
                                {                                
                                    Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_NAMECHANGE", GameVariables.Language), new string[] { "No", "Yes" }, Message.Rename);
                                }
                                else
                                {
                                    Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                                }
                            }
                            else
                            {
                                Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_FREENAMECHANGE", GameVariables.Language), new string[] { "No", "Yes" }, Message.Rename);
                            }
                        }
                        else
                        {
                            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_NAMECHANGE", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                        }
                    }
                    else
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_NAMECHANGE", GameVariables.Language), new string[] { "Submit" }, Message.NoAction);
                    }
                    break;
                case EXIT_BUTTON:
                    Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                    break;
                case INPUT_BUTTON:
                    // Opens an empty single-line keyboard with autocorrection on; its text is read
                    // later by KeyBoardCheck.
                    keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, true, false);
                    break;
            }
        }
    }
    #endregion
}
