/*
 * Runs the building screen. Once its textures load, it asks the server for building data and
 * copies that data into GameVariables.gameSave.buildingList, then plays the entry animation. A
 * repeating action refreshes every building tile's lock, level, timer and state. Update scrolls
 * the strip of tiles from the swipe control. Tapping a tile opens a pop with the selected
 * building's details and one action button, and the name given to that button decides whether an
 * upgrade, speed-up, apply or sync runs. Animation steps and server replies reach methods here
 * through name strings, so any rename must also change those strings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Each tile in building_Transforms is matched to a buildingList entry and to JalreToGamble data by
/// its GameObject name, so tile names must match the saved building names exactly.
/// </summary>
public class Building : MonoBehaviour
{
	//buttons
	private const string BUILDINGINFO_BUTTON = "btn_BuildingInfo";
	/// <summary>
	/// OnButtonReleased compares these names with the pressed tk2dButton's GameObject name.
	/// UpdateMainInfo renames the pop's single action button to the upgrade, speed, apply or sync
	/// name, so that one button can start four different actions.
	/// </summary>
	private const string EXIT_BUTTON = "btn_Exit";
	private const string UPGRADE_BUTTON = "btn_Upgrade";
	private const string APPLY_BUTTON = "btn_Apply";
	private const string SPEED_BUTTON = "btn_Speed";
	private const string SYNC_BUTTON = "btn_Sync_Building";

	//static variables
	public static GameObject Self_Obj = null;
	/// <summary>
	/// Static copies exist because InAnimation and OutAnimation are static and cannot reach the
	/// instance fields. They are filled by SetStaticVariable in Start.
	/// </summary>
	public static Transform Building_Transform;
	public static Transform[] Building_Transforms;

	/// <summary>
	/// Shown and hidden together with mainBackground_Obj by SetBuildingObject.
	/// </summary>
	public GameObject building_Obj;
	public GameObject mainBackground_Obj;
	public GameObject background_Obj;
	/// <summary>
	/// The pop and its mask are switched on and off as a pair by SetPopObject. Their scale is
	/// tweened in PopInAnimation and PopOutAnimation.
	/// </summary>
	public GameObject pop_Obj;
	public GameObject mask_Obj;
	
	//transforms
	public Transform building_Transform;
	/// <summary>
	/// exp_Transform holds a tk2dClippedSprite and a "Percentage" text for the title-level bar.
	/// gem_Transform shows the gem cost of an immediate upgrade and is visible only while the
	/// selected building is upgrading.
	/// </summary>
	public Transform exp_Transform, requirement_Transform, gem_Transform;
	/// <summary>
	/// The pop's one action button. UpdateMainInfo rewrites its name and its parent's name, and the
	/// chosen name picks the action when the button is pressed.
	/// </summary>
	public Transform button_Transform;
	public Transform pop_Transform, mask_Transform;
	public Transform[] building_Transforms;
	public Transform[] resolution_Transforms;
	public Transform[] lock_Transforms;

	//textmesh
	public TextMesh[] buildingInfo_TextMeshes;
	
	//data
	private BuildingInfo currentBuilding_Data;

	/// <summary>
	/// Number of buildings that are upgrading or have finished upgrading but are not yet applied.
	/// GetBuildingInfo rebuilds it from zero. A non-VIP player is refused a new upgrade when it is
	/// above 0, and a VIP player loses the upgrade button when it reaches 2.
	/// </summary>
	private int upgrading_Counts;
	/// <summary>
	/// buildingName is set when a tile is tapped. Every action and server reply that follows uses
	/// it to find the building.
	/// </summary>
	private string buildingName, speedName, buildingPrice;	
	/// <summary>
	/// Text of the last notice toast shown by GetBuildingInfo. A notice equal to it is not shown
	/// again until StopAllAction or a trade or speed reply clears it.
	/// </summary>
	private string tempMessage = string.Empty;

	//tk2d
	public tk2dSprite title_Sprite, buildingInfo_Sprite;
	public tk2dButton[] buttons;
	public tk2dButton[] pop_Buttons;

	//scroll
	public SwipeControlXY swipe_Control;
	/// <summary>
	/// SetSwipe uses the negated value as the swipe start, matching Update, which places the strip
	/// at the negated swipe value.
	/// </summary>
	public static float StartingPosition;
	/// <summary>
	/// Stored as a negative value. SetSwipe negates it, so the swipe range runs from 0 to 36.
	/// </summary>
	private float maxBoundary = -36f;

	/// <summary>
	/// SetStaticVariable runs first because every animation and callback targets Self_Obj.
	/// SetDelegate then wires the buttons, and ResolutionCheck adjusts the listed transforms.
	/// </summary>
	void Start()
	{
		SetStaticVariable();
		SetDelegate();
		ResolutionCheck();
	}

	/// <summary>
	/// Scrolling is applied only while the current scene is Building. OutAnimation and other scenes
	/// therefore leave the strip where it was.
	/// </summary>
	void Update()
	{
		if(GameVariables.CurrentScene == Scene.Building)
		{
			// The x position is the negated smoothed swipe value. A swipe value running from 0 to
			// 36 moves the strip from 0 to -36, and y stays fixed at -1.
			building_Transform.localPosition = new Vector3(0f + -swipe_Control.smoothValue.x , -1, 0f);
		}
	}

	/// <summary>
	/// The swipe is prepared before loading starts. The texture loader is given Self_Obj and the
	/// method name "OnBuildingTextureLoaded", which begins the first server query.
	/// </summary>
	private void Initialization(string message)
	{
		SetSwipe();
		object[] paras =
		{
			new Material[][]{GameMaterials.Building_Materials},
			new string[]{"Buildings"},
			Self_Obj,
			"OnBuildingTextureLoaded"
		};
		Utilities.StartLoadingTextures(paras);
	}
	
	/// <summary>
	/// The main buttons and the pop buttons share one handler, which tells them apart only by
	/// button name.
	/// </summary>
	private void SetDelegate()
	{
		for(int i = 0; i<buttons.Length; i++)
		{
			buttons[i].ButtonPressedEvent += OnButtonReleased;
		}

		for(int i = 0; i<pop_Buttons.Length; i++)
		{
			pop_Buttons[i].ButtonPressedEvent += OnButtonReleased;
		}
	}

	//Set Buttons || Enable/Disable buttons to prevent multi-touch
	private void SetButtons(string value)
	{
		// The string argument comes from CCCallFunc steps such as "false" and "true", so this
		// method can be called by name from an action sequence.
		bool isEnabled = Utilities.LoadBool(value, true);
		
		for(int i = 0; i<buttons.Length; i++)
		{
			buttons[i].enabled = isEnabled;
		}
		
		// The swipe is locked together with the buttons, so the strip cannot scroll during an
		// animation.
		swipe_Control.controlEnabled = isEnabled;
	}

	//Set Buttons || Enable/Disable buttons to prevent multi-touch
	private void SetPopButtons(string value)
	{
		// Only the pop's buttons are affected here; the main buttons and the swipe are left as
		// they are.
		bool isEnabled = Utilities.LoadBool(value, true);
		
		for(int i = 0; i<pop_Buttons.Length; i++)
		{
			pop_Buttons[i].enabled = isEnabled;
		}
	}

	private void SetStaticVariable()
	{
		// Self_Obj is the target of every CocosAction and CCCallFunc in this class, so it must be
		// set before any animation runs.
		Self_Obj = gameObject;
		Building_Transform = building_Transform;
		Building_Transforms = building_Transforms;
	}

	//Check resolution
	private void ResolutionCheck()
	{
		for(int i = 0; i<resolution_Transforms.Length; i++)
		{
			// Each listed transform is handed to Utilities.SceneResolution with true.
			Utilities.SceneResolution(resolution_Transforms[i],true);
		}
	}

	///Transition
	private void Transition_In()
	{
		InAnimation();
	}

	/// <summary>
	/// paras[0] is the GameObject to notify and paras[1] is the name of the method it receives once
	/// the out animation ends.
	/// </summary>
	private void Transition_Out(object[] paras)
	{
		GameObject target_Obj = (GameObject)paras[0];
		string callBack = paras[1].ToString();

		OutAnimation(target_Obj,callBack);
	}
	
	///Animation
	private static void InAnimation()
	{
		// Steps in order: disable buttons, show the building objects, start the repeating tile
		// refresh, scale the strip 0 to 1 over 0.5 s with back-out easing, register the scene,
		// then re-enable buttons.
		CocosAction.RunAction(Self_Obj,
			CCSequence.Create(
			CCCallFunc.Create(Self_Obj,"SetButtons","false"),
			CCCallFunc.Create(Self_Obj,"SetBuildingObject","true"),
			CCCallFunc.Create(Self_Obj,"StartUpdatingBuilding","Start Updating Building"),
			CCEaseBackOut.Create((CCActionInterval)
			            CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",Building_Transform,0f,1f)),
			CCCallFunc.Create(Self_Obj,"OnBuildingAnimationComplete","Building Entered"),
			CCCallFunc.Create(Self_Obj,"SetButtons","true")
			));
	}

	private static void OutAnimation(GameObject target_Obj, string callBack)
	{
		// The pop closes at the same time as the strip shrinks from 1 to 0 over 0.25 s. The
		// objects are then hidden and there is a 0.5 s wait. After that the target's callback
		// runs, buttons return, and StopAllAction also ends the repeating refresh started on
		// entry.
		CocosAction.RunAction(Self_Obj,
			CCSequence.Create(
				CCCallFunc.Create(Self_Obj,"SetButtons","false"),
			    CCSpawn.Create(
					CCCallFunc.Create(Self_Obj,"PopOutAnimation","PopOut Animation"),
				    CCEaseBackIn.Create((CCActionInterval)
				                        CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",Building_Transform,1f,0f))
				    ),
				CCCallFunc.Create(Self_Obj,"SetBuildingObject","false"),
			  	CCDelayTime.Create(0.5f), 
				CCCallFunc.Create(target_Obj,callBack,"Entering Target Scene : "),
				CCCallFunc.Create(Self_Obj,"SetButtons","true"),
				CCCallFunc.Create(Self_Obj,"StopAllAction","Stopping All Actions")
			));
	}

	private void PopInAnimation()
	{
		// Main buttons are turned off and pop buttons on. UpdateMainInfo then fills the texts
		// before the pop is activated, so the pop never appears with stale values. The pop scales
		// from 0 to 1 over 0.5 s, while the mask's zero-length tween sets it straight to scale
		// 2000.
		CocosAction.RunAction(Self_Obj,
			CCSequence.Create(
			CCCallFunc.Create(Self_Obj,"SetButtons","false"),
			CCCallFunc.Create(Self_Obj,"SetPopButtons","true"),
			CCCallFunc.Create(Self_Obj,"UpdateMainInfo","Updating Main Info"),
			CCCallFunc.Create(Self_Obj,"SetPopObject","true"),
			CCSpawn.Create(
				CCEaseBackOut.Create((CCActionInterval)
					CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",pop_Transform,0f,1f)),
				CCEaseBackOut.Create((CCActionInterval)
				    CCActionTween.Create(0f,Self_Obj,"ScaleAnimation",mask_Transform,0f,2000f)))
			));
	}

	private void PopOutAnimation(string message = null)
	{
		// The reverse of PopInAnimation: pop buttons go off first and the pop shrinks over 0.25 s.
		// Only after the pop is hidden do the main buttons come back.
		CocosAction.RunAction(Self_Obj,
			CCSequence.Create(
			CCCallFunc.Create(Self_Obj,"SetPopButtons","false"),
			CCSpawn.Create(
				CCEaseBackIn.Create((CCActionInterval)
				                    CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",pop_Transform,1f,0f)),
				CCEaseBackIn.Create((CCActionInterval)
				                    CCActionTween.Create(0f,Self_Obj,"ScaleAnimation",mask_Transform,2000f,0f))
			),
			CCCallFunc.Create(Self_Obj,"SetPopObject","false"),
			CCCallFunc.Create(Self_Obj,"SetButtons","true")
			));
	}

	private void SetVariables()
	{
		// Selects the first saved building, then recolours the tiles from the current title level.
		currentBuilding_Data = GameVariables.gameSave.buildingList[0];
		
		ChangeColor();
	}
	
	/// <summary>
	/// Sent with UpgradeBuilding only; the immediate upgrade request does not carry it.
	/// </summary>
	private string GetVIPStatus()
	{
		if(GameVariables.IsVIP)
		{
			return "vip";
		}
		else
		{
			return "normal";
		}
	}
	
	private void SetSwipe()
	{
		// The active area spans the full width and starts at 0.1953125 of the screen height, with
		// a height of 0.65625 of the screen. On a 1024-pixel-high screen that is 200 to 872
		// pixels.
		swipe_Control.activeArea = new Rect(0f, 0.1953125f * Screen.height, 1f * Screen.width, 0.65625f * Screen.height);
		swipe_Control.maxValue.x = -maxBoundary;
		swipe_Control.minValue.x = 0f;
		// The start is the negated StartingPosition, and the smoothed value is reset to 0 before
		// Setup applies the new range.
		swipe_Control.startValue.x = -StartingPosition;
		swipe_Control.smoothValue.x = 0f;
		swipe_Control.Setup();
	}

	private void ChangeColor()
	{
		// A tile is drawn white once the title level reaches its building's minLevel and grey
		// otherwise. Tiles with no matching saved entry keep their colour.
		foreach(Transform building in building_Transforms)
		{
			for(int i = 0; i<GameVariables.gameSave.buildingList.Length; i++)
			{
				if(building.name == GameVariables.gameSave.buildingList[i].name)
				{
					if(GameVariables.gameSave.CurrentTitleLevel
					   >= GameVariables.gameSave.buildingList[i].minLevel)
					{
						ChildColor(building,Color.white);
					}
					else{
						ChildColor(building,Color.grey);
					}
					
					// Setting i to the array length ends the inner search after the first name
					// match.
					i = GameVariables.gameSave.buildingList.Length;
				}
			}
			
		}//foreach
	}

	private void ChildColor(Transform root, Color color)
	{
		// Recursive over the whole subtree. A child named "Holder" is not recoloured itself, but
		// its own children still are, because the recursive call sits outside the name check.
		foreach(Transform _child in root)
		{
			if(_child.name != "Holder")
			{
				// A child may carry any mix of tk2dSprite, tk2dSlicedSprite and tk2dClippedSprite,
				// and each one present receives the colour.
				if(_child.GetComponent<tk2dSprite>() != null)
				{
					tk2dSprite sprite = _child.GetComponent<tk2dSprite>();
					sprite.color = color;
				}
				
				if(_child.GetComponent<tk2dSlicedSprite>() != null)
				{
					tk2dSlicedSprite sprite = _child.GetComponent<tk2dSlicedSprite>();
					sprite.color = color;
				}
				
				if(_child.GetComponent<tk2dClippedSprite>() != null)
				{
					tk2dClippedSprite sprite = _child.GetComponent<tk2dClippedSprite>();
					sprite.color = color;
				}
			}
			
			ChildColor(_child, color);
		}
	}

	/// <summary>
	/// For each tile, the server's building data is copied into the matching saved entry. minLevel
	/// and previousLevel come from the "Buildings" text table instead. needSync, isUpgrading and
	/// upgraded are derived, the remaining time is turned into an absolute end time, and the game
	/// is saved. isSuccess only decides whether the completion notice may be shown.
	/// </summary>
	private void GetBuildingInfo(bool isSuccess)
	{
		// The count is rebuilt from zero on each call. Any decrement made before a call is
		// replaced by the recount.
		upgrading_Counts = 0;
		string updateString = string.Empty;
		int  updateCount = 0;

		foreach(Transform building_Transform in building_Transforms)
		{
			JalreToGamble.BuildingData building = JalreToGamble.GetBuildingData(building_Transform.name);

			for(int i = 0; i<GameVariables.gameSave.buildingList.Length; i++)
			{
				if(GameVariables.gameSave.buildingList[i].name == building_Transform.name)
				{
					GameVariables.gameSave.buildingList[i].currentLevel = building.currentLevel;
					// int.Parse throws if the table entry is not a whole number. The same applies
					// to the "Previous" entry below.
					GameVariables.gameSave.buildingList[i].minLevel = int.Parse(Utilities.TextString("Buildings",building_Transform.name,"Level"));
					GameVariables.gameSave.buildingList[i].maxLevel = building.maxLevel;
					GameVariables.gameSave.buildingList[i].secondLevel = building.secondLevel;
					GameVariables.gameSave.buildingList[i].previousLevel = int.Parse(Utilities.TextString("Buildings",building_Transform.name,"Previous"));
					GameVariables.gameSave.buildingList[i].currentEffect = building.currentEffect;
					GameVariables.gameSave.buildingList[i].nextEffect = building.nextEffect;
					GameVariables.gameSave.buildingList[i].secondEffect = building.secondEffect;
					GameVariables.gameSave.buildingList[i].upgradeCost = building.upgradeCost;
					GameVariables.gameSave.buildingList[i].upgradeSecondCost = building.upgradeSecondCost;
					GameVariables.gameSave.buildingList[i].upgradeTime = building.upgradeTime;
					GameVariables.gameSave.buildingList[i].upgradeSecondTime = building.upgradeSecondTime;
					GameVariables.gameSave.buildingList[i].immediateUpgradeCost = building.immediateUpgradeCost;
					GameVariables.gameSave.buildingList[i].immediateUpgradeSecondCost = building.immediateUpgradeSecondCost;

					// A building needs sync while either a coin upgrade trade or an immediate gem
					// upgrade trade for it is still unaccomplished.
					if(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeBuilding
					                                        ,building_Transform.name)
					   || JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeBuildingImmediately
					                                        ,building_Transform.name))
					{
						GameVariables.gameSave.buildingList[i].needSync = true;
					}
					else
					{
						GameVariables.gameSave.buildingList[i].needSync = false;
					}
					
					GameVariables.gameSave.buildingList[i].upgradeRemainTime = building.upgradeRemainTime;
					
					// isUpgrading is cleared on every call, but upgraded is only ever set here. It
					// is cleared through SetBuildingStatus after a speed-up or an apply. For
					// example, a remaining time of 120 s marks the building as upgrading, and 0 s
					// marks it as upgraded; both add 1 to the count.
					GameVariables.gameSave.buildingList[i].isUpgrading = false;
					if(building.isUpgrading && building.upgradeRemainTime > 0)
					{
						GameVariables.gameSave.buildingList[i].isUpgrading = true;
						upgrading_Counts += 1;
					}
					else if(building.isUpgrading && building.upgradeRemainTime <= 0)
					{
						GameVariables.gameSave.buildingList[i].upgraded = true;
						upgrading_Counts += 1;
					}

					// Names of upgraded buildings are collected, the first followed by a space and
					// later ones prefixed with " & ". Only whether the string is empty is read
					// afterwards.
					if(GameVariables.gameSave.buildingList[i].upgraded)
					{
						updateCount += 1;
						if(updateCount > 1)
						{
							updateString += " & " + Utilities.TextString("Buildings"
							                                              ,GameVariables.gameSave.buildingList[i].name
							                                              ,"Title_" + GameVariables.Language);
						}
						else
						{
							updateString += Utilities.TextString("Buildings"
							                                              ,GameVariables.gameSave.buildingList[i].name
							                                              ,"Title_" + GameVariables.Language) + " ";
						}
					}
					
					// The remaining seconds become an absolute end time, so UpdateBuildingInfo can
					// count down locally. For example, 90 s remaining at 10:00:00 stores 10:01:30.
					DateTime tempTime = System.DateTime.Now.AddSeconds(building.upgradeRemainTime);
					GameVariables.gameSave.buildingList[i].remainDateTime = Utilities.GetTimeBinary(tempTime);
				}
			}
		}

		// The notice is shown only for a successful refresh that found an upgraded building, and
		// only if it differs from the last notice shown.
		if(updateString != string.Empty && isSuccess)
		{
			string message = Utilities.TextString("Message","TEXT_BUILDING_NOTICE_APPLY",GameVariables.Language);
			if(message!=tempMessage)
			{
				Utilities.ToastMessage(null, Vector3.zero, message);
				tempMessage = message;
			}
		}


		Utilities.SaveGame();
	}

	/// Updates the main info (exp, requirement, title, buttons, and level status)
	private void UpdateMainInfo(string message = null)
	{
		// Does nothing until a building has been selected, through a tile tap or SetBuildingSync.
		if(currentBuilding_Data!=null)
		{
			//Requirement
			requirement_Transform.GetComponent<tk2dSprite>().SetSprite("lock_" + GameVariables.Language);
			//Main Title
			title_Sprite.SetSprite(currentBuilding_Data.name + "_" + GameVariables.Language);
			
			//Building Info
			if(GameVariables.gameSave.CurrentTitleLevel>=currentBuilding_Data.minLevel
			   || GameVariables.gameSave.CurrentTitleLevel >= currentBuilding_Data.previousLevel)
			{
				//Enabled
				requirement_Transform.gameObject.SetActive(false);
				// This branch is entered once the title level reaches either minLevel or
				// previousLevel. The checks below separate a fully unlocked building from one that
				// is only previewed.
				button_Transform.parent.gameObject.SetActive(true);

				// Text meshes are filled by GameObject name. A mesh whose name is not listed keeps
				// its text.
				foreach(TextMesh tx in buildingInfo_TextMeshes)
				{
					switch(tx.transform.name)
					{
					case "Description":
						tx.text = Utilities.TextString("Buildings",currentBuilding_Data.name,GameVariables.Language);
						break;
					case "Coin_Bot":
						tx.text = Utilities.CurrencyType(currentBuilding_Data.upgradeCost);
						break;
					case "Timer":
						// Shown as hours, minutes and seconds, so 3725 seconds reads "01:02:05".
						TimeSpan formatValue = TimeSpan.FromSeconds((float)currentBuilding_Data.upgradeTime);
						tx.text = formatValue.Hours.ToString("00") + ":"
						+ formatValue.Minutes.ToString("00") + ":"
						+ formatValue.Seconds.ToString("00");
						break;
					case "Before":
						// lucky_star shows one decimal with a percent sign, so 12.345 reads
						// "12.3%". crown, badge and golden_member use the currency format plus
						// "%", and every other building uses the plain currency format.
						switch(currentBuilding_Data.name)
						{
						default:
							tx.text = Utilities.CurrencyType(currentBuilding_Data.currentEffect);
							break;
						case "lucky_star":
							tx.text = currentBuilding_Data.currentEffect.ToString("N1") + "%";
							break;
						case "crown":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.currentEffect) + "%";
							break;
						case "badge":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.currentEffect) + "%";
							break;
						case "golden_member":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.currentEffect) + "%";
							break;
						}
						break;
					case "After":
						switch(currentBuilding_Data.name)
						{
						default:
							tx.text = Utilities.CurrencyType(currentBuilding_Data.nextEffect);
							break;
						case "lucky_star":
							tx.text = currentBuilding_Data.nextEffect.ToString("N1") + "%";
							break;
						case "crown":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.nextEffect) + "%";
							break;
						case "badge":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.nextEffect) + "%";
							break;
						case "golden_member":
							tx.text = Utilities.CurrencyType(currentBuilding_Data.nextEffect) + "%";
							break;
						}
						break;
					case "Capacity":
						tx.text = Utilities.TextString("Buildings",currentBuilding_Data.name,"Unit_" + GameVariables.Language);
						break;
					case "C_Level_Description":
						tx.text = Utilities.TextString("Buildings","currentlevel",GameVariables.Language);
						break;
					case "C_Level":
						tx.text = GameVariables.gameSave.CurrentTitleLevel.ToString();
						break;
					case "Level_Description":
						tx.text = Utilities.TextString("Buildings","level",GameVariables.Language);
						break;
					case "Level":
						tx.text = currentBuilding_Data.currentLevel.ToString();
						break;
					case "Title":
						tx.text = Utilities.TextString("Buildings",currentBuilding_Data.name,"Title_" + GameVariables.Language);
						break;
					case "Requirement":
						// The minimum level is shown only while the building is below minLevel,
						// and it is placed per language for ZH_TW and EN_US only.
						if(GameVariables.gameSave.CurrentTitleLevel >= currentBuilding_Data.minLevel)
						{
							tx.gameObject.SetActive(false);
						}
						else
						{
							tx.gameObject.SetActive(true);
							tx.text = Utilities.CurrencyType(currentBuilding_Data.minLevel);
							switch(GameVariables.Language)
							{
							case "ZH_TW":
								tx.transform.localPosition = new Vector3(-1,-1.7f,0);
								break;
							case "EN_US":
								tx.transform.localPosition = new Vector3(-1.85f,-1.7f,0);
								break;
							}
						}
						break;
					case "Cost":
						tx.text = Utilities.TextString("Buildings","Cost","Title_" + GameVariables.Language);
						break;
					}//switch
				}//foreach

				// Hidden by default; only the isUpgrading branch below shows it again.
				gem_Transform.gameObject.SetActive(false);

				// The first matching case wins: below minLevel or at max level hides the button.
				// Otherwise pending sync, an upgrade in progress or an upgrade awaiting apply sets
				// the sync, speed or apply button. Any other state shows upgrade, except that a
				// VIP with 2 or more counted upgrades gets no button. A non-VIP with a count of 1
				// or more still sees upgrade, and Actions then refuses the request.
				if(GameVariables.gameSave.CurrentTitleLevel < currentBuilding_Data.minLevel)
				{
					button_Transform.parent.gameObject.SetActive(false);
					requirement_Transform.gameObject.SetActive(true);
				}
				else if(currentBuilding_Data.maxLevel == currentBuilding_Data.currentLevel)
				{
					button_Transform.parent.gameObject.SetActive(false);
				}
				else if(currentBuilding_Data.needSync)
				{
					// Renaming is what changes the behaviour: OnButtonReleased switches on this
					// name.
					button_Transform.parent.name = SYNC_BUTTON;
					button_Transform.name = SYNC_BUTTON;
					button_Transform.GetComponent<tk2dSprite>().SetSprite("sync_" + GameVariables.Language);
				}
				else if(currentBuilding_Data.isUpgrading)
				{
					gem_Transform.gameObject.SetActive(true);
					// The gem cost shown here is the same immediateUpgradeCost that
					// GetBuildingCost returns for "Gem".
					gem_Transform.FindChild("Gem").GetComponent<TextMesh>().text = Utilities.CurrencyType(currentBuilding_Data.immediateUpgradeCost);
					button_Transform.parent.name = SPEED_BUTTON;
					button_Transform.name = SPEED_BUTTON;
					//Speed Button
					button_Transform.GetComponent<tk2dSprite>().SetSprite("speed_" + GameVariables.Language);
				}
				else if(currentBuilding_Data.upgraded)
				{
					button_Transform.parent.gameObject.SetActive(true);
					button_Transform.parent.name = APPLY_BUTTON;
					button_Transform.name = APPLY_BUTTON;
					//Complete Button
					button_Transform.GetComponent<tk2dSprite>().SetSprite("complete_" + GameVariables.Language);
				}
				else if(!GameVariables.IsVIP && upgrading_Counts >= 1)
				{
						button_Transform.parent.name = UPGRADE_BUTTON;
						button_Transform.name = UPGRADE_BUTTON;
						button_Transform.GetComponent<tk2dSprite>().SetSprite("upgrade_" + GameVariables.Language);
				}
				else if(!GameVariables.IsVIP && upgrading_Counts < 1)
				{
					button_Transform.parent.gameObject.SetActive(true);
					button_Transform.parent.name = UPGRADE_BUTTON;
					button_Transform.name = UPGRADE_BUTTON;
					button_Transform.GetComponent<tk2dSprite>().SetSprite("upgrade_" + GameVariables.Language);
				}
				else if(GameVariables.IsVIP && upgrading_Counts >= 2)
				{
					button_Transform.parent.gameObject.SetActive(false);
				}
				else if(GameVariables.IsVIP && upgrading_Counts < 2)
				{
					button_Transform.parent.name = UPGRADE_BUTTON;
					button_Transform.name = UPGRADE_BUTTON;
					button_Transform.GetComponent<tk2dSprite>().SetSprite("upgrade_" + GameVariables.Language);
				}


				// When the building is fully unlocked, background_Obj is hidden and every lock
				// transform is shown. When it is only past previousLevel, the reverse happens.
				for(int i = 0; i < lock_Transforms.Length; i++)
				{
					if(GameVariables.gameSave.CurrentTitleLevel >= currentBuilding_Data.minLevel)
					{
						background_Obj.SetActive(false);
						lock_Transforms[i].gameObject.SetActive(true);
					}
					else if(GameVariables.gameSave.CurrentTitleLevel >= currentBuilding_Data.previousLevel)
					{
						background_Obj.SetActive(true);
						lock_Transforms[i].gameObject.SetActive(false);
					}
				}

			}//if
			else
			{
				//Locked
				requirement_Transform.gameObject.SetActive(true);
				// Below both levels, only the requirement is shown and the action button is
				// hidden.
				button_Transform.parent.gameObject.SetActive(false);
			}

			
			// At title level 1 the EXP floor is a fixed 11. Higher levels read their floor from
			// the "TitleLevel" table, and the next level's entry must exist or float.Parse fails.
			double currentEXP = 0;
			//Exp
			float minEXP = 11f;
			if(GameVariables.gameSave.CurrentTitleLevel > 1)
			{
				minEXP = Mathf.Round(float.Parse(Utilities.TextString("TitleLevel",
				                                                            "TitleLevel_" + GameVariables.gameSave.CurrentTitleLevel, "EXP")));
			}
			
			currentEXP = GameVariables.gameSave.CurrentTitleLevelExp - minEXP;
						
			float maxEXP = Mathf.Round(float.Parse(Utilities.TextString("TitleLevel",
			                                                            "TitleLevel_" + (GameVariables.gameSave.CurrentTitleLevel 
			                                                                             + 1), "EXP")));
			
			// The span runs between the table EXP of the next level and that of the current level.
			// For example, level 3 at 500, level 4 at 800 and current EXP 650 give 150/300.
			double totalEXP = maxEXP
				- Mathf.Round(float.Parse(Utilities.TextString("TitleLevel",
				                                               "TitleLevel_" + GameVariables.gameSave.CurrentTitleLevel, "EXP")));
			
			currentEXP = Mathf.Round((float)currentEXP);
			totalEXP = Mathf.Round((float)totalEXP);

			// The clip rectangle's x is -(1 - current/total). With 150/300 it is -0.5, so the bar
			// is half visible; it is 0 when full and -1 when empty.
			exp_Transform.GetComponent<tk2dClippedSprite>().ClipRect = new Rect(-1f*(1f-(float)currentEXP/(float)totalEXP),0,1f,1f);
			exp_Transform.FindChild("Percentage").GetComponent<TextMesh>().text = currentEXP.ToString("N0") + "/" + totalEXP.ToString("N0");
			// Every child of "Percentage" receives the same text as the parent.
			foreach(Transform child in exp_Transform.FindChild("Percentage"))
			{
				child.GetComponent<TextMesh>().text = currentEXP.ToString("N0") + "/" + totalEXP.ToString("N0");
			}

			//Misc.
			buildingInfo_Sprite.SetSprite(currentBuilding_Data.name);
		}
	}
	
	/// <summary>
	/// Only the "Lock" child stays visible. The info button is hidden too, so a locked tile cannot
	/// open the pop. The level argument is not read.
	/// </summary>
	private void LockBuilding(Transform building, int level)
	{
		foreach(Transform child in building)
		{
			switch(child.name)
			{
			case "Level":
				child.gameObject.SetActive(false);
				break;
			case "Icon":
				child.gameObject.SetActive(false);
				break;
			case "Lock":
				child.gameObject.SetActive(true);
				break;
			case "Complete":
				child.gameObject.SetActive(false);
				break;
			case "Timer":
				child.gameObject.SetActive(false);
				break;
			case "State":
				child.gameObject.SetActive(false);
				break;
			case BUILDINGINFO_BUTTON:
				child.gameObject.SetActive(false);
				break;
			}
		}
	}
	
	private void UpdateBuildingInfo(Transform building, BuildingInfo buildingData)
	{
		// The countdown is the stored end time minus the current local time. It goes negative once
		// the end time has passed.
		DateTime remainTime = Utilities.ReturnTimeBinary(buildingData.remainDateTime);
		DateTime currentTime = System.DateTime.Now;
		TimeSpan calculatedTime = remainTime.Subtract(currentTime);
		
		foreach(Transform temp in building)
		{		
			switch(temp.name)
			{
			case "Level":
				temp.gameObject.SetActive(true);
				foreach(Transform _child in temp)
				{
					switch(_child.name)
					{
					case "Level":
						// The level number and its label appear only once the title level reaches
						// minLevel. Below that, the Requirement text takes their place.
						if(GameVariables.gameSave.CurrentTitleLevel >= buildingData.minLevel)
						{
							_child.gameObject.SetActive(true);
							_child.GetComponent<TextMesh>().text = buildingData.currentLevel.ToString();
						}
						else
						{
							_child.gameObject.SetActive(false);
						}
						break;
					case "Requirement":
						if(GameVariables.gameSave.CurrentTitleLevel < buildingData.minLevel)
						{
							_child.gameObject.SetActive(true);
							string messageLevel = Utilities.TextString("Buildings","locked",GameVariables.Language);
							// The "%" placeholder in the localized text is replaced by the
							// required level.
							messageLevel = messageLevel.Replace("%",buildingData.minLevel.ToString());

							_child.GetComponent<TextMesh>().text = messageLevel;
							switch(GameVariables.Language)
							{
							case "EN_US":
								_child.GetComponent<TextMesh>().fontSize = 25;
								break;
							case "ZH_TW":
								_child.GetComponent<TextMesh>().fontSize = 30;
								break;
							}
						}
						else
						{
							_child.gameObject.SetActive(false);
						}
						break;
					case "Level_Description":
						if(GameVariables.gameSave.CurrentTitleLevel >= buildingData.minLevel)
						{
							_child.gameObject.SetActive(true);
						}
						else
						{
							_child.gameObject.SetActive(false);
						}
						break;
					}
				}
				break;
			case "Icon":
				temp.gameObject.SetActive(true);
				break;
			case "Lock":
				temp.gameObject.SetActive(false);
				break;
			case "Complete":
				if(buildingData.upgraded)
				{
					temp.gameObject.SetActive(true);
					temp.FindChild("complete_").GetComponent<tk2dSprite>().SetSprite("complete_" + GameVariables.Language);
				}
				else
				{
					temp.gameObject.SetActive(false);
				}
				break;
			case "Timer":
				// A positive countdown is shown as hours, minutes and seconds; for example, 3725 s
				// reads "01:02:05".
				if(calculatedTime.TotalSeconds > 0)
				{
					temp.gameObject.SetActive(true);
					
					temp.FindChild("Timer").GetComponent<TextMesh>().text
						= calculatedTime.Hours.ToString("00") + ":" + calculatedTime.Minutes.ToString("00") + ":"  
							+ calculatedTime.Seconds.ToString("00");
					temp.FindChild("Timer_Description").GetComponent<TextMesh>().text
						= Utilities.TextString("Buildings","Timer_Description","Title_" + GameVariables.Language);
				}
				else
				{
					// On the first tick after the countdown ends, isUpgrading becomes upgraded and
					// the entry is written back by name. The pop is then refreshed so the apply
					// button appears, and the game is saved. Later ticks skip this step because
					// isUpgrading is already false.
					if(buildingData.isUpgrading)
					{
						//1.change isUpgrading property to false;
						//2.change upgraded property to true;
						buildingData.isUpgrading = false;
						buildingData.upgraded = true;
						for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
						{
							if(GameVariables.gameSave.buildingList[i].name == building.name)
							{
								GameVariables.gameSave.buildingList[i] = buildingData;
							}
						}
						//Update buttons when it is complete
						UpdateMainInfo();
						Utilities.SaveGame();
					}
					
					temp.gameObject.SetActive(false);
				}
				break;
			case "State":
				// time_btn_complete is used while the timer runs and time_btn_complete2 once the
				// upgrade waits to be applied; otherwise the state icon is hidden.
				tk2dSprite sprite = temp.GetComponent<tk2dSprite>();
				if(calculatedTime.TotalSeconds > 0)
				{
					temp.gameObject.SetActive(true);
					sprite.SetSprite("time_btn_complete");
				}
				else if(buildingData.upgraded)
				{
					temp.gameObject.SetActive(true);
					sprite.SetSprite("time_btn_complete2");
				}
				else
				{
					temp.gameObject.SetActive(false);
				}
				break;
			case BUILDINGINFO_BUTTON:
				temp.gameObject.SetActive(true);
				break;
			}
		}
	}
	
	private void StartUpdatingBuilding(string message = null)
	{
		// Repeats a single call to UpdatingBuilding on every action tick. It keeps running until
		// StopAllActions on Self_Obj, the last step of OutAnimation.
		CocosAction.RunAction(Self_Obj,CCRepeatForever.Create((CCActionInterval)
								CCSpawn.Create(
									CCCallFunc.Create(Self_Obj,"UpdatingBuilding","Updating Building"))
		                              ));
	}
	
	/// <summary>
	/// A tile past minLevel or previousLevel gets the full refresh, and the level checks inside
	/// UpdateBuildingInfo decide what it shows. Any other tile is locked.
	/// </summary>
	private void UpdatingBuilding(string message = null)
	{
		foreach(Transform building in building_Transforms)
		{
			for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
			{
				if(building.name == GameVariables.gameSave.buildingList[i].name)
				{
					if(GameVariables.gameSave.CurrentTitleLevel>=GameVariables.gameSave.buildingList[i].minLevel)
					{
						UpdateBuildingInfo(building,GameVariables.gameSave.buildingList[i]);
					}
					else if(GameVariables.gameSave.CurrentTitleLevel>=GameVariables.gameSave.buildingList[i].previousLevel)
					{
						UpdateBuildingInfo(building,GameVariables.gameSave.buildingList[i]);
					}
					else{
						LockBuilding(building,GameVariables.gameSave.buildingList[i].minLevel);
					}
					
					// Ends the inner search after the first name match.
					i = GameVariables.gameSave.buildingList.Length;
				}
			}
		}
	}

	private void ReturnToBuildingPop()
	{
		// The pop's buttons are restored while SetAllButtons receives "false". SetPopObject passes
		// "true" to it when the pop closes.
		SetPopButtons("true");
		Utilities.SetAllButtons("false");
	}

	/// <summary>
	/// "Coin" returns upgradeCost and "Gem" returns immediateUpgradeCost. An unknown name or type
	/// returns 0, and if names repeat, the last match wins.
	/// </summary>
	private double GetBuildingCost(string name, string type)
	{
		double cost = 0;
		for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
		{
			if(GameVariables.gameSave.buildingList[i].name == name)
			{
				switch(type)
				{
				case "Coin":
					cost = GameVariables.gameSave.buildingList[i].upgradeCost;
					break;
				case "Gem":
					cost = GameVariables.gameSave.buildingList[i].immediateUpgradeCost;
					break;
				}
			}
		}
		
		return cost;
	}
	
	/// <summary>
	/// The isUpgrading argument picks which flag receives the value: true sets isUpgrading, false
	/// sets upgraded. Every entry with the given name is updated.
	/// </summary>
	private void SetBuildingStatus(string name, bool isUpgrading, bool value)
	{
		for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
		{			
			if(GameVariables.gameSave.buildingList[i].name == name)
			{
				if(isUpgrading)
				{
					GameVariables.gameSave.buildingList[i].isUpgrading = value;
				}
				else
				{
					GameVariables.gameSave.buildingList[i].upgraded = value;
				}
			}
		}
	}

	private void SetBuildingSync(string name, bool value)
	{
		for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
		{			
			if(GameVariables.gameSave.buildingList[i].name == name)
			{
				GameVariables.gameSave.buildingList[i].needSync = value;
				// Also points the pop at this entry, so the next UpdateMainInfo shows it.
				currentBuilding_Data = GameVariables.gameSave.buildingList[i];
			}
		}
	}
	
	private void QueryBuilding()
	{
		if(JalreTo.HasNetwork())
		{
			Loading.LoadingAnimation(true);
			// The reply goes to OnQueryBuilding on Self_Obj. The int array is passed through to
			// JalreToGamble unchanged.
			JalreToGamble.QueryBuildingInfo(Manager.Manager_Static,Self_Obj,"OnQueryBuilding"
			                               ,new int[] {-200
				,-500
				,-501});
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_ERROR_BUILDING",GameVariables.Language)
			                  ,new string[]{"Submit"}, Message.NoNetwork);
		}
	}

	private void QueryNewInformation()
	{
		if(JalreTo.HasNetwork())
		{
			Loading.LoadingAnimation(true);
			// Pop buttons stay disabled until a successful OnQueryNewInformation calls
			// ReturnToBuildingPop.
			SetPopButtons("false");
			JalreToGamble.QueryBuildingInfo(Manager.Manager_Static,Self_Obj,"OnQueryNewInformation"
			                                ,new int[] {-200
				,-500
				,-501});
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_ERROR_BUILDING",GameVariables.Language)
			                  ,new string[]{"Submit"}, Message.NoNetwork);
		}
	}

	private void CheckUnaccomplishedBuilding(BuildingAction action)
	{
		// Loading is shown and pop buttons are disabled before any check. Each path that follows
		// turns loading off in its own reply or in Actions.
		Loading.LoadingAnimation(true);
		SetPopButtons("false");
		// If a coin upgrade trade is still pending, it is settled first and the requested action
		// does not run. OnAccomplishTradeCoin receives no action to carry on with.
		if(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeBuilding
		                                        ,buildingName))
		{
			JalreToGamble.AccomplishTrade(Manager.Manager_Static,Self_Obj,"OnAccomplishTradeCoin"
			                              ,JalreToGamble.Trade.UpgradeBuilding,buildingName
			                              ,new int[] {
				-200
				,-500
				,-501});
		}
		else
		{
			CheckUnaccomplishedBuildingImmediately(action);
		}
	}

	private void CheckUnaccomplishedBuildingImmediately(BuildingAction action)
	{
		// Second check, for a pending immediate gem upgrade. Only when neither kind of trade is
		// pending does the requested action go through Actions.
		if(JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeBuildingImmediately
		                                        ,buildingName))
		{
			JalreToGamble.AccomplishTrade(Manager.Manager_Static,gameObject,"OnAccomplishTradeGem"
			                              ,JalreToGamble.Trade.UpgradeBuildingImmediately, buildingName
			                              ,new int[] {
				-200
				,-500
				,-501});
		}
		else
		{
			Actions(action);
		}
	}
	
	/// Actions of buttons
	private void Actions(BuildingAction action)
	{
		// Network is checked again here, after the trade checks, so an offline press still reaches
		// the error message.
		if(JalreTo.HasNetwork())
		{
			
			switch(action)
			{
			case BuildingAction.Upgrade:
				double coinCost = GetBuildingCost(buildingName,"Coin");
				// A non-VIP player with any upgrade counted is refused before the coin balance is
				// checked.
				if(upgrading_Counts > 0 && !GameVariables.IsVIP)
				{
					Loading.LoadingAnimation(false);
					Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_VIP",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
				}
				else if((double)GameVariables.gameSave.Currency >= coinCost)
				{
					string vip = GetVIPStatus();
					// Coins are deducted locally before the request. The price and currency type
					// travel with the trade as JSON, for example {"Price":500,"Type":"Coin"}, and
					// OnAccomplishTradeCoin or OnAccomplishTradeGem read that pair back to refund
					// an unfinished trade.
					Utilities.UpdateCoin(-coinCost);
					Hashtable hashtable = new Hashtable();
					hashtable.Add("Price",coinCost);
					hashtable.Add("Type","Coin");
					string value = JSON.JsonEncode(hashtable);

					JalreToGamble.UpgradeBuilding(Manager.Manager_Static,Self_Obj,"OnUpgradeBuilding",
					                              buildingName,vip,value,
					                              new int[] {-200
						,-500
						,-501});
				}
				else
				{
					Loading.LoadingAnimation(false);
					Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_COIN",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
				}
				break;
			case BuildingAction.UpgradeImmediately:
				double gemCost = GetBuildingCost(buildingName,"Gem");
				// Same pattern as the coin upgrade, but with immediateUpgradeCost in gems and no
				// VIP status sent. The reply arrives in OnSpeedBuilding.
				if(Utilities.HasEnoughGem(gemCost))
				{
					Utilities.UpdateGem(-gemCost);
					Hashtable hashtable = new Hashtable();
					hashtable.Add("Price",gemCost);
					hashtable.Add("Type","Gem");
					
					string value = JSON.JsonEncode(hashtable);
					
					JalreToGamble.UpgradeBuildingImmediately(Manager.Manager_Static,Self_Obj,"OnSpeedBuilding",
					                                         buildingName,value,
					                                         new int[] {-200
						,-500
						,-501});
				}
				else
				{
					Loading.LoadingAnimation(false);
					Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_GEM",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
				}
				break;
			case BuildingAction.Apply:
				// Apply has no local cost; the reply arrives in OnApplyBuilding.
				JalreToGamble.ApplyBuilding(Manager.Manager_Static,Self_Obj,"OnApplyBuilding",
				                            buildingName,
				                            new int[] {-200
					,-500
					,-501});
				break;
			// Sync runs no request of its own. The recovery work is done by
			// CheckUnaccomplishedBuilding before this point, so with no trade pending the pop
			// only gets its buttons back.
			case BuildingAction.Sync:
				Loading.LoadingAnimation(false);
				ReturnToBuildingPop();
				break;
			}
		}
		else
		{
			Loading.LoadingAnimation(false);
			Utilities.Message(Utilities.TextString("Message","TEXT_ERROR_INTERNET",GameVariables.Language), new string[]{"Submit"}, Message.NoNetwork);
		}
	}

	////For other objects
	private void OnBuildingTextureLoaded()
	{
		// Texture loading finishes before the first query, so the entry animation starts only
		// after both have completed.
		QueryBuilding();
	}

	private void OnQueryBuilding(bool isSuccess)
	{
		Loading.LoadingAnimation(false);
		// Data is copied into the save before Transition_In, so the first refresh tick and the
		// tile colours use current values.
		if(isSuccess)
		{
			GetBuildingInfo(true);
			Transition_In();
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_ERROR_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.NoNetwork);
		}
	}

	private void OnQueryNewInformation(bool isSuccess)
	{
		Loading.LoadingAnimation(false);
		if(isSuccess)
		{
			// Refreshes the saved list, then the pop, then hands the pop its buttons back.
			GetBuildingInfo(true);
			UpdateMainInfo();
			ReturnToBuildingPop();
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_ERROR_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.NoNetwork);
		}
	}

	private void OnBuildingAnimationComplete(string message)
	{
		JalreTo.DebugLog(message);
		// SetScene is given Scene.Building, the value Update checks before it scrolls the strip.
		Utilities.SetScene(Scene.Building, Self_Obj);
	}
	
	private void SetBuildingObject(string value)
	{
		bool isActive = Utilities.LoadBool(value, false);
		
		building_Obj.SetActive(isActive);
		mainBackground_Obj.SetActive(isActive);
	}

	private void SetPopObject(string value)
	{
		bool isActive = Utilities.LoadBool(value, false);
		
		pop_Obj.SetActive(isActive);
		mask_Obj.SetActive(isActive);
		
		// Closing the pop passes "true" to SetAllButtons, the counterpart of the "false" passed
		// while the pop is open.
		if(!isActive)
		{
			Utilities.SetAllButtons("true");
		}
	}
		
	///Set scale
	private void ScaleAnimation(object[] paras)
	{
		// paras[0] is the tweened value and paras[1] the transform, and the value is applied as a
		// uniform scale on all three axes.
		float scale = Utilities.LoadFloat(paras[0], 0f);
		Transform target_Transform = (Transform)paras[1];
		target_Transform.localScale = new Vector3(scale,scale,scale);
	}
	/// stop all action from actionmanager
	private void StopAllAction(string message)
	{
		// Stops every action on Self_Obj, including the repeating tile refresh. tempMessage is
		// cleared so the notice can show again on the next entry.
		CocosAction.StopAllActions(Self_Obj);
		tempMessage = string.Empty;
	}

	private void OnUpgradeBuilding(bool isSuccess)
	{
		Loading.LoadingAnimation(false);
		if(isSuccess)
		{	
			// The flag is set before GetBuildingInfo. GetBuildingInfo then recomputes isUpgrading
			// from the server data it copies.
			SetBuildingStatus(buildingName,true, true);
			GetBuildingInfo(true);
			ReturnToBuildingPop();
		}
		else
		{
			string serverError = JalreTo.GetServerErrorCode();
			// The server error code "building_upgrade_2" sends the flow into the sync path, which
			// settles a pending trade through CheckUnaccomplishedBuilding. Any other error shows
			// the generic message.
			if(serverError == "building_upgrade_2")
			{
				CheckUnaccomplishedBuilding(BuildingAction.Sync);
			}
			else
			{
				Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
			}
			
			// false keeps the completion notice from showing on this failed refresh.
			GetBuildingInfo(false);
		}

		UpdateMainInfo();
	}

	private void OnSpeedBuilding(bool isSuccess)
	{
		tempMessage = string.Empty;
		// The decrement and the cleared upgraded flag happen before the result is checked. Both
		// branches then call GetBuildingInfo, which recounts upgrading_Counts from zero.
		upgrading_Counts -= 1;
		Loading.LoadingAnimation(false);
		SetBuildingStatus(buildingName,false,false);

		if(isSuccess)
		{
			GetBuildingInfo(true);
			string message = Utilities.TextString("Message","TEXT_BUILDING_APPLY",GameVariables.Language);
			Utilities.ToastMessage(null, Vector3.zero, message);
			ReturnToBuildingPop();
		}
		else
		{
			GetBuildingInfo(false);
			Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
		}

		UpdateMainInfo();
	}
	
	private void OnApplyBuilding(bool isSuccess)
	{
		upgrading_Counts -= 1;
		Loading.LoadingAnimation(false);
		if(isSuccess)
		{
			// The upgraded flag is cleared on success and on failure alike, and the server data
			// copied by GetBuildingInfo decides the final state.
			SetBuildingStatus(buildingName,false,false);
			GetBuildingInfo(true);
			string message = Utilities.TextString("Message","TEXT_BUILDING_APPLY",GameVariables.Language);
			ReturnToBuildingPop();
			Utilities.ToastMessage(null, Vector3.zero, message);
		}
		else
		{
			SetBuildingStatus(buildingName,false,false);
			GetBuildingInfo(false);
			Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
		}

		UpdateMainInfo();
	}

	private void OnAccomplishTradeCoin(bool isSuccess)
	{
		tempMessage = string.Empty;
		Loading.LoadingAnimation(false);
		if(isSuccess)
		{
			// Three outcomes. A finished trade re-queries the data and clears sync. An unfinished
			// trade with Price and Type in its user data refunds that amount in that currency and
			// reports it. Anything else just returns the pop's buttons.
			JalreToGamble.TradeInfo tradeInfo = JalreToGamble.GetLatestAccomplishedTrade();
			Hashtable hashtable = (Hashtable)JSON.JsonDecode(JalreToGamble.GetLatestAccomplishedTrade().userData);
			if(tradeInfo.isDone)
			{
				QueryNewInformation();
				SetBuildingSync(buildingName,false);
				GetBuildingInfo(true);
			}
			else if(hashtable != null && hashtable.Count > 0)
			{
				if(hashtable["Price"] != null && hashtable["Type"] != null)
				{
					switch(Utilities.LoadString(hashtable["Type"], string.Empty))
					{
					case "Coin":
						string messageCoin = Utilities.TextString("Message","TEXT_BUILDING_ERROR_COIN",GameVariables.Language);
						double coinAmount = 0;
						if(hashtable["Price"] != null)
						{
							coinAmount = Utilities.LoadDouble(hashtable["Price"], coinAmount);
						}
						
						// The "%" in the message is replaced by the refunded amount. With
						// {"Price":500,"Type":"Coin"}, 500 coins are added back, reversing the
						// deduction made in Actions.
						messageCoin = messageCoin.Replace("%",Utilities.CurrencyType(coinAmount));
						
						Utilities.UpdateCoin(coinAmount);
						Utilities.Message(messageCoin, new string[]{"Submit"}, Message.ReturnToBuildingPop);
						break;
					case "Gem":
						string messageGem = Utilities.TextString("Message","TEXT_BUILDING_ERROR_GEM",GameVariables.Language);
						double gemAmount = 0;
						if(hashtable["Price"] != null)
						{
							gemAmount = Utilities.LoadDouble(hashtable["Price"], gemAmount);
						}
						
						messageGem = messageGem.Replace("%",Utilities.CurrencyType(gemAmount));
						
						Utilities.UpdateGem(gemAmount);
						Utilities.Message(messageGem, new string[]{"Submit"}, Message.ReturnToBuildingPop);
						break;
					}
				}
				else
				{
					ReturnToBuildingPop();
				}
			}
			else
			{
				ReturnToBuildingPop();
			}
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
		}

		// Runs after every outcome, successful or not, with the completion notice suppressed, and
		// then redraws the pop.
		GetBuildingInfo(false);
		UpdateMainInfo();
	}

	private void OnAccomplishTradeGem(bool isSuccess)
	{
		tempMessage = string.Empty;
		Loading.LoadingAnimation(false);
		
		if(isSuccess)
		{
			JalreToGamble.TradeInfo tradeInfo = JalreToGamble.GetLatestAccomplishedTrade();
			Hashtable hashtable = (Hashtable)JSON.JsonDecode(JalreToGamble.GetLatestAccomplishedTrade().userData);
			// Same handling as OnAccomplishTradeCoin, except that a finished trade also shows the
			// sync toast.
			if(tradeInfo.isDone)
			{
				QueryNewInformation();
				SetBuildingSync(buildingName,false);
				GetBuildingInfo(true);
				string message = Utilities.TextString("Message","TEXT_BUILDING_SYNC",GameVariables.Language);
				Utilities.ToastMessage(null, Vector3.zero, message);
			}
			else if(hashtable != null && hashtable.Count > 0)
			{
				if(hashtable["Price"] != null && hashtable["Type"] != null)
				{
					switch(Utilities.LoadString(hashtable["Type"], string.Empty))
					{
					case "Coin":
						string messageCoin = Utilities.TextString("Message","TEXT_BUILDING_ERROR_COIN",GameVariables.Language);
						double coinAmount = 0;
						if(hashtable["Price"] != null)
						{
							coinAmount = Utilities.LoadDouble(hashtable["Price"], coinAmount);
						}
						
						messageCoin = messageCoin.Replace("%",Utilities.CurrencyType(coinAmount));
						
						Utilities.UpdateCoin(coinAmount);
						Utilities.Message(messageCoin, new string[]{"Submit"}, Message.ReturnToBuildingPop);
						break;
					case "Gem":
						string messageGem = Utilities.TextString("Message","TEXT_BUILDING_ERROR_GEM",GameVariables.Language);
						double gemAmount = 0;
						if(hashtable["Price"] != null)
						{
							gemAmount = Utilities.LoadDouble(hashtable["Price"], gemAmount);
						}
						
						messageGem = messageGem.Replace("%",Utilities.CurrencyType(gemAmount));
						
						Utilities.UpdateGem(gemAmount);
						Utilities.Message(messageGem, new string[]{"Submit"}, Message.ReturnToBuildingPop);
						break;
					}
				}
				else
				{
					ReturnToBuildingPop();
				}
			}
			else
			{
				ReturnToBuildingPop();
			}
		}
		else
		{
			Utilities.Message(Utilities.TextString("Message","TEXT_BUILDING_ERROR",GameVariables.Language), new string[]{"Submit"}, Message.ReturnToBuildingPop);
		}
		
		// Runs after every outcome, followed by a pop redraw.
		GetBuildingInfo(false);
		UpdateMainInfo();
	}
	
	//Events
	private void OnButtonReleased(tk2dButton inputButton)
	{
		//Checking the scene, and if the finger is moving

		if(GameVariables.CurrentScene != Scene.Transition && !GameVariables.IsFingerMoving)
		{
			//Checking the name of the button
			switch(inputButton.name)
			{
			// The tile's name is read from the button's parent. The matching saved entry becomes
			// the pop's data before the pop opens and SetAllButtons receives "false".
			case BUILDINGINFO_BUTTON:
				buildingName = inputButton.transform.parent.name;
				for(int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
				{
					if(GameVariables.gameSave.buildingList[i].name == buildingName)
					{
						currentBuilding_Data = GameVariables.gameSave.buildingList[i];
						i = GameVariables.gameSave.buildingList.Length;
					}
				}
				
				PopInAnimation();
				Utilities.SetAllButtons("false");
				break;
			case EXIT_BUTTON:
				// Closes the pop and passes "true" to SetAllButtons. PopOutAnimation also
				// re-enables the main buttons once the pop is hidden.
				PopOutAnimation();
				Utilities.SetAllButtons("true");
				break;
			case UPGRADE_BUTTON:
				// Every pop action goes through the pending-trade check first, so an unsettled
				// earlier trade is resolved before any new request is sent.
				CheckUnaccomplishedBuilding(BuildingAction.Upgrade);
				break;
			case APPLY_BUTTON:
				CheckUnaccomplishedBuilding(BuildingAction.Apply);
				break;
			case SPEED_BUTTON:
				CheckUnaccomplishedBuilding(BuildingAction.UpgradeImmediately);
				break;
			case SYNC_BUTTON:
				CheckUnaccomplishedBuilding(BuildingAction.Sync);
				break;
			}
		}
	}
}
