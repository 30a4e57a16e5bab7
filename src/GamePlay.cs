/*
 * Runs the in-round gameplay screen. After loading its textures it fades a mask over the menu,
 * swaps menu music for gameplay music, shows the gameplay object and starts dealing cards. While
 * IsPlaying is true, Update forwards play and touch handling to the manager every frame. The out
 * sequence reverses the fades, stops play, frees the gameplay textures and calls the named method
 * on the target scene object. Self_Obj and Gameplay_AudioSource are static so other screens and
 * static code can reach this object; they are set in Start.
 */
using UnityEngine;
using System;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Used by other screens, for example the game-over screen, as the target of name-based music
    /// and deal calls.
    /// </summary>
    public static GameObject Self_Obj = null;

    public GameObject gamePlay_Obj;
    public GameObject menu_Obj;
    public GameObject mask_Obj;
    public SpriteRenderer mask_Sprite;

    public GamePlayManager gamePlay_Manager;
    public AudioSource gameplay_AudioSource;

    public static AudioSource Gameplay_AudioSource;
    /// <summary>
    /// Gates per-frame input. PlayCard sets it true and DeactivateGameplay sets it false.
    /// </summary>
    public static bool IsPlaying;

    #region Custom Methods
    /// <summary>
    /// Reads the static source, so calling it before Start has run on this object throws on null.
    /// </summary>
    public static void SetMusicVolume(float value)
    {
        Gameplay_AudioSource.volume = value;
    }
    void Start()
    {
        // The gameplay object stays hidden until the in sequence switches it on after the mask is
        // opaque.
        gamePlay_Obj.SetActive(false);
        SetStaticVariable();
    }
    void Update()
    {
        if(IsPlaying)
        {
            Listening();
        }
    }
    /// <summary>
    /// Applies the saved music volume and clears previously loaded textures before loading the
    /// gameplay set. Loading then calls OnGameplayTextureLoaded by name.
    /// </summary>
    void Initialization(string message = null)
    {
        SetMusicVolume(GameVariables.MusicVolume);
        Utilities.DestroyTextures();

        object[] parameters = new object[]
            {
            new Material[][] { GameMaterials.Gameplay_Materials },
            new string[] { "Gameplay" },
            Self_Obj,
            "OnGameplayTextureLoaded"
            };

        Utilities.StartLoadingTextures(parameters);
    }    
    void SetStaticVariable()
    {
        Self_Obj = this.gameObject;
        Gameplay_AudioSource = gameplay_AudioSource;
    }
    void Transition_In()
    {
        InAnimation();
    }
    void Transition_Out(object[] paras)
    {
        GameObject target_Obj = (GameObject)paras[0];
        string callBack = paras[1].ToString();
        OutAnimation(target_Obj, callBack);
    }
    #region Action Methods
    #region Base Methods
    /// <summary>
    /// The mask fades to opaque while menu music fades from the saved volume to 0, then menu music
    /// stops. After a 1 s hold the gameplay object replaces the menu. The mask then fades out as
    /// gameplay music fades in, so the swap itself is hidden behind the full mask.
    /// </summary>
    private static void InAnimation()
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //進入遊戲中進入動畫                   

                    CCCallFunc.Create(Self_Obj, "ColorCheck", "改變顏色"),
                    CCCallFunc.Create(Self_Obj, "SetMaskObject", "true"),                  //開啟本場景mask
                    CCSpawn.Create(new CCFiniteTimeAction[]
                        {
                        CCActionTween.Create(0.5f,Self_Obj,"TransparencyAnimation",Self_Obj,0,1),//漸層動畫(Alpha 0->1)
                        CCActionTween.Create(0.5f,Self_Obj,"MenuMusic",Self_Obj,GameVariables.MusicVolume,0),            //原本場景音樂淡出
                    }),
                    CCCallFunc.Create(Self_Obj, "SetMenuMusicActive","false"),          //原本場景音樂關閉

                    CCDelayTime.Create(1f),
                    CCCallFunc.Create(Self_Obj,"SetGameplayObject","true"),

                    CCSpawn.Create(new CCFiniteTimeAction[]
                        {
                        CCActionTween.Create(0.5f,Self_Obj,"TransparencyAnimation",Self_Obj,1,0),//漸層動畫(Alpha 1->0)

                        CCCallFunc.Create(Self_Obj, "SetGameplayMusicActive","true"),     //遊戲中音樂開啟
                        CCActionTween.Create(0.5f,Self_Obj,"GameplayMusic",Self_Obj,0,GameVariables.MusicVolume),//遊戲中音樂淡入
                    }),

                    CCCallFunc.Create(Self_Obj, "SetMaskObject", "false"),                 //關閉遊戲中Mask
                    CCCallFunc.Create(Self_Obj,"OnGameplayAnimationComplete","Gameplay Entered"),//動畫播放結束Callback
                }));
    }
    /// <summary>
    /// Mirror of the in sequence: fade to opaque with gameplay music fading out, hold 1 s, stop
    /// music and play, then fade the mask back out before the target's callBack method is called by
    /// name.
    /// </summary>
    private static void OutAnimation(GameObject target_Obj, string callBack)
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                          //遊戲中Out動畫

                    CCCallFunc.Create(Self_Obj, "SetMaskObject","true"),                   //開啟遊戲中Mask
                    CCSpawn.Create(new CCFiniteTimeAction[]
                        {
                        CCActionTween.Create(0.5f,Self_Obj,"TransparencyAnimation",Self_Obj,0,1),//漸層動畫(Alpha 0->1)
                        CCActionTween.Create(0.5f,Self_Obj,"GameplayMusic",Self_Obj,GameVariables.MusicVolume,0),//遊戲中音樂淡出
                    }),

                    CCDelayTime.Create(1f),
                    CCCallFunc.Create(Self_Obj,"SetGameplayMusicActive","false"),          //遊戲中音樂關閉
                    CCCallFunc.Create(Self_Obj,"SetGameplayObject","false"),               //關閉遊戲中之GameObject
                    CCCallFunc.Create(Self_Obj,"DeactivateGameplay","Deactivating Gameplay"),// 停止遊戲進行
                    CCActionTween.Create(0.5f,Self_Obj,"TransparencyAnimation",Self_Obj,1,0),//漸層動畫(Alpha 1->0)
                    CCCallFunc.Create(Self_Obj, "SetMaskObject", "false"),                 //關閉遊戲中Mask
                    CCCallFunc.Create(Self_Obj, "SetSettingObject","false"),               //關閉設定
                    CCCallFunc.Create(target_Obj,callBack,"Entering Target Scene : "),      //開始進入目標場景__Callback
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                     //開啟按鈕功能
                }));
    }
    /// <summary>
    /// Invoked by name from the game-over screen to deal a new hand without replaying the entry
    /// sequence.
    /// </summary>
    private void StartCardGame()
    {
        StartCoroutine(gamePlay_Manager.DrawCards());
    }
    private void PlayCard()
    {
        IsPlaying = true;
    }
    #endregion
    #region Callback Methods
    void OnGameplayTextureLoaded()
    {
        Transition_In();
    }
    /// <summary>
    /// HasPlayed is set and the scene marked Gameplay before dealing begins.
    /// </summary>
    void OnGameplayAnimationComplete(string message)
    {
        GameVariables.HasPlayed = true;

        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.Gameplay, Self_Obj);

        StartCoroutine(gamePlay_Manager.DrawCards());
    }
    /// <summary>
    /// Frees the gameplay materials' textures, then stops the manager and clears IsPlaying so
    /// Update no longer forwards input.
    /// </summary>
    void DeactivateGameplay(string message = null)
    {
        Utilities.DestroyBulkTextures(GameMaterials.Gameplay_Materials);
        gamePlay_Manager.Deactivate();
        IsPlaying = false;
    }
    #endregion


    void SetMaskObject(string value)
    {
        bool active = Utilities.LoadBool(value);
        mask_Obj.SetActive(active);
    }
    /// <summary>
    /// Playing cards is handled before touch detection each frame.
    /// </summary>
    void Listening(string message = null)
    {
        gamePlay_Manager.PlayCards();
        gamePlay_Manager.TouchDetection();
    }

    /// <summary>
    /// Applies the manager's colour, sound-effect volume and language settings before the screen
    /// becomes visible.
    /// </summary>
    void ColorCheck(string message = null)
    {
        gamePlay_Manager.ColorCheck();
        gamePlay_Manager.SetSFXVolume();
        gamePlay_Manager.LanguageSetting();
    }
    /// <summary>
    /// The gameplay and menu objects are always set to opposite states, so exactly one of them is
    /// active after this runs.
    /// </summary>
    void SetGameplayObject(string value)
    {
        bool active = Utilities.LoadBool(value);
        gamePlay_Obj.SetActive(active);
        menu_Obj.SetActive(!active);
    }
    /// <summary>
    /// paras[0] is the tweened alpha from 0 to 1; the mask colour stays white.
    /// </summary>
    void TransparencyAnimation(object[] paras)
    {
        float transparency = Utilities.LoadFloat(paras[0]);
        mask_Sprite.color = new Color(1f, 1f, 1f, transparency);
    }
    /// <summary>
    /// Drives the shared menu music source owned by Manager, not this object's source.
    /// </summary>
    void MenuMusic(object[] paras)
    {
        float volume = Utilities.LoadFloat(paras[0]);
        Manager.Music_AudioSource.volume = volume;
    }
    void SetMenuMusicActive(string value)
    {
        bool active = Utilities.LoadBool(value);
        if (active)
        {
            Manager.Music_AudioSource.Play();
        }
        else
        {
            Manager.Music_AudioSource.Stop();
        }
    }
    void GameplayMusic(object[] paras)
    {
        float volume = Utilities.LoadFloat(paras[0]);
        gameplay_AudioSource.volume = volume;
    }
    void SetGameplayMusicActive(string value)
    {
        bool active = Utilities.LoadBool(value);
        if (active)
        {
            gameplay_AudioSource.Play();
        }
        else
        {
            gameplay_AudioSource.Stop();
        }
    }
    #endregion    
    #endregion    
}
