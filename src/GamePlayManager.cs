/*
 * Holds the state a Unity MonoBehaviour keeps for a card table with one player seat and three CPU
 * seats: card values as Vector lists, the scene Transforms that show them, hand-order and count
 * bookkeeping, and UI objects wired in the Inspector. None of the fields has an initializer, so
 * lists, dictionaries, strings and delegates start as null, and numbers and bools start as zero or
 * false until a method assigns them. Public instance fields are serialized by Unity and set in the
 * Inspector; private and static fields are not, so they must be assigned in code before use.
 * Static members, including the obscured CPU balances and all the ranking dictionaries and
 * comparison delegates, exist as one copy shared by every instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Because this field is static, one GameObject slot is shared by every GamePlayManager and
    /// stays set after an instance is destroyed. Unity does not serialize static fields, so neither
    /// this nor Mask_Obj appears in the Inspector, and both stay null until code assigns them.
    /// </summary>
    public static GameObject Self_Obj;
    public static GameObject Mask_Obj;

    /// <summary>
    /// Deck cards are held as Vector2, while every seat, selection and table list below holds
    /// Vector3. Moving a card from here into those lists relies on Unity's implicit
    /// Vector2-to-Vector3 conversion, which sets z to 0.
    /// </summary>
    List<Vector2> deck_List;

    /// <summary>
    /// The player list and the three CPU value lists sit alongside the four DeckTransform lists and
    /// the four table Transforms. Any code that pairs an index across a value list and a Transform
    /// list must keep both lists in the same order and at the same length.
    /// </summary>
    List<Vector3> own_Deck_List;
    List<Vector3> cpu_1_Deck_List;
    List<Vector3> cpu_2_Deck_List;
    List<Vector3> cpu_3_Deck_List;

    /// <summary>
    /// The simulation set numbers its seats 1 to 4 instead of own plus three CPUs, and it has four
    /// LoserMultiplier fields to match. These are separate List objects, so changing them leaves
    /// the live seat lists untouched unless one list reference is assigned to the other.
    /// </summary>
    List<Vector3> sim_Cpu_1_Deck_List;
    List<Vector3> sim_Cpu_2_Deck_List;
    List<Vector3> sim_Cpu_3_Deck_List;
    List<Vector3> sim_Cpu_4_Deck_List;

    List<Vector3> lastHands_List;

    List<Transform> own_DeckTransform_List;
    List<Transform> cpu_1_DeckTransform_List;
    List<Transform> cpu_2_DeckTransform_List;
    List<Transform> cpu_3_DeckTransform_List;

    HandOrder handOrder;
    HandOrder currentUpperHandOrder;

    /// <summary>
    /// The selection lists are reference types. Handing one to another field or method shares the
    /// same list rather than a snapshot, so clearing it clears it for every holder.
    /// </summary>
    List<Vector3> currentSelections;
    List<Vector3> currentCPUSelection;
    List<Transform> currentTransforms;

    /// <summary>
    /// These public table anchors are serialized and linked in the Inspector. If one is left
    /// unlinked, any access to its members throws.
    /// </summary>
    public Transform playerTableTransforms;
    public Transform cpu_1_TableTransform;
    public Transform cpu_2_TableTransform;
    public Transform cpu_3_TableTransform;

    public Transform spawnerTransform;
    /// <summary>
    /// Vector4 is a struct, so assigning one of these to another field copies all four components.
    /// Later changes to the copy do not flow back.
    /// </summary>
    Vector4 currentTableHands;
    Vector4 currentHands;

    List<float> currentFlush;
    List<float> currentTableFlush;
    public bool hasFinishedDrawing;

    /// <summary>
    /// These counters start at 0 when the component is created. Nothing in this class resets them,
    /// so each round's reset depends on whatever method assigns them. The btn_ counters below
    /// mirror this set and add btn_fullHouseCounts, which has no counterpart here.
    /// </summary>
    int currentPairCounts;
    int currentToAKCounts;
    int currentFoAKCounts;
    int currentStraightCounts;
    int currentStraightFlushCounts;
    int currentFlushCounts;

    float playTimer;

    /// <summary>
    /// These have the same type as handOrder and currentUpperHandOrder, so they can hold a saved
    /// order. Whether saving copies or aliases the value depends on whether HandOrder is a struct
    /// or a class.
    /// </summary>
    HandOrder tempOrder;
    HandOrder tempCurrentOrder;

    /// <summary>
    /// These two match the types of currentTableHands and currentTableFlush. Assigning the Vector4
    /// takes a copy, but assigning the List&lt;float&gt; only shares the reference. A saved flush
    /// list therefore keeps tracking the live one unless a new list is built from it.
    /// </summary>
    Vector4 tempCurrentTableHands;
    List<float> tempCurrentTableFlush;

    bool canPlayHands;

    /// <summary>
    /// Each element is itself a List&lt;Transform&gt;, so both the outer list and every inner list
    /// must be created before anything is added. Clearing the outer list drops the groups without
    /// clearing inner lists that other references may still hold.
    /// </summary>
    List<List<Transform>> smartTransform_List;

    /// <summary>
    /// smart_Counter is a string that starts as null, so calling a string method on it before it is
    /// assigned throws NullReferenceException. smart_Index starts at 0.
    /// </summary>
    string smart_Counter;
    int smart_Index;

    List<List<Transform>> tipTransform_List;

    int drawSeed;

    Difficulty difficulty;

    public Animation middleButtonsAnim;

    int playerTurnCounter;

    public Transform btn_Pass_Sprite;
    public Transform btn_Reset_Sprite;
    public Transform btn_Tip_Sprite;
    public Transform btn_Play_Sprite;

    /// <summary>
    /// These seven counters start at 0 and sit beside eight hand-button Transforms below. The
    /// Dragon button has no btn_ counter; dragonCounts is kept as a separate field.
    /// </summary>
    int btn_pairCounts;
    int btn_toakCounts;
    int btn_straightCounts;
    int btn_fullHouseCounts;
    int btn_foakCounts;
    int btn_straightflushCounts;
    int btn_flushCounts;

    public Transform btn_Pair_Transform;
    public Transform btn_Toak_Transform;
    public Transform btn_Straight_Transform;
    public Transform btn_Flush_Transform;
    public Transform btn_FullHouse_Transform;
    public Transform btn_Foak_Transform;
    public Transform btn_SF_Transform;
    public Transform btn_Dragon_Transform;

    /// <summary>
    /// There is one effect clip per seat plus a separate dragon clip. All five are serialized
    /// references, so any one left empty in the Inspector is null.
    /// </summary>
    public AnimationClip effectClip_Player;
    public AnimationClip effectClip_Cpu_1;
    public AnimationClip effectClip_Cpu_2;
    public AnimationClip effectClip_Cpu_3;

    public AnimationClip effectClip_Dragon;

    public GameObject lastOne_Cpu_1;
    public GameObject lastOne_Cpu_2;
    public GameObject lastOne_Cpu_3;
    public GameObject lastOne_Player;

    /// <summary>
    /// The tk2dSprite references come from 2D Toolkit and, like the other public references, are
    /// linked in the Inspector. There is one upper sprite per seat, including the player.
    /// </summary>
    public tk2dSprite upper_CPU_1;
    public tk2dSprite upper_CPU_2;
    public tk2dSprite upper_CPU_3;
    public tk2dSprite upper_Player;

    /// <summary>
    /// Only the three CPUs get a count TextMesh. The player's fourth TextMesh shows currency, so
    /// the seat sets here are not symmetric.
    /// </summary>
    public TextMesh count_Cpu_1;
    public TextMesh count_Cpu_2;
    public TextMesh count_Cpu_3;
    public TextMesh playerCurrency;

    public Transform bottom_Transform;
    public Transform bottom_Left_Transform;
    public Transform playerCurrency_Transform;
    public Transform cpu_1_Transform;
    public Transform cpu_2_Transform;
    public Transform cpu_3_Transform;
    public Transform playerCards_Transform;
    public Transform tableCards_Transform;
    public Transform dragonCards_Transform;

    public tk2dTiledSprite mainBackgroundSprite;
    public Transform light_Transform;
    public Transform corner_Transform;
    public Transform curtain_Transform;
    public Transform stars_Transform;
    public Transform first_Transform;
    public Transform second_Transform;
    public Transform third_Transform;

    public TextMesh hideText;
    
    /// <summary>
    /// Names and currency texts exist only for the three CPU seats. They display values that are
    /// held separately, such as the static balances below, and they need code to refresh them when
    /// those values change.
    /// </summary>
    public TextMesh cpu_1_Name_Text;
    public TextMesh cpu_2_Name_Text;
    public TextMesh cpu_3_Name_Text;

    public TextMesh cpu_1_Currency_Text;
    public TextMesh cpu_2_Currency_Text;
    public TextMesh cpu_3_Currency_Text;

    /// <summary>
    /// ObscuredDouble from the Anti-Cheat Toolkit keeps the number encoded in memory and converts
    /// implicitly to and from double, so arithmetic reads like plain double code. Because these
    /// balances are static, they are shared by every instance and keep their values across scene
    /// loads for as long as the application runs.
    /// </summary>
    public static ObscuredDouble cpu_1_Currency;
    public static ObscuredDouble cpu_2_Currency;
    public static ObscuredDouble cpu_3_Currency;

    /// <summary>
    /// These public tuning values are serialized, so the number saved in the scene or prefab is the
    /// one used at runtime. A freshly added component has them at 0 and false.
    /// </summary>
    public int dumbCPU_Chance;
    public int hold_Big2_Chance;
    public bool isPlayerLavaMob;
    public int whichCPULavaMob;

    string currentPlayer;

    int resetCounter;

    /// <summary>
    /// Both fields start null and hold scene Transforms. A Transform that has been destroyed
    /// compares equal to null in Unity even while the field still holds the reference.
    /// </summary>
    Transform currentTouchSelection;
    Transform tempTouchSelection;

    bool shouldPlayAnimation;
    HandOrder playOrder;

    public GameOverManager gameOverManager;

    public AudioSource button_AudioPlayer;

	int dragonCounts;

    public float winDelayCounter;

    public Transform noHand_Transform;
    public bool isNoHand;
    public bool isFinished;

    #region Sim

    /// <summary>
    /// There are four loser multipliers, one for each simulated seat list, and a single winner
    /// multiplier.
    /// </summary>
    LoserMultiplier sim_Cpu_1_Multiplier;
    LoserMultiplier sim_Cpu_2_Multiplier;
    LoserMultiplier sim_Cpu_3_Multiplier;
    LoserMultiplier sim_Cpu_4_Multiplier;

    WinnerMultiplier sim_Winner_Multiplier;

    int randomHands;

	public Transform bet_Transform;

    #endregion

    /// <summary>
    /// This public instance field is distinct from the static Mask_Obj above, because C# names are
    /// case-sensitive. Assigning one never sets the other, and only this one is serialized.
    /// </summary>
    public GameObject mask_Obj;

    /// <summary>
    /// betNumber is serialized and editable in the Inspector, while betNumberTransform is private
    /// and starts null until code assigns it.
    /// </summary>
    public string betNumber;
    Transform betNumberTransform;

    /// <summary>
    /// There is one cleared-sprite anchor per seat, in the same player-then-CPU-1-to-3 order used
    /// by the other per-seat groups in this class.
    /// </summary>
    public Transform playerClearedSprite;
    public Transform cpu_1_ClearedSprite;
    public Transform cpu_2_ClearedSprite;
    public Transform cpu_3_ClearedSprite;

    /// <summary>
    /// Unity serializes public arrays, so the element count and the entries come from the
    /// Inspector. A new component gets an empty array rather than null.
    /// </summary>
    public tk2dSprite[] localization_Sprites;

    public string currentWinner;

    /// <summary>
    /// Because this flag is static and not serialized, it keeps its last value across scene loads,
    /// which lets other code read the result after leaving this scene. It is not reset unless
    /// something assigns it.
    /// </summary>
    public static bool didPlayerWin;

    public AudioSource gameplay_AudioPlayer;

    public float gameSpeed;
    #region Values
    /// <summary>
    /// These seven values are public ints, so they come from the serialized scene or prefab. A
    /// newly added component has all of them at 0 until edited in the Inspector.
    /// </summary>
    public int diamonds3;
    public int spades2;
    public int highcard2;

    public int pair;
    public int threeofakind;
    public int straight;
    public int fullhouse;
    #endregion

    #region Rankings and Comparisons
    /// <summary>
    /// Every ranking table is a static Dictionary&lt;string, int&gt;, so one set is shared by all
    /// instances. Reading a missing key through the indexer throws KeyNotFoundException, while
    /// TryGetValue returns false. Adding a key that already exists with Add throws
    /// ArgumentException.
    /// </summary>
    static Dictionary<string, int> cardRanking_1;
    static Dictionary<string, int> cardRanking_2;
    static Dictionary<string, int> cardRanking_3;
    static Dictionary<string, int> cardRanking_4;
    static Dictionary<string, int> cardRanking_5;
    static Dictionary<string, int> cardRanking_6;
    static Dictionary<string, int> cardRanking_7;
    static Dictionary<string, int> cardRanking_8;
    static Dictionary<string, int> cardRanking_9;
    static Dictionary<string, int> cardRanking_10;
    static Dictionary<string, int> cardRanking_11;
    static Dictionary<string, int> cardRanking_12;
    /// <summary>
    /// A Comparison&lt;Vector3&gt; returns a negative value when its first card should sort first,
    /// zero for a tie and a positive value otherwise. List&lt;T&gt;.Sort is not stable, so cards
    /// that compare equal may trade places from one sort to the next.
    /// </summary>
    static Comparison<Vector3> cardComparison_1;
    static Comparison<Vector3> cardComparison_2;
    static Comparison<Vector3> cardComparison_3;
    static Comparison<Vector3> cardComparison_4;
    static Dictionary<string, int> cardRanking_13;
    static Dictionary<string, int> cardRanking_14;
    static Dictionary<string, int> cardRanking_15;
    static Comparison<Vector3> cardComparison_5;
    /// <summary>
    /// These delegates order Transforms, so they fit the DeckTransform lists and currentTransforms
    /// rather than the Vector3 value lists. List&lt;T&gt;.Sort throws ArgumentNullException when
    /// given a null Comparison, so each delegate must be assigned before it is passed.
    /// </summary>
    static Comparison<Transform> transformComparison_1;
    static Comparison<Transform> transformComparison_2;
    static Comparison<Transform> transformComparison_3;
    static Comparison<Transform> transformComparison_4;
    static Comparison<Vector3> cardComparison_6;
    static Dictionary<string, int> cardRanking_16;
    static Comparison<Vector3> cardComparison_7;
    static Comparison<Vector3> cardComparison_8;
    static Comparison<Vector3> cardComparison_9;
    static Comparison<Vector3> cardComparison_10;
    static Comparison<Vector3> cardComparison_11;
    static Comparison<Vector3> cardComparison_12;
    static Comparison<Vector3> cardComparison_13;
    static Dictionary<string, int> cardRanking_17;
    static Dictionary<string, int> cardRanking_18;
    static Dictionary<string, int> cardRanking_19;
    static Dictionary<string, int> cardRanking_20;
    static Dictionary<string, int> cardRanking_21;
    static Dictionary<string, int> cardRanking_22;
    static Dictionary<string, int> cardRanking_23;
    static Comparison<Transform> transformComparison_5;
    static Comparison<Vector3> cardComparison_14;
    /// <summary>
    /// These are the only Comparison&lt;Vector4&gt; delegates declared, so they are the ones that
    /// can order a list of Vector4 hands. currentHands and currentTableHands are single Vector4
    /// values rather than lists.
    /// </summary>
    static Comparison<Vector4> handComparison_1;
    static Comparison<Vector4> handComparison_2;
    static Comparison<Vector4> handComparison_3;
    static Dictionary<string, int> cardRanking_24;
    static Dictionary<string, int> cardRanking_25;
    static Dictionary<string, int> cardRanking_26;
    static Dictionary<string, int> cardRanking_27;
    static Dictionary<string, int> cardRanking_28;
    static Dictionary<string, int> cardRanking_29;
    static Dictionary<string, int> cardRanking_30;
    static Dictionary<string, int> cardRanking_31;
    static Dictionary<string, int> cardRanking_32;
    static Dictionary<string, int> cardRanking_33;
    static Dictionary<string, int> cardRanking_34;
    static Dictionary<string, int> cardRanking_35;
    static Dictionary<string, int> cardRanking_36;
    static Dictionary<string, int> cardRanking_37;
    static Dictionary<string, int> cardRanking_38;
    static Dictionary<string, int> cardRanking_39;
    static Dictionary<string, int> cardRanking_40;
    static Dictionary<string, int> cardRanking_41;
    static Dictionary<string, int> cardRanking_42;
    static Dictionary<string, int> cardRanking_43;
    static Dictionary<string, int> cardRanking_44;
    static Dictionary<string, int> cardRanking_45;
    static Dictionary<string, int> cardRanking_46;
    static Dictionary<string, int> cardRanking_47;
    static Dictionary<string, int> cardRanking_48;
    static Dictionary<string, int> cardRanking_49;
    static Dictionary<string, int> cardRanking_50;
    static Dictionary<string, int> cardRanking_51;
    static Dictionary<string, int> cardRanking_52;
    static Dictionary<string, int> cardRanking_53;
    static Dictionary<string, int> cardRanking_54;
    static Dictionary<string, int> cardRanking_55;
    static Dictionary<string, int> cardRanking_56;
    static Dictionary<string, int> cardRanking_57;
    static Dictionary<string, int> cardRanking_58;
    static Comparison<Transform> transformComparison_6;
    static Comparison<Vector3> cardComparison_15;
    static Comparison<Vector4> handComparison_4;
    static Comparison<Vector4> handComparison_5;
    static Comparison<Vector4> handComparison_6;
    static Comparison<Transform> transformComparison_7;
    static Comparison<Vector3> cardComparison_16;
    static Comparison<Transform> transformComparison_8;
    static Comparison<Transform> transformComparison_9;
    static Comparison<Transform> transformComparison_10;
    static Comparison<Transform> transformComparison_11;
    static Comparison<Vector3> cardComparison_17;
    /// <summary>
    /// These delegates order whole groups of Transforms. Their parameter type,
    /// List&lt;Transform&gt;, is the element type of smartTransform_List and tipTransform_List.
    /// </summary>
    static Comparison<List<Transform>> transformListComparison_1;
    static Comparison<List<Transform>> transformListComparison_2;
    static Comparison<List<Transform>> transformListComparison_3;
    static Comparison<List<Transform>> transformListComparison_4;
    static Comparison<Transform> transformComparison_12;
    static Comparison<Transform> transformComparison_13;
    static Comparison<Vector3> cardComparison_18;
    static Comparison<Transform> transformComparison_14;
    static Comparison<Transform> transformComparison_15;
    static Comparison<Vector3> cardComparison_19;
    static Comparison<Transform> transformComparison_16;
    static Comparison<Transform> transformComparison_17;
    static Comparison<Vector3> cardComparison_20;
    static Comparison<Transform> transformComparison_18;
    static Comparison<Vector3> cardComparison_21;
    static Comparison<Transform> transformComparison_19;
    static Comparison<Transform> transformComparison_20;
    static Comparison<Transform> transformComparison_21;
    static Comparison<Transform> transformComparison_22;
    static Comparison<Vector3> cardComparison_22;
    static Comparison<Transform> transformComparison_23;
    static Comparison<Vector3> cardComparison_23;
    static Comparison<Transform> transformComparison_24;
    static Comparison<Transform> transformComparison_25;
    static Comparison<Transform> transformComparison_26;
    static Comparison<Transform> transformComparison_27;
    static Comparison<Vector3> cardComparison_24;
    static Comparison<Transform> transformComparison_28;
    static Comparison<Vector3> cardComparison_25;
    static Comparison<Transform> transformComparison_29;
    static Comparison<Transform> transformComparison_30;
    static Comparison<Transform> transformComparison_31;
    static Comparison<Transform> transformComparison_32;
    static Comparison<Vector3> cardComparison_26;
    static Comparison<Transform> transformComparison_33;
    static Comparison<Transform> transformComparison_34;
    static Comparison<Vector3> cardComparison_27;
    static Comparison<Transform> transformComparison_35;
    static Comparison<Transform> transformComparison_36;
    static Comparison<Vector3> cardComparison_28;
    static Comparison<List<Transform>> transformListComparison_5;
    static Comparison<Transform> transformComparison_37;
    static Comparison<Vector3> cardComparison_29;
    static Comparison<Vector4> handComparison_7;
    static Comparison<Vector4> handComparison_8;
    static Comparison<Vector4> handComparison_9;
    static Comparison<List<Transform>> transformListComparison_6;
    static Comparison<List<Transform>> transformListComparison_7;
    static Comparison<List<Transform>> transformListComparison_8;
    static Comparison<List<Transform>> transformListComparison_9;
    static Comparison<Vector3> cardComparison_30;
    static Comparison<Transform> transformComparison_38;
    static Comparison<Transform> transformComparison_39;
    static Comparison<Transform> transformComparison_40;
    static Comparison<Transform> transformComparison_41;
    static Comparison<Vector3> cardComparison_31;
    static Dictionary<string, int> cardRanking_59;
    static Dictionary<string, int> cardRanking_60;
    static Dictionary<string, int> cardRanking_61;
    static Dictionary<string, int> cardRanking_62;
    static Dictionary<string, int> cardRanking_63;
    static Dictionary<string, int> cardRanking_64;
    static Dictionary<string, int> cardRanking_65;
    static Dictionary<string, int> cardRanking_66;
    static Dictionary<string, int> cardRanking_67;
    static Dictionary<string, int> cardRanking_68;
    static Dictionary<string, int> cardRanking_69;
    static Dictionary<string, int> cardRanking_70;
    static Dictionary<string, int> cardRanking_71;
    static Dictionary<string, int> cardRanking_72;
    static Dictionary<string, int> cardRanking_73;
    static Dictionary<string, int> cardRanking_74;
    static Dictionary<string, int> cardRanking_75;
    static Dictionary<string, int> cardRanking_76;
    static Dictionary<string, int> cardRanking_77;
    /// <summary>
    /// flushComparison_1 is the only Comparison&lt;float&gt; declared, which makes it the one
    /// delegate typed to sort List&lt;float&gt; fields such as currentFlush and currentTableFlush.
    /// </summary>
    static Comparison<float> flushComparison_1;
    static Comparison<Vector3> cardComparison_32;
    static Comparison<Vector3> cardComparison_33;
    static Comparison<Vector3> cardComparison_34;
    static Comparison<Vector3> cardComparison_35;
    static Comparison<Vector3> cardComparison_36;
    static Comparison<Vector3> cardComparison_37;
    static Comparison<Vector3> cardComparison_38;
    static Comparison<Vector3> cardComparison_39;
    static Comparison<Vector3> cardComparison_40;
    static Comparison<Vector3> cardComparison_41;
    static Comparison<Vector3> cardComparison_42;
    static Comparison<Vector3> cardComparison_43;
    static Comparison<Vector3> cardComparison_44;
    static Comparison<Vector3> cardComparison_45;
    static Comparison<Vector3> cardComparison_46;
    static Comparison<Vector3> cardComparison_47;
    static Comparison<Vector3> cardComparison_48;
    static Comparison<Vector3> cardComparison_49;
    static Comparison<Vector3> cardComparison_50;
    static Comparison<Vector3> cardComparison_51;
    static Comparison<Vector3> cardComparison_52;
    static Comparison<Vector3> cardComparison_53;
    static Comparison<Vector3> cardComparison_54;
    static Comparison<Vector3> cardComparison_55;
    static Comparison<Vector3> cardComparison_56;
    static Comparison<Vector3> cardComparison_57;
    static Comparison<Vector3> cardComparison_58;
    static Comparison<Vector3> cardComparison_59;
    static Comparison<Vector3> cardComparison_60;
    static Dictionary<string, int> cardRanking_78;
    static Dictionary<string, int> cardRanking_79;
    static Dictionary<string, int> cardRanking_80;
    static Dictionary<string, int> cardRanking_81;
    static Dictionary<string, int> cardRanking_82;
    static Dictionary<string, int> cardRanking_83;
    static Dictionary<string, int> cardRanking_84;
    static Dictionary<string, int> cardRanking_85;
    static Dictionary<string, int> cardRanking_86;
    static Dictionary<string, int> cardRanking_87;
    static Dictionary<string, int> cardRanking_88;
    static Comparison<Vector3> cardComparison_61;
    static Comparison<Vector3> cardComparison_62;
    static Comparison<Vector3> cardComparison_63;
    static Comparison<Vector3> cardComparison_64;
    static Comparison<Vector3> cardComparison_65;
    static Comparison<Vector3> cardComparison_66;
    static Comparison<Vector3> cardComparison_67;
    static Comparison<Vector3> cardComparison_68;
    static Comparison<Vector3> cardComparison_69;
    static Comparison<Vector3> cardComparison_70;
    static Comparison<Vector3> cardComparison_71;
    static Comparison<Vector3> cardComparison_72;
    static Comparison<Vector3> cardComparison_73;
    static Comparison<Vector3> cardComparison_74;
    static Comparison<Vector3> cardComparison_75;
    static Comparison<Vector3> cardComparison_76;
    static Comparison<Vector3> cardComparison_77;
    static Comparison<Vector3> cardComparison_78;
    static Comparison<Vector3> cardComparison_79;
    static Comparison<Vector3> cardComparison_80;
    static Comparison<Vector3> cardComparison_81;
    static Comparison<Vector3> cardComparison_82;
    static Comparison<Vector3> cardComparison_83;
    static Comparison<Vector3> cardComparison_84;
    static Comparison<Vector3> cardComparison_85;
    static Comparison<Vector3> cardComparison_86;
    static Comparison<Vector3> cardComparison_87;
    static Comparison<Vector3> cardComparison_88;
    static Comparison<Vector3> cardComparison_89;
    static Dictionary<string, int> cardRanking_89;
    static Dictionary<string, int> cardRanking_90;
    static Dictionary<string, int> cardRanking_91;
    static Dictionary<string, int> cardRanking_92;
    static Dictionary<string, int> cardRanking_93;
    static Dictionary<string, int> cardRanking_94;
    static Dictionary<string, int> cardRanking_95;
    static Dictionary<string, int> cardRanking_96;
    static Dictionary<string, int> cardRanking_97;
    static Dictionary<string, int> cardRanking_98;
    static Dictionary<string, int> cardRanking_99;
    static Dictionary<string, int> cardRanking_100;
    static Dictionary<string, int> cardRanking_101;
    static Dictionary<string, int> cardRanking_102;
    static Dictionary<string, int> cardRanking_103;
    static Dictionary<string, int> cardRanking_104;
    static Dictionary<string, int> cardRanking_105;
    static Dictionary<string, int> cardRanking_106;
    static Dictionary<string, int> cardRanking_107;
    static Dictionary<string, int> cardRanking_108;
    static Dictionary<string, int> cardRanking_109;
    static Comparison<Vector3> cardComparison_90;
    static Comparison<Vector3> cardComparison_91;
    static Comparison<Vector3> cardComparison_92;
    static Comparison<Vector3> cardComparison_93;
    static Comparison<Vector3> cardComparison_94;
    static Comparison<Vector3> cardComparison_95;
    static Comparison<Vector3> cardComparison_96;
    static Comparison<Vector3> cardComparison_97;
    static Comparison<Vector3> cardComparison_98;
    static Comparison<Vector3> cardComparison_99;
    static Comparison<Vector3> cardComparison_100;
    static Comparison<Vector3> cardComparison_101;
    static Comparison<Vector3> cardComparison_102;
    static Comparison<Vector3> cardComparison_103;
    static Comparison<Vector3> cardComparison_104;
    static Comparison<Vector3> cardComparison_105;
    static Comparison<Vector3> cardComparison_106;
    static Comparison<Vector3> cardComparison_107;
    static Comparison<Vector3> cardComparison_108;
    static Comparison<Vector3> cardComparison_109;
    static Comparison<Vector3> cardComparison_110;
    static Comparison<Vector3> cardComparison_111;
    static Comparison<Vector3> cardComparison_112;
    static Comparison<Vector3> cardComparison_113;
    static Comparison<Vector3> cardComparison_114;
    static Comparison<Vector3> cardComparison_115;
    /// <summary>
    /// This delegate compares whole lists of cards, not single cards. None of the fields declared
    /// here has type List&lt;List&lt;Vector3&gt;&gt;.
    /// </summary>
    static Comparison<List<Vector3>> cardListComparison_1;
    static Comparison<Vector3> cardComparison_116;
    static Comparison<Vector3> cardComparison_117;
    static Dictionary<string, int> cardRanking_110;
    static Dictionary<string, int> cardRanking_111;
    static Dictionary<string, int> cardRanking_112;
    static Dictionary<string, int> cardRanking_113;
    static Dictionary<string, int> cardRanking_114;
    static Dictionary<string, int> cardRanking_115;
    static Dictionary<string, int> cardRanking_116;
    static Dictionary<string, int> cardRanking_117;
    static Dictionary<string, int> cardRanking_118;
    static Dictionary<string, int> cardRanking_119;
    static Dictionary<string, int> cardRanking_120;
    static Dictionary<string, int> cardRanking_121;
    static Dictionary<string, int> cardRanking_122;
    static Dictionary<string, int> cardRanking_123;
    static Dictionary<string, int> cardRanking_124;
    static Dictionary<string, int> cardRanking_125;
    static Dictionary<string, int> cardRanking_126;
    static Dictionary<string, int> cardRanking_127;
    static Dictionary<string, int> cardRanking_128;
    static Dictionary<string, int> cardRanking_129;
    static Dictionary<string, int> cardRanking_130;
    static Dictionary<string, int> cardRanking_131;
    static Dictionary<string, int> cardRanking_132;
    static Dictionary<string, int> cardRanking_133;
    static Dictionary<string, int> cardRanking_134;
    static Dictionary<string, int> cardRanking_135;
    static Dictionary<string, int> cardRanking_136;
    static Dictionary<string, int> cardRanking_137;
    static Dictionary<string, int> cardRanking_138;
    static Dictionary<string, int> cardRanking_139;
    static Dictionary<string, int> cardRanking_140;
    static Dictionary<string, int> cardRanking_141;
    static Dictionary<string, int> cardRanking_142;
    static Dictionary<string, int> cardRanking_143;
    static Dictionary<string, int> cardRanking_144;
    static Dictionary<string, int> cardRanking_145;
    static Dictionary<string, int> cardRanking_146;
    static Dictionary<string, int> cardRanking_147;
    static Dictionary<string, int> cardRanking_148;
    static Dictionary<string, int> cardRanking_149;
    static Dictionary<string, int> cardRanking_150;
    static Dictionary<string, int> cardRanking_151;
    static Comparison<Vector3> cardComparison_118;
    static Comparison<Transform> transformComparison_42;
    static Comparison<Transform> transformComparison_43;
    static Comparison<Transform> transformComparison_44;
    static Comparison<Transform> transformComparison_45;
    static Comparison<Vector3> cardComparison_119;
    /// <summary>
    /// Like every ranking table above, these are static and are not serialized by Unity. They stay
    /// null until code builds them, and once built they persist across scene loads.
    /// </summary>
    static Dictionary<string, int> cardRanking_152;
    static Dictionary<string, int> cardRanking_153;
    static Dictionary<string, int> cardRanking_154;
    static Dictionary<string, int> cardRanking_155;
    static Dictionary<string, int> cardRanking_156;
    static Dictionary<string, int> cardRanking_157;
    static Dictionary<string, int> cardRanking_158;
    static Dictionary<string, int> cardRanking_159;
    static Dictionary<string, int> cardRanking_160;
    static Comparison<Vector3> cardComparison_120;
    static Comparison<Transform> transformComparison_46;
    static Comparison<Transform> transformComparison_47;
    static Comparison<Transform> transformComparison_48;
    static Comparison<Transform> transformComparison_49;
    /// <summary>
    /// Each static delegate holds whatever was assigned to it last, so reassigning one changes
    /// sorting for every GamePlayManager instance at once.
    /// </summary>
    static Comparison<Vector3> cardComparison_121;
    #endregion
}
