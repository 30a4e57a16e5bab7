/*
 * Runs the settings panel: it shows and hides the panel with scale animations, cycles the volume
 * and speed options, switches language and opens the history, support, leave and menu actions.
 * Start copies the inspector references into statics, subscribes OnButtonReleased to every button
 * and adjusts layout for resolution. Initialization redraws the labels, then asks for the setting
 * textures with OnSettingTextureLoaded as the callback, which starts the entry animation. Each
 * press changes a value or opens a popup or scene, then SettingUpdate redraws every sprite and
 * label from GameVariables. The animation steps call methods by string name, so renaming
 * SetButtons, SetSettingObject, ScaleAnimation or OnSettingAnimationComplete breaks those
 * sequences.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Setting : MonoBehaviour
{
	//Static variables
	public static GameObject Self_Obj;	
	/// <summary>
	/// These statics are filled by SetStaticVariable in Start, and the static methods read only
	/// them, so SettingUpdate or InAnimation called before Start finds them unassigned.
	/// </summary>
	public static tk2dSprite Music_Sprite;
	public static tk2dSprite Sfx_Sprite;
	public static tk2dSprite Speed_Sprite;
	public static tk2dSprite History_Sprite;
	public static tk2dSprite Home_Sprite;
	public static tk2dSprite Tw_Sprite;
	public static tk2dSprite Us_Sprite;
	
	public static Transform Title_Transform;
	public static Transform Setting_Transform;
	public static Transform Music_Transform;
	public static Transform Sfx_Transform;
	public static Transform Speed_Transform;
	public static Transform History_Transform;
	public static Transform Support_Tranfsorm;
	public static Transform Home_Transform;
	
	//Object variables	
	public GameObject setting_Obj;
	/// <summary>
	/// ResolutionCheck passes each of these to Utilities.SceneResolution.
	/// </summary>
	public Transform[] resolution_Transforms;
	
	//Visual variables
	public tk2dSprite music_Sprite;
	public tk2dSprite sfx_Sprite;
	public tk2dSprite speed_Sprite;
	public tk2dSprite history_Sprite;
	public tk2dSprite home_Sprite;
	public tk2dSprite tw_Sprite;
	public tk2dSprite us_Sprite;
	
	//Position variables
	public Transform title_Transform;
	public Transform setting_Transform;
	public Transform music_Transform;
	public Transform sfx_Transform;
	public Transform speed_Transform;
	public Transform history_Transform;
	public Transform support_Tranfsorm;
	public Transform home_Transform;
	
	//Array Variables
	public tk2dButton[] buttons;

	//Button naming
	public const string MUSIC_BUTTON = "btn_Music";
	/// <summary>
	/// OnButtonReleased matches these against each pressed button's GameObject name, so a button
	/// renamed in the scene stops reacting. SetHomeSprite renames one button between HOME_BUTTON
	/// and LEAVE_BUTTON at runtime.
	/// </summary>
	public const string SFX_BUTTON = "btn_Effect";
	public const string SPEED_BUTTON = "btn_Speed";
	public const string HISTORY_BUTTON = "btn_History";
	public const string SUPPORT_BUTTON = "btn_Support";
	public const string HOME_BUTTON = "btn_Home";
	public const string LEAVE_BUTTON = "btn_Leave";
	public const string EXIT_BUTTON = "btn_Exit";
	public const string US_BUTTON = "btn_EN_US";
	public const string TW_BUTTON = "btn_ZH_TW";
	
	//Use this for initialization
	void Start()
	{
		//Set value to static variables
		SetStaticVariable();
		
		//Set button delegate in array
		SetDelegate();
		
		ResolutionCheck();
	}
	
	void Initialization(string message = null)
	{
		SettingUpdate();
		
		// The callback is named as a string, so OnSettingTextureLoaded must keep that name for the
		// panel to animate in.
		object[] paras = new object[] { new Material[][] { GameMaterials.Setting_Materials }, new string[] { "Setting" }, Self_Obj, "OnSettingTextureLoaded" };
		Utilities.StartLoadingTextures(paras);
	}
	
	void SetDelegate()
	{
		for (int count = 0; count < buttons.Length; count++)
		{
			// Start calls this once; calling it again would add a second subscription and run
			// OnButtonReleased twice per press.
			buttons[count].ButtonPressedEvent += this.OnButtonReleased;
		}
	}
	
	void SetButtons(string value)
	{
		// The value arrives as the string "true" or "false" from the CCCallFunc steps. The
		// sequences disable the buttons while they run so a press can't start a second sequence
		// midway.
		bool tempState = Utilities.LoadBool(value, true);
		
		for (int count = 0; count < buttons.Length; count++)
		{
			buttons[count].enabled = tempState;
		}
	}
	
	void SetStaticVariable()
	{
		Self_Obj = gameObject;
		Music_Sprite = music_Sprite;
		Sfx_Sprite = sfx_Sprite;
		Speed_Sprite = speed_Sprite;
		History_Sprite = history_Sprite;
		Home_Sprite = home_Sprite;
		Tw_Sprite = tw_Sprite;
		Us_Sprite = us_Sprite;
		
		Title_Transform = title_Transform;
		Setting_Transform = setting_Transform;
		Music_Transform = music_Transform;
		Sfx_Transform = sfx_Transform;
		Speed_Transform = speed_Transform;
		History_Transform = history_Transform;
		Support_Tranfsorm = support_Tranfsorm;
		Home_Transform = home_Transform;
	}
	
	void Transition_In()
	{
		InAnimation();
	}
	
	void Transition_Out(object[] paras)
	{
		// paras holds the target GameObject first and the name of the method to call on it second.
		GameObject tempObj = (GameObject)paras[0];
		string tempCallBack = paras[1].ToString();
		
		OutAnimation(tempObj, tempCallBack);
	}
	
	static void InAnimation()
	{
		// Order: buttons off, panel active, scale 0 to 1 over 0.5s with back-out easing, current
		// scene set to Setting, buttons back on.
		CocosAction.RunAction(Self_Obj,
			//First of all disable all buttons
			CCSequence.Create(CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
			//Enable Setting Object
			CCCallFunc.Create(Self_Obj, "SetSettingObject", "true"),
			//Ease its scale to all active object
			CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Setting_Transform, 0.0f, 1.0f)),
			CCCallFunc.Create(Self_Obj, "OnSettingAnimationComplete", "Setting Entered"),
			//Finally enable all buttons
			CCCallFunc.Create(Self_Obj, "SetButtons", "true")));
	}
	
	static void OutAnimation(GameObject target_Obj, string callBack)
	{
		// The panel shrinks from 1 to 0 over 0.25s and is hidden. After a 0.5s pause, callBack is
		// invoked on target_Obj, and only then are the buttons re-enabled.
		CocosAction.RunAction(Self_Obj,
			//First of all disable all buttons
			CCSequence.Create(CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
			//Ease its scale to all active object
			CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Setting_Transform, 1.0f, 0.0f)),
			CCCallFunc.Create(Self_Obj, "SetSettingObject", "false"),
			//Wait for animation and switch to target scene
			CCDelayTime.Create(0.5f),
			CCCallFunc.Create(target_Obj, callBack, "Entering Target Scene : "),
			CCCallFunc.Create(Self_Obj, "SetButtons", "true") ));
	}
	
	void ResolutionCheck()
	{
		for (int i = 0; i < resolution_Transforms.Length; i++)
			Utilities.SceneResolution(resolution_Transforms[i], true);
	}
	
	///
	/// The following are setting for gameplay scene
	/// 
	
	void ActivateSetting()
	{
		// Gameplay is paused at once, before the open animation starts.
		GamePlay.IsPlaying = false;
		
		CocosAction.RunAction(Self_Obj,
			//First of all disable all buttons
			CCSequence.Create(CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
			//Enable Setting Object
			CCCallFunc.Create(Self_Obj, "SetSettingObject", "true"),
			//Ease its scale to all active object
			CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Setting_Transform, 0.0f, 1.0f)),
			//Finally enable all buttons
			CCCallFunc.Create(Self_Obj, "SetButtons", "true")));
	}

	void DeactivateSetting()
	{
		CocosAction.RunAction(Self_Obj,
			//First of all disable all buttons
			CCSequence.Create(CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
			//Ease its scale to all active object
			CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Setting_Transform, 1.0f, 0.0f)),
			CCCallFunc.Create(Self_Obj, "SetSettingObject", "false"),
			CCCallFunc.Create(Self_Obj, "SetButtons", "true") ));
		
		GamePlay.IsPlaying = true;
	}
	
	public static void LeaveGamePopUp()
	{
		// Same popup text, buttons and handler as the LEAVE_BUTTON case and the non-gameplay
		// HOME_BUTTON case.
		string[] button_Texts = new string[3] { "Return", "LeaveGame", "GoLook" };
		Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_QUIT", GameVariables.Language), button_Texts, Message.LeaveGame, null);
	}
	
	static void TextChange(Transform tempParent, string type)
	{
		string text = Utilities.TextString("Setting", type, GameVariables.Language);
		// The same text goes on the parent and on each direct child. Every child must carry a
		// TextMesh, or GetComponent returns null and the assignment throws.
		tempParent.GetComponent<TextMesh>().text = text;
		
		foreach (Transform child in tempParent)
		{
			child.GetComponent<TextMesh>().text = text;
		}
	}
	
	static void SetVolumeSpriteAndText(tk2dSprite tempSprite, Transform tempTransform, float value, string spriteName, string textName)
	{
		//Set overall control volume
		if (value == 0.25f)
		{
			// Exact float comparisons hold because SetVolume only produces 0, 0.25, 0.5 and 1; any
			// other value shows Off. Example: music at 0.5 gives sprite "Setting_Music_2" and text
			// key "MusicMed".
			spriteName += "1"; textName += "Low";
		}
		else if (value == 0.50f)
		{
			spriteName += "2"; textName += "Med";
		}
		else if (value == 1.00f)
		{
			spriteName += "3"; textName += "High";
		}
		else
		{
			spriteName += "Off"; textName += "Off";
		}
		
		tempSprite.SetSprite(spriteName);
		
		TextChange(tempTransform, textName);
	}
	
	static void SetSpeedSpriteAndText(tk2dSprite tempSprite, Transform tempTransform, float value, string spriteName, string textName)
	{
		//Set player speed
		if (value == 1)
		{
			// 1 shows Normal with text key "SpeedMed", 2 shows Fast, and 0 or any other value
			// shows Slow.
			spriteName += "Normal"; textName += "Med";
		}
		else if (value == 2)
		{
			spriteName += "Fast"; textName += "Fast";
		}
		else
		{
			spriteName += "Slow"; textName += "Slow";
		}
		
		tempSprite.SetSprite(spriteName);
		
		TextChange(tempTransform, textName);
	}
	
	static void SetLanguageSprite(tk2dSprite tempSprite, string usName, string twName, string childName)
	{
		string parentName = "Setting_";
		// Example: SetLanguageSprite(Us_Sprite, "On", "Off", "EN_US") with language ZH_TW gives
		// parent sprite "Setting_Off", child object "Setting_EN_US_" and child sprite
		// "Setting_EN_US_Off".
		string childObjectName = parentName + childName + "_";
		string childSpriteName = string.Empty;
		// With a language other than EN_US or ZH_TW, parentName stays "Setting_" and childSpriteName
		// stays empty, so both SetSprite calls get names that no case here builds.
		switch (GameVariables.Language)
		{
		case "EN_US":
			parentName += usName; childSpriteName += childObjectName + usName;
			break;
		case "ZH_TW":
			parentName += twName; childSpriteName += childObjectName + twName;
			break;
		}
		
		tempSprite.SetSprite(parentName);
		
		// FindChild looks only at direct children, so the sprite needs a child named exactly
		// childObjectName.
		tempSprite.transform.FindChild(childObjectName).GetComponent<tk2dSprite>().SetSprite(childSpriteName);
	}
	
	static void SetSupportText(Transform textTransform)
	{
		TextChange(textTransform, "Support");
	}
	
	static void SetHistoryColorAndCollider(tk2dSprite tempSprite, Transform textTransform)
	{
		TextMesh tempText = textTransform.GetComponent<TextMesh>();
		BoxCollider tempCollider = tempSprite.transform.GetComponent<BoxCollider>();
		// In gameplay the history button is greyed and its collider disabled, so it can't be
		// pressed there.
		switch (GameVariables.CurrentScene)
		{
		case Scene.Gameplay:
			tempText.color = new Color(0.50f, 0.50f, 0.50f, 1);
			tempSprite.color = new Color(0.50f, 0.50f, 0.50f, 1);
			tempCollider.enabled = false;
			break;
		default:
			tempText.color = new Color(1.00f, 1.00f, 1.00f, 1);
			tempSprite.color = new Color(1.00f, 1.00f, 1.00f, 1);
			tempCollider.enabled = true;
			break;
		}
		TextChange(textTransform, "History");
	}
	
	static void SetHomeSprite(tk2dSprite tempSprite, Transform textTransform)
	{
		// The renamed GameObject decides which case OnButtonReleased takes. In gameplay the button
		// shows Return and acts as HOME_BUTTON; elsewhere it shows Leave and acts as LEAVE_BUTTON.
		string textName = "Menu";
		switch (GameVariables.CurrentScene)
		{
		case Scene.Gameplay:
			tempSprite.SetSprite("Setting_Return");
			tempSprite.name = Setting.HOME_BUTTON;
			textName = "Menu";
			break;
		default:
			tempSprite.SetSprite("Setting_Leave");
			tempSprite.name = Setting.LEAVE_BUTTON;
			textName = "Leave";
			break;
		}
		
		TextChange(textTransform, textName);
	}
	
	float SetVolume(float value, string volumeName)
	{
		// Cycle 0 → 0.25 → 0.5 → 1 → 0. Any other value is stored unchanged and then displays as
		// Off. The result persists through ObscuredPrefs under volumeName.
		if (value == 0f) value = 0.25f; //Low
		else if (value == 0.25f) value = 0.5f; //Med
		else if (value == 0.5f) value = 1f; //High
		else if (value == 1f) value = 0f; //Off
		
		ObscuredPrefs.SetFloat(volumeName, value);
		return value;
	}
	
	int SetSpeed(int value)
	{
		// Cycle 1 → 2 → 0 → 1, and any out-of-range value resets to 1. SaveGame here runs before
		// the caller stores the result; the SPEED_BUTTON case saves again after assigning it.
		if (value == 1) value = 2; //Fast
		else if (value == 2) value = 0; //Slow
		else if (value == 0) value = 1; //Normal
		else value = 1;
		
		Utilities.SaveGame();
		
		return value;
	}
	
	///
	/// Callbacks
	/// 
	
	void OnSettingTextureLoaded()
	{
		Transition_In();
	}
	
	void OnSettingAnimationComplete(string message)
	{
		JalreTo.DebugLog(message);
		// ActivateSetting skips this step, so when the panel opens from gameplay CurrentScene
		// stays Gameplay and the gameplay branches apply.
		Utilities.SetScene(Scene.Setting, Self_Obj);
	}
	
	void SetSettingObject(string value)
	{
		// An unreadable value defaults to false here, so the panel stays hidden.
		bool state = Utilities.LoadBool(value, false);
		
		setting_Obj.SetActive(state);
	}
	
	void ScaleAnimation(object[] paras)
	{
		// paras[0] is the current tweened value and paras[1] the Transform given to
		// CCActionTween.Create; all three axes get the same scale.
		float scale = Utilities.LoadFloat(paras[0]);
		Transform targetTransform = (Transform)paras[1];
		
		targetTransform.localScale = new Vector3(scale, scale, scale);
	}
	
	void OnButtonReleased(tk2dButton inputButton)
	{
		// Presses are ignored during a scene transition, and SettingUpdate is skipped as well.
		if (GameVariables.CurrentScene != Scene.Transition)
		{			
			switch (inputButton.name)
			{
			case MUSIC_BUTTON:
				// The new volume goes to both GamePlay and Utilities. SetVolume has already
				// written it to prefs, so this case skips SaveGame.
				GameVariables.MusicVolume = SetVolume(GameVariables.MusicVolume, "MusicVolume");				
				GamePlay.SetMusicVolume(GameVariables.MusicVolume);
				Utilities.SetMusicVolume(GameVariables.MusicVolume);
				break;
				
			case SFX_BUTTON:
				GameVariables.SfxVolume = SetVolume(GameVariables.SfxVolume, "EffectVolume");				
				
				// DontRequireReceiver lets this pass when no script handles SetSFXVolume, but
				// GamePlayManager.Self_Obj must still be non-null.
				GamePlayManager.Self_Obj.SendMessage("SetSFXVolume", SendMessageOptions.DontRequireReceiver);
				Utilities.SaveGame();
				break;
				
			case SPEED_BUTTON:
				GameVariables.gameSave.GameSpeed = SetSpeed(GameVariables.gameSave.GameSpeed);
				
				GamePlayManager.Self_Obj.SendMessage("SetSpeed", SendMessageOptions.DontRequireReceiver);
				Utilities.SaveGame();
				break;
				
			case HISTORY_BUTTON:
				Utilities.ChangeScene(History.Self_Obj, "Initialization");
				break;
				
			case HOME_BUTTON:
				// In gameplay a No/Yes popup leads to LeaveGameplay. Elsewhere the same quit popup
				// as LeaveGamePopUp is shown.
				if (GameVariables.CurrentScene != Scene.Gameplay)
				{
					string[] button_Texts = new string[3] { "Return", "LeaveGame", "GoLook" };
					Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_QUIT", GameVariables.Language), button_Texts, Message.LeaveGame, null);
				}
				else 
				{
					string[] button_Texts = new string[2] { "No", "Yes" };
					Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_LEAVE", GameVariables.Language), button_Texts, Message.LeaveGameplay, null);
				}
				break;
			
			case LEAVE_BUTTON:
				string[] quitButton_Texts = new string[3] { "Return", "LeaveGame", "GoLook" };
				Utilities.Message(Utilities.TextString("Message", "TEXT_NOTICE_QUIT", GameVariables.Language), quitButton_Texts, Message.LeaveGame, null);
				break;
			
			case SUPPORT_BUTTON:
				// "N0" gives whole numbers with group separators, such as 1234567 → "1,234,567"
				// under an en-US culture; the separator follows the current culture.
				JalreTo.Support(GameVariables.gameSave.PlayerName,
					GameVariables.gameSave.Currency.ToString("N0"),
					GameVariables.gameSave.Diamond.ToString("N0"));
				break;
			
			case US_BUTTON:
				Utilities.SetLanguage("EN_US");
				// Shared localized sprites are refreshed here; this panel's own labels are redrawn
				// by the SettingUpdate call after the switch.
				Utilities.SpriteLanguageSetting(Menu.Localization_Sprites);
				
				GamePlayManager.Self_Obj.SendMessage("LanguageSetting", SendMessageOptions.DontRequireReceiver);
				break;
				
			case TW_BUTTON:
				Utilities.SetLanguage("ZH_TW");
				Utilities.SpriteLanguageSetting(Menu.Localization_Sprites);
				
				GamePlayManager.Self_Obj.SendMessage("LanguageSetting", SendMessageOptions.DontRequireReceiver);
				break;				
				
			case EXIT_BUTTON:
				// In gameplay the panel closes; elsewhere the exit returns to the menu scene.
				if (GameVariables.CurrentScene == Scene.Gameplay)
					Utilities.CloseSetting();
				else 
				{
					Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
				}
				break;
			}
			
			// This runs after every press outside a transition, even when the name matches no
			// case.
			SettingUpdate();
		}
	}
	
	/// <summary>
	/// Redraws every option from GameVariables and needs SetStaticVariable to have run, since it
	/// reads only the statics.
	/// </summary>
	public static void SettingUpdate()
	{
		SetVolumeSpriteAndText(Music_Sprite, Music_Transform, GameVariables.MusicVolume, "Setting_Music_", "Music");
		SetVolumeSpriteAndText(Sfx_Sprite, Sfx_Transform, GameVariables.SfxVolume, "Setting_Effect_", "Effect");
		SetSpeedSpriteAndText(Speed_Sprite, Speed_Transform, GameVariables.gameSave.GameSpeed, "Setting_Speed_", "Speed");
		
		SetHistoryColorAndCollider(History_Sprite, History_Transform);
		SetHomeSprite(Home_Sprite, Home_Transform);
		
		SetLanguageSprite(Us_Sprite, "On", "Off", "EN_US");
		SetLanguageSprite(Tw_Sprite, "Off", "On", "ZH_TW");
		
		TextChange(Title_Transform, "Title");
		
		SetSupportText(Support_Tranfsorm);
	}
}
