using System.Collections.Generic;
using UnityEngine;

public class Leaderboard : MonoBehaviour {

	#region Variables

	private const string COIN_BUTTON = "btn_Coin";
	private const string LEVEL_BUTTON = "btn_All_Level";
	private const string OPPONENT_BUTTON = "btn_Opponent";
	private const string INFO_BUTTON = "Leaderboard_Info";

	public static GameObject Self_Obj;
	public static GameObject Leaderboard_Obj;

	public static Transform Leaderboard_Transform;
	public static Transform Opponent_Transform;

	public static Page Leaderboard_Page;

	public GameObject leaderboard_Obj;
	public GameObject opponent_Obj;

	public Transform leaderboard_Transform;
	public Transform selfStat_Transform;
	public Transform leaderboardListParent_Transform;
	public Transform[] button_Transforms;

	public Transform opponent_Transform;
	public Transform spawner_Transform;

	public Transform[] resolution_Transforms;

	public tk2dSprite[] localization_Sprites;
	public tk2dSpriteCollectionData sprite_Data;

	private List<Transform> leaderboardList_Transforms = new List<Transform> ();

	private int loadingQueue;
	// The list rows' photo renderers whose load has not come back yet.
	private List<SpriteRenderer> loading_Renderers = new List<SpriteRenderer> ();
	private int leaderboard_Counts;

	public TextMesh name_TextMesh;
	public TextMesh level_TextMesh;
	public TextMesh winRate_TextMesh;

	public SpriteRenderer opponent_Sprite;
	public tk2dSprite opponentButton_Sprite;

	public static JalreToGamble.Ranking.Data Opponent_Data;
	public static Vector3 Opponent_Position;



	private Sprite default_Sprite;

	private Color dark_Color = new Color (40f / 255f, 0f / 255f, 0f / 255f, 1f);
	private Color light_Color = new Color (245f / 255f, 225f / 255f, 170f / 255f, 1f);

	public Material dark_Material;
	public Material light_Material;
	public Material level_Material;

	//Buttons
	public tk2dButton[] buttons;
	public static List<tk2dButton> Opponent_Buttons = new List<tk2dButton> ();

	public SwipeControlXY swipe_Control;
	float maxBoundary;

	#endregion

	#region AddOpponentButtons

	/*
	 * This was meant to add the buttons in enemy profile into 
	 * the leaderboard buttons list such that they will disable during transition
	 * 
	 */
	public static void AddOpponentButtons (tk2dButton tempButton)

	{
		Opponent_Buttons.Add (tempButton);
	}

	#endregion

	/* 
	 * Set the value of the static variables
	 * Set the buttons delegate function
	 * Set the resolution
	 */
	#region Start

	void Start ()

	{
		SetStaticVariable ();

		SetDelegate ();

		ResolutionCheck ();
	}

	#endregion

	/* 
	 * Update the player stat window
	 * Perform the swipe down control
	 */

	#region Update

	void Update ()

	{
		if (GameVariables.CurrentScene == Scene.Leaderboard) {
			// Moves the list by the smoothed swipe offset each frame, but only while this scene is
			// current.
			leaderboardListParent_Transform.localPosition = new Vector3 (0f, 0f + swipe_Control.smoothValue.y, 0f);
		}


		CheckTouch ();
	}

	#endregion

	#region Normal Functions

	#region Initialization

	/* 
	 * Set the position of the parent leaderboard object for those that scrolled
	 * Set the default profile photo
	 * Set the rank mode to coin
	 * Localize the localization sprites
	 * Load the textures for the leaderboard, levels, profile window
	 */
	void Initialization (string message)
	{
		leaderboardListParent_Transform.localPosition = Vector3.zero;

		SetDefaultSprite ();

		Leaderboard_Page = Page.Coin;

		Utilities.SpriteLanguageSetting (localization_Sprites);

		// OnLeaderboardTextureLoaded is called once the three texture sets are loaded, and it
		// starts the ranking query.
		Utilities.StartLoadingTextures (new object[4] { new Material[3][] { GameMaterials.Leaderboard_Materials, GameMaterials.Country_Materials, GameMaterials.PersonalInfo_Materials },
													new string[3] { "Leaderboard", "Countries", "PersonalInfo" },
													Self_Obj, 
													"OnLeaderboardTextureLoaded" 
		});
	}

	#endregion

	#region SetDelegate

	void SetDelegate ()

	{
		for (int i = 0; i < buttons.Length; i++) {

			buttons [i].ButtonPressedEvent += OnButtonReleased;
		}

	}

	#endregion

	#region SetStaticVariable

	// Set the button active state
	void SetButtons (string value)

	{
		var tempValue = Utilities.LoadBool (value, true);

		for (int i = 0; i < buttons.Length; i++) {

			buttons [i].enabled = tempValue;
		}

		// Buttons registered by the opponent profile are enabled or disabled together with the
		// leaderboard buttons.
		for (int i = 0; i < Opponent_Buttons.Count; i++)

		{
			Opponent_Buttons [i].enabled = tempValue;
		}
	}

	void SetStaticVariable ()

	{
		Self_Obj = gameObject;

		Leaderboard_Obj = leaderboard_Obj;

		Leaderboard_Page = Page.Coin;

		Leaderboard_Transform = leaderboard_Transform;
	}

	#endregion

	#region ResolutionCheck

	// Setting the scaling issue on supersized background
	void ResolutionCheck ()

	{
		for (int i = 0; i < resolution_Transforms.Length; i++) {

			Utilities.SceneResolution (resolution_Transforms [i], true);
		}
	}

	#endregion

	/* 
	 * Create the sprite from the texture
	 */

	#region SetDefaultSprite

	void SetDefaultSprite ()

	{
		// Built once here and shared by every row that has no photo.
		default_Sprite = Sprite.Create (Manager.Original_Texture, new Rect (0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height), new Vector2 (0.5f, 0.5f), 100.0f);
	}

	#endregion

	#region In/Out Animation

	void Transition_In ()

	{
		InAnimation ();
	}

	void Transition_Out (object[] paras)

	{
		GameObject target_Obj = (GameObject)paras [0];

		string callBack = paras [1].ToString ();

		OutAnimation (target_Obj, callBack);
	}
	#endregion

	#endregion

	#region Static Functions

	/* 
	 * Disable the leaderboard buttons
	 * Set the leaderboard window
	 * Set the button activation
	 * Set the button behaviour
	 * Scale up the leaderboard window
	 * Spawn the leaderboard windows
	 * Set the scene window
	 * Re-enable the leaderboard buttons
	 * Start the coroutine to update the leaderboard player's profile photo
	 */

	#region Transition In/Out

	static void InAnimation ()

	{
		// Input is disabled first and re-enabled only after the list has spawned and the scene
		// state is set, so no button fires while the window is scaling.
		CocosAction.RunAction (Self_Obj,

			                  CCSequence.Create (

				// Disable input
				CCCallFunc.Create (Self_Obj, "SetButtons", "false"),

				// Set the leaderboard window to active
				CCCallFunc.Create (Self_Obj, "SetLeaderboardObject", "true"),

				// Set the active button
				CCCallFunc.Create (Self_Obj, "ResetButton", COIN_BUTTON),

				CCEaseBackOut.Create (CCActionTween.Create (
											  0.5F, Self_Obj, "ScaleAnimation", 
											  Leaderboard_Transform, 0.0F, 1.0F)),

				// Spawn the leaderboard window
				CCCallFunc.Create (Self_Obj, "SpawnLeaderboard", "Spawning Leaderboard List"),

				// Set the scene windows
				CCCallFunc.Create (Self_Obj, "OnLeaderboardAnimationComplete", "Leaderboard Entered"),

				CCCallFunc.Create (Self_Obj, "SetButtons", "true"),

				// Start the leaderboard profile photo refresh

				CCCallFunc.Create (Self_Obj, "UpdatingProfile", "UpdatingProfile")));
	}

	static void OutAnimation (GameObject target_Obj, string callBack)

	{
		// If the leaderboard window is not active, there is no window to animate, so the game
		// returns straight to the menu.
		if (Leaderboard_Obj.activeSelf == false) {

			Utilities.ReturnToMenu ();
		} else {
			CocosAction.RunAction (Self_Obj,

				                  CCSequence.Create (

					// Disable input
					CCCallFunc.Create (Self_Obj, "SetButtons", "false"),

					// Set the opponent window to false
					CCCallFunc.Create (Self_Obj, "SetOpponentObject", "false"),

					CCCallFunc.Create (Self_Obj, "DespawnLeaderboard", "Dispawning Leaderboard List"),

					CCEaseBackIn.Create (CCActionTween.Create (
												  0.25F, Self_Obj, "ScaleAnimation",
												  Leaderboard_Transform, 1.0F, 0.0F)),
		
					CCCallFunc.Create (Self_Obj, "SetLeaderboardObject", "false"),

					CCDelayTime.Create (0.5f),

					CCCallFunc.Create (target_Obj, callBack, "Entering Target Scene : "),

					CCCallFunc.Create (Self_Obj, "SetButtons", "true"),

					CCCallFunc.Create (Self_Obj, "StopUpdatingProfile", "Stopping All Update"))

			);
		}
	}

	#endregion

	#region Opponent Transition In/Out

	/* 
	 * Display the profile window
	 */
	
	void OpponentInAnimation ()

	{
		CocosAction.RunAction (Self_Obj,

			CCSequence.Create (

				// Disable input
				CCCallFunc.Create (Self_Obj, "SetButtons", "false"),

				// Set the opponent window
				CCCallFunc.Create (Self_Obj, "Information", "Updating Player Information"),

				CCCallFunc.Create (Self_Obj, "SetOpponentObject", "true"),
		
				CCEaseBackOut.Create (CCActionTween.Create (
					0.5F, Self_Obj, "ScaleAnimation", 
					opponent_Transform, 0.0F, 1.0F)),

				CCCallFunc.Create (Self_Obj, "SetButtons", "true"))

		);
	}

	/* 
	 * Hide the profile window
	 */
	
	void OpponentOutAnimation ()

	{
		CocosAction.RunAction (Self_Obj,

			CCSequence.Create (
				
				// Disable input
				CCCallFunc.Create (Self_Obj, "SetButtons", "false"),
				
				CCEaseBackIn.Create (CCActionTween.Create (
					0.25F, Self_Obj, "ScaleAnimation",
					opponent_Transform, 1.0F, 0.0F)),


				CCCallFunc.Create (Self_Obj, "SetOpponentObject", "false"),

				CCCallFunc.Create (Self_Obj, "SetButtons", "true"))

		);
	}

	#endregion

	#region Check Touch
	/*
	 * Detect touch on the enemy window
	 */
	void CheckTouch ()
	{
		// A touch that lands on nothing, or on anything other than the info button, closes an open
		// opponent window. The cast is limited to 100 units.
		if (Input.touchCount > 0)
		{				
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch (0).position);
				if (Physics.Raycast(ray, out hit, 100))

				{
					if (hit.transform != null)
					{
						if (hit.transform.name != INFO_BUTTON)
						{
							if (opponent_Obj.activeSelf == true)
							{
								OpponentOutAnimation();
							}
						}
					}
				}
				else
					
				{
					if (opponent_Obj.activeSelf == true)
					{
						OpponentOutAnimation();
						
					}
				}
			}
		}
		
		
	}

	#endregion

	#endregion

	#region Non-Static Functions

	#region ResetButton

	/* 
	 * Reset the parent button
	 */
	
	void ResetButton (string name)
	{
		// Changing the selected tab closes an open opponent window first.
		if (opponent_Obj.activeSelf == true) {
			OpponentOutAnimation ();
		}

		foreach (Transform child_Transform in button_Transforms)
		{
			if (child_Transform.name == name)
			{
				child_Transform.GetComponent<tk2dSprite>().SetSprite(name + "_Press");

				// The pressed tab is drawn at sorting order 18, above the others at 2, so it sits
				// in front.
				child_Transform.GetComponent<tk2dSprite>().SortingOrder = 18;

				SetButtonText (child_Transform, true);
			}

			else
			{
				child_Transform.GetComponent<tk2dSprite>().SetSprite(child_Transform.name);

				child_Transform.GetComponent<tk2dSprite>().SortingOrder = 2;

				SetButtonText (child_Transform, false);
			}
		}
	}

	#endregion

	#region SetButtonText

	/* 
	 * Set the button texts
	 */

	void SetButtonText (Transform tempTransform, bool backActive)

	{
		foreach (Transform child in tempTransform) {

			child.gameObject.SetActive (true);

			switch (child.name) {

			case "Coin":

				ChangeText (child, Utilities.TextString ("Others", "Coin", GameVariables.Language));

				break;

			case "Level":

				ChangeText (child, Utilities.TextString ("Others", "OverallLevel", GameVariables.Language));

				break;

			case "Rank":

				ChangeText (child, Utilities.TextString ("Others", "Leaderboard", GameVariables.Language));

				break;

			case "Back":

				child.gameObject.SetActive (backActive);

				break;

			default:

				break;
			}
		}
	}

	#endregion

	#region Information

	/* 
	 * Display the info of the selected player
	 */

	void Information ()

	{

		opponent_Transform.position = Opponent_Position;

		long playCount = Opponent_Data.playCount;
		long winCount = Opponent_Data.winCount;

		float winRate = 0.0F;

		// Avoids dividing by zero for players with no games. Winning 7 of 20 games shows as "35 %
		// " followed by the label.
		if (winCount != 0 && playCount != 0) {

			winRate = ((float)winCount / playCount) * 100;
		}

		Utilities.SetAndLimitName (name_TextMesh, Opponent_Data.name);

		ChangeText (level_TextMesh.transform, Utilities.CurrencyType (Opponent_Data.totalLevel));

		ChangeText (winRate_TextMesh.transform, winRate.ToString ("F0") + " % " + Utilities.TextString ("Others", "WinRate", GameVariables.Language));

		Utilities.ChangeAvatarFrame (opponent_Sprite, Opponent_Data.headFrame);

		opponentButton_Sprite.SetSprite (opponentButton_Sprite.name + GameVariables.Language);

		// A null URL shows a sprite newly built from the default texture. An empty, non-null URL
		// is still passed to the loader.
		if (Opponent_Data.imageURL != null) {

			JalreTo.LoadAndCacheImage (Opponent_Data.imageURL, gameObject, "LoadUserImage", 129, 129, opponent_Sprite, false);

		} else {
			Sprite tempSprite = Sprite.Create (Manager.Original_Texture, new Rect (0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height), new Vector2 (0.5f, 0.5f), 100.0f);
			opponent_Sprite.sprite = tempSprite;
		}
	}

	#endregion

	#region SpawnLeaderboard

	/* 
	 * Spawn the leaderboard items to fill up the leaderboard window
	 * Update the window data according to whether the query return is coin/level
	 */
	
	void SpawnLeaderboard (string message = null)
		
	{
		// Any previous rows go back to the pool first, so switching tabs never stacks two lists.
		DespawnLeaderboard ();
		
		leaderboardList_Transforms = new List<Transform> ();
		JalreToGamble.Ranking.Data[] displayList = JalreToGamble.RankingCoin.rankingDatas;
		JalreToGamble.Ranking currentRanking = JalreToGamble.RankingCoin;
		
		switch (Leaderboard_Page) {

		case Page.Coin:
			displayList = JalreToGamble.RankingCoin.rankingDatas;
			currentRanking = JalreToGamble.RankingCoin;

			break;

		case Page.Level:

			displayList = JalreToGamble.RankingTotalLevel.rankingDatas;
			currentRanking = JalreToGamble.RankingTotalLevel;

			break;
		}
		
		leaderboard_Counts = displayList.Length;
		
		// At most 100 rows are spawned, whatever the length of the ranking data.
		if (leaderboard_Counts > 100) { leaderboard_Counts = 100; } 
		
		// Each row is 1.19 units tall and five rows fit in the window. For 100 entries this gives
		// 0.4 + 95 * 1.19 = 113.45. Below five entries the value would be negative, which is why
		// the branch below uses 0 instead.
		maxBoundary = 0.4f + ((leaderboard_Counts - 5) * 1.19f);
		
		if (leaderboard_Counts >= 5) {
			
			swipe_Control.maxValue.y = maxBoundary;
			
		} else {
			
			swipe_Control.maxValue.y = 0;
		}
		
		// The swipe area is a fixed fraction of the screen, recomputed on each spawn so it follows
		// the current resolution.
		swipe_Control.activeArea = new Rect (
												0.28169015f * Screen.width, 
												0.3359375f * Screen.height,
												0.50176054f * Screen.width, 
												0.53125f * Screen.height);

		// Scroll offsets are zeroed so a new list or tab always opens at the top.
		swipe_Control.currentValue.y = 0;

		swipe_Control.smoothValue.y = 0;

		swipe_Control.Setup ();

		ChangeTextAndColor (selfStat_Transform.FindChild ("Name"), GameVariables.gameSave.PlayerName, light_Color, dark_Color);

		ChangeTextAndColor (selfStat_Transform.FindChild ("Rank"), currentRanking.myRanking.ToString (), light_Color, dark_Color);

		ChangeTextAndColor (selfStat_Transform.FindChild ("Value"), Utilities.CurrencyType (currentRanking.myValue), light_Color, dark_Color);

		for (int i = 0; i < leaderboard_Counts; i++) {
			
			Transform leaderboardItem_Transform = PathologicalGames.PoolManager.Pools ["CardSpawner"].Spawn ("Leaderboard", leaderboardListParent_Transform);
			leaderboardItem_Transform.name = (i + 1).ToString ();
			
			leaderboardItem_Transform.localScale = new Vector3 (1f, 1f, 1f);
			// Rows step down 1.19 units from y 0.9, so rank 1 is at 0.9 and rank 2 is at -0.29. Z
			// is reset to 0 here, which clears the photo-loaded flag on pooled items that are
			// reused.
			leaderboardItem_Transform.localPosition = new Vector3 (0.1f, 0.9f - (((i + 1) - 1) * 1.19f), 0f);
			
			leaderboardList_Transforms.Add (leaderboardItem_Transform);
			
			foreach (Transform child in leaderboardItem_Transform) {
				
				switch (child.name) {
					
				case ("Profile"):
					
					child.GetComponent<SpriteRenderer> ().sprite = default_Sprite;
					
					Utilities.ChangeAvatarFrame (child.GetComponent<SpriteRenderer> (), displayList [i].headFrame);
					
					break;
					
				case ("Frame"):
					
					foreach (Transform plate in child) {
						
						// The top three rows use gold plates and the others use black. The
						// player's own rank always gets red, whatever its position.
						if (i + 1 < 4) {
							
							if (currentRanking.myRanking == (i + 1)) {
								
								plate.GetComponent<tk2dSlicedSprite> ().SetSprite ("Rank_Buttom_Red");
								
							} else {
								
								plate.GetComponent<tk2dSlicedSprite> ().SetSprite ("Rank_Buttom_Gold");
							}
							
						} else {
							
							if (currentRanking.myRanking == (i + 1)) {
								
								plate.GetComponent<tk2dSlicedSprite> ().SetSprite ("Rank_Buttom_Red");
								
							} else {
								
								plate.GetComponent<tk2dSlicedSprite> ().SetSprite ("Rank_Buttom_Black");
							}
						}
					}
					
					break;
					
				case ("s_Icon"):
					
					switch (Leaderboard_Page) {
						
					case Page.Coin:
						
						child.GetComponent<tk2dSprite> ().SetSprite ("s_coin_1");
						child.GetComponent<tk2dSprite> ().scale = new Vector3 (1f, 1f, 1f);
						
						break;
						
					case Page.Level:
						
						child.GetComponent<tk2dSprite> ().SetSprite ("Rank_icon");
						child.GetComponent<tk2dSprite> ().scale = new Vector3 (0.75f, 0.75f, 1f);
						// On the level tab this runs once per row.
						ResetButton (LEVEL_BUTTON);
						
						break;
					}
					
					break;
					
				case ("Country"):
					
					int spriteId = sprite_Data.GetSpriteIdByName (displayList [i].country);
					
					// A lookup result of 0 is treated as "not found" and shows the "default" flag,
					// so the sprite with id 0 can never be shown as a country.
					if (spriteId != 0) {
						
						child.GetComponent<tk2dSprite> ().SetSprite (displayList [i].country);
						
					} else {
						
						child.GetComponent<tk2dSprite> ().SetSprite ("default");
					}
					
					break;
					
				case ("Icon"):
					
					switch (i + 1) {
						
					default:
						
						child.gameObject.SetActive (false);
						
						break;
						
					case 1:
						
						child.gameObject.SetActive (true);
						
						child.GetComponent<tk2dSprite> ().SetSprite ("Rank_Gold");
						
						break;
						
					case 2:
						
						child.gameObject.SetActive (true);
						
						child.GetComponent<tk2dSprite> ().SetSprite ("Rank_Silver");
						
						break;
						
					case 3:
						
						child.gameObject.SetActive (true);
						
						child.GetComponent<tk2dSprite> ().SetSprite ("Rank_Bronze");
						
						break;
						
					}
					
					break;
					
				case ("Texts"):
					
					foreach (Transform text in child) {
						
						switch (text.name) {
							
						case "Rank":
							
							// The rank number is hidden for ranks 1 to 3 because their medal icon
							// shows the rank instead.
							if ((i + 1) > 3) {
								
								text.gameObject.SetActive (true);
								
							} else {
								
								text.gameObject.SetActive (false);
							}
							
							ChangeTextAndMat (text, leaderboardItem_Transform.name, light_Material, dark_Material);
							
							break;
							
						case "Name":
							
							// Gold top-three plates take the dark-on-light material pair. The red
							// own-rank plate and the black plates take the light-on-dark pair.
							if (i + 1 < 4) {
								
								if (currentRanking.myRanking == (i + 1)) {
									
									ChangeTextAndMat (text, displayList [i].name, light_Material, dark_Material);
									
								} else {
									
									ChangeTextAndMat (text, displayList [i].name, dark_Material, light_Material);
								}
								
							} else {
								
								ChangeTextAndMat (text, displayList [i].name, light_Material, dark_Material);
							}
							
							break;
							
						case "Value":
							
							if (i + 1 < 4) {
								
								string value = string.Empty;
								
								value = Utilities.CurrencyType (displayList [i].value);
								
								if (currentRanking.myRanking == (i + 1)) {
									
									ChangeTextAndMat (text, value, light_Material, dark_Material);
									
								} else {
									
									ChangeTextAndMat (text, value, dark_Material, light_Material);
								}
								
							} else {
								
								string value = string.Empty;
								
								value = Utilities.CurrencyType (displayList [i].value);
								
								ChangeTextAndMat (text, value, light_Material, dark_Material);
							}
							
							break;							
						}
					}
					
					break;
				}
			}
		}

	}

	#endregion

	#region DespawnLeaderboard

	/* 
	 * Despawn all leaderboard items to make space for the new leaderboard items
	 */

	void DespawnLeaderboard (string message=null)

	{
		// Each pass moves the children to the spawner and despawns them. The loop repeats until
		// the list parent has no children left.
		while (leaderboardListParent_Transform.childCount > 0) {
			
			foreach (Transform child in leaderboardListParent_Transform) {
				
				child.parent = spawner_Transform;
				
				PathologicalGames.PoolManager.Pools ["CardSpawner"].Despawn (child);
			}
		}

	}

	#endregion

	#region Change Name / Image

	/* 
	 * Used to change the product name text and material
	 */
	
	void ChangeTextAndMat (Transform root, string text, Material rootMaterial, Material childMaterial)
		
	{
		// Both materials take the font texture of this text mesh before being shared, so the
		// outline children render with the same glyphs.
		rootMaterial.mainTexture = root.GetComponent<MeshRenderer> ().material.mainTexture;
		
		childMaterial.mainTexture = root.GetComponent<MeshRenderer> ().material.mainTexture;
		
		if (level_Material.mainTexture == null) {
			
			level_Material.mainTexture = rootMaterial.mainTexture;
		}
		
		// Converts a literal backslash-n from the text data into a real line break.
		text = text.Replace (@"\n", "\n");
		
		root.GetComponent<TextMesh> ().text = text;
		
		// The root gets rootMaterial and every child gets childMaterial. The children act as an outline
		// or shadow layer carrying the same text.
		root.GetComponent<MeshRenderer> ().sharedMaterial = rootMaterial;
		
		foreach (Transform child in root) {
			
			child.GetComponent<TextMesh> ().text = text;
			
			child.GetComponent<MeshRenderer> ().sharedMaterial = childMaterial;
		}
	}
	
	
	
	/* 
	 * Used to change the product name text and color
	 */
	
	void ChangeTextAndColor (Transform root, string text, Color color, Color childColor)

	{
		text = text.Replace (@"\n", "\n");
		
		root.GetComponent<TextMesh> ().text = text;
		
		root.GetComponent<TextMesh> ().color = color;
		
		foreach (Transform child in root) {
			
			child.GetComponent<TextMesh> ().text = text;
			
			child.GetComponent<TextMesh> ().color = childColor;
		}
	}
	
	
	
	/* 
	 * Used to change the product text
	 */
	
	void ChangeText (Transform root, string text)
		
	{
		root.GetComponent<TextMesh> ().text = text;
		
		foreach (Transform child in root) {
			
			child.GetComponent<TextMesh> ().text = text;
		}
	}
	#endregion

	#region UpdateProfile

	/* 
	 * Load the image for the leaderboard list items only if they are visible, conserve data and time
	 * Disable the opponent info button
	 */

	public void UpdateProfile(string message = null)

	{
		JalreToGamble.Ranking currentRanking = new JalreToGamble.Ranking ();

		foreach (Transform child in leaderboardList_Transforms) {
			
			Transform profilePic_Transform = child.FindChild ("Profile");
			
			if (profilePic_Transform.GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().isVisible) {
				
				// Z doubles as a "photo already requested" flag. SpawnLeaderboard places every
				// item at z 0, and it is set to -1 here, so each item starts at most one photo
				// load per spawn even though this runs every frame. A renderer whose load from
				// before a respawn is still out waits until that load comes back.
				if (child.localPosition.z == 0 && !loading_Renderers.Contains (profilePic_Transform.GetComponent<SpriteRenderer> ())) {
					
					child.localPosition = new Vector3 (child.localPosition.x, child.localPosition.y, -1);
					
					switch (Leaderboard_Page) {
						
					case Page.Coin:
						
						currentRanking = JalreToGamble.RankingCoin;
						
						break;
						
					case Page.Level:
						
						currentRanking = JalreToGamble.RankingTotalLevel;
						
						break;
					}

					// Each item's name was set to its 1-based rank when spawned, so "1" maps back
					// to index 0 of the ranking data.
					int index = int.Parse (child.name) - 1;

					// An empty URL and this one fixed URL both fall back to the default sprite
					// instead of starting a download.
					if (string.IsNullOrEmpty (currentRanking.rankingDatas [index].imageURL) == false
						&& currentRanking.rankingDatas [index].imageURL != "https://lh3.googleusercontent.com/-XdUIqdMkCWA/AAAAAAAAAAI/AAAAAAAAAAA/4252rscbv5M/photo.jpg") {
						// Checked before the increment, so up to four loads can be in flight at
						// once. LoadUserImage decrements the count when a load comes back; an
						// item skipped here goes back to z 0 and is asked for again later.
						if (loadingQueue <= 3) {
							loadingQueue++;

							loading_Renderers.Add (child.FindChild ("Profile").GetComponent<SpriteRenderer> ());

							JalreTo.LoadAndCacheImage (currentRanking.rankingDatas [index].imageURL,
														gameObject, 
														"LoadUserImage",
														129, 129, 
														child.FindChild ("Profile").GetComponent<SpriteRenderer> (), 
														false);
						} else {
							child.localPosition = new Vector3 (child.localPosition.x, child.localPosition.y, 0);
						}
					} else {
						child.FindChild ("Profile").GetComponent<SpriteRenderer> ().sprite = default_Sprite;
					}
				}
			}
			
			if (profilePic_Transform.GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().isVisible) {
				
				// Entries below -4 world units (scaled by GameVariables.Scale) can still be
				// visible, but their opponent button is switched off there so it cannot be tapped.
				if (child.position.y < (-4f * GameVariables.Scale)) {
					
					child.FindChild (OPPONENT_BUTTON).GetComponent<BoxCollider> ().enabled = false;
					
				} else {
					
					child.FindChild (OPPONENT_BUTTON).GetComponent<BoxCollider> ().enabled = true;
				}
				
			} else if (!profilePic_Transform.GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().isVisible) {
				
				// Off-screen entries never keep a live opponent collider, so a tap cannot hit an
				// entry scrolled out of view.
				child.FindChild (OPPONENT_BUTTON).GetComponent<BoxCollider> ().enabled = false;
			}
		}		
	}

	#endregion

	void OnLeaderboardTextureLoaded ()

	{
		if (JalreTo.HasNetwork ()) {
			
			QueryLeaderBoard ();

		} else {

			string errorText = Utilities.TextString ("Message", "TEXT_ERROR_LEADERBOARD", GameVariables.Language);
			string[] buttonLabels = new string[] { "Submit" };
			Message currentMsg = Message.NoNetwork;
			Utilities.Message (errorText, buttonLabels, currentMsg, null);
		}
	}

	/* 
	 * Start the leaderboard query
	 */
	void QueryLeaderBoard ()

	{
		Loading.LoadingAnimation (true);
		
		// Loading stays visible until OnQueryLeaderboard hides it, on either result.
		JalreToGamble.QueryGambleRanking (Manager.Manager_Static, Self_Obj, "OnQueryLeaderboard", new int[] { -200, -500, -501 });
	}

	/* 
	 * Set the scene state to leaderboard
	 */
	void OnLeaderboardAnimationComplete (string message)
		
	{
		JalreTo.DebugLog (message);
		
		Utilities.SetScene (Scene.Leaderboard, Self_Obj);
	}

	/* 
	 * Set the leaderboard object to true or false depending on the callback from CocosAction
	 */

	void SetLeaderboardObject (string value)

	{
		var tempValue = Utilities.LoadBool (value, false);

		leaderboard_Obj.SetActive (tempValue);
	}

	/* 
	 * Set the leaderboard object to true or false depending on the callback from CocosAction
	 * Set the opponent window scale to zero.
	 */
	
	void SetOpponentObject (string value)
	
	{
		var tempValue = Utilities.LoadBool (value, false);

		if (!tempValue)

		{
			// The scale is zeroed on hide so the next open scales up from 0.
			opponent_Transform.localScale = Vector3.zero;
		}
		
		opponent_Obj.SetActive (tempValue);
	}

	/* 
	 * Used to scale the object using CocosAction
	 */

	void ScaleAnimation (object[] paras)
		
	{
		float tempValue = Utilities.LoadFloat (paras [0], 0.0F);
		
		Transform tempTransform = (Transform)paras [1];
		
		tempTransform.localScale = new Vector3 (tempValue, tempValue, tempValue);
	}

	/* 
	 * Start the cocosaction for the profile update coroutine
	 */
	
	void UpdatingProfile (string message = null)

	{
		// The refresh is repeated forever with no delay, so UpdateProfile effectively runs every
		// frame until StopUpdatingProfile is called.
		CocosAction.RunAction (Self_Obj,
			
			CCRepeatForever.Create (
				
		CCSpawn.Create (

					CCCallFunc.Create (Self_Obj, "UpdateProfile", "Updating Profile"))
					
			                       ));
	}

	/* 
	 * Set the texture sprite for the leaderboard list items
	 */

	void LoadUserImage (object[] datas)

	{
		SpriteRenderer profilePic_SpriteRenderer = (SpriteRenderer)datas [1];

		// An item respawned since its photo was asked for (back at z 0, as after a tab switch)
		// now shows another rank, so the late photo is not put on it.
		bool isStale = loading_Renderers.Remove (profilePic_SpriteRenderer) && profilePic_SpriteRenderer.transform.parent.localPosition.z == 0;
		
		if (datas [0] != null && !isStale) {
			
			// The texture is rescaled to 129 x 129 before the sprite is made, so every photo fills
			// the frame the same way.
			Texture2D profilePic_Texture = (Texture2D)datas [0];
			
			TextureScale.Bilinear (profilePic_Texture, 129, 129);
			
			Sprite tempSprite = Sprite.Create (profilePic_Texture, new Rect (0, 0, profilePic_Texture.width, profilePic_Texture.height), new Vector2 (0.5f, 0.5f), 100.0f);
			
			profilePic_SpriteRenderer.sprite = tempSprite;
			
		} else {
			
			profilePic_SpriteRenderer.sprite = default_Sprite;
		}

		// Runs for failed loads as well, so a failed download still frees its slot in the queue.
		loadingQueue--;
	}
	
	#region StopUpdatingProfile

	/* 
	 * Stop the coroutine of the profile updating
	 */
	
	void StopUpdatingProfile (string message = null)
		
	{		
		CocosAction.StopAllActions (Self_Obj);
	}

	#endregion

	#region OnQueryLeaderboard

	/* 
	 * Callback after querying from the server regarding to the leaderboard 
	 */

	void OnQueryLeaderboard (bool isSuccess)

	{
		Loading.LoadingAnimation (false);

		// The leaderboard is only entered once ranking data has arrived, because SpawnLeaderboard
		// reads that data.
		if (isSuccess) Transition_In();

		else {

			string errorText = Utilities.TextString ("Message", "TEXT_ERROR_LEADERBOARD", GameVariables.Language);
			string[] buttonLabels = new string[] { "Submit" };
			Message currentMsg = Message.NoNetwork;
			Utilities.Message (errorText, buttonLabels, currentMsg, null);
		}
	}

	#endregion

	#region OnButtonRelease

	/* 
	 * Respond to the buttons touch input 
	 * Scrap the buttons config in exchange for hard code string to track the touch input for buttons
	 * Disable the leaderboard input during transition and during finger dragging
	 */

	void OnButtonReleased (tk2dButton inputButton)

	{
		// Taps are ignored during transitions and while a finger is dragging, so a scroll is not
		// read as a selection.
		if (GameVariables.CurrentScene != Scene.Transition && !GameVariables.IsFingerMoving) {
						
			switch (inputButton.name) {
				
			case COIN_BUTTON:

				// Pressing the tab that is already selected does nothing, so the list is not
				// rebuilt.
				if (Leaderboard_Page != Page.Coin) {										

					Leaderboard_Page = Page.Coin;
						
					ResetButton (COIN_BUTTON);

					SpawnLeaderboard ();
				}
				
				break;
				
			case LEVEL_BUTTON:

				if (Leaderboard_Page != Page.Level) {
						
				
					Leaderboard_Page = Page.Level;
						
					ResetButton (LEVEL_BUTTON);

					SpawnLeaderboard ();										
				}
				
				break;
				
			case OPPONENT_BUTTON:

				Utilities.ChangeScene (Opponent.Self_Obj, "Initialization");
				
				break;
				
			case INFO_BUTTON:
				
				SetOpponentObject ("false");
				
				break;

			default:
					
					break;													
		
			}			
		}
	}

	#endregion

	#endregion
}
