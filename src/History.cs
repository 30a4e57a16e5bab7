/*
 * Shows the saved play history as a scrolling list. Entering the screen sets swipe limits from the
 * stored history count, scales the panel in, then spawns one pooled row per usable record, newest
 * first, with its date, time and signed result. Update moves the row container by the swipe
 * control's smoothed y value while the scene is History. Leaving returns all rows to the pool
 * before the panel shrinks, then calls the named method on the target scene object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class History : MonoBehaviour
{

    /// <summary>
    /// Static so the static animation builders can reach this object; it is set in Start.
    /// </summary>
    public static GameObject Self_Obj;

    public static Transform History_Transform;

    public GameObject history_Obj;
    public Transform history_Transform;
    public Transform[] resolution_Transforms;
    public tk2dSprite[] localization_Sprites;

    public Transform spawner_Transform;
    public Transform historyListParent_Transforms;

    /// <summary>
    /// These materials are assigned as shared materials on every row's text, so a colour written to
    /// one of them applies to all rows that use it.
    /// </summary>
    public Material date_Material;
    public Material dateChild_Material;
    public Material time_Material;
    public Material timeChild_Material;
    public Material result_Material;
    public Material resultChild_Material;

    public tk2dButton[] buttons;

    private const string EXIT_BUTTON = "btn_Exit";

    /// <summary>
    /// Upper scroll limit, computed in SetSwipe from the stored history count.
    /// </summary>
    private float maxBoundary;

    /// <summary>
    /// Rebuilt on each spawn; holds rows in display order.
    /// </summary>
    private List<Transform> historyList_Transforms = new List<Transform>();

    public SwipeControlXY swipe_Control;
    #region Custom Methods
    void Start()
    {
        SetStaticVariable();
        SetDelegate();
        ResolutionCheck();
    }
    /// <summary>
    /// The container only follows the swipe while this screen is current, so stale swipe values do
    /// not move it during transitions.
    /// </summary>
    void Update()
    {
        if (GameVariables.CurrentScene == Scene.History)
            historyListParent_Transforms.localPosition = new Vector3(0, 0 + swipe_Control.smoothValue.y, 0);
        
    }
    /// <summary>
    /// The swipe is set up before loading, so the list starts at the top before the panel appears.
    /// </summary>
    void Initialization(string message)
    {
        SetSwipe();
        Utilities.SpriteLanguageSetting(localization_Sprites);
        object[] parameters = new object[]
            {
            new Material[][] { GameMaterials.History_Materials },
            new string[] { "History" },
            Self_Obj,
            "OnHistoryTextureLoaded"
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

        History_Transform = history_Transform;

    }
    /// <summary>
    /// Each listed transform is adjusted for the screen resolution once, at start.
    /// </summary>
    void ResolutionCheck()
    {
        for (int i = 0; i < resolution_Transforms.Length; i++)
        {
            Utilities.SceneResolution(resolution_Transforms[i], true);
        }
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
    private static void InAnimation()
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //歷史紀錄場景In動畫

                    CCCallFunc.Create(Self_Obj,"SetButtons","false"),                      //直接取消按鈕功能，避免提前按到什麼
                    CCCallFunc.Create(Self_Obj,"SetHistoryObject","true"),                 //開啟本場景之GameObject
                    CCEaseBackOut.Create(CCActionTween.Create(0.5f,Self_Obj,"ScaleAnimation",History_Transform,0,1)),//開啟(Scale 0->1)
                    CCCallFunc.Create(Self_Obj,"SpawnHistory","Spawning History List"),    //生成歷史紀錄
                    CCCallFunc.Create(Self_Obj,"OnHistoryAnimationComplete","History Entered"),//動畫播放結束Callback
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                     //開啟按鈕功能
                }));
    }
    private static void OutAnimation(GameObject target_Obj, string callBack)
    {
        CocosAction.RunAction(
            Self_Obj,
            CCSequence.Create(new CCFiniteTimeAction[]
                {                                                                           //歷史紀錄場景Out動畫
                    
                    CCCallFunc.Create(Self_Obj,"SetButtons","false"),                      //直接取消按鈕功能，避免提前按到什麼
                    CCCallFunc.Create(Self_Obj,"DespawnHistory","Dispawning History List"),//刪除歷史紀錄
                    CCEaseBackIn.Create(CCActionTween.Create(0.25f,Self_Obj,"ScaleAnimation",History_Transform,1,0)),//縮小本場景
                    CCCallFunc.Create(Self_Obj,"SetHistoryObject","false"),                 //關閉本場景之GameObject
                    
                    CCDelayTime.Create(0.5f),                                               //延遲
                    
                    CCCallFunc.Create(target_Obj,callBack,"Entering Target Scene : "),      //開始進入目標場景__Callback
                    CCCallFunc.Create(Self_Obj, "SetButtons", "true"),                     //開啟按鈕功能
                }));
    }
    private void SetSwipe()
    {
        // Rows are one unit apart and six fit without scrolling. For 9 records the limit is 0.13 +
        // 3 × 1 = 3.13; below six it is 0, so the list cannot scroll.
        if (GameVariables.gameSave.historyCounts >= 6)
        {
            maxBoundary = 0.13f + (GameVariables.gameSave.historyCounts - 6) * 1;
        }
        else
        {
            maxBoundary = 0;
        }
        
        swipe_Control.maxValue.y = maxBoundary;

        // The touch area is given as fractions of the screen, so it scales with resolution.
        swipe_Control.activeArea = new Rect(0.18926056f * Screen.width, 0.3359375f * Screen.height, 0.6205986f * Screen.width, 0.5546875f * Screen.height);
        // Start and smoothed values are reset to 0, so the container returns to its top position
        // each time the screen opens.
        swipe_Control.startValue.y = 0;
        swipe_Control.smoothValue.y = 0;        
        swipe_Control.Setup();
    }
    private void SpawnHistory(string message)
    {
        JalreTo.DebugLog(message);

        historyList_Transforms = new List<Transform>();

        for (int i = 0; i < GameVariables.HistoryData.Count; i++)
        {
            if (GameVariables.HistoryData[i]["Date"] != null)
                Utilities.LoadLong(GameVariables.HistoryData[i]["Date"]);
        }

        // Compares b to a, which sorts records by Date in descending order, newest first.
        GameVariables.HistoryData.Sort((a, b) =>
        {
            return Utilities.LoadLong(b["Date"]).CompareTo(Utilities.LoadLong(a["Date"]));
        });

        // Counts shown rows only, so skipped records leave no gap in position or naming.
        int showIdx = 1;
        for (int i = 0; i < GameVariables.HistoryData.Count; i++)
        {
            // Entries with Date 0 (or none) or no DidWin value are skipped.
            if (Utilities.LoadLong(GameVariables.HistoryData[i]["Date"]) != 0&& GameVariables.HistoryData[i]["DidWin"]!=null)
            {
                string sign = string.Empty;
                // Rows come from the "CardSpawner" pool and are parented to the list container, so
                // the swipe offset moves them all together.
                Transform historyRow = PathologicalGames.PoolManager.Pools["CardSpawner"].Spawn("History", historyListParent_Transforms);
                historyRow.localScale = new Vector3(1, 1, 1);

                if (Utilities.LoadBool(GameVariables.HistoryData[i]["DidWin"]))
                {
                    UpdateFrames(true, false, "History_Win_Background", historyRow);
                    // Wins get a "+" in front of the formatted result; losses get no sign.
                    sign = "+";
                }
                else
                {
                    UpdateFrames(false, true, "History_Lost_Background", historyRow);
                    sign = string.Empty;
                }

                // The stored Date is turned into a DateTime and shown as short date and long time
                // strings.
                DateTime time = Utilities.ReturnTimestamp(Utilities.LoadLong(GameVariables.HistoryData[i]["Date"]));
                double score = Utilities.LoadDouble(GameVariables.HistoryData[i]["Result"]);
                string result = Utilities.CurrencyType(score);

                ChangeText(historyRow.FindChild("Texts").FindChild("Date"), time.ToShortDateString(), date_Material, dateChild_Material);
                ChangeText(historyRow.FindChild("Texts").FindChild("Time"), time.ToLongTimeString(), time_Material, timeChild_Material);
                ChangeText(historyRow.FindChild("Texts").FindChild("Score"), sign + result, result_Material, resultChild_Material);

                // The first row sits at y 2.2 and each later one a unit lower: row 3 is at 0.2.
                historyRow.localPosition = new Vector3(0.07f, 2.2f - ((showIdx - 1) * 1), 0);
               
                historyRow.name = showIdx.ToString();

                historyList_Transforms.Add(historyRow);

                showIdx += 1;
            }
        }

    }
    /// <summary>
    /// Each row is reparented to the spawner before despawning, which takes it out of the
    /// container. The outer loop repeats until the container has no children left.
    /// </summary>
    private void DespawnHistory(string message)
    {
        JalreTo.DebugLog(message);
        while (historyListParent_Transforms.childCount > 0)
        {
            foreach (Transform historyRow in historyListParent_Transforms)
            {
                historyRow.parent = spawner_Transform;
                PathologicalGames.PoolManager.Pools["CardSpawner"].Despawn(historyRow);
            }
        }
    }
    /// <summary>
    /// Exactly one of the Win and Lost markers is normally shown, and every child of Frame gets the
    /// same sprite.
    /// </summary>
    private void UpdateFrames(bool win, bool lost, string spriteName, Transform historyRow)
    {
        historyRow.FindChild("Win").gameObject.SetActive(win);
        historyRow.FindChild("Lost").gameObject.SetActive(lost);
        foreach (Transform child in historyRow.FindChild("Frame"))
        {
            child.GetComponent<tk2dClippedSprite>().SetSprite(spriteName);
        }
    }
    /// <summary>
    /// Copies each TextMesh's current colour into its material before assigning it, and gives every
    /// child the same text as the root so all layers show the same value.
    /// </summary>
    private void ChangeText(Transform root, string text, Material rootMaterial, Material childMaterial)
    {
        rootMaterial.color = root.GetComponent<TextMesh>().color;
        root.GetComponent<TextMesh>().text = text;
        root.GetComponent<MeshRenderer>().sharedMaterial = rootMaterial;

        foreach (Transform child in root)
        {
            childMaterial.color = child.GetComponent<TextMesh>().color;
            child.GetComponent<TextMesh>().text = text;
            child.GetComponent<MeshRenderer>().sharedMaterial = childMaterial;
        }
    }
    #endregion
    #region Callback Methods
    void OnHistoryTextureLoaded()
    {
        Transition_In();
    }
    void OnHistoryAnimationComplete(string message)
    {
        JalreTo.DebugLog(message);
        Utilities.SetScene(Scene.History, Self_Obj);
    }
    #endregion
    #region Main Methods
    void SetHistoryObject(string value)
    {
        bool active = Utilities.LoadBool(value);
        history_Obj.SetActive(active);
    }
    void ScaleAnimation(object[] paras)
    {
        float scale = Utilities.LoadFloat(paras[0]);
        Transform target = (Transform)paras[1];
        target.localScale = new Vector3(scale, scale, scale);
    }
    #endregion
    #region Button
    /// <summary>
    /// Presses are ignored while the scene is Transition; the exit button starts a change to the
    /// menu by calling its Initialization by name.
    /// </summary>
    void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            #region Switch Funtion
            switch (inputButton.name)
            {
                case EXIT_BUTTON:
                    Utilities.ChangeScene(Menu.Self_Obj, "Initialization");
                    break;
            }
            #endregion
        }
    }
    #endregion
    #endregion
    #endregion
}
