/*
 * Drives a level-selection screen with three stage panels showing the previous, current and next
 * level. Start scales the resolution transforms, copies inspector references into static fields
 * and subscribes every button. Initialization then fills the panel texts, localizes sprites and
 * starts texture loading, whose callback plays the scale-in animation. The static methods read
 * Self_Obj and Level_Transforms, so they only work after Start has run. Pressing a level button
 * either shows a not-enough-coins message or stores the chosen level and hands control to
 * gameplay.
 */
using UnityEngine;

public class Level : MonoBehaviour {

    // Inspector-Assigned Values
    public tk2dButton[]     buttons;

    public Transform[]      resolution_Transforms;

    public tk2dSprite[]     localization_Sprites;
    public Transform[]      level_Transforms;
    public GameObject       level_Obj;

    // Static Variables
    private const string LEVEL_BUTTON = "btn_Level";

    /// <summary>
    /// Each Start call overwrites these, so the static methods act on the last Level that started.
    /// </summary>
    public static GameObject        Self_Obj;
    public static GameObject        Level_Obj;
    public static Transform[]       Level_Transforms;
    public static tk2dSprite[]      Localization_Sprites;

    //Class-Related Methods
    private void    Start() {

        for(int index = 0; index < resolution_Transforms.Length; index++){
            Utilities.SceneResolution(resolution_Transforms[index], true);
        }

        // Static fields are assigned before buttons can fire, because the handlers and animations
        // read them.
        SetStaticVariable();
        SetDelegate();
    }

    /// <summary>
    /// Reached by method name rather than a direct call. Texts are refreshed before the textures
    /// load, and the loader calls "OnLevelTextureLoaded" on Self_Obj when it finishes, which starts
    /// the in-animation.
    /// </summary>
    private void Initialization(string message = null) {

        UpdateLevelInfo();

        Utilities.SpriteLanguageSetting(Localization_Sprites);

        // The loader takes one positional object[]: material groups, folder names, the receiver
        // object and the callback method name.
        object[] parameters = new object[4];
        parameters[0] = new Material[1][] { GameMaterials.Level_Materials };
        parameters[1] = new string[] { "Level" };
        parameters[2] = Self_Obj;
        parameters[3] = "OnLevelTextureLoaded";
        Utilities.StartLoadingTextures(parameters);
    }

    /// <summary>
    /// Sets the delegate for each button.
    /// </summary>
    private void    SetDelegate() {
        for (int index = 0; index < buttons.Length; index++) {
            buttons[index].ButtonPressedEvent += OnButtonReleased;
        }
    }

    /// <summary>
    /// Enables or disables the buttons.
    /// </summary>
    /// <param name="value">Value.</param>
    private void SetButtons(string value) {

        // The action sequences pass "true" or "false" as strings, and LoadBool turns that into the
        // enabled flag for every button.
        bool status = Utilities.LoadBool(value, true);

        for (int index = 0; index < buttons.Length; index++) {
            buttons[index].enabled = status;
        }
    }

    /// <summary>
    /// Sets the static variable.
    /// </summary>
    private void SetStaticVariable() {

        Self_Obj = gameObject;
        Level_Transforms = level_Transforms;
        Level_Obj = level_Obj;
        Localization_Sprites = localization_Sprites;

    }

    #region Static Methods.
    /// <summary>
    /// Buttons are disabled and the level object is shown. All three panels then grow from 0 to 1
    /// together, with back-out easing: 0.5s for the side panels and 0.25s for the centre. Buttons
    /// are re-enabled only after the scene is registered, so presses cannot land mid-tween.
    /// </summary>
    public static void  InAnimation() {

        CocosAction.RunAction(Self_Obj,
            CCSequence.Create(
                CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                CCCallFunc.Create(Self_Obj, "SetLevelObject", "true"),
                CCSpawn.Create(
                    CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Level_Transforms[0], 0, 1)),
                    CCEaseBackOut.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Level_Transforms[1], 0, 1)),
                    CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Level_Transforms[2], 0, 1))
                ),
                CCCallFunc.Create(Self_Obj, "OnLevelAnimationComplete", "Level Entered"),
                CCCallFunc.Create(Self_Obj, "SetButtons", "true")
            )
        );
    }

    /// <summary>
    /// The in-animation in reverse: panels shrink to 0 and the level object is hidden. After a 0.5s
    /// pause, callBack is invoked by name on target_Obj with a text argument.
    /// </summary>
    public static void OutAnimation(GameObject target_Obj, string callBack) {

        CocosAction.RunAction(Self_Obj,
            CCSequence.Create(
                CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
                CCSpawn.Create(
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Level_Transforms[0], 1, 0)),
                    CCEaseBackIn.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Level_Transforms[1], 1, 0)),
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Level_Transforms[2], 1, 0))
                ),
                CCCallFunc.Create(Self_Obj, "SetLevelObject", "false"),
                CCDelayTime.Create(0.5f),
                CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
                CCCallFunc.Create(Self_Obj, "SetButtons", "false")
            )
        );
    }
    #endregion Static Methods.

    private void    Transition_In() {
        InAnimation ();
    }

    /// <summary>
    /// paras[0] must be the target GameObject and paras[1] the callback name; a cast failure throws
    /// here.
    /// </summary>
    private void    Transition_Out(object[] paras) {
        GameObject target_Obj = (GameObject)paras [0];
        string call_Back = paras [1].ToString();
        OutAnimation (target_Obj, call_Back);
    }

    private void SetLevelObject(string value) {
        bool status = Utilities.LoadBool(value, false);
        Level_Obj.SetActive(status);
    }

    #region Text
    /// <summary>
    /// Levels are 1-based and LevelInfos is 0-based. At level 5 the panels show entries 3, 4 and 5,
    /// which are levels 4, 5 and 6. At level 1 the left panel is hidden, and at level 280 the right
    /// panel is hidden.
    /// </summary>
    public static void UpdateLevelInfo() {
        
        GameVariables.LevelInfos = Utilities.GetLevelInfo();

        int level = Utilities.CurrentLevel();

        if (level > 1) {
            UpdateText(Level_Transforms[0].FindChild("Texts"), GameVariables.LevelInfos[level - 2]);
        } else {
            UpdateText(Level_Transforms[0].FindChild("Texts"), null);
        }
        UpdateText(Level_Transforms[1].FindChild("Texts"), GameVariables.LevelInfos[level - 1]);
        if (level < 280) {
            UpdateText(Level_Transforms[2].FindChild("Texts"), GameVariables.LevelInfos[level]);
        } else {
            UpdateText(Level_Transforms[2].FindChild("Texts"), null);
        }

    }

    /// <summary>
    /// A null level hides the whole panel. Otherwise the panel is renamed to the level ID, because
    /// OnButtonReleased parses the pressed button's parent name as a level number.
    /// </summary>
    public static void UpdateText(Transform root, LevelInfo level) {

        if (level != null) {
            
            root.parent.gameObject.SetActive(true);

            root.parent.name = level.levelID.ToString();
            // Only children named Price, Entry, Condition, PerCard or Section are filled. Only
            // Section passes a number, the level ID, for "%" substitution.
            foreach (Transform child in root) {
                switch (child.name) {
                case "Price":
                    ChildText(child, Utilities.CurrencyType(level.price), 0);
                    break;

                case "Entry":
                    ChildText(child, Utilities.TextString("Others", "Condition", GameVariables.Language), 0);
                    break;

                case "Condition":
                    ChildText(child, Utilities.CurrencyType(level.condition), 0);
                    break;

                case "PerCard":
                    ChildText(child, Utilities.TextString("Others", "PerPoint", GameVariables.Language), 0);
                    break;

                case "Section":
                    ChildText(child, Utilities.TextString("Others", "Section", GameVariables.Language), level.levelID);
                    break;
                }
            }
        } else {
            root.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Children without a TextMesh are skipped. Every "%" is replaced only when value is positive,
    /// so passing 0 leaves the text as is. For example, "Section %" with ID 12 becomes "Section
    /// 12".
    /// </summary>
    public static void ChildText(Transform root, string text, int value) {

        if (root.GetComponent<TextMesh>() != null) {
            if (value > 0) {
                text = text.Replace("%", value.ToString());
            }
            root.GetComponent<TextMesh>().text = text;
            
        }
    }
    #endregion Text

    #region Event.

    /// <summary>
    /// Raises the level texture loaded event.
    /// </summary>
    private void OnLevelTextureLoaded() {

        Transition_In();
    }

    private void OnLevelAnimationComplete(string message) {

        JalreTo.DebugLog(message);

        // Marks Level as the current scene once the entry animation has finished.
        Utilities.SetScene(Scene.Level, Self_Obj);
    }

    /// <summary>
    /// Animation for scale.
    /// </summary>
    /// <param name="paras">Paras.</param>
    private void	ScaleAnimation(object[] paras) {
        
        // paras[0] is the tweened value and paras[1] the transform given to CCActionTween. The
        // value is applied as a uniform scale on all three axes.
        float value = Utilities.LoadFloat(paras[0], 0f);
        Transform targetTransform = (Transform)paras [1];

        targetTransform.localScale = new Vector3 (value, value, value);
    }

	private void OnButtonReleased(tk2dButton inputButton) {

		// Presses are ignored while a scene transition is running.
		if (GameVariables.CurrentScene != Scene.Transition) {
			switch (inputButton.name) {
            case LEVEL_BUTTON:
                // The saved currency is checked against the chosen stage's displayed entry
                // condition.
                if ((double)GameVariables.gameSave.Currency < (double)GameVariables.LevelInfos[int.Parse(inputButton.transform.parent.name) - 1].condition) {
                    // Shown when currency is strictly below the condition, with Close and GoLook
                    // buttons. A balance exactly equal to the condition is enough to enter.
                    Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_COIN", GameVariables.Language), new string[] {
                        "Close", "GoLook"
                    }, Message.GoToCoin, null);
                } else {
                    // A parent named "12" selects level 12, which was checked against
                    // LevelInfos[11]. Gameplay is then started through its Initialization method.
                    GameVariables.CurrentLevel = int.Parse(inputButton.transform.parent.name);
                    Utilities.ChangeScene(GamePlay.Self_Obj, "Initialization");
                }
				break;
			}
		}
	}
	#endregion Event.
}
