/*
 * Shows a panel with another player's name, level, coins, game record and avatar, all taken from
 * the static Opponent_Data, and animates the panel in and out. Start publishes the scene object
 * and panel transform in static fields, hooks every button to OnButtonReleased and adjusts the
 * resolution transforms. Initialization fills the texts and avatar, then loads the leaderboard
 * materials. Their callback, OnOpponentTextureLoaded, starts the scale-in sequence, which ends by
 * registering the Opponent scene. The animation steps call methods on Self_Obj by name, so those
 * method names must stay exactly as written.
 */
using UnityEngine;
using static JalreToGamble.Ranking;

public class Opponent : MonoBehaviour {

	private const string EXIT_BUTTON = "btn_Exit";

	[HideInInspector]
	public static GameObject Self_Obj;
	public static Transform Opponent_Transform;
	
	/// <summary>
	/// Only read in this file, so it must be assigned before Initialization runs.
	/// </summary>
	public static Data Opponent_Data;
	public static SpriteRenderer Opponent_Sprite;

	public GameObject opponent_Obj;
	public Transform opponent_Transform;
	public Transform[] resolution_Transforms;

	public SpriteRenderer opponent_Sprite;
	public TextMesh name_TextMesh;
	public TextMesh win_TextMesh;
	public TextMesh lost_TextMesh;
	public TextMesh draw_TextMesh;
	public TextMesh winRate_TextMesh;
	public TextMesh coin_TextMesh;
	public TextMesh level_TextMesh;

	public TextMesh coinTitle_TextMesh;
	public TextMesh recordTitle_TextMesh;

	public tk2dButton[] buttons;

	private void Start() {
		SetStaticVariable();
		SetDelegate();
		ResolutionCheck();
	}
	
	private void Initialization(string message = null) {
		Information();

		// Loads Leaderboard_Materials under the name "Leaderboard". When they are ready,
		// OnOpponentTextureLoaded is called on Self_Obj, and the panel animates in from that
		// callback.
		object[] parameters = new object[] { new Material[][] { GameMaterials.Leaderboard_Materials }, new string[] { "Leaderboard" },
											 Self_Obj, "OnOpponentTextureLoaded" };
		Utilities.StartLoadingTextures(parameters);
	}
	
	private void SetDelegate() {
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].ButtonPressedEvent += OnButtonReleased;
		}
	}
	
	/// <summary>
	/// All buttons share one enabled state. The animations switch them off for the whole of each
	/// transition, and true is the fallback passed to LoadBool.
	/// </summary>
	private void SetButtons(string value) {
		bool switcher = Utilities.LoadBool(value, true);
		
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].enabled = switcher;
		}
	}

	private void SetStaticVariable() {
		Self_Obj = this.gameObject;
		Opponent_Transform = opponent_Transform;
		
		Opponent_Sprite = opponent_Sprite;
	}

	private void Transition_In() {
		InAnimation();
	}
	
	/// <summary>
	/// paras[0] is the object to notify and paras[1] the name of the method to call on it once this
	/// panel has closed.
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
		// Buttons stay disabled while the panel is activated and scaled from 0 to 1 over 0.5
		// seconds with a back-out ease. The Opponent scene is registered before the buttons are
		// enabled again.
		CocosAction.RunAction(Self_Obj, 
			// Start Action
			// Start Main Animation
			CCSequence.Create(
				CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
				CCCallFunc.Create(Self_Obj, "SetOpponentObject", "true"),
				CCEaseBackOut.Create(CCActionTween.Create(0.5f, Self_Obj, "ScaleAnimation", Opponent_Transform, 0, 1)),
				CCCallFunc.Create(Self_Obj, "OnOpponentAnimationComplete", "Opponent Info Entered"),
				CCCallFunc.Create(Self_Obj, "SetButtons", "true")
				)
			// End Main Animation
		 // End Action
		 );
	}
	
	private static void OutAnimation(GameObject target_Obj, string callBack) {
		// Runs InAnimation in reverse, twice as fast: the panel scales from 1 to 0 in 0.25 seconds
		// and is hidden. After a 0.5 second wait the requested callback runs on the target object,
		// and the buttons come back last.
		CocosAction.RunAction(Self_Obj, 
			// Start Action
			// Start Main Animation
			CCSequence.Create(
				CCCallFunc.Create(Self_Obj, "SetButtons", "false"),
				CCEaseBackIn.Create(CCActionTween.Create(0.25f, Self_Obj, "ScaleAnimation", Opponent_Transform, 1, 0)),
				CCCallFunc.Create(Self_Obj, "SetOpponentObject", "false"),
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
			Utilities.SceneResolution(resolution_Transforms[i], true);
		}
	}
	
	private void Information() {
		long playCount = Opponent_Data.playCount;
		long winCount = Opponent_Data.winCount;
		// Lost games are counted as every play that was not won.
		long lostCount = playCount - winCount;
		long drawCount = playCount - (winCount + lostCount);
		float winRate = 0;
		
		// With no wins or no plays the rate stays 0 instead of dividing by zero. Example: 7 wins
		// in 20 plays gives 35, shown as "35 % " followed by the localized label.
		if (winCount != 0 && playCount != 0) {
			winRate = ((float)winCount / playCount) * 100f;
		}
		
		Utilities.SetAndLimitName(name_TextMesh, Opponent_Data.name);
		ChangeText(level_TextMesh, Utilities.CurrencyType(Opponent_Data.totalLevel));
		ChangeText(win_TextMesh, Utilities.CurrencyType(winCount) + Utilities.TextString("Others", "Win", GameVariables.Language));
		ChangeText(lost_TextMesh, Utilities.CurrencyType(lostCount) + Utilities.TextString("Others", "Lost", GameVariables.Language));
		ChangeText(draw_TextMesh, Utilities.CurrencyType(drawCount) + Utilities.TextString("Others", "Draw", GameVariables.Language));
		ChangeText(winRate_TextMesh, winRate.ToString("F0") + " % " + Utilities.TextString("Others", "WinRate", GameVariables.Language));
		ChangeText(coin_TextMesh, Utilities.CurrencyType (Opponent_Data.coin));
		ChangeText(coinTitle_TextMesh, Utilities.TextString ("Others", "Personal_Coins", GameVariables.Language));
		ChangeText(recordTitle_TextMesh, Utilities.TextString ("Others", "Personal_Stats", GameVariables.Language));
		
		// With a URL, the avatar is loaded at 129 by 129 into opponent_Sprite, and LoadUserImage
		// on the Leaderboard object is named as the callback. Otherwise the whole of
		// Manager.Original_Texture becomes the sprite, with its pivot centred and 100 pixels per
		// unit.
		if (Opponent_Data.imageURL != null) {
			JalreTo.LoadAndCacheImage(Opponent_Data.imageURL, Leaderboard.Self_Obj, "LoadUserImage", 129, 129, opponent_Sprite, false);
		}
		else {
			Sprite tempSprite = Sprite.Create(Manager.Original_Texture, new Rect(0, 0, 
			                                                                     Manager.Original_Texture.width, 
			                                                                     Manager.Original_Texture.height), new Vector2(0.5f, 0.5f), 100);
			opponent_Sprite.sprite = tempSprite;
		}
	
		// The avatar frame is applied in both cases.
		Utilities.ChangeAvatarFrame(opponent_Sprite, Opponent_Data.headFrame);
	}
	
	/// <summary>
	/// Writes the text to root and to each direct child. Every child must carry a TextMesh;
	/// otherwise GetComponent returns null and the assignment throws.
	/// </summary>
	private void ChangeText(TextMesh root, string text) {
		root.text = text;

		foreach (Transform childTrans in root.transform) {
			childTrans.GetComponent<TextMesh>().text = text;
		}
	}
	
	private void OnOpponentTextureLoaded() {
		Transition_In();
	}
	
	private void OnOpponentAnimationComplete(string message) {
		JalreTo.DebugLog(message);
		Utilities.SetScene(Scene.Opponent, Self_Obj);
	}
	
	private void SetOpponentObject(string value) {
		bool switcher = Utilities.LoadBool(value, false);
		
		opponent_Obj.SetActive(switcher);
	}
	
	/// <summary>
	/// paras[0] is the value being tweened and paras[1] the transform passed to CCActionTween. The
	/// value becomes a uniform scale, with 0 as the fallback given to LoadFloat.
	/// </summary>
	private void ScaleAnimation(object[] paras) {
		float scale = Utilities.LoadFloat(paras[0], 0);
		Transform targetTrans = (Transform)paras[1];
		
		targetTrans.localScale = new Vector3(scale, scale, scale);
		
	}

	private void OnButtonReleased (tk2dButton inputButton) {
		// Presses are ignored while a scene transition is under way. Exit returns to the
		// Leaderboard's Initialization.
		if (GameVariables.CurrentScene != Scene.Transition) {
			switch (inputButton.name) {
			
			case EXIT_BUTTON:
				Utilities.ChangeScene(Leaderboard.Self_Obj, "Initialization");
				break;
			}
		}
	}
}
