/*
 * Runs the game's background network queries from Update through a small state machine held in the
 * static SwitchOn. In state 1 it runs a startup chain: Queries sends one JalreToGamble request for
 * the current type, and each callback sets type to the next step (Alliance, SignIn, AllEvent,
 * Building, RandomUser). States 2 and 3 send a single event query or random-user query, and 5
 * marks a wait for a reply. State 0 idles and decides when to refresh. Callbacks store results in
 * GameVariables, Events and GamePlayManager and refresh tips, while every frame outside
 * Initialization also finishes building upgrades whose timers ran out.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundQuery : MonoBehaviour {

	/// <summary>
	/// Set in Start to this object; OnQueryAllEventInfo passes it as the callback target when
	/// joining event 02.
	/// </summary>
	public static GameObject Self_Obj = null;
	/// <summary>
	/// Next startup step; Queries resets it to Default before sending so each request goes out
	/// once, and the matching callback picks the following step.
	/// </summary>
	public Action type;
	/// <summary>
	/// Shared state: 0 idle, 1 startup chain, 2 event refresh, 3 random-user fetch, 5 waiting for a
	/// reply (no case handles 5).
	/// </summary>
	public static int SwitchOn;

	private static Dictionary<string, int> adj;
	
	private void Start () {
		Self_Obj = base.gameObject;
		this.StartQuerying();
	} // Start

	private void Update () {
		// Nothing runs while the Initialization scene is current, not even the upgrade timer, so
		// the startup chain begins only after it.
		if (GameVariables.CurrentScene != Scene.Initialization) {
			this.BackgroundCounter();
			
			switch(SwitchOn){
				case 1 :
					Queries();
				break;
				case 2 :
					// Set to 5 before sending so later frames don't send again;
					// OnQueryAllEventInfo returns it to 0.
					SwitchOn = 5;
					AllEventQuery();
				break;
				case 3 :
					// Same guard; RandomUser sets 0 on success, or 3 on failure so the fetch
					// retries.
					SwitchOn = 5;
					QueryUser();
				break;
				case 0 :
					// Both event 01 countdowns at zero trigger an event refresh, but only outside
					// Gameplay and GameOver and with a network.
					if( SwitchOn != 1 && SwitchOn != 2 && JalreToGamble.GetEvent01StartRemain() == 0f && JalreToGamble.GetEvent01EndRemain() == 0f &&
						GameVariables.CurrentScene != Scene.Gameplay && GameVariables.CurrentScene != Scene.GameOver && JalreTo.HasNetwork()){
						SwitchOn = 2;
					} // IF
					if( SwitchOn != 1 && SwitchOn != 2 && JalreToGamble.GetEvent02StartRemain() == 0f && JalreToGamble.GetEvent02EndRemain() == 0f && 
						GameVariables.CurrentScene != Scene.Gameplay && GameVariables.CurrentScene != Scene.GameOver && JalreTo.HasNetwork()){
						SwitchOn = 2;
					} // if
					// Fewer than 10 stored random users trigger a fetch; this check lets SwitchOn
					// be 2, so it can replace an event refresh chosen above in the same frame.
					if( SwitchOn != 1 && SwitchOn != 3 && GamePlayManager.cpu_Infos.Count < 10 && JalreTo.HasNetwork()){
						SwitchOn = 3;
					} // if
				break;
			} // switch
			
		} // if
	} // Update

	private void StartQuerying(){
		// Starts the chain at Alliance; Update sends it once the scene is past Initialization.
		SwitchOn = 1;
		type = Action.Alliance;
	} // StartQuerying

	public void AllEventQuery(){
		JalreToGamble.QueryAllEventInfo(Manager.Manager_Static, base.gameObject, "OnQueryAllEventInfo", GameVariables.ErrorCodes, GameVariables.IsDev);
	} // AllEventQuery	

	public void QueryUser(){
		JalreToGamble.QueryRandomUser(Manager.Manager_Static, base.gameObject, "onRandomUserQuery", GameVariables.ErrorCodes);
	} // QueryUser
	
	public void Event02Query(){
		JalreToGamble.QueryEvent02Info(Manager.Manager_Static, base.gameObject, "OnQueryEvent02", GameVariables.ErrorCodes);	
	} // Event02Query

	public void Queries(){

		// Default has no case, so frames between a request and its callback send nothing.
		switch (type) {
			case Action.Alliance :
				type = Action.Default;
				JalreToGamble.QueryAllianceInfo(Manager.Manager_Static, base.gameObject, "OnQueryAlliance", GameVariables.ErrorCodes);
				break;
			case Action.SignIn :
				type = Action.Default;
				JalreToGamble.QueryGambleSignIn(Manager.Manager_Static, base.gameObject, "OnQuerySignIn", GameVariables.ErrorCodes);
				break;
			case Action.AllEvent :
				type = Action.Default;
				JalreToGamble.QueryAllEventInfo(Manager.Manager_Static, base.gameObject, "OnQueryAllEventInfo", GameVariables.ErrorCodes, GameVariables.IsDev);
				break;
			case Action.Event02 :
				type = Action.Default;
				JalreToGamble.QueryEvent02Info(Manager.Manager_Static, base.gameObject, "OnQueryEvent02", GameVariables.ErrorCodes);
				break;
			case Action.Building :
				type = Action.Default;
				JalreToGamble.QueryBuildingInfo(Manager.Manager_Static, base.gameObject, "OnQueryBuildingInfo", GameVariables.ErrorCodes);
				break;
			case Action.RandomUser :
				type = Action.Default;
				JalreToGamble.QueryRandomUser(Manager.Manager_Static, base.gameObject, "onRandomUserQuery", GameVariables.ErrorCodes);
				break;
		} // switch
	} // Queries

	public void onRandomUserQuery(bool isSuccess){
		this.RandomUser(isSuccess);
	} // onRandomUserQuery

	public void RandomUser(bool isSuccess){
		JalreToGamble.Friend[] infos = new JalreToGamble.Friend[0];
		if(isSuccess){
			infos = JalreToGamble.GetRandomUsers;
			// Replaces the whole list, so Update's check sees the count just returned; fewer than
			// 10 makes case 0 fetch again.
			GamePlayManager.cpu_Infos.Clear();				
			GamePlayManager.cpu_Infos.AddRange(infos);	
			// Also ends the startup chain, since RandomUser is its last step.
			SwitchOn = 0;
			type = Action.Default;
		} else {
			SwitchOn = 3;
		}
	} // RandomUser

	private void OnQueryAlliance(bool isSuccess){
		if (isSuccess) {
			GameVariables.Allies_Counts = JalreToGamble.GetInviteMeAlliance().Length;
			// remaining is the cooldown less the ticks between the two clock reads, so a cooldown
			// of 0 gives at most 0 and sets one chest, while 30 leaves Chest_Counts as it was.
			System.DateTime readyTime = System.DateTime.Now.AddSeconds(JalreToGamble.GetReceivableCoolDown());				
			System.TimeSpan remaining = readyTime.Subtract(System.DateTime.Now);
			if(remaining.TotalSeconds <= 0){
				GameVariables.Chest_Counts = 1;
			}
			Utilities.CheckTips();
		}
		// Advances even on failure, so one failed step does not stall the chain.
		type = Action.SignIn;
	} // OnQueryAlliance

	private void OnQuerySignIn(bool isSuccess){
		if (isSuccess) {
			Utilities.CheckTips();
		}
		type = Action.AllEvent;
	} // OnQuerySignIn

	private void OnQueryAllEventInfo(bool isSuccess){
		// Rebuilt from zero on each reply, counting up to three items: event 01 running, an
		// unclaimed event 02 reward, event 02 running. E.g. event 01 running plus an unclaimed
		// reward of 50 gives 2.
		GameVariables.Event_Counts = 0;	
		if(isSuccess){
			
			if(JalreToGamble.GetEvent01StartRemain() <= 0f && JalreToGamble.GetEvent01EndRemain() > 0f){
				GameVariables.Event_Counts ++;
				if(JalreToGamble.GetEvent01State() == "started"){
					JalreToGamble.JoinEvent01(Manager.Manager_Static, base.gameObject, "OnJoinEvent01", GameVariables.ErrorCodes, GameVariables.IsDev);
				}				
			} // if
			
			Events.HasEvent02RewardReceived = JalreToGamble.IsEvent02RewardReceived();
			Events.Event02RewardGem = JalreToGamble.GetEvent02RewardGem();
			if((bool)Events.HasEvent02RewardReceived == false && (int)Events.Event02RewardGem > 0){
				GameVariables.Event_Counts ++;
			} // if
			
			if(JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f){
				GameVariables.Event_Counts ++;
				if(JalreToGamble.GetEvent02State() == "started"){
					JalreToGamble.JoinEvent02(Manager.Manager_Static, Self_Obj, "OnJoinEvent02", GameVariables.ErrorCodes);
				}
			} // if

		} // if
		// In the startup chain the next step is Building; after a case 2 refresh it returns to
		// idle.
		if(SwitchOn == 1){
			type = Action.Building;
		} else {
			SwitchOn = 0;
			type = Action.Default;	
		} // if
		
		Menu.UpdateTips();
	} // OnQueryAllEventInfo

	private void OnQueryEvent02(bool isSuccess){
		if(isSuccess){						
			Events.HasEvent02RewardReceived = JalreToGamble.IsEvent02RewardReceived();
			Events.Event02RewardGem = JalreToGamble.GetEvent02RewardGem();	
			if(JalreToGamble.GetEvent02StartRemain() <= 0f && JalreToGamble.GetEvent02EndRemain() > 0f && JalreToGamble.GetEvent02State() == "started"){
				JalreToGamble.JoinEvent02(Manager.Manager_Static, base.gameObject, "OnJoinEvent02", GameVariables.ErrorCodes);
			}
		} // if
		if(SwitchOn == 1){
			type = Action.Building;
		} else {
			SwitchOn = 0;
			type = Action.Default;	
		} // if

	} // OnQueryEvent02

	/// <summary>
	/// Grants the event 01 bonus and shows or hides the reward panel; if both event 01 countdowns
	/// read zero it queues an event refresh. CheckEvent02 goes to the GameOver object in every
	/// case.
	/// </summary>
	public void OnCompleteEvent01(bool isSuccess){
		if (isSuccess) {
			int bonus = JalreToGamble.GetEvent01BonusGem();
			if(bonus > 0){
				Utilities.UpdateGem(bonus);
				FreeGemCheck(true);
			} else {
				FreeGemCheck(false);
			}
			if(JalreToGamble.GetEvent01StartRemain() == 0f && JalreToGamble.GetEvent01EndRemain() == 0f){
				SwitchOn = 2;
			}
		} else {
			FreeGemCheck(false);
		} // if
		GameOver.Self_Obj.SendMessage("CheckEvent02");
	} // OnCompleteEvent01

	/// <summary>
	/// Fills the reward panel's children by name and moves the Next and ScreenShot buttons: x 2.0
	/// and 5.0 beside a shown panel, -1.5 and 1.5 without it.
	/// </summary>
	public void FreeGemCheck(bool isActive){
		Transform rewardPanel = GameOverManager.Reward_Transform;
		if(isActive){
			rewardPanel.gameObject.SetActive(true);
			foreach (Transform child in rewardPanel) {
				switch(child.name){
					case "Text":
						child.GetComponent<TextMesh>().text = Utilities.TextString("Events", "Event01_Reward_Title", GameVariables.Language);
						break;
					case "Congrat":
						child.GetComponent<TextMesh>().text = Utilities.TextString("Events", "Event01_Reward", GameVariables.Language);
						break;
					case "Value":
						child.GetComponent<TextMesh>().text = "X " + Utilities.CurrencyType(JalreToGamble.GetEvent01BonusGem());
						break;
				} // switch
			} // foreach
			GameOverManager.Next_Transform.localPosition = new Vector3(2.0f, -3.4f, 0f);
			GameOverManager.ScreenShot_Transform.localPosition = new Vector3(5.0f, -3.4f, 0f);
		} else {
			rewardPanel.gameObject.SetActive(false);
			GameOverManager.Next_Transform.localPosition = new Vector3(-1.5f, -3.4f, 0f);
			GameOverManager.ScreenShot_Transform.localPosition = new Vector3(1.5f, -3.4f, 0f);
		} // if
	} // FreeGemCheck

	public void OnCompleteEvent02(bool isSuccess){
		if (isSuccess) {
			if(JalreToGamble.GetEvent02StartRemain() == 0f && JalreToGamble.GetEvent02EndRemain() == 0f){
				SwitchOn = 2;
			}
		}
		GameOver.Self_Obj.SendMessage("ShowAd");
	} // OnCompleteEvent02

	public void OnReceiveEvent02(bool isSuccess){
		Loading.LoadingAnimation(false);
		if (isSuccess) {
			Utilities.UpdateGem(JalreToGamble.GetEvent02RewardGem());					
			string notice = Utilities.TextString("Message", "TEXT_NOTICE_REWARD_DIAMOND", GameVariables.Language);
			// The % in the localized text becomes the formatted gem amount.
			notice = notice.Replace("%", Utilities.CurrencyType(JalreToGamble.GetEvent02RewardGem()));
			Utilities.Message(notice, new string[] {"Submit"}, Message.NoAction, null);
			// Local copies are updated so code reading Events sees the claim before the next event
			// query.
			Events.HasEvent02RewardReceived = true;
			Events.Event02RewardGem = 0;
		} // if
	} // OnReceiveEvent02

	private void OnQueryBuildingInfo(bool isSuccess){
		if(isSuccess){
			Building.Self_Obj.SendMessage("GetBuildingInfo", true);
			Menu.UpdateTips();
		}
		// RandomUser is the last step; its callback ends the chain.
		type = Action.RandomUser;
	} // OnQueryBuildingInfo

	/// <summary>
	/// Called every frame; a nonzero remainDateTime is a finish time, read through
	/// Utilities.ReturnTimeBinary.
	/// </summary>
	public void BackgroundCounter(){
		for(int i=0; i<GameVariables.gameSave.buildingList.Length; i++){
			if(GameVariables.gameSave.buildingList[i].remainDateTime != 0L){
				// Only buildings still flagged as upgrading whose finish time has passed; clearing
				// remainDateTime keeps later frames from matching them again.
				if(Utilities.ReturnTimeBinary(GameVariables.gameSave.buildingList[i].remainDateTime).Subtract(System.DateTime.Now).TotalSeconds <= 0 && GameVariables.gameSave.buildingList[i].isUpgrading){
					GameVariables.gameSave.buildingList[i].upgraded = true;
					GameVariables.gameSave.buildingList[i].remainDateTime = 0L;
					GameVariables.gameSave.buildingList[i].isUpgrading = false;
					// Tips refresh only outside Gameplay and GameOver, but the save happens in
					// every scene.
					if(GameVariables.CurrentScene != Scene.Gameplay && GameVariables.CurrentScene != Scene.GameOver){
						Utilities.CheckTips();
					}
					Utilities.SaveGame();
				}
			} // if
		} // for
	} // BackgroundCounter

} // class
