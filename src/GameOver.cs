/*
 * Runs the end-of-round screen shown after a card game. It loads the gameplay textures, plays an
 * intro that scales in an end panel and swaps gameplay music for this screen's music, then runs
 * two event checks and an ad check. The end button shrinks that panel and scales in a second
 * panel, whose intro finishes by advancing the manager's values. Buttons start a new round, return
 * to the menu, open missions or share a screenshot. Animation steps reach methods by name string,
 * so each string must match a method name here or on the named object. The static fields must be
 * set in Start before any animation runs.
 */
using UnityEngine;
using System;

public class GameOver : MonoBehaviour
{
    /// <summary>
    /// Static copies of this object and its two panels let the static animation builders reach
    /// instance data; SetStaticVariable fills them, so they stay null until Start has run.
    /// </summary>
    public static GameObject Self_Obj;

    public static Transform GameOver_Transform;
    public static Transform End_Transform;

    /// <summary>
    /// Root object of this screen, switched on and off by SetGameOverObject during the in and out
    /// sequences.
    /// </summary>
    public GameObject gameOver_Obj;
    public Transform gameOver_Transform;
    public Transform end_Transform;

    /// <summary>
    /// Supplies the round result, score, gem object and reset logic used by the event checks and
    /// button handlers.
    /// </summary>
    public GameOverManager gameOver_Manager;
    public AudioSource gameOver_AudioSource;

    /// <summary>
    /// Each button reports its presses to OnButtonReleased; all of them are disabled together by
    /// SetButtons while a sequence runs.
    /// </summary>
    public tk2dButton[] buttons;

    /// <summary>
    /// These strings are compared with the pressed button's object name, so renaming a button
    /// object in the scene stops its case from matching.
    /// </summary>
    private const string END_BUTTON = "btn_End";
    private const string MISSION_BUTTON = "btn_Sure";
    private const string NEXT_BUTTON = "btn_Next";
    private const string SCREENSHOT_BUTTON = "btn_ScreenShot";
    #region Custom Methods
    /// <summary>
    /// Statics are set before the press handlers are attached, so a press can never reach a handler
    /// that relies on null statics.
    /// </summary>
    void Start()
    {
        SetStaticVariable();
        SetDelegate();
    }
    /// <summary>
    /// Resets the manager before loading starts. Loading then calls OnGameOverTextureLoaded on
    /// Self_Obj by name, which leads into Transition_In.
    /// </summary>
    void Initialization(string message = null)
    {
        gameOver_Manager.Initialization();

        // Order matters: material groups, matching group names, the object to notify and the name
        // of the method to call when loading is done.
        object[] parameters = new object[]
            {
            new Material[][] { GameMaterials.Gameplay_Materials },
            new string[] { "Gameplay" },
            Self_Obj,
            "OnGameOverTextureLoaded"
            };

        Utilities.StartLoadingTextures(parameters);
    }
    void SetDelegate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ButtonPressedEvent += OnButtonReleased;
        }
    }
    /// <summary>
    /// The string form lets animation steps pass "true" or "false" by name; every button gets the
    /// same enabled state.
    /// </summary>
    void SetButtons(string value)
    {
        bool enable = Utilities.LoadBool(value, true);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = enable;
        }
    }
    void SetStaticVariable()
    {
        Self_Obj = this.gameObject;

        GameOver_Transform = gameOver_Transform;
        End_Transform = end_Transform;
    }
    void Transition_In()
    {
        InAnimation();
    }
    /// <summary>
    /// paras must hold a GameObject at index 0 and a value at index 1; a shorter array or a
    /// non-GameObject first item throws before any animation starts.
    /// </summary>
    void Transition_Out(object[] paras)
    {
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj, callBack);
    }
    #region Action Methods
    #region Base Methods
    /// <summary>
    /// Buttons are disabled first so nothing can be pressed mid-scale. The spawn group scales the
    /// end panel from 0 to 1 over 0.5 s while stopping gameplay music and fading this screen's
    /// music from 0 up to the saved volume. Only after that does OnEndAnimationComplete run the
    /// event checks.
    /// </summary>
    private static void InAnimation()
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //遊戲結束In動畫

                    CCCallFunc.Create(Self_Obj, "SetButtons", "false"),                    //直接取消按鈕功能，避免提前按到什麼
                    CCCallFunc.Create(Self_Obj, "SetGameOverObject", "true"),              //開啟本場景之GameObject
                    CCSpawn.Create(new CCFiniteTimeAction[]
                        {
                        CCEaseBackOut.Create(CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",End_Transform,0,1)),//開啟動畫(Scale 0->1)

                        CCCallFunc.Create(GamePlay.Self_Obj, "SetGameplayMusicActive", "false"),//遊戲中音樂關閉
                        CCCallFunc.Create(Self_Obj, "SetGameOverMusicActive","true"),           //此場景音樂開啟
                        CCActionTween.Create(0.5f,Self_Obj,"GameOverMusic",Self_Obj,0,GameVariables.MusicVolume),//此場景音樂淡入
                    }),

                    CCCallFunc.Create(Self_Obj,"OnEndAnimationComplete","End Entered"),    //動畫播放結束Callback
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                     //開啟按鈕功能
                }));
    }
    /// <summary>
    /// Shrinks the end panel from 1 to 0 in 0.25 s, then chains into GameOverInAnimation, so the
    /// two panels are never both shown at full size.
    /// </summary>
    private static void EndOutAnimation()
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //遊戲結束結果Out動畫

                    CCCallFunc.Create(Self_Obj, "SetButtons", "false"),                    //直接取消按鈕功能
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",End_Transform,1,0)),//縮小本場景
                    CCCallFunc.Create(Self_Obj,"SetButtons","true"),                        //恢復按鈕
                    CCCallFunc.Create(Self_Obj,"GameOverInAnimation","GameOver In"),        //開始遊戲結束畫面In動畫
                }));
    }
    /// <summary>
    /// Scales the game-over panel from 0 to 1; the completion callback then asks the manager for
    /// its next value.
    /// </summary>
    private void GameOverInAnimation(string message = null)
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //遊戲結束畫面In動畫

                    CCCallFunc.Create(Self_Obj,"SetButtons","false"),                       //直接取消按鈕功能，避免提前按到什麼
                    CCEaseBackOut.Create(CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",GameOver_Transform,0,1)),//開啟(Scale 0->1)
                    CCCallFunc.Create(Self_Obj, "OnGameOverAnimationComplete", "GameOver Entered"),//結束遊戲結束畫面In動畫Callback
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                      //開啟按鈕功能
                }));
    }
    /// <summary>
    /// Shrinks the game-over panel, stops this screen's music and hides its object before
    /// ReturnToMenu runs, so the menu loads with this screen already gone.
    /// </summary>
    private static void OutAnimation(GameObject target_Obj, string callBack)
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //遊戲結束Out動畫

                    CCCallFunc.Create(Self_Obj,"SetButtons","false"),                       //直接取消按鈕功能，避免提前按到什麼
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",GameOver_Transform,1,0)),//縮小本場景
                    CCCallFunc.Create(Self_Obj, "SetGameOverMusicActive", "false"),//遊戲結束場景音樂關閉
                    CCCallFunc.Create(Self_Obj, "SetGameOverObject", "false"),              //關閉遊戲結束場景之GameObject
                    CCCallFunc.Create(Self_Obj, "ReturnToMenu", "Returning to Menu"),       //開始回到選單
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                      //開啟按鈕功能
                }));
    }
    /// <summary>
    /// Leaves for a new round. This screen's music stops first; gameplay music is then restarted
    /// and faded from 0 to the saved volume while the panel is gone, and ReturnToGamePlay deals the
    /// next hand.
    /// </summary>
    private void NewGame()
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //遊戲結束Out動畫

                    CCCallFunc.Create(Self_Obj, "SetButtons", "false"),                    //直接取消按鈕功能，避免提前按到什麼
                    CCCallFunc.Create(Self_Obj,"SetGameOverMusicActive","false"),           //此場景音樂關閉
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",GameOver_Transform,1,0)),//縮小本場景
                    CCSpawn.Create(new CCFiniteTimeAction[]
                        {
                        CCCallFunc.Create(GamePlay.Self_Obj, "SetGameplayMusicActive","true"),     //遊戲中音樂開啟
                        CCActionTween.Create(0.5f,GamePlay.Self_Obj,"GameplayMusic",Self_Obj,0,GameVariables.MusicVolume),//遊戲中音樂淡入
                    }),
                    CCCallFunc.Create(Self_Obj, "SetGameOverObject", "false"),              //關閉遊戲結束場景之GameObject
                    CCCallFunc.Create(Self_Obj, "ReturnToGamePlay", "Starting new game"),   //開始回到遊戲中場景
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                      //開啟按鈕功能
                }));
    }
    /// <summary>
    /// A joined first event is completed with its result sent to OnCompleteEvent01 on the
    /// background query object, with the loading animation left on. In that branch nothing else
    /// runs here; CheckEvent02 is reached from this method only through the else branch.
    /// </summary>
    private void CheckEvent01()
    {
        if (JalreToGamble.GetEvent01State() == "joined")
        {
            Loading.LoadingAnimation(true);
            JalreToGamble.CompleteEvent01(Manager.Manager_Static, BackgroundQuery.Self_Obj, "OnCompleteEvent01", GameVariables.ErrorCodes, GameVariables.IsDev);
        }
        else
        {
            BackgroundQuery.Self_Obj.SendMessage("FreeGemCheck", false);
            // When both the start and end remaining values are 0, SwitchOn is set to 2.
            if (JalreToGamble.GetEvent01StartRemain() == 0 && JalreToGamble.GetEvent01EndRemain() == 0)
            {
                BackgroundQuery.SwitchOn = 2;
            }
            CheckEvent02();
        }
    }
    /// <summary>
    /// Same pattern for the second event, passing the manager's round result. Only the else branch
    /// hides the loading animation and goes on to ShowAd.
    /// </summary>
    private void CheckEvent02()
    {
        if (JalreToGamble.GetEvent02State() == "joined")
        {
            JalreToGamble.CompleteEvent02(gameOver_Manager.result, Manager.Manager_Static, BackgroundQuery.Self_Obj, "OnCompleteEvent02", GameVariables.ErrorCodes);
        }
        else
        {//如果運營活動二不ON且沒結束時間，關閉檢查需求
            if (JalreToGamble.GetEvent02StartRemain() == 0 && JalreToGamble.GetEvent02EndRemain() == 0)
            {
                BackgroundQuery.SwitchOn = 2;
            }
            Loading.LoadingAnimation(false);
            ShowAd();
        }
    }
    /// <summary>
    /// The in-game alert check and the manager's game-over step always run; the ad is shown only
    /// when removeAds is 0, so any other value skips it.
    /// </summary>
    private void ShowAd()
    {
        gameOver_Manager.CheckInGameAlert();
        gameOver_Manager.GameOver();
        if (GameVariables.gameSave.removeAds == 0)//會員沒有去除廣告
        {
            JalreTo.ShowAd();
        }
    }
    #endregion
    #region Callback Methods
    void OnGameOverTextureLoaded()
    {
        Transition_In();
    }
    /// <summary>
    /// Runs once the end panel is fully open: marks the current scene as GameOver, which lets
    /// OnButtonReleased accept presses, then starts the event chain.
    /// </summary>
    void OnEndAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.GameOver, Self_Obj);
        CheckEvent01();        
    }
    void OnGameOverAnimationComplete(string message)
    {
        gameOver_Manager.NextValue();
    }
    /// <summary>
    /// Marks the scene as Gameplay first, then asks the gameplay object to deal cards.
    /// </summary>
    void ReturnToGamePlay(string message = null)
    {
        Utilities.SetScene(Scene.Gameplay, GamePlay.Self_Obj);
        GamePlay.Self_Obj.SendMessage("StartCardGame");
    }
    /// <summary>
    /// Resets the manager, marks the scene as Gameplay, then starts the change to the menu by
    /// calling its Initialization by name.
    /// </summary>
    void ReturnToMenu(string message = null)
    {
        gameOver_Manager.Reset();
        Utilities.SetScene(Scene.Gameplay, GamePlay.Self_Obj);
        Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
    }
    #endregion
    #region Main Methods
    void SetGameOverObject(string value)
    {
        bool active = Utilities.LoadBool(value);
        gameOver_Obj.SetActive(active);
    }
    /// <summary>
    /// Called by tweens: paras[0] is the current tweened value, for example 0.5 halfway through a 0
    /// to 1 tween, and paras[1] is the Transform given to the tween. Scale is applied evenly on all
    /// three axes.
    /// </summary>
    void ScaleAnimation(object[] paras)
    {
        float scale = Utilities.LoadFloat(paras[0]);
        Transform target = (Transform)paras[1];
        target.localScale = new Vector3(scale, scale, scale);
    }
    void GameOverMusic(object[] paras)
    {
        float volume = Utilities.LoadFloat(paras[0]);
        gameOver_AudioSource.volume = volume;
    }
    /// <summary>
    /// Play and Stop restart and halt the clip; volume is set separately by GameOverMusic.
    /// </summary>
    void SetGameOverMusicActive(string value)
    {
        bool play = Utilities.LoadBool(value);
        if (play)
        {
            gameOver_AudioSource.Play();
        }
        else
        {
            gameOver_AudioSource.Stop();
        }
    }
    #endregion
    #region Button
    /// <summary>
    /// Presses are ignored while the scene is Transition.
    /// </summary>
    void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            #region Switch Funtion
            switch (inputButton.name)
            {
                // Only the end panel shrinks here; the game-over panel is then scaled in by the
                // chained sequence.
                case END_BUTTON:
                    EndOutAnimation();
                    break;
                // Clears the mission reward before the lobby popup reports back to
                // OnMissionWallBack on the manager.
                case MISSION_BUTTON:
                    Manager.MissionReward = 0;
                    JalreTo.ConfirmLobbyPopupMessage(Manager.Self_Obj, "OnMissionWallBack");
                    break;
                case NEXT_BUTTON:
                    // The gem is moved to a fixed spot and hidden, and the manager reset, before
                    // any message is shown, so the choice in the message starts from a cleared
                    // state.
                    gameOver_Manager.gem_Obj.transform.localPosition = new Vector3(0, -10, 1);
                    gameOver_Manager.gem_Obj.SetActive(false);
                    gameOver_Manager.Reset();

                    // LevelInfos[CurrentLevel - 1] holds the current level's entry condition.
                    // After a win, any of the three CPUs below it gives the bankrupt message.
                    // Otherwise the offer text has "%" replaced by "$ " and twice currentPPC: a
                    // currentPPC of 500 shows the formatted form of 1000. After a loss the checks
                    // run in order: the player's own currency, then the CPUs, then the next level,
                    // and finally a plain replay.
                    if (GamePlayManager.didPlayerWin)
                    {//贏了
                        if (GamePlayManager.cpu_1_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition || GamePlayManager.cpu_2_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition || GamePlayManager.cpu_3_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition)
                        {//其他玩家銀行沒錢了
                            Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_CPUBANKCRUPT", GameVariables.Language), new string[] { "Submit" }, Message.NotEnoughCoin, null);

                        }
                        else
                        {
                            string offerText = Utilities.TextString("Message", "TEXT_GAMEPLAY_ADD", GameVariables.Language);
                            offerText = offerText.Replace("%", "$ " + Utilities.CurrencyType(gameOver_Manager.currentPPC * 2));
                            Utilities.Message(offerText, new string[] { "No", "Yes" }, Message.NextGameAdd, null);
                        }
                    }
                    else//輸了
                    if (GameVariables.gameSave.Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition)
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_NOTENOUGHMONEY", GameVariables.Language), new string[] { "Submit" }, Message.NotEnoughCoin, null);

                    }
                    else if (GamePlayManager.cpu_1_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition || GamePlayManager.cpu_2_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition || GamePlayManager.cpu_3_Currency < GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition)
                    {//其他玩家銀行沒錢了
                        Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_CPUBANKCRUPTS", GameVariables.Language), new string[] { "Submit" }, Message.NotEnoughCoin, null);

                    }
                    else if (GameVariables.CurrentLevel < 280 && GameVariables.gameSave.Currency >= GameVariables.LevelInfos[GameVariables.CurrentLevel].condition)
                    {
                        // LevelInfos[CurrentLevel] is the next level's entry. The CurrentLevel <
                        // 280 test stops that read at level 280 and above. For example, with 2500
                        // coins at a level whose next entry needs 2000, the next-level prompt
                        // appears instead of a replay.
                        Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_TOOMUCH", GameVariables.Language), new string[] { "No", "Yes" }, Message.NextLevel, null);

                    }
                    else
                    {
                        Utilities.Message(Utilities.TextString("Message", "TEXT_GAMEPLAY_AGAIN", GameVariables.Language), new string[] { "No", "Yes" }, Message.NextGame, null);
                    }
                    break;
                case SCREENSHOT_BUTTON:

                    // The texture is screen-sized. ReadPixels copies the current render target
                    // into it, and Apply uploads the pixels before sharing.
                    Texture2D screenTexture = new Texture2D(Screen.width, Screen.height);
                    screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
                    screenTexture.Apply();

                    if (GamePlayManager.didPlayerWin)
                    {//贏了
                        string body = Utilities.TextString("Others", "ScreenShare_Body_Win", GameVariables.Language);
                        // "[Name]" is replaced with an empty string because the player's name is
                        // put in front of the whole body below.
                        body = body.Replace("[Name]", string.Empty);
                        body = body.Replace("[Coin]", Utilities.CurrencyType(gameOver_Manager.score_Player_GameOver));
                        // Turns the two-character sequence backslash-n from the text table into
                        // real line breaks.
                        body = body.Replace("\\n", "\n");
                        JalreTo.Share("《" + Utilities.TextString("Others", "Game", GameVariables.Language) + "》", GameVariables.gameSave.PlayerName + body, screenTexture);
                    }
                    else
                    {
                        string body = Utilities.TextString("Others", "ScreenShare_Body_Lose", GameVariables.Language);
                        body = body.Replace("[Name]", string.Empty);
                        body = body.Replace("[Coin]", Utilities.CurrencyType(gameOver_Manager.score_Player_GameOver));
                        body = body.Replace("\\n", "\n");
                        JalreTo.Share("《" + Utilities.TextString("Others", "Game", GameVariables.Language) + "》", GameVariables.gameSave.PlayerName + body, screenTexture);
                    }
                    // Share is done with the capture when it returns, so it is destroyed here
                    // rather than left behind on every press.
                    Destroy(screenTexture);

                    // Daily and achievement share counters are raised, and the quest is reported,
                    // on every press after Share returns.
                    GameVariables.gameSave.Daily_Share++;
                    GameVariables.gameSave.Achievement_Share++;
                    Manager.ReportQuest(6, 1);
                    break;
            }
            #endregion
        }
    }
    #endregion
    #endregion
    #endregion
}
