/*
 * Shows the local player's profile: game record, coins, levels, experience progress, VIP badge and
 * avatar, read from GameVariables.gameSave and Manager. Start publishes Self_Obj and the panel
 * transform in static fields and hooks every button to OnButtonReleased. Initialization fills
 * everything, then loads the PersonalInfo materials, and their callback runs the scale-in sequence
 * that registers the Setting scene. The buttons open the rename panel, open Purchase with its
 * destination page set to AvatarFrame, or go back to the menu. The animation steps call methods on
 * Self_Obj by name, so those method names must stay exactly as written.
 */
using UnityEngine;

public class PersonalInfo : MonoBehaviour {
	
	private const string RENAME_BUTTON = "btn_Rename";
	private const string AVATAR_BUTTON = "btn_AvatarFrame";
	private const string EXIT_BUTTON = "btn_Exit";
	
	[HideInInspector]
	public static GameObject Self_Obj;
	public static Transform Personal_Transform;

	public GameObject personal_Obj;
	public GameObject vip_Obj;
	public Transform personal_Transform;
	public Transform exp_Transform;
	public SpriteRenderer self_Sprite;
	public Transform[] resolution_Transforms;
	public tk2dSprite[] localization_Sprites;
	
	public TextMesh win_TextMesh;
	public TextMesh lose_TextMesh;
	public TextMesh draw_TextMesh;
	public TextMesh winRate_TextMesh;
	public TextMesh name_TextMesh;
	public TextMesh coin_TextMesh;
	public TextMesh coinTitle_TextMesh;
	public TextMesh statTitle_TextMesh;
	public TextMesh level_TextMesh;
	public TextMesh levelTitle_TextMesh;
	public TextMesh allLevel_TextMesh;
	public TextMesh allLevelTitle_TextMesh;
	public TextMesh honorLevel_TextMesh;
	public TextMesh honorLevelTitle_TextMesh;

	public tk2dButton[] buttons;

	private void Start() {
		SetStaticVariable();
		SetDelegate();
		ResolutionCheck();
	}
	
	/// <summary>
	/// The bar, texts, VIP badge, avatar and localized sprites are all filled before texture
	/// loading starts, so the panel already shows current data when the callback scales it in.
	/// </summary>
	private void Initialization(string message = null) {
		UpdateExperienceBar();
		UpdateText();
		CheckVIP();
		SetProfileSprite();
		Utilities.SpriteLanguageSetting(localization_Sprites);

		// When the PersonalInfo materials have loaded, OnPersonalInfoTextureLoaded is called on
		// Self_Obj by name.
		object[] parameters = new object[] { new Material[][] { GameMaterials.PersonalInfo_Materials }, new string[] { "PersonalInfo" },
											 Self_Obj, "OnPersonalInfoTextureLoaded" };
		Utilities.StartLoadingTextures(parameters);
	}

	private void SetDelegate() {
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].ButtonPressedEvent += OnButtonReleased;
		}
	}
	
	/// <summary>
	/// One enabled state for every button, with true as the fallback passed to LoadBool. The
	/// animations turn the buttons off for the length of each transition.
	/// </summary>
	private void SetButtons(string value) {
		bool switcher = Utilities.LoadBool(value, true);
		
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].enabled = switcher;
		}
	}
	
	private void SetStaticVariable() {
		Self_Obj = this.gameObject;
		Personal_Transform = personal_Transform;
	}

	private void Transition_In() {
		InAnimation();
	}
	
	/// <summary>
	/// paras[0] is the object to notify and paras[1] the name of the method invoked on it after the
	/// panel closes.
	/// </summary>
	private void Transition_Out(object[] paras) {
		GameObject targetObj = (GameObject)paras[0];
		string callBack = paras[1].ToString();
		OutAnimation(targetObj, callBack);
	}

	// Do not remove this line!!!
	#region
	// Animaiton
	private static void InAnimation() {
		// Buttons stay disabled while the panel is activated and scaled from 0 to 1 in 0.5 seconds
		// with a back-out ease. The Setting scene is registered before the buttons are enabled
		// again.
		CocosAction.RunAction(Self_Obj, 
			// Start Action
			// Start Main Animation
			CCSequence.Create(
				CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
				CCCallFunc.Create(Self_Obj, "SetPersonalObject", "true"),
				CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Personal_Transform, 0, 1)),
				CCCallFunc.Create(Self_Obj, "OnPersonalInfoAnimationComplete", "Player Information Entered"),
				CCCallFunc.Create(Self_Obj, "SetButtons", "true")
				)
			// End Main Animation
		 // End Action
		 );
	}
	
	private static void OutAnimation(GameObject target_Obj, string callBack) {
		// The panel closes in 0.25 seconds and is hidden. After a 0.5 second pause callBack is
		// invoked on target_Obj, and the buttons are re-enabled last.
		CocosAction.RunAction(Self_Obj, 
			// Start Action
			// Start Main Animation
			CCSequence.Create(
				CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
				CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Personal_Transform, 1, 0)),
				CCCallFunc.Create(Self_Obj, "SetPersonalObject", "false"),
				CCDelayTime.Create(0.5f),
				CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
				CCCallFunc.Create(Self_Obj, "SetButtons", "true")
				)
			// End Main Animation
		 // End Action
		 );
	}
	#endregion
	
	private void ResolutionCheck() {
		for (int i = 0; i < resolution_Transforms.Length; i++) {
			Utilities.SceneResolution(resolution_Transforms[i], false);
		}
	}
	
	private void UpdateText() {
		// Draws are the plays that were neither won nor lost. Example: 20 played, 9 won and 8 lost
		// gives 3 draws and a rate of 45, shown as "45%" followed by the label.
		int drawCount = GameVariables.gameSave.Achievement_Played - (GameVariables.gameSave.Achievement_Win + GameVariables.gameSave.Achievement_Lost);
		float winRate = 0;
		
		// The rate stays 0 when nothing has been won or played, which avoids dividing by zero.
		if (GameVariables.gameSave.Achievement_Win != 0 && GameVariables.gameSave.Achievement_Played != 0) {
			winRate = (float)GameVariables.gameSave.Achievement_Win / GameVariables.gameSave.Achievement_Played * 100;
		}
		
		SetText(win_TextMesh, Utilities.CurrencyType(GameVariables.gameSave.Achievement_Win) + Utilities.TextString("Others", "Win", GameVariables.Language));
		SetText(lose_TextMesh, Utilities.CurrencyType(GameVariables.gameSave.Achievement_Lost) + Utilities.TextString("Others", "Lost", GameVariables.Language));
		SetText(draw_TextMesh, Utilities.CurrencyType(drawCount) + Utilities.TextString("Others", "Draw", GameVariables.Language));
		SetText(winRate_TextMesh, winRate.ToString("F0") + "%" + Utilities.TextString("Others", "WinRate", GameVariables.Language));
		
		Utilities.SetAndLimitName(name_TextMesh, GameVariables.gameSave.PlayerName);
		
		SetText(coin_TextMesh, Utilities.CurrencyType(GameVariables.gameSave.Currency));
		// With loadFromFile set, the string is a key into the Others table for the current
		// language, not the text itself.
		SetText(coinTitle_TextMesh, "Personal_Coins", true);
		SetText(statTitle_TextMesh, "Personal_Stats", true);
		
		SetText(level_TextMesh, Utilities.CurrencyType(GameVariables.gameSave.CurrentTitleLevel));
		SetText(levelTitle_TextMesh, "PlayerLevel", true);
		
		SetText(allLevel_TextMesh, Utilities.GetAllLevel());
		SetText(allLevelTitle_TextMesh, "OverallLevel", true);
		
		SetText(honorLevel_TextMesh, Utilities.GetBuildingLevel("badge"));
		// This title comes from the Buildings table under a language-specific column, so it is
		// looked up here rather than through SetText's Others lookup.
		SetText(honorLevelTitle_TextMesh, Utilities.TextString("Buildings", "badge", "Title_" + GameVariables.Language));
	}
	
	/// <summary>
	/// With loadFromFile true, text is a key looked up in the Others table; otherwise it is shown
	/// as given. The result goes to tempText and to every direct child, and each child must have a
	/// TextMesh or the assignment throws.
	/// </summary>
	private void SetText(TextMesh tempText, string text, bool loadFromFile = false) {
		string textString = text;
		if (loadFromFile) {
			textString = Utilities.TextString("Others", text, GameVariables.Language);

		} else {
			textString = text;
		}
		
		tempText.text = textString;
		
		foreach (Transform childTrans in tempText.transform) { 
			childTrans.GetComponent<TextMesh>().text = textString;
		}
	}
	
	private void SetProfileSprite() {
		// Without a self texture, the sprite already on self_Sprite is kept. Otherwise the whole
		// texture is used, with its pivot centred and 100 pixels per unit.
		if (Manager.Self_Texture != null) {
			Sprite tempSprite = Sprite.Create(Manager.Self_Texture, 
			                                  new Rect(0, 0, 
			        Manager.Self_Texture.width, 
			        Manager.Self_Texture.height), 
			                                  new Vector2(0.5f, 0.5f), 100);
			self_Sprite.sprite = tempSprite;
		}
		
		// The frame is applied whether or not the sprite was replaced.
		Utilities.ChangeAvatarFrame(self_Sprite, GameVariables.gameSave.CurrentAvatarFrame);
	}
	
	private void CheckVIP() {
		if (GameVariables.IsVIP) {
			vip_Obj.SetActive(true);
		} else {
			vip_Obj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Works out the experience gained within the current level and the size of that level, then
	/// clips the bar and writes "gained/span" on it.
	/// </summary>
	private void UpdateExperienceBar() {
		double gainedExp = 0;
		// 11 serves as the start for level 1 and below. Higher levels read their start from the
		// EXP column of the TitleLevel table, and float.Parse throws if that cell is not a number.
		float levelStartExp = 11;
		double levelExpSpan = 0;
		
		if (GameVariables.gameSave.CurrentTitleLevel > 1) {
			levelStartExp = Mathf.Round(float.Parse(Utilities.TextString("TitleLevel", "TitleLevel_" + GameVariables.gameSave.CurrentTitleLevel.ToString(), "EXP")));
		}
		
		// Converting Text to Number
		// == Start
		gainedExp = GameVariables.gameSave.CurrentTitleLevelExp - levelStartExp;
		
		int nextLevel = GameVariables.gameSave.CurrentTitleLevel + 1;
		
		// Capping the next level at 1000 makes the span at level 1000 the EXP of level 1000 minus
		// itself, which is zero.
		if (nextLevel >= 1000) {
			nextLevel = 1000;
		}
		
		// The span is the rounded EXP of the next level minus that of the current one. Example:
		// EXP 400 at the current level and 520 at the next gives a span of 120; with 430
		// experience, the gained amount is 30.
		levelExpSpan = Mathf.Round(float.Parse(Utilities.TextString("TitleLevel", "TitleLevel_" + nextLevel.ToString(), "EXP"))) - Mathf.Round(float.Parse(Utilities.TextString("TitleLevel", "TitleLevel_" + GameVariables.gameSave.CurrentTitleLevel.ToString(), "EXP")));
		// == End
		
		// Update progress bar
		// == Start
		gainedExp = Mathf.Round((float)gainedExp);
		levelExpSpan = Mathf.Round((float)levelExpSpan);
		
		// The clip rect is shifted left by the unfilled fraction. With 40 of 80 gained, x is -(1 -
		// 0.5) = -0.5, so half the bar shows. At the capped level the span is zero and the bar
		// shows full.
		float filled = levelExpSpan > 0 ? (float)gainedExp / (float)levelExpSpan : 1;
		exp_Transform.GetComponent<tk2dClippedSprite>().ClipRect = new Rect(-1 * (1 - filled), 0, 1, 1);
		// == End
		
		// Update progress bar number
		string progressText = Utilities.CurrencyType(gainedExp) + "/" + Utilities.CurrencyType(levelExpSpan);
		// With the numbers above, the label reads "30/120" and the bar is a quarter filled. The
		// bar needs a child named Percentage that holds a TextMesh.
		SetText(exp_Transform.FindChild("Percentage").GetComponent<TextMesh>(), progressText);
	}
	
	private void OnPersonalInfoTextureLoaded() {
		Transition_In();
	}
	
	private void OnPersonalInfoAnimationComplete(string message) {
		JalreTo.DebugLog(message);
		Utilities.SetScene(Scene.Setting, Self_Obj);
	}
	
	/// <summary>
	/// Shows or hides the panel, with false as the fallback given to LoadBool.
	/// </summary>
	private void SetPersonalObject(string value) {
		bool switcher = Utilities.LoadBool(value, false);
		
		personal_Obj.SetActive(switcher);
	}
	
	/// <summary>
	/// paras[0] is the tweened value and paras[1] the transform handed to CCActionTween. The value
	/// becomes a uniform scale, and 0 is the fallback.
	/// </summary>
	private void ScaleAnimation(object[] paras) {
		float scale = Utilities.LoadFloat(paras[0], 0);
		Transform targetTrans = (Transform)paras[1];
		
		targetTrans.localScale = new Vector3(scale, scale, scale);
		
	}

	private void OnButtonReleased (tk2dButton inputButton) {
		// Nothing happens while a transition is running. Each button leads to another panel's
		// Initialization.
		if (GameVariables.CurrentScene != Scene.Transition) {
			switch (inputButton.name) {
				
			case RENAME_BUTTON:
				Utilities.ChangeScene(Rename.Self_Obj, "Initialization");
				break;
				
			case AVATAR_BUTTON:
				// Set before the scene change, so the page choice is already in place when
				// Purchase is entered.
				Purchase.Destination_Page = Page.AvatarFrame;
				Utilities.ChangeScene(Purchase.Self_Obj, "Initialization");
				break;
				
			case EXIT_BUTTON:
				Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
				break;
			}
		}
	}
}
