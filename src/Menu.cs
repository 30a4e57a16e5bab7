/*
 * Drives the main menu. At Start it copies its inspector references into static fields, parks the
 * currency bar, personal panel, button row and logo off screen, hooks the down, up and pressed
 * events of each entry in buttons, and adjusts scale for resolution. Transition_In either slides
 * the four panels in and then chains into the button pop-in (coming from the Initialization
 * scene), or runs the pop-in alone. Each animated sequence disables the buttons first and
 * re-enables them near its end. Most private methods here are reached only as name strings inside
 * CCCallFunc and CCActionTween steps, so their names and single-argument signatures must stay as
 * they are.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Menu : MonoBehaviour
{
	// Static Variables
	public static GameObject Self_Obj;
	/// <summary>
	/// The static copies let the static animation methods reach scene objects without an instance.
	/// They are only valid after SetStaticVariable has run in Start.
	/// </summary>
	public static tk2dTextMesh Currency_Text, Gem_Text;
	public static TextMesh Name_Text;
	public static GameObject Currency_Obj, Personal_Obj, Button_Obj, Logo_Obj;
	/// <summary>
	/// The four *Tip transforms are badge objects; UpdateTips finds a child named "Number" under
	/// each one, so that child must exist.
	/// </summary>
	public static Transform Play_Transform, More_Transform, Daily_Transform, QuestTip_Transform, BuildingTip_Transform, AllianceTip_Transform, EventsTip_Transform;
	/// <summary>
	/// Each From/To pair is the off-screen start and on-screen end of one slide. SetDefaultPosition
	/// computes them from the main camera, so they depend on the screen size when Start runs.
	/// </summary>
	public static Vector3 CurrencyPos_From, CurrencyPos_To, PersonalPos_From, PersonalPos_To, ButtonsPos_From, ButtonsPos_To, LogoPos_From, LogoPos_To;
	public static tk2dSprite[] Localization_Sprites;

	// Public Variables
	public tk2dTextMesh currency_Text, gem_Text;
	public TextMesh name_Text;
	public Transform coin_Transform, gem_Transform;
	public GameObject currency_Obj, personal_Obj, button_Obj, logo_Obj;
	public Transform play_Transform, more_Transform, daily_Transform;
	public SpriteRenderer background_Sprite;
	public Transform questTip_Transform, buildingTip_Transform, allianceTip_Transform, eventsTip_Transform;
	/// <summary>
	/// ResolutionCheck scales these by name: four specific names get SceneResolution with false,
	/// and every other entry gets true.
	/// </summary>
	public Transform[] resolution_Transforms;
	public tk2dSprite[] localization_Sprites;
	public GameObject more_Tip_Obj;
	public TextMesh more_Tip_TextMesh;

	// Private Variables
	const string PLAY_BUTTON = "btn_Play", MORE_BUTTON = "btn_More", DAILY_BUTTON = "btn_Daily", HOME_BUTTON = "btn_home", SETTING_BUTTON = "btn_setting", PERSONAL_BUTTON = "btn_Personal", 
					RENAME_BUTTON = "btn_Rename", LEADERBOARD_BUTTON = "btn_Leaderboard", QUEST_BUTTON = "btn_Quest", PURCHASE_BUTTON = "btn_Purchase", COIN_BUTTON = "btn_Coin", DIAMOND_BUTTON = "btn_Diamond", 
					TUTORIAL_BUTTON = "btn_Tutorial", EVENT_BUTTON = "btn_Event", ALLIANCE_BUTTON = "btn_Alliance", BUILDING_BUTTON = "btn_Building";
	/// <summary>
	/// One sprite serves as both the setting and the home button. SetSettingSprite swaps its sprite
	/// and its object name between SETTING_BUTTON and HOME_BUTTON.
	/// </summary>
	public tk2dSprite home_Sprite;
	/// <summary>
	/// Every entry gets all three event handlers in SetDelegate and is toggled together by
	/// SetButtons; a null entry would throw in both loops.
	/// </summary>
	public tk2dButton[] buttons;

    /// <summary>
    /// GameVariables.CurrentScene is read before it changes. Coming from Initialization plays the
    /// full slide-in, and any other scene replays only the button pop-in.
    /// </summary>
    public static void Transition_In ()
	{
		switch (GameVariables.CurrentScene)
		{
		case Scene.Initialization:
			MainAnimation ();
			break;
		default:
			ButtonInAnimation (false);
			break;
		}
	}
	
    /// <summary>
    /// Recomputes the four badges from counters in GameVariables. Calling InitQuest first by
    /// SendMessage presumably refreshes the quest counters read next. A badge shows only for a
    /// positive sum: for example, SignIn_Counts 1 and Quest_Counts 2 show "3", while 0 and 0 hide
    /// it.
    /// </summary>
    public static void UpdateTips()
	{
		Quests.Self_Obj.SendMessage ("InitQuest");
		int _QuestTipCount = GameVariables.SignIn_Counts + GameVariables.Quest_Counts;
		if (_QuestTipCount > 0)
		{
			QuestTip_Transform.gameObject.SetActive (true);
			QuestTip_Transform.FindChild ("Number").GetComponent<TextMesh> ().text = _QuestTipCount.ToString ();
		}
		else
		{
			QuestTip_Transform.gameObject.SetActive (false);
		}

		int _AllianceTipCount = GameVariables.Allies_Counts + GameVariables.Chest_Counts;
		if (_AllianceTipCount > 0)
		{
			AllianceTip_Transform.gameObject.SetActive (true);
			AllianceTip_Transform.FindChild ("Number").GetComponent<TextMesh> ().text = _AllianceTipCount.ToString ();
		}
		else
		{
			AllianceTip_Transform.gameObject.SetActive (false);
		}

		// Counts the buildings in the save whose upgraded flag is set; for example, two flagged
		// entries out of five give the badge "2".
		int _BuildingTipCount = 0;
		for (int _B = 0; _B < GameVariables.gameSave.buildingList.Length; _B ++)
		{
			if (GameVariables.gameSave.buildingList[ _B ].upgraded)
				_BuildingTipCount++;
		}
		if (_BuildingTipCount > 0)
		{
			BuildingTip_Transform.gameObject.SetActive (true);
			BuildingTip_Transform.FindChild ("Number").GetComponent<TextMesh> ().text = _BuildingTipCount.ToString ();
		}
		else
		{
			BuildingTip_Transform.gameObject.SetActive (false);
		}

		if (GameVariables.Event_Counts > 0)
		{
			EventsTip_Transform.gameObject.SetActive (true);
			EventsTip_Transform.FindChild ("Number").GetComponent<TextMesh> ().text = GameVariables.Event_Counts.ToString ();
		}
		else
		{
			EventsTip_Transform.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The order matters: the static fields must be set before anything reads them, and the panels
	/// are parked at their From positions before any animation can move them to To.
	/// </summary>
	private void Start ()
	{
		SetStaticVariable ();
		SetDefaultPosition ();
		SetDelegate ();
		ResolutionCheck ();
	}

	/// <summary>
	/// Reached by name: OnButtonReleased passes "Initialization" to Utilities.ChangeScene for each
	/// target, including Self_Obj for the home button. It refreshes the coin, gem, language sprites
	/// and name before starting the transition.
	/// </summary>
	private void Initialization (string message = null)
	{
		Utilities.CoinAnimation ();
		Utilities.GemAnimation ();
		Utilities.SpriteLanguageSetting (Localization_Sprites);
		Utilities.SetAndLimitName (Name_Text, GameVariables.gameSave.PlayerName);
		Transition_In ();
	}

	private void SetDelegate ()
	{
		// Handlers are added with +=, so running this more than once would call each handler
		// repeatedly per press.
		for (int _B = 0; _B < buttons.Length; _B ++)
		{
			buttons[ _B ].ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate (OnButtonDown);
			buttons[ _B ].ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate (OnButtonUp);
			buttons[ _B ].ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate (OnButtonReleased);
		}
	}

	/// <summary>
	/// Takes a string because CCCallFunc passes "false" or "true"; the string goes to LoadBool with
	/// true as its second argument, and the result is applied to every button alike.
	/// </summary>
	private void SetButtons (string value)
	{
		bool _Enabled = Utilities.LoadBool (value, true);

		for (int _B = 0; _B < buttons.Length; _B ++)
		{
			buttons[ _B ].enabled = _Enabled;
		}
	}

	private void SetStaticVariable ()
	{
		Self_Obj = gameObject;
		Currency_Text = currency_Text;
		Gem_Text = gem_Text;
		Name_Text = name_Text;
		Currency_Obj = currency_Obj;
		Personal_Obj = personal_Obj;
		Button_Obj = button_Obj;
		Logo_Obj = logo_Obj;
		Play_Transform = play_Transform;
		More_Transform = more_Transform;
		Daily_Transform = daily_Transform;
		QuestTip_Transform = questTip_Transform;
		BuildingTip_Transform = buildingTip_Transform;
		AllianceTip_Transform = allianceTip_Transform;
		EventsTip_Transform = eventsTip_Transform;
		Localization_Sprites = localization_Sprites;
	}

	private void SetDefaultPosition ()
	{
		// Viewport y 1 is the top edge and x 0.3 / 0.75 are fractions of the width. The depth of
		// 100 places the point in front of the camera before z is overwritten.
		PersonalPos_To = Camera.main.ViewportToWorldPoint (new Vector3 (0.3f, 1f, 100f));
		CurrencyPos_To = Camera.main.ViewportToWorldPoint (new Vector3 (0.75f, 1, 100f));

		// The currency and personal panels sit at z -10 while the buttons and logo use z 0. Each
		// From point is 4 world units beyond its To point: above the top edge for the top panels
		// and below the bottom edge for the button row.
		CurrencyPos_To = new Vector3 (CurrencyPos_To.x, CurrencyPos_To.y, -10f);
		CurrencyPos_From = new Vector3 (CurrencyPos_To.x, CurrencyPos_To.y + 4, -10f);

		PersonalPos_To = new Vector3 (PersonalPos_To.x, PersonalPos_To.y, -10f);
		PersonalPos_From = new Vector3 (PersonalPos_To.x, PersonalPos_To.y + 4, -10f);

		ButtonsPos_To = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0f, 100f));
		ButtonsPos_To = new Vector3 (ButtonsPos_To.x, ButtonsPos_To.y, 0f);
		ButtonsPos_From = new Vector3 (ButtonsPos_To.x, ButtonsPos_To.y - 4, 0f);

		LogoPos_To = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1f, 100f));
		LogoPos_To = new Vector3 (LogoPos_To.x, LogoPos_To.y, 0f);
		LogoPos_From = new Vector3 (LogoPos_To.x, LogoPos_To.y + 4, 0f);

		currency_Obj.transform.position = CurrencyPos_From;
		personal_Obj.transform.position = PersonalPos_From;
		button_Obj.transform.position = ButtonsPos_From;
		logo_Obj.transform.position = LogoPos_From;
	}

	private void ResolutionCheck ()
	{
		// Anchors and panels named Currency_Anchor, Personal_Anchor, Buttons or Logo get false.
		// Everything else gets true and also has any "dealer" child inversely scaled.
		for (int _T = 0; _T < resolution_Transforms.Length; _T ++)
		{
			if (resolution_Transforms[ _T ].name != "Currency_Anchor" && resolution_Transforms[ _T ].name != "Personal_Anchor" && resolution_Transforms[ _T ].name != "Buttons" && resolution_Transforms[ _T ].name != "Logo")
			{
				Utilities.SceneResolution (resolution_Transforms[ _T ], true);

				if (resolution_Transforms[ _T ].FindChild ("dealer") != null)
				{
					// The scale is mirrored around 1: GameVariables.Scale 0.8 gives 1 + (1 - 0.8)
					// = 1.2 on each axis, and Scale 1 leaves it at 1.
					resolution_Transforms[ _T ].FindChild ("dealer").localScale = new Vector3 (1 + (1 - GameVariables.Scale), 1 + (1 - GameVariables.Scale), 1 + (1 - GameVariables.Scale));
				}
			}
			else
			{
				Utilities.SceneResolution (resolution_Transforms[ _T ], false);
			}
		}
	}

	/// <summary>
	/// The four moves run together inside CCSpawn, so the sequence waits for the longest one, the
	/// 1.25 s logo move. Only then does it call OnMainAnimationFinished, which starts the button
	/// pop-in.
	/// </summary>
	private static void MainAnimation ()
	{
		CocosAction.RunAction (Self_Obj, CCSequence.Create (CCCallFunc.Create (Self_Obj, "SetButtons", "false"),
		                                                 CCCallFunc.Create (Self_Obj, "LoadBackgroundSprite", "Loading Background Sprite"),
		                                                 CCSpawn.Create (CCMoveTo.Create (Currency_Obj, 1f, CurrencyPos_To, CCCoordinate.World),
		                                                                 CCMoveTo.Create (Personal_Obj, 1f, PersonalPos_To, CCCoordinate.World),
		                                                                 CCMoveTo.Create (Button_Obj, 1f, ButtonsPos_To, CCCoordinate.World),
		                                                                 CCMoveTo.Create (Logo_Obj, 1.25f, LogoPos_To, CCCoordinate.World)),
		                                                 CCCallFunc.Create (Self_Obj, "OnMainAnimationFinished", "Main Animation Finished")));
	}

	/// <summary>
	/// The two branches build the same sequence and differ only in the text logged by
	/// OnButtonInFinished. Each button scales from 0 to 1 with a back-out ease while the row slides
	/// up over 0.25 s.
	/// </summary>
	private static void ButtonInAnimation (bool fromInitialization)
	{
        UpdateTips ();
		if (fromInitialization)
		{
			// The order of calls is significant. OnButtonInFinished hands Scene.Menu to SetScene
			// before IdleAnimation runs, and IdleAnimation only starts its loop when CurrentScene
			// is Menu. The buttons are re-enabled only after the music and idle steps.
			CocosAction.RunAction (Self_Obj, CCSequence.Create (CCCallFunc.Create (Self_Obj, "SetButtons", "false"),
			                                                 CCSpawn.Create (CCEaseBackOut.Create (CCActionTween.Create (0.25f, Self_Obj, "PlayButtonAnimation", Play_Transform, 0f, 1)),
			                                                                 CCEaseBackOut.Create (CCActionTween.Create (0.5f, Self_Obj, "MoreButtonAnimation", More_Transform, 0f, 1)),
			                                                                 CCEaseBackOut.Create (CCActionTween.Create (0.5f, Self_Obj, "DailyButtonAnimation", Daily_Transform, 0f, 1)),
			                                                                 CCMoveTo.Create (Button_Obj, 0.25f, ButtonsPos_To, CCCoordinate.World)),
			                                                 CCCallFunc.Create (Self_Obj, "SetSettingSprite", SETTING_BUTTON),
			                                                 CCCallFunc.Create (Self_Obj, "GetOfferCount", "Getting JalreTo Offer Count"),
			                                                 CCCallFunc.Create (Self_Obj, "OnButtonInFinished", "Button In Animation Finished From Initialization Scene"),
			                                                 CCCallFunc.Create (Self_Obj, "PlayMusic", "Playing Music"),
			                                                 CCCallFunc.Create (Self_Obj, "IdleAnimation", "Playing Idle Animation"),
			                                                 CCCallFunc.Create (Self_Obj, "SetButtons", "true"),
			                                                 CCCallFunc.Create (Self_Obj, "CheckLobbyMessage", "Checking Lobby Message")));
		}
		else
		{
			CocosAction.RunAction (Self_Obj, CCSequence.Create (CCCallFunc.Create (Self_Obj, "SetButtons", "false"),
			                                                 CCSpawn.Create (CCEaseBackOut.Create (CCActionTween.Create (0.25f, Self_Obj, "PlayButtonAnimation", Play_Transform, 0f, 1)),
			                                                                 CCEaseBackOut.Create (CCActionTween.Create (0.5f, Self_Obj, "MoreButtonAnimation", More_Transform, 0f, 1)),
			                                                                 CCEaseBackOut.Create (CCActionTween.Create (0.5f, Self_Obj, "DailyButtonAnimation", Daily_Transform, 0f, 1)),
			                                                                 CCMoveTo.Create (Button_Obj, 0.25f, ButtonsPos_To, CCCoordinate.World)),
			                                                 CCCallFunc.Create (Self_Obj, "SetSettingSprite", SETTING_BUTTON),
			                                                 CCCallFunc.Create (Self_Obj, "GetOfferCount", "Getting JalreTo Offer Count"),
			                                                 CCCallFunc.Create (Self_Obj, "OnButtonInFinished", "Button In Animation Finished"),
			                                                 CCCallFunc.Create (Self_Obj, "PlayMusic", "Playing Music"),
			                                                 CCCallFunc.Create (Self_Obj, "IdleAnimation", "Playing Idle Animation"),
			                                                 CCCallFunc.Create (Self_Obj, "SetButtons", "true"),
			                                                 CCCallFunc.Create (Self_Obj, "CheckLobbyMessage", "Checking Lobby Message")));
		}
	}

	/// <summary>
	/// The reverse of the pop-in: buttons shrink from 1 to 0 with a back-in ease and the row slides
	/// back to ButtonsPos_From. The shared sprite becomes the home button, and after a 0.5 s pause
	/// the named callBack is invoked on target_Obj before the buttons are enabled again.
	/// </summary>
	private static void ButtonOutAnimation (GameObject target_Obj, string callBack)
	{
		CocosAction.RunAction (Self_Obj, CCSequence.Create (CCCallFunc.Create (Self_Obj, "SetButtons", "false"),
		                                                 CCSpawn.Create (CCEaseBackIn.Create (CCActionTween.Create (0.5f, Self_Obj, "PlayButtonAnimation", Play_Transform, 1f, 0)),
		                                                                 CCEaseBackIn.Create (CCActionTween.Create (0.25f, Self_Obj, "MoreButtonAnimation", More_Transform, 1f, 0)),
		                                                                 CCEaseBackIn.Create (CCActionTween.Create (0.25f, Self_Obj, "DailyButtonAnimation", Daily_Transform, 1f, 0)),
		                                                                 CCMoveTo.Create (Button_Obj, 0.5f, ButtonsPos_From, CCCoordinate.World)),
		                                                 CCCallFunc.Create (Self_Obj, "SetSettingSprite", HOME_BUTTON),
		                                                 CCDelayTime.Create (0.5f),
		                                                 CCCallFunc.Create (target_Obj, callBack, "Entering Target Scene : "),
		                                                 CCCallFunc.Create (Self_Obj, "SetButtons", "true")));
	}

	private void LoadBackgroundSprite (string message)
	{
		JalreTo.DebugLog (message);
		Utilities.LoadSprite (background_Sprite, "bg_Hall_", GameVariables.pixelsPerUnit);
	}

	private void StopIdleAnimation ()
	{
		CocosAction.StopAllActions (Self_Obj);
	}

	/// <summary>
	/// Expects paras[0] to be the target GameObject and paras[1] the callback name. A shorter array
	/// or a non-GameObject first element throws.
	/// </summary>
	private void Transition_Out (object[] paras)
	{
		GameObject _Target_Obj = (GameObject)paras[ 0 ];
		string _CallBack = paras[ 1 ].ToString ();
		
		ButtonOutAnimation (_Target_Obj, _CallBack);
	}

	/// <summary>
	/// Picks a base amount by the saved last-purchase tier 0 to 4, scales it by value and formats
	/// it with CurrencyType. Any other tier falls back to 200. For example, tier 2 with value 1.2
	/// gives 3125 × 1.2 = 3750.
	/// </summary>
	private string ReturnIABText (float value)
	{
		switch ((int)GameVariables.gameSave.lastPurchase)
		{
		case 0:
			return Utilities.CurrencyType (200f * value);
		case 1:
			return Utilities.CurrencyType (650f * value);
		case 2:
			return Utilities.CurrencyType (3125f * value);
		case 3:
			return Utilities.CurrencyType (8140f * value);
		case 4:
			return Utilities.CurrencyType (20375f * value);
		}

		return Utilities.CurrencyType (200f * value);
	}

	/// <summary>
	/// Resets the daily quest gem count once per day. When the saved dailyTime differs from today's
	/// timestamp (for example, yesterday's), both counters go to 0, today is stored and the game is
	/// saved; on the same day nothing changes.
	/// </summary>
	private void CheckStatus ()
	{
		if (GameVariables.gameSave.dailyTime != Utilities.GetTimestamp(System.DateTime.Today))
		{
			Quests.CurrentGem_Counts = 0;
			GameVariables.gameSave.questGemCounts = 0;
			GameVariables.gameSave.dailyTime = Utilities.GetTimestamp(System.DateTime.Today);
			Utilities.SaveGame ();
		}
	}

	private void OnMainAnimationFinished (string message)
	{
		JalreTo.DebugLog (message);
		ButtonInAnimation (true);
	}

	private void OnButtonInFinished (string message)
	{
		JalreTo.DebugLog (message);
		CheckStatus ();
		Utilities.SetScene (Scene.Menu, Self_Obj);
	}

	private void CheckLobbyMessage (string message)
	{
		// The lobby reply returns through OnMessageCallBack on Self_Obj; the message parameter is
		// not used.
		JalreTo.GetLobbyPopupMessage (Self_Obj, "OnMessageCallBack", GameVariables.HasPlayed);
	}

	/// <summary>
	/// Skips when the music source is already playing, so returning to the menu does not restart
	/// the track.
	/// </summary>
	private void PlayMusic (string message = null)
	{
		if (!Manager.Music_AudioSource.isPlaying)
		{
			Utilities.SetMusicVolume (GameVariables.MusicVolume);
			Manager.Music_AudioSource.Play ();
		}
	}

	/// <summary>
	/// Called by CCActionTween with the tweened value, which is read from paras[0] through
	/// LoadFloat with 0 as its second argument. The value is applied uniformly as the play button's
	/// scale. The idle loop also drives this method, between 1 and 0.9.
	/// </summary>
	private void PlayButtonAnimation (object[] paras)
	{
		float _PlayScale = Utilities.LoadFloat (paras[ 0 ], 0f);
		play_Transform.localScale = new Vector3 (_PlayScale, _PlayScale, _PlayScale);
	}

	private void MoreButtonAnimation (object[] paras)
	{
		float _MoreScale = Utilities.LoadFloat (paras[ 0 ], 0f);
		more_Transform.localScale = new Vector3 (_MoreScale, _MoreScale, _MoreScale);
	}

	private void DailyButtonAnimation (object[] paras)
	{
		float _DailyScale = Utilities.LoadFloat (paras[ 0 ], 0f);
		daily_Transform.localScale = new Vector3 (_DailyScale, _DailyScale, _DailyScale);
	}

	/// <summary>
	/// Unlike the menu buttons, the coin and gem icons keep z scale at 1 and scale only x and y.
	/// </summary>
	private void CoinAnimation (object[] paras)
	{
		float _Scale = Utilities.LoadFloat (paras[ 0 ], 0f);
		coin_Transform.localScale = new Vector3 (_Scale, _Scale, 1f);
	}

	private void GemAnimation (object[] paras)
	{
		float _Scale = Utilities.LoadFloat (paras[ 0 ], 0f);
		gem_Transform.localScale = new Vector3 (_Scale, _Scale, 1f);
	}

	/// <summary>
	/// Shows the "!" badge on the more button when the offer count is positive and hides it at zero
	/// or below.
	/// </summary>
	private void GetOfferCount (string message)
	{
		JalreTo.DebugLog (message);
		int _OfferCount = JalreTo.GetOfferCount ();
		JalreTo.DebugLog ("Offer Count : " + _OfferCount);

		if (_OfferCount > 0)
		{
			more_Tip_Obj.SetActive (true);
			more_Tip_TextMesh.text = "!";
		}
		else
		{
			more_Tip_Obj.SetActive (false);
		}
	}

	/// <summary>
	/// The loop shrinks the play button from 1 to 0.9 over 0.4 s and grows it back over 0.2 s,
	/// forever. Because it runs on Self_Obj, StopIdleAnimation passes that same object to halt it.
	/// </summary>
	private void IdleAnimation (string message)
	{
		if (GameVariables.CurrentScene == Scene.Menu)
		{
			JalreTo.DebugLog (message);
			CocosAction.RunAction (Self_Obj, CCRepeatForever.Create (CCSequence.Create (CCActionTween.Create (0.4f, Self_Obj, "PlayButtonAnimation", Play_Transform, 1f, 0.9f),
			                                                                         CCActionTween.Create (0.2f, Self_Obj, "PlayButtonAnimation", Play_Transform, 0.9f, 1f))));
		}
	}

	/// <summary>
	/// Sets both the sprite and the object name. OnButtonDown and OnButtonUp rebuild the pressed
	/// and normal sprite names from that object name, for example "btn_setting" becomes
	/// "btn_setting_press".
	/// </summary>
	private void SetSettingSprite (string name)
	{
		home_Sprite.SetSprite (name);
		home_Sprite.transform.name = name;
	}

	/// <summary>
	/// message[3] selects the popup kind and message[0] is the plain text. Elements 2 and 1 are
	/// passed on as a two-item array in that order.
	/// </summary>
	private void OnMessageCallBack (string[] message)
	{
		if (message.Length > 0)
		{
			if (message[ 3 ] == "purchaseDiscount")
			{
				string _KeyString = string.Empty;
				string[] _MapString = new string[]{ string.Empty, "[total]" };
				// buyTime 99 uses the pile message and 0 the first pouch message; any other value
				// uses the third. In each case [total] is filled with the amount scaled by 1.2:
				// for lastPurchase 1 the placeholders become CurrencyType(650) and
				// CurrencyType(780).
				if ((long)GameVariables.gameSave.buyTime == 99)
				{
					_KeyString = "IAB_Message_1";
					_MapString[ 0 ] = "[pile]";
				}
				else if ((long)GameVariables.gameSave.buyTime == 0)
				{
					_KeyString = "IAB_Message_2";
					_MapString[ 0 ] = "[pouch]";
				}
				else
				{
					_KeyString = "IAB_Message_3";
					_MapString[ 0 ] = "[pouch]";
				}

				string _IABTips = Utilities.TextString ("Others", _KeyString, GameVariables.Language);
				_IABTips = _IABTips.Replace (_MapString[ 0 ], ReturnIABText (1f));
				_IABTips = _IABTips.Replace (_MapString[ 1 ], ReturnIABText (1.2f));
				Utilities.Message (_IABTips, new string[]{ message[ 2 ], message[ 1 ] }, Message.LobbyPurchase, null);
			}
			else
			{
				Utilities.Message (message[ 0 ], new string[]{ message[ 2 ], message[ 1 ] }, Message.Lobby, null);
            }
		}
	}

	private void OnButtonReleased (tk2dButton inputButton)
	{
		// Input is ignored while CurrentScene is Transition. Otherwise the idle loop on Self_Obj
		// is halted before the switch, since most branches leave the menu.
		if (GameVariables.CurrentScene != Scene.Transition)
		{
			StopIdleAnimation ();
			
			switch (inputButton.name)
			{
			case PLAY_BUTTON:
				Utilities.ChangeScene (Level.Self_Obj, "Initialization");
				break;
			case MORE_BUTTON:
				// The more button stays on the menu, so the idle pulse is scheduled again after
				// 1.5 s. MissionReward is zeroed before the offer wall opens, with its callback
				// set on Manager.
				CocosAction.RunAction (Self_Obj, CCSequence.Create (CCDelayTime.Create (1.5f),
				                                                 CCCallFunc.Create (Self_Obj, "IdleAnimation", "Playing Idle Animation")));
				Manager.MissionReward = 0;
				JalreTo.ShowOfferWall (Manager.Self_Obj, "OnMissionWallBack");
				break;
			case DAILY_BUTTON:
				// The daily and tutorial buttons lead to the same place: both set Tutorial's page
				// to Main and enter Tutorial.
				Tutorial.Destination_Page = Page.Main;
				Utilities.ChangeScene (Tutorial.Self_Obj, "Initialization");
				break;
			case HOME_BUTTON:
				Utilities.ChangeScene (Self_Obj, "Initialization");
				break;
			case SETTING_BUTTON:
				Utilities.ChangeScene (Setting.Self_Obj, "Initialization");
				break;
			case PERSONAL_BUTTON:
				Utilities.ChangeScene (PersonalInfo.Self_Obj, "Initialization");
				break;
			case RENAME_BUTTON:
				Utilities.ChangeScene (Rename.Self_Obj, "Initialization");
				break;
			case LEADERBOARD_BUTTON:
                Utilities.ChangeScene(Leaderboard.Self_Obj, "Initialization");
				break;
			case QUEST_BUTTON:
				Quests.Destination_Page = Page.Main;
				Utilities.ChangeScene (Quests.Self_Obj, "Initialization");
				break;
			case PURCHASE_BUTTON:
				Purchase.Destination_Page = Page.Main;
				Utilities.ChangeScene (Purchase.Self_Obj, "Initialization");
				break;
			case COIN_BUTTON:
				// The coin, diamond and purchase buttons share one scene and differ only in the
				// page set before entering it.
				Purchase.Destination_Page = Page.Coin;
				Utilities.ChangeScene (Purchase.Self_Obj, "Initialization");
				break;
			case DIAMOND_BUTTON:
				Purchase.Destination_Page = Page.Diamond;
				Utilities.ChangeScene (Purchase.Self_Obj, "Initialization");
				break;
			case TUTORIAL_BUTTON:
				Tutorial.Destination_Page = Page.Main;
				Utilities.ChangeScene (Tutorial.Self_Obj, "Initialization");
				break;
			case EVENT_BUTTON:
				Events.Destination_Page = Page.Main;
				Events.Events_Tab = Tab.Rank;
				Utilities.ChangeScene (Events.Self_Obj, "Initialization");
				break;
			case ALLIANCE_BUTTON:
				Alliance.Destination_Page = Page.Main;
				Utilities.ChangeScene (Alliance.Self_Obj, "Initialization");
				break;
			case BUILDING_BUTTON:
				// GetBuildingPosition(0) is called before entering the building scene.
				Utilities.GetBuildingPosition (0);
				Utilities.ChangeScene (Building.Self_Obj, "Initialization");
				break;
			}
		}
	}

	private void OnButtonDown (tk2dButton inputButton)
	{
		if (GameVariables.CurrentScene != Scene.Transition)
		{
			switch (inputButton.name)
			{
			case PLAY_BUTTON:
				StopIdleAnimation ();
				break;
			case HOME_BUTTON:
				// Appends "_press" to whichever name SetSettingSprite last stored, so the pressed
				// art tracks whether the shared sprite is currently the home or the setting
				// button.
				home_Sprite.SetSprite (home_Sprite.transform.name + "_press");
				break;
			case SETTING_BUTTON:
				home_Sprite.SetSprite (home_Sprite.transform.name + "_press");
				break;
			}
		}
	}

	private void OnButtonUp (tk2dButton inputButton)
	{
		if (GameVariables.CurrentScene != Scene.Transition)
		{
			switch (inputButton.name)
			{
			case PLAY_BUTTON:
				// Restarts the idle pulse 1.5 s after the play button is released. If the scene is
				// no longer Menu by then, IdleAnimation does nothing.
				CocosAction.RunAction (Self_Obj, CCSequence.Create (CCDelayTime.Create (1.5f),
				                                                 CCCallFunc.Create (Self_Obj, "IdleAnimation", "Playing Idle Animation")));
				break;
			case HOME_BUTTON:
				// Restores the unpressed sprite from the stored object name that OnButtonDown
				// extended with "_press".
				home_Sprite.SetSprite (home_Sprite.transform.name);
				break;
			case SETTING_BUTTON:
				home_Sprite.SetSprite (home_Sprite.transform.name);
				break;
			}
		}
	}
}
