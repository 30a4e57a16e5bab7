/*
 * Settles a round for four seats, the player and three CPUs, and then draws the result screen.
 * PreGameOver reads the stake and the static per-seat multipliers, then scores every loser. It
 * moves coins between the saved player balance and the CPU balances, reports achievements, quests
 * and history, and saves the game. GameOver reads the detail vectors and scores that PreGameOver
 * left in fields to fill each seat's rows and lay out the losers' cards. NextValue then tweens the
 * balance and amount texts from the values captured before settlement to the values after it.
 * Initialization sets the commission and clears the previous screen, and Reset hides the rows and
 * returns the spawned cards to the pool.
 */
using PathologicalGames;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 遊戲結束計算器
/// </summary>
public class GameOverManager : MonoBehaviour
{
    /// <summary>
    /// Hand results for each losing seat. PreGameOver reads CardCounts and the HasMoreThan flags
    /// from them, and TextCheck reads them again to build the rows. This class only reads these
    /// statics, so they must be filled before PreGameOver runs.
    /// </summary>
    public static LoserMultiplier player_Multiplier;
    public static LoserMultiplier cpu_1_Multiplier;
    public static LoserMultiplier cpu_2_Multiplier;
    public static LoserMultiplier cpu_3_Multiplier;
    /// <summary>
    /// AchievementCalculation reads its LastIs counters. It is also passed through to every
    /// GameOverCalculation call.
    /// </summary>
    public static WinnerMultiplier winner_Multiplier;

    /// <summary>
    /// Only isPlaying reads this animation; nothing in this class starts it.
    /// </summary>
    public Animation anim_GameOver;

    /// <summary>
    /// ObscuredDouble converts implicitly to and from double, so the arithmetic below mixes it with
    /// plain doubles. During PreGameOver this first holds the player's weighted card score. After
    /// PreGameOver it holds the signed coin change: net points times stake, plus badge bonus, minus
    /// commission, and capped at the balance. NextValue tweens the player's amount text up to this
    /// final value.
    /// </summary>
    public ObscuredDouble score_Player_GameOver;
    /// <summary>
    /// Has the same two stages as the player's score: a weighted card count during scoring, then
    /// the signed coin change that is added to that CPU's balance.
    /// </summary>
    private ObscuredDouble score_CPU_1_GameOver;
    private ObscuredDouble score_CPU_2_GameOver;
    private ObscuredDouble score_CPU_3_GameOver;

    /// <summary>
    /// The winner banner. WinnerTextCheck shows it, plays its animation and moves it over the
    /// winning seat. Reset hides it again.
    /// </summary>
    public Transform win_Transform;

    /// <summary>
    /// Line holders that WinnerTextCheck and TextCheck receive. The winner's holder shows only its
    /// Line_5 child, and a loser's holder shows all of its children.
    /// </summary>
    public GameObject player_Line_Obj;
    public GameObject cpu_1_Obj;
    public GameObject cpu_2_Obj;
    public GameObject cpu_3_Obj;

    /// <summary>
    /// The roots of the seats. Any direct child not named Line, Name, Frame, End or Card is a
    /// numbered detail row. TextCheck and WinnerTextCheck fill these rows, and Reset hides them.
    /// </summary>
    public Transform player_Transform;
    public Transform cpu_1_Transform;
    public Transform cpu_2_Transform;
    public Transform cpu_3_Transform;

    /// <summary>
    /// Parents for the pooled card objects. DeckSpawner spawns cards under them and Reset despawns
    /// them.
    /// </summary>
    public Transform playerCard_Transform;
    public Transform cpu_1_Card_Transform;
    public Transform cpu_2_Card_Transform;
    public Transform cpu_3_Card_Transform;

    /// <summary>
    /// Shows the stake. PreGameOver sizes the gap in ppcLabelText from the length and commas of
    /// this text.
    /// </summary>
    public TextMesh priceText;
    public TextMesh ppcText;

    /// <summary>
    /// Amount texts. NextValue tweens each one from zero to the seat's settled change and adds a
    /// sign and a colour. GameOver turns the winner's text yellow.
    /// </summary>
    public TextMesh playerCurrency;
    public TextMesh cpu_1_Currency;
    public TextMesh cpu_2_Currency;
    public TextMesh cpu_3_Currency;
    /// <summary>
    /// The player's balance text, used in the first tween mode. The CPU balance texts live on
    /// gameplayManager instead.
    /// </summary>
    public TextMesh playerInGameCurrency;

    /// <summary>
    /// Card lists for the result screen. In DeckSpawner, x picks the number sprite and the face
    /// art, and y picks the suit sprite and the b_ or r_ prefix. This class only reads these
    /// statics.
    /// </summary>
    public static System.Collections.Generic.List<Vector3> player_Deck_List;
    public static System.Collections.Generic.List<Vector3> cpu_1_Deck_List;
    public static System.Collections.Generic.List<Vector3> cpu_2_Deck_List;
    public static System.Collections.Generic.List<Vector3> cpu_3_Deck_List;

    public Transform spawnerTransform;

    /// <summary>
    /// When this is true at PreGameOver, the stake doubles from the value currentPPC already holds
    /// and the flag is cleared. In this class it is only ever set to false.
    /// </summary>
    public static ObscuredBool HasAddedBet = false;

    /// <summary>
    /// Start values for the amount tweens in NextValue. PreGameOver sets them to 0, so each amount
    /// counts up from zero.
    /// </summary>
    private double tempCPU_1_Currency;
    private double tempCPU_2_Currency;
    private double tempCPU_3_Currency;
    private double tempPlayerCurrency;

    /// <summary>
    /// Balances captured in PreGameOver before any coins move. NextValue tweens each balance text
    /// from this old value to the settled one.
    /// </summary>
    private double tempCPU_1_InGameCurrency;
    private double tempCPU_2_InGameCurrency;
    private double tempCPU_3_InGameCurrency;
    private double tempPlayerInGameCurrency;

    /// <summary>
    /// The stake for this round. PreGameOver loads it from the level's price, or doubles it when
    /// HasAddedBet is set. Every point score is multiplied by it before coins move, and quest 5
    /// receives it.
    /// </summary>
    public double currentPPC;

    public GamePlayManager gameplayManager;

    /// <summary>
    /// PreGameOver fills these from the saved player name and from gameplayManager's in-game CPU
    /// name texts.
    /// </summary>
    public TextMesh playerNameText;
    public TextMesh cpu_1_NameText;
    public TextMesh cpu_2_NameText;
    public TextMesh cpu_3_NameText;

    /// <summary>
    /// A localized label whose [ppc] placeholder PreGameOver replaces with a run of spaces.
    /// </summary>
    public TextMesh ppcLabelText;

    public Animation gameOverEnd_Anim;

    /// <summary>
    /// Each seat's breakdown, written by PreGameOver and drawn by TextCheck. x is the points gained
    /// from the other losers. y is the points paid, which is the seat's own weighted score times 3.
    /// z is the raw card count times 3, shown as the penalty row. x - y is the seat's net before
    /// the stake. A seat's vector is not written in a round that seat wins.
    /// </summary>
    private Vector3 playerScoreDetail;
    private Vector3 CPU_1_ScoreDetail;
    private Vector3 CPU_2_ScoreDetail;
    private Vector3 CPU_3_ScoreDetail;

    /// <summary>
    /// Serialized here; no code in this class uses it.
    /// </summary>
    public AudioSource gameOver_AudioPlayer;

    /// <summary>
    /// The alert popup that CheckInGameAlert fills and plays in. Initialization hides it at the
    /// start of each round.
    /// </summary>
    public GameObject gem_Obj;
    public Animation gem_Anim;

    /// <summary>
    /// PreGameOver sets this to win, lose or tie, and then switches on it to choose which history,
    /// result and quest reports are sent.
    /// </summary>
    public string result;

    //成就相關==========
    public Transform rewardTransform;
    /// <summary>
    /// The inspector references that Awake copies into the statics below.
    /// </summary>
    public Transform nextTransform;
    public Transform screenShotTransform;

    /// <summary>
    /// Static copies of the three inspector transforms, set in Awake so that code without a
    /// reference to this component can reach them.
    /// </summary>
    public static Transform Next_Transform;
    public static Transform ScreenShot_Transform;
    public static Transform Reward_Transform;
    //成就相關==========

    double commission = 0.1;

    /// <summary>
    /// Yellow marks gains and the winner's amount. Red marks losses, penalties and multiplier
    /// factors. Coffee is used for the commission and badge numbers, and green for points gained.
    /// </summary>
    Color yellowColor = new Color(0.957f, 0.804f, 0.051f, 1.0f);
    Color redColor = new Color(1.0f, 0.055f, 0.055f, 1.0f);
    Color coffeeColor = new Color(0.349019622802734f, 0.250980406999588f, 0.258823543787003f, 1.0f);
    Color greenColor = new Color(0.294117659330368f, 0.705882370471954f, 0.117647059261799f, 1.0f);

    /// <summary>
    /// 成就相關
    /// </summary>
    void Awake()
    {
        // The statics hold whichever instance ran Awake last.
        Next_Transform = nextTransform;
        ScreenShot_Transform = screenShotTransform;
        Reward_Transform = rewardTransform;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialization()
    {
        //投注vip會員
        for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
        {
            // The loop does not stop at a match, so if more than one entry is named golden_member,
            // the last one decides. If there is no such entry, commission keeps the value it
            // already holds.
            if (GameVariables.gameSave.buildingList[i].name == "golden_member")
            {
                double tempValue = ((double)GameVariables.gameSave.buildingList[i].currentEffect) / 100.0;
                // currentEffect is a percentage cut of the base 10% rate. An effect of 20 gives
                // 0.1 - 0.1 * 0.2 = 0.08, and an effect of 100 gives a rate of 0.
                commission = 0.1 - 0.1 * (tempValue);
            }
        }
        // While the commission removal runs, the player pays no commission, as the result's
        // "-0%" row tells.
        if (GameVariables.gameSave.removeCommision != 0)
        {
            commission = 0;
        }

        // Hides any alert left from the last round. CheckInGameAlert may show it again.
        gem_Obj.SetActive(false);

        // Stops any clip still running on the four seats, so the loser-in clip that TextCheck
        // plays starts from a stopped state.
        player_Transform.GetComponent<Animation>().Stop();
        cpu_1_Transform.GetComponent<Animation>().Stop();
        cpu_2_Transform.GetComponent<Animation>().Stop();
        cpu_3_Transform.GetComponent<Animation>().Stop();

        // The player's frame sprite marks the result: frame_2 when the player won, frame_1
        // otherwise.
        if (gameplayManager.currentWinner == "Player")
        {
            player_Transform.FindChild("Frame").GetComponent<tk2dSlicedSprite>().SetSprite("frame_2");
        }
        else
        {
            player_Transform.FindChild("Frame").GetComponent<tk2dSlicedSprite>().SetSprite("frame_1");
        }

        // Both language variants of the bet panel are collapsed to zero scale before the panel
        // itself is deactivated.
        gameplayManager.bet_Transform.FindChild("ZH_TW").localScale = Vector3.zero;
        gameplayManager.bet_Transform.FindChild("EN_US").localScale = Vector3.zero;
        gameplayManager.bet_Transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// 成就相關-----
    /// </summary>
    private void AchievementCalculation()
    {
        // A counter above 1 reports one step of the matching achievement. Several can be reported
        // in the same round, and every check also requires the player to be the winner.
        // PreGameOver calls this only in its Player case.
        if (winner_Multiplier.LastIsTwo > 1 && gameplayManager.currentWinner == "Player")
        {
            Manager.ReportProgress(Achievement.LastIsTwo, 1);
        }
        if (winner_Multiplier.LastIsFoak > 1 && gameplayManager.currentWinner == "Player")
        {
            Manager.ReportProgress(Achievement.LastIsFoak, 1);
        }
        if (winner_Multiplier.LastIsSF > 1 && gameplayManager.currentWinner == "Player")
        {
            // LastIsSF is reported under the LastIsFlush achievement.
            Manager.ReportProgress(Achievement.LastIsFlush, 1);
        }
        if (winner_Multiplier.LastIsFullHouse > 1 && gameplayManager.currentWinner == "Player")
        {
            Manager.ReportProgress(Achievement.LastIsFullHouse, 1);
        }
        if (winner_Multiplier.LastIsStraight > 1 && gameplayManager.currentWinner == "Player")
        {
            Manager.ReportProgress(Achievement.LastIsStraight, 1);
        }
    }

    /// <summary>
    /// 依據最後手牌規則計算輸家的倍率
    /// </summary>
    /// <param name="score"></param>
    /// <param name="loser"></param>
    /// <param name="winner"></param>
    /// <returns></returns>
    public double GameOverCalculation(double score, LoserMultiplier loser, WinnerMultiplier winner)
    {
        // The three checks stack rather than replace one another. A loser with all three flags
        // pays 2 × 3 × 4 = 24 times its card count, so 13 cards become 312. A flag counts only
        // when it is above 1, so a value of 1 adds nothing.
        if (loser.HasMoreThan8 > 1)
        {
            score = score * 2;
        }
        if (loser.HasMoreThan11 > 1)
        {
            score = score * 3;
        }
        if (loser.HasMoreThan13 > 1)
        {
            score = score * 4;
        }
        // Returns the weighted score as points. PreGameOver multiplies it by the stake later.
        return score;
    }

    /// <summary>
    /// 是還在播放勝利動畫
    /// </summary>
    /// <returns></returns>
    public bool isPlaying()
    {
        // True while anim_GameOver is still playing any clip.
        return anim_GameOver.isPlaying;
    }

    public void Reset()
    {
        // Slides every seat out, the winner's included, before the seat's rows are hidden below.
        player_Transform.GetComponent<Animation>().Play("GameOver_Loser_Out");
        cpu_1_Transform.GetComponent<Animation>().Play("GameOver_Loser_Out");
        cpu_2_Transform.GetComponent<Animation>().Play("GameOver_Loser_Out");
        cpu_3_Transform.GetComponent<Animation>().Play("GameOver_Loser_Out");

        win_Transform.gameObject.SetActive(false);
        gameplayManager.mask_Obj.SetActive(false);

        // Every method here keeps the same five fixed names visible. Every other direct child is a
        // numbered detail row, and hiding it here leaves it as a free slot for the next TextCheck.
        foreach (Transform tempTransform in player_Transform)
        {
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {
                tempTransform.gameObject.SetActive(false);
            }
        }
        foreach (Transform tempTransform in cpu_1_Transform)
        {
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {
                tempTransform.gameObject.SetActive(false);
            }
        }
        foreach (Transform tempTransform in cpu_2_Transform)
        {
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {
                tempTransform.gameObject.SetActive(false);
            }
        }
        foreach (Transform tempTransform in cpu_3_Transform)
        {
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {
                tempTransform.gameObject.SetActive(false);
            }
        }

        //player
        while (playerCard_Transform.childCount > 0)
        {
            // Reparenting children while enumerating their parent can skip some of them, so the
            // outer while repeats until the parent is empty. The layer goes back to Default
            // because DeckSpawner moved these cards to the GamePlay layer.
            ChangeLayerName(playerCard_Transform, "Default");
            foreach (Transform tempTransform in playerCard_Transform)
            {
                // The card leaves the seat before it is despawned, which lowers childCount for the
                // while test.
                tempTransform.parent = spawnerTransform;
                PoolManager.Pools["CardSpawner"].Despawn(tempTransform);
            }
        }

        //cpu_1
        while (cpu_1_Card_Transform.childCount > 0)
        {
            // Pooled clean-up for CPU_1's cards, with the same repeat-until-empty loop.
            ChangeLayerName(cpu_1_Card_Transform, "Default");
            foreach (Transform tempTransform in cpu_1_Card_Transform)
            {
                tempTransform.parent = spawnerTransform;
                PoolManager.Pools["CardSpawner"].Despawn(tempTransform);
            }
        }

        //cpu_2
        while (cpu_2_Card_Transform.childCount > 0)
        {
            // Pooled clean-up for CPU_2's cards.
            ChangeLayerName(cpu_2_Card_Transform, "Default");
            foreach (Transform tempTransform in cpu_2_Card_Transform)
            {
                tempTransform.parent = spawnerTransform;
                PoolManager.Pools["CardSpawner"].Despawn(tempTransform);
            }
        }

        //cpu_3
        while (cpu_3_Card_Transform.childCount > 0)
        {
            // Pooled clean-up for CPU_3's cards.
            ChangeLayerName(cpu_3_Card_Transform, "Default");
            foreach (Transform tempTransform in cpu_3_Card_Transform)
            {
                tempTransform.parent = spawnerTransform;
                PoolManager.Pools["CardSpawner"].Despawn(tempTransform);
            }
        }

        // Empties the amount texts. The next NextValue writes them again.
        cpu_1_Currency.text = string.Empty;
        cpu_2_Currency.text = string.Empty;
        cpu_3_Currency.text = string.Empty;
        playerCurrency.text = string.Empty;
    }

    void ReportProgressSuccess(bool isSuccess)
    {

    }

    /// <summary>
    /// 根據PPC來串接空白字串
    /// </summary>
    /// <param name="text"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    string AppendSpaces(string text, int count)
    {
        // A count of zero or less returns text unchanged.
        for (int i = 0; i < count; i++)
        {
            text += " ";
        }
        return text;
    }

    /// <summary>
    /// 遊戲結束前檢測
    /// </summary>
    public void PreGameOver()
    {
        // Starts with one space, so the gap is always one space wider than tempCount.
        string blankValue = " "; //空白

        // There are two ways to get the stake. A normal round loads the level's price, where
        // CurrentLevel is 1-based. A doubled round multiplies what currentPPC already holds by 2
        // and clears the flag.
        if (HasAddedBet == false)
        {
            // CurrentLevel must be at least 1 and at most the number of LevelInfos, or this index
            // is out of range.
            currentPPC = GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].price;
            int tempCount = 0;

            priceText.text = Utilities.CurrencyType(currentPPC);

            // Both branches compute the same gap width, except that stakes of 1000 and above get
            // one more space. Example for a price text of "1,000" in ZH_TW: 11 + (5 - 2) * 2 = 17,
            // minus 1 for the comma gives 16, and adding the extra space and the starting space
            // gives 18 spaces. EN_US adds 10 more.
            if ((currentPPC / 1000) >= 1)
            {
                if (priceText.text.Length > 2)
                {
                    // Each character beyond the second adds two spaces to the base of 11.
                    tempCount = 11 + ((priceText.text.Length - 2) * 2);
                }
                else
                {
                    // A text of one or two characters gets a fixed 10.
                    tempCount = 10;
                }
                // The length rule counted each comma as two spaces, so each comma takes one back.
                int commoCount = 0;
                for (int i = 0; i < priceText.text.Length; i++)
                {
                    if (priceText.text[i] == ',')
                    {
                        commoCount++;
                    }
                }
                tempCount -= commoCount;
                if (GameVariables.Language == "EN_US")
                {
                    tempCount += 10;
                }
                blankValue = AppendSpaces(blankValue, tempCount);
                blankValue = AppendSpaces(blankValue, 1);
            }
            else
            {
                // Below 1000, a price text of "500" gives 11 + (3 - 2) * 2 = 13 with no comma.
                // With the starting space the gap is 14 spaces.
                if (priceText.text.Length > 2)
                {
                    tempCount = 11 + ((priceText.text.Length - 2) * 2);
                }
                else
                {
                    tempCount = 10;
                }
                int commoCount = 0;
                for (int i = 0; i < priceText.text.Length; i++)
                {
                    if (priceText.text[i] == ',')
                    {
                        commoCount++;
                    }
                }
                tempCount -= commoCount;
                if (GameVariables.Language == "EN_US")
                {
                    tempCount += 10;
                }
                blankValue = AppendSpaces(blankValue, tempCount);
            }
            // The localized label holds a [ppc] placeholder. Swapping in spaces leaves a gap whose
            // width follows priceText.
            ppcLabelText.text = Utilities.TextString("Others", "PPC", GameVariables.Language);
            ppcLabelText.text = ppcLabelText.text.Replace("[ppc]", blankValue);
        }
        else
        {
            // Doubles whatever currentPPC holds now rather than reloading the level price, so the
            // result depends on the value left there earlier.
            currentPPC *= 2;
            int tempCount = 0;

            priceText.text = Utilities.CurrencyType(currentPPC);

            if ((currentPPC / 1000) >= 1)
            {
                if (priceText.text.Length > 2)
                {
                    tempCount = 11 + ((priceText.text.Length - 2) * 2);
                }
                else
                {
                    tempCount = 10;
                }
                int commoCount = 0;
                for (int i = 0; i < priceText.text.Length; i++)
                {
                    if (priceText.text[i] == ',')
                    {
                        commoCount++;
                    }
                }
                tempCount -= commoCount;
                if (GameVariables.Language == "EN_US")
                {
                    tempCount += 10;
                }
                blankValue = AppendSpaces(blankValue, tempCount);
                blankValue = AppendSpaces(blankValue, 1);
            }
            else
            {
                if (priceText.text.Length > 2)
                {
                    tempCount = 11 + ((priceText.text.Length - 2) * 2);
                }
                else
                {
                    tempCount = 10;
                }
                int commoCount = 0;
                for (int i = 0; i < priceText.text.Length; i++)
                {
                    if (priceText.text[i] == ',')
                    {
                        commoCount++;
                    }
                }
                tempCount -= commoCount;
                if (GameVariables.Language == "EN_US")
                {
                    tempCount += 10;
                }
                blankValue = AppendSpaces(blankValue, tempCount);
            }
            ppcLabelText.text = Utilities.TextString("Others", "PPC", GameVariables.Language);
            ppcLabelText.text = ppcLabelText.text.Replace("[ppc]", blankValue);

            // Cleared, so the next round goes back to the level price unless HasAddedBet is set
            // again.
            HasAddedBet = false;
        }

        tempPlayerCurrency = 0;
        tempCPU_1_Currency = 0;
        tempCPU_2_Currency = 0;
        tempCPU_3_Currency = 0;

        // Captured before the switch below moves any coins. These are the start values of the
        // balance tweens in NextValue.
        tempPlayerInGameCurrency = GameVariables.gameSave.Currency;
        tempCPU_1_InGameCurrency = GamePlayManager.cpu_1_Currency;
        tempCPU_2_InGameCurrency = GamePlayManager.cpu_2_Currency;
        tempCPU_3_InGameCurrency = GamePlayManager.cpu_3_Currency;

        // If currentWinner matches none of the four cases below, these zeros stay and no coins
        // move.
        score_CPU_1_GameOver = 0;
        score_CPU_2_GameOver = 0;
        score_CPU_3_GameOver = 0;
        score_Player_GameOver = 0;

        cpu_1_Currency.text = string.Empty;
        cpu_2_Currency.text = string.Empty;
        cpu_3_Currency.text = string.Empty;
        playerCurrency.text = string.Empty;

        playerNameText.text = GameVariables.gameSave.PlayerName;
        cpu_1_NameText.text = gameplayManager.cpu_1_Name_Text.text;
        cpu_2_NameText.text = gameplayManager.cpu_2_Name_Text.text;
        cpu_3_NameText.text = gameplayManager.cpu_3_Name_Text.text;

        //玩幾局統計 與玩幾局統計歷史查詢
        Manager.ReportProgress(Achievement.Played, 1);
        // Quest 1 gets one step per round played, and quest 5 receives the stake.
        Manager.ReportQuest(1, 1);
        Manager.ReportQuest(5, currentPPC);

        // Scratch values, reused for each seat's breakdown before it is stored as a detail vector.
        double pointGain = 0;
        double pointLoss = 0;
        double cardPenalty = 0;

        // There is one case per winner. A loser's weighted score is CardCounts times the
        // GameOverCalculation factors. A loser pays its score to each of the other three seats (y
        // = 3 × score) and collects the scores of the other two losers (x). The winner collects
        // all three scores. Example with CPU_1 winning, player 5, CPU_2 3 and CPU_3 2: the player
        // nets 5 - 15 = -10, CPU_2 nets 7 - 9 = -2, CPU_3 nets 8 - 6 = 2, and the winner gets 10.
        // The totals sum to zero before stake and commission.
        switch (gameplayManager.currentWinner)
        {
            case "CPU_1":
                // The player's raw score: its card count times the factors of its flags.
                score_Player_GameOver = player_Multiplier.CardCounts;
                score_Player_GameOver = GameOverCalculation(score_Player_GameOver, player_Multiplier, winner_Multiplier);

                score_CPU_2_GameOver = cpu_2_Multiplier.CardCounts;
                score_CPU_2_GameOver = GameOverCalculation(score_CPU_2_GameOver, cpu_2_Multiplier, winner_Multiplier);

                score_CPU_3_GameOver = cpu_3_Multiplier.CardCounts;
                score_CPU_3_GameOver = GameOverCalculation(score_CPU_3_GameOver, cpu_3_Multiplier, winner_Multiplier);

                // The gain is kept as whole points through the int cast, as are all three parts of
                // each detail vector.
                pointGain = (int)((score_CPU_2_GameOver + score_CPU_3_GameOver));
                pointLoss = score_Player_GameOver * 3;
                cardPenalty = player_Multiplier.CardCounts * 3;

                // The player's breakdown. GameOver later passes it to TextCheck for the player's
                // rows.
                playerScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_Player_GameOver + score_CPU_3_GameOver);
                pointLoss = score_CPU_2_GameOver * 3;
                cardPenalty = cpu_2_Multiplier.CardCounts * 3;

                CPU_2_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_Player_GameOver + score_CPU_2_GameOver);
                pointLoss = score_CPU_3_GameOver * 3;
                cardPenalty = cpu_3_Multiplier.CardCounts * 3;

                CPU_3_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                // This must run before the lines below overwrite the loser scores with their nets,
                // because the winner's take is the sum of the raw scores. The winning CPU keeps
                // about 90%: 10 points at a stake of 100 is 1000, and a cut of about 100 leaves
                // about 900.
                score_CPU_1_GameOver = score_Player_GameOver + score_CPU_2_GameOver + score_CPU_3_GameOver;
                score_CPU_1_GameOver *= currentPPC;
                score_CPU_1_GameOver = score_CPU_1_GameOver - (score_CPU_1_GameOver * 0.1f);

                // The winning CPU's balance is credited through AddCoin before any loser is
                // settled.
                GamePlayManager.cpu_1_Currency = Utilities.AddCoin(GamePlayManager.cpu_1_Currency, score_CPU_1_GameOver);

                // Net points are x - y, then scaled by the stake. -10 points at a stake of 100 is
                // -1000.
                score_Player_GameOver = playerScoreDetail.x - playerScoreDetail.y;
                score_Player_GameOver *= currentPPC;

                // Only a positive net gets the badge bonus and the commission. A loss passes
                // through in full, and a net of exactly 0 is a tie.
                if (score_Player_GameOver > 0)
                {
                    // Each entry named badge with a positive effect adds its currentEffect percent
                    // of the running amount, so several such entries would compound.
                    for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                    {
                        if (GameVariables.gameSave.buildingList[i].name == "badge" && GameVariables.gameSave.buildingList[i].currentEffect > 0)
                        {
                            score_Player_GameOver = score_Player_GameOver + (score_Player_GameOver * (GameVariables.gameSave.buildingList[i].currentEffect / 100));
                        }
                    }
                    // The commission is rounded to a whole number before it is subtracted. 1000 at
                    // a rate of 0.08 loses Math.Round(80) = 80, leaving 920. The rate comes from
                    // Initialization, which sets it to 0 while removeCommision is set.
                    score_Player_GameOver = score_Player_GameOver - System.Math.Round(score_Player_GameOver * commission);

                    Manager.ReportProgress(Achievement.Wins, 1);
                    // Coins progress receives the amount after badge bonus and commission.
                    Manager.ReportProgress(Achievement.Coins, score_Player_GameOver);
                    Manager.ReportProgress(Achievement.EXP, 1);
                    GamePlayManager.didPlayerWin = true;
                    result = "win";
                }
                else if (score_Player_GameOver < 0 && score_Player_GameOver != 0 && score_Player_GameOver != 0)
                {
                    // A negative net counts as a loss. Both the loss and the tie branch set
                    // didPlayerWin to false and report EXP as 0.
                    Manager.ReportProgress(Achievement.Loses, 1);
                    GamePlayManager.didPlayerWin = false;
                    result = "lose";
                    Manager.ReportProgress(Achievement.EXP, 0);
                }
                else
                {
                    GamePlayManager.didPlayerWin = false;
                    Manager.ReportProgress(Achievement.EXP, 0);
                    result = "tie";
                }

                // A non-winning CPU follows the same net rule. A positive net loses a flat 10%,
                // with no badge and no commission rate involved.
                score_CPU_2_GameOver = CPU_2_ScoreDetail.x - CPU_2_ScoreDetail.y;
                score_CPU_2_GameOver = score_CPU_2_GameOver * currentPPC;
                if (score_CPU_2_GameOver > 0)
                {
                    score_CPU_2_GameOver = score_CPU_2_GameOver - (score_CPU_2_GameOver * 0.1f);
                }

                score_CPU_3_GameOver = CPU_3_ScoreDetail.x - CPU_3_ScoreDetail.y;
                score_CPU_3_GameOver = score_CPU_3_GameOver * currentPPC;
                if (score_CPU_3_GameOver > 0)
                {
                    score_CPU_3_GameOver = score_CPU_3_GameOver - (score_CPU_3_GameOver * 0.1f);
                }

                // Each loss is capped at what the seat holds. A net of -3000 against a balance of
                // 2000 becomes -2000, so the loss never exceeds the balance.
                if (score_Player_GameOver * -1 > GameVariables.gameSave.Currency)
                {
                    score_Player_GameOver = GameVariables.gameSave.Currency * -1;
                }
                if (score_CPU_2_GameOver * -1 > GamePlayManager.cpu_2_Currency)
                {
                    score_CPU_2_GameOver = GamePlayManager.cpu_2_Currency * -1;
                }
                if (score_CPU_3_GameOver * -1 > GamePlayManager.cpu_3_Currency)
                {
                    score_CPU_3_GameOver = GamePlayManager.cpu_3_Currency * -1;
                }

                // The CPU balances are static fields on GamePlayManager and change through
                // AddCoin. The player's balance lives in the save and changes through UpdateCoin.
                GamePlayManager.cpu_2_Currency = Utilities.AddCoin(GamePlayManager.cpu_2_Currency, score_CPU_2_GameOver);
                GamePlayManager.cpu_3_Currency = Utilities.AddCoin(GamePlayManager.cpu_3_Currency, score_CPU_3_GameOver);
                Utilities.UpdateCoin(score_Player_GameOver);

                // Floors the saved balance at zero after the update.
                if (GameVariables.gameSave.Currency <= 0)
                {
                    GameVariables.gameSave.Currency = 0;
                }
                break;
            // CPU_2 winning mirrors the CPU_1 case with the seats swapped: the player, CPU_1 and
            // CPU_3 are the losers.
            case "CPU_2":
                score_Player_GameOver = player_Multiplier.CardCounts;
                score_Player_GameOver = GameOverCalculation(score_Player_GameOver, player_Multiplier, winner_Multiplier);

                score_CPU_1_GameOver = cpu_1_Multiplier.CardCounts;
                score_CPU_1_GameOver = GameOverCalculation(score_CPU_1_GameOver, cpu_1_Multiplier, winner_Multiplier);

                score_CPU_3_GameOver = cpu_3_Multiplier.CardCounts;
                score_CPU_3_GameOver = GameOverCalculation(score_CPU_3_GameOver, cpu_3_Multiplier, winner_Multiplier);

                pointGain = (int)((score_CPU_1_GameOver + score_CPU_3_GameOver));
                pointLoss = score_Player_GameOver * 3;
                cardPenalty = player_Multiplier.CardCounts * 3;

                playerScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_Player_GameOver + score_CPU_3_GameOver);
                pointLoss = score_CPU_1_GameOver * 3;
                cardPenalty = cpu_1_Multiplier.CardCounts * 3;

                CPU_1_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_Player_GameOver + score_CPU_1_GameOver);
                pointLoss = score_CPU_3_GameOver * 3;
                cardPenalty = cpu_3_Multiplier.CardCounts * 3;

                CPU_3_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                // As in the CPU_1 case, the winner's take uses the raw scores, before they are
                // replaced by nets further down.
                score_CPU_2_GameOver = score_Player_GameOver + score_CPU_1_GameOver + score_CPU_3_GameOver;
                score_CPU_2_GameOver *= currentPPC;
                score_CPU_2_GameOver = score_CPU_2_GameOver - (score_CPU_2_GameOver * 0.1f);

                GamePlayManager.cpu_2_Currency = Utilities.AddCoin(GamePlayManager.cpu_2_Currency, score_CPU_2_GameOver);

                // The player's net: gain from CPU_1 and CPU_3, minus three times its own score,
                // times the stake.
                score_Player_GameOver = playerScoreDetail.x - playerScoreDetail.y;
                score_Player_GameOver *= currentPPC;
                if (score_Player_GameOver > 0)
                {
                    for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                    {
                        if (GameVariables.gameSave.buildingList[i].name == "badge" && GameVariables.gameSave.buildingList[i].currentEffect > 0)
                        {
                            score_Player_GameOver = score_Player_GameOver + (score_Player_GameOver * (GameVariables.gameSave.buildingList[i].currentEffect / 100));
                        }
                    }
                    score_Player_GameOver = score_Player_GameOver - System.Math.Round(score_Player_GameOver * commission);

                    Manager.ReportProgress(Achievement.Wins, 1);
                    Manager.ReportProgress(Achievement.Coins, score_Player_GameOver);
                    GamePlayManager.didPlayerWin = true;
                    result = "win";
                    Manager.ReportProgress(Achievement.EXP, 1);
                }
                else if (score_Player_GameOver < 0 && score_Player_GameOver != 0 && score_Player_GameOver != 0)
                {
                    Manager.ReportProgress(Achievement.Loses, 1);
                    GamePlayManager.didPlayerWin = false;
                    result = "lose";
                    Manager.ReportProgress(Achievement.EXP, 0);
                }
                else
                {
                    GamePlayManager.didPlayerWin = false;
                    Manager.ReportProgress(Achievement.EXP, 0);
                    result = "tie";
                }

                // CPU_1 is a loser here and gets the flat 10% cut only on a positive net.
                score_CPU_1_GameOver = CPU_1_ScoreDetail.x - CPU_1_ScoreDetail.y;
                score_CPU_1_GameOver = score_CPU_1_GameOver * currentPPC;
                if (score_CPU_1_GameOver > 0)
                {
                    score_CPU_1_GameOver = score_CPU_1_GameOver - (score_CPU_1_GameOver * 0.1f);
                }

                score_CPU_3_GameOver = CPU_3_ScoreDetail.x - CPU_3_ScoreDetail.y;
                score_CPU_3_GameOver = score_CPU_3_GameOver * currentPPC;
                if (score_CPU_3_GameOver > 0)
                {
                    score_CPU_3_GameOver = score_CPU_3_GameOver - (score_CPU_3_GameOver * 0.1f);
                }

                // The same balance caps as before, now for the player, CPU_1 and CPU_3.
                if (score_Player_GameOver * -1 > GameVariables.gameSave.Currency)
                {
                    score_Player_GameOver = GameVariables.gameSave.Currency * -1;
                }
                if (score_CPU_1_GameOver * -1 > GamePlayManager.cpu_1_Currency)
                {
                    score_CPU_1_GameOver = GamePlayManager.cpu_1_Currency * -1;
                }
                if (score_CPU_3_GameOver * -1 > GamePlayManager.cpu_3_Currency)
                {
                    score_CPU_3_GameOver = GamePlayManager.cpu_3_Currency * -1;
                }

                GamePlayManager.cpu_1_Currency = Utilities.AddCoin(GamePlayManager.cpu_1_Currency, score_CPU_1_GameOver);
                GamePlayManager.cpu_3_Currency = Utilities.AddCoin(GamePlayManager.cpu_3_Currency, score_CPU_3_GameOver);
                Utilities.UpdateCoin(score_Player_GameOver);

                if (GameVariables.gameSave.Currency <= 0)
                {
                    GameVariables.gameSave.Currency = 0;
                }
                break;
            // CPU_3 winning: the player, CPU_1 and CPU_2 are the losers.
            case "CPU_3":
                score_Player_GameOver = player_Multiplier.CardCounts;
                score_Player_GameOver = GameOverCalculation(score_Player_GameOver, player_Multiplier, winner_Multiplier);

                score_CPU_1_GameOver = cpu_1_Multiplier.CardCounts;
                score_CPU_1_GameOver = GameOverCalculation(score_CPU_1_GameOver, cpu_1_Multiplier, winner_Multiplier);

                score_CPU_2_GameOver = cpu_2_Multiplier.CardCounts;
                score_CPU_2_GameOver = GameOverCalculation(score_CPU_2_GameOver, cpu_2_Multiplier, winner_Multiplier);

                pointGain = (int)((score_CPU_2_GameOver + score_CPU_1_GameOver));
                pointLoss = score_Player_GameOver * 3;
                cardPenalty = player_Multiplier.CardCounts * 3;

                playerScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_CPU_2_GameOver + score_Player_GameOver);
                pointLoss = score_CPU_1_GameOver * 3;
                cardPenalty = cpu_1_Multiplier.CardCounts * 3;

                CPU_1_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_CPU_1_GameOver + score_Player_GameOver);
                pointLoss = score_CPU_2_GameOver * 3;
                cardPenalty = cpu_2_Multiplier.CardCounts * 3;

                CPU_2_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                // The winner's take is the sum of the raw scores of the three losers, times the
                // stake, less the flat 10%.
                score_CPU_3_GameOver = score_Player_GameOver + score_CPU_1_GameOver + score_CPU_2_GameOver;
                score_CPU_3_GameOver *= currentPPC;
                score_CPU_3_GameOver = score_CPU_3_GameOver - (score_CPU_3_GameOver * 0.1f);

                GamePlayManager.cpu_3_Currency = Utilities.AddCoin(GamePlayManager.cpu_3_Currency, score_CPU_3_GameOver);

                score_Player_GameOver = playerScoreDetail.x - playerScoreDetail.y;
                score_Player_GameOver *= currentPPC;
                if (score_Player_GameOver > 0)
                {
                    for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                    {
                        if (GameVariables.gameSave.buildingList[i].name == "badge" && GameVariables.gameSave.buildingList[i].currentEffect > 0)
                        {
                            score_Player_GameOver = score_Player_GameOver + (score_Player_GameOver * (GameVariables.gameSave.buildingList[i].currentEffect / 100));
                        }
                    }
                    score_Player_GameOver = score_Player_GameOver - System.Math.Round(score_Player_GameOver * commission);

                    Manager.ReportProgress(Achievement.Wins, 1);
                    Manager.ReportProgress(Achievement.Coins, score_Player_GameOver);
                    GamePlayManager.didPlayerWin = true;
                    result = "win";
                    Manager.ReportProgress(Achievement.EXP, 1);
                }
                else if (score_Player_GameOver < 0 && score_Player_GameOver != 0 && score_Player_GameOver != 0)
                {
                    Manager.ReportProgress(Achievement.Loses, 1);
                    GamePlayManager.didPlayerWin = false;
                    result = "lose";
                    Manager.ReportProgress(Achievement.EXP, 0);
                }
                else
                {
                    GamePlayManager.didPlayerWin = false;
                    result = "tie";
                    Manager.ReportProgress(Achievement.EXP, 0);
                }

                // CPU_1 and CPU_2 settle as losers, with the 10% cut only on a positive net.
                score_CPU_1_GameOver = CPU_1_ScoreDetail.x - CPU_1_ScoreDetail.y;
                score_CPU_1_GameOver = score_CPU_1_GameOver * currentPPC;
                if (score_CPU_1_GameOver > 0)
                {
                    score_CPU_1_GameOver = score_CPU_1_GameOver - (score_CPU_1_GameOver * 0.1f);
                }

                score_CPU_2_GameOver = CPU_2_ScoreDetail.x - CPU_2_ScoreDetail.y;
                score_CPU_2_GameOver = score_CPU_2_GameOver * currentPPC;
                if (score_CPU_2_GameOver > 0)
                {
                    score_CPU_2_GameOver = score_CPU_2_GameOver - (score_CPU_2_GameOver * 0.1f);
                }

                if (score_Player_GameOver * -1 > GameVariables.gameSave.Currency)
                {
                    score_Player_GameOver = GameVariables.gameSave.Currency * -1;
                }
                if (score_CPU_1_GameOver * -1 > GamePlayManager.cpu_1_Currency)
                {
                    score_CPU_1_GameOver = GamePlayManager.cpu_1_Currency * -1;
                }
                if (score_CPU_2_GameOver * -1 > GamePlayManager.cpu_2_Currency)
                {
                    score_CPU_2_GameOver = GamePlayManager.cpu_2_Currency * -1;
                }

                GamePlayManager.cpu_1_Currency = Utilities.AddCoin(GamePlayManager.cpu_1_Currency, score_CPU_1_GameOver);
                GamePlayManager.cpu_2_Currency = Utilities.AddCoin(GamePlayManager.cpu_2_Currency, score_CPU_2_GameOver);
                Utilities.UpdateCoin(score_Player_GameOver);

                if (GameVariables.gameSave.Currency <= 0)
                {
                    GameVariables.gameSave.Currency = 0;
                }
                break;
            // In the player's own win only CPU scores exist. The player's amount is the sum of the
            // three CPU scores times the stake, taken before the CPU scores are turned into nets.
            // With CPUs at 4, 3 and 2 and a stake of 100, that is 900 before badge and commission.
            case "Player":
                score_CPU_1_GameOver = cpu_1_Multiplier.CardCounts;
                score_CPU_1_GameOver = GameOverCalculation(score_CPU_1_GameOver, cpu_1_Multiplier, winner_Multiplier);

                score_CPU_2_GameOver = cpu_2_Multiplier.CardCounts;
                score_CPU_2_GameOver = GameOverCalculation(score_CPU_2_GameOver, cpu_2_Multiplier, winner_Multiplier);

                score_CPU_3_GameOver = cpu_3_Multiplier.CardCounts;
                score_CPU_3_GameOver = GameOverCalculation(score_CPU_3_GameOver, cpu_3_Multiplier, winner_Multiplier);

                score_Player_GameOver = score_CPU_3_GameOver + score_CPU_1_GameOver + score_CPU_2_GameOver;
                score_Player_GameOver *= currentPPC;

                // Each CPU's gain is the other two CPUs' scores, exactly as the losers' gains were
                // in the CPU cases.
                pointGain = (int)((score_CPU_2_GameOver + score_CPU_3_GameOver));
                pointLoss = score_CPU_1_GameOver * 3;
                cardPenalty = cpu_1_Multiplier.CardCounts * 3;

                CPU_1_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_CPU_1_GameOver + score_CPU_3_GameOver);
                pointLoss = score_CPU_2_GameOver * 3;
                cardPenalty = cpu_2_Multiplier.CardCounts * 3;

                CPU_2_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                pointGain = (int)(score_CPU_2_GameOver + score_CPU_1_GameOver);
                pointLoss = score_CPU_3_GameOver * 3;
                cardPenalty = cpu_3_Multiplier.CardCounts * 3;

                CPU_3_ScoreDetail = new Vector3((int)pointGain, (int)pointLoss, (int)cardPenalty);

                // The CPU nets follow the same rule as before: x - y times the stake, with a 10%
                // cut only when positive.
                score_CPU_1_GameOver = CPU_1_ScoreDetail.x - CPU_1_ScoreDetail.y;
                score_CPU_1_GameOver = score_CPU_1_GameOver * currentPPC;
                if (score_CPU_1_GameOver > 0)
                {
                    score_CPU_1_GameOver = score_CPU_1_GameOver - (score_CPU_1_GameOver * 0.1f);
                }

                score_CPU_2_GameOver = CPU_2_ScoreDetail.x - CPU_2_ScoreDetail.y;
                score_CPU_2_GameOver = score_CPU_2_GameOver * currentPPC;
                if (score_CPU_2_GameOver > 0)
                {
                    score_CPU_2_GameOver = score_CPU_2_GameOver - (score_CPU_2_GameOver * 0.1f);
                }

                score_CPU_3_GameOver = CPU_3_ScoreDetail.x - CPU_3_ScoreDetail.y;
                score_CPU_3_GameOver = score_CPU_3_GameOver * currentPPC;
                if (score_CPU_3_GameOver > 0)
                {
                    score_CPU_3_GameOver = score_CPU_3_GameOver - (score_CPU_3_GameOver * 0.1f);
                }

                //玩家手牌連結
                AchievementCalculation();

                // Badge bonus and commission are applied here without the positive check used in
                // the CPU cases.
                for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                {
                    if (GameVariables.gameSave.buildingList[i].name == "badge" && GameVariables.gameSave.buildingList[i].currentEffect > 0)
                    {
                        score_Player_GameOver = score_Player_GameOver + (score_Player_GameOver * (GameVariables.gameSave.buildingList[i].currentEffect / 100));
                    }
                }
                // Continuing the example: 900 at a rate of 0.1 loses Math.Round(90) = 90, leaving
                // 810.
                score_Player_GameOver = score_Player_GameOver - System.Math.Round(score_Player_GameOver * commission);

                // Only the three CPU losses are capped in this case. The player's amount is not
                // compared with the saved balance.
                if (score_CPU_1_GameOver * -1 > GamePlayManager.cpu_1_Currency)
                {
                    score_CPU_1_GameOver = GamePlayManager.cpu_1_Currency * -1;
                }
                if (score_CPU_2_GameOver * -1 > GamePlayManager.cpu_2_Currency)
                {
                    score_CPU_2_GameOver = GamePlayManager.cpu_2_Currency * -1;
                }
                if (score_CPU_3_GameOver * -1 > GamePlayManager.cpu_3_Currency)
                {
                    score_CPU_3_GameOver = GamePlayManager.cpu_3_Currency * -1;
                }

                GamePlayManager.cpu_1_Currency = Utilities.AddCoin(GamePlayManager.cpu_1_Currency, score_CPU_1_GameOver);
                GamePlayManager.cpu_2_Currency = Utilities.AddCoin(GamePlayManager.cpu_2_Currency, score_CPU_2_GameOver);
                GamePlayManager.cpu_3_Currency = Utilities.AddCoin(GamePlayManager.cpu_3_Currency, score_CPU_3_GameOver);
                Utilities.UpdateCoin(score_Player_GameOver);

                //過關任務 贏取金額統計
                Manager.ReportProgress(Achievement.Coins, score_Player_GameOver);
                // EXP is reported with 1, and result is always win in this case.
                Manager.ReportProgress(Achievement.Wins, 1);
                GamePlayManager.didPlayerWin = true;
                result = "win";
                Manager.ReportProgress(Achievement.EXP, 1);
                break;
        }

        // A tie sends no history, result or win/lose quest report. Loss amounts are reported as
        // positive numbers by negating the net.
        switch (result)
        {
            case "win":
                //排行榜數據
                Manager.ReportHistory(true, score_Player_GameOver);
                // JalreToGamble receives the same amount as the history record.
                JalreToGamble.ReportResult("win", score_Player_GameOver);
                Manager.ReportQuest(2, 1);
                Manager.ReportQuest(4, score_Player_GameOver);
                break;
            case "lose":
                Manager.ReportHistory(false, score_Player_GameOver * -1);
                JalreToGamble.ReportResult("lose", score_Player_GameOver * -1);
                Manager.ReportQuest(3, 1);
                break;
        }

        //過關任務 紀錄牌型數量
        Manager.ReportQuest(14, gameplayManager.diamonds3);
        Manager.ReportQuest(15, gameplayManager.spades2);
        Manager.ReportQuest(16, gameplayManager.highcard2);
        Manager.ReportQuest(17, gameplayManager.pair);
        Manager.ReportQuest(18, gameplayManager.threeofakind);
        Manager.ReportQuest(8, gameplayManager.straight);
        Manager.ReportQuest(9, gameplayManager.fullhouse);

        // The hand-type counters gameplayManager gathered this round were reported above as quests
        // 14 to 18, 8 and 9. Zeroing them here starts the next round's counts fresh.
        gameplayManager.diamonds3 = 0;
        gameplayManager.spades2 = 0;
        gameplayManager.highcard2 = 0;
        gameplayManager.pair = 0;
        gameplayManager.threeofakind = 0;
        gameplayManager.straight = 0;
        gameplayManager.fullhouse = 0;

        // Saves once, after every balance and counter for the round has changed.
        Utilities.SaveGame();
    }

    public void GameOver()
    {
        // Draws the result for whichever seat won. The winner gets the banner and the commission
        // row, and each loser gets its breakdown rows from the detail vectors PreGameOver stored.
        // Only the losers' cards are laid out. Run before PreGameOver in a round, it draws the
        // previous round's vectors.
        switch (gameplayManager.currentWinner)
        {
            case "CPU_1":
                WinnerTextCheck(cpu_1_Obj, cpu_1_Transform);
                TextCheck(player_Multiplier, player_Transform, player_Line_Obj, playerScoreDetail, "Player");
                TextCheck(cpu_2_Multiplier, cpu_2_Transform, cpu_2_Obj, CPU_2_ScoreDetail, "CPU_2");
                TextCheck(cpu_3_Multiplier, cpu_3_Transform, cpu_3_Obj, CPU_3_ScoreDetail, "CPU_3");

                DeckSpawner(player_Deck_List, playerCard_Transform);
                DeckSpawner(cpu_2_Deck_List, cpu_2_Card_Transform);
                DeckSpawner(cpu_3_Deck_List, cpu_3_Card_Transform);

                // The winner's amount text turns yellow. NumberTweenCallBack sets the amount
                // colours again from their signs while NextValue tweens.
                cpu_1_Currency.color = yellowColor;
                break;
            case "CPU_2":
                WinnerTextCheck(cpu_2_Obj, cpu_2_Transform);
                TextCheck(player_Multiplier, player_Transform, player_Line_Obj, playerScoreDetail, "Player");
                TextCheck(cpu_1_Multiplier, cpu_1_Transform, cpu_1_Obj, CPU_1_ScoreDetail, "CPU_1");
                TextCheck(cpu_3_Multiplier, cpu_3_Transform, cpu_3_Obj, CPU_3_ScoreDetail, "CPU_3");

                DeckSpawner(player_Deck_List, playerCard_Transform);
                DeckSpawner(cpu_1_Deck_List, cpu_1_Card_Transform);
                DeckSpawner(cpu_3_Deck_List, cpu_3_Card_Transform);

                cpu_2_Currency.color = yellowColor;
                break;
            case "CPU_3":
                WinnerTextCheck(cpu_3_Obj, cpu_3_Transform);
                TextCheck(player_Multiplier, player_Transform, player_Line_Obj, playerScoreDetail, "Player");
                TextCheck(cpu_2_Multiplier, cpu_2_Transform, cpu_2_Obj, CPU_2_ScoreDetail, "CPU_2");
                TextCheck(cpu_1_Multiplier, cpu_1_Transform, cpu_1_Obj, CPU_1_ScoreDetail, "CPU_1");

                DeckSpawner(player_Deck_List, playerCard_Transform);
                DeckSpawner(cpu_1_Deck_List, cpu_1_Card_Transform);
                DeckSpawner(cpu_2_Deck_List, cpu_2_Card_Transform);

                cpu_3_Currency.color = yellowColor;
                break;
            case "Player":
                WinnerTextCheck(player_Line_Obj, player_Transform);
                TextCheck(cpu_1_Multiplier, cpu_1_Transform, cpu_1_Obj, CPU_1_ScoreDetail, "CPU_1");
                TextCheck(cpu_2_Multiplier, cpu_2_Transform, cpu_2_Obj, CPU_2_ScoreDetail, "CPU_2");
                TextCheck(cpu_3_Multiplier, cpu_3_Transform, cpu_3_Obj, CPU_3_ScoreDetail, "CPU_3");

                DeckSpawner(cpu_1_Deck_List, cpu_1_Card_Transform);
                DeckSpawner(cpu_2_Deck_List, cpu_2_Card_Transform);
                DeckSpawner(cpu_3_Deck_List, cpu_3_Card_Transform);

                playerCurrency.color = yellowColor;
                break;
        }
    }

    /// <summary>
    /// 設定相關贏家字體
    /// </summary>
    /// <param name="lineObj"></param>
    /// <param name="parent"></param>
    void WinnerTextCheck(GameObject lineObj, Transform parent)
    {
        // In the winner's line holder, only the child named Line_5 is shown.
        foreach (Transform tempTransform in lineObj.transform)
        {
            if (tempTransform.name == "Line_5")
            {
                tempTransform.gameObject.SetActive(true);
            }
            else
            {
                tempTransform.gameObject.SetActive(false);
            }
        }

        win_Transform.gameObject.SetActive(true);
        win_Transform.GetComponent<Animation>().Play();

        // The banner's x places it over the winning seat: -5 for the player, -1.6 for CPU_1, 1.6
        // for CPU_2 and 5 for CPU_3.
        switch (gameplayManager.currentWinner)
        {
            case "CPU_1":
                win_Transform.localPosition = new Vector3(-1.6f, 0, 0);
                break;
            case "CPU_2":
                win_Transform.localPosition = new Vector3(1.6f, 0, 0);
                break;
            case "CPU_3":
                win_Transform.localPosition = new Vector3(5f, 0, 0);
                break;
            case "Player":
                win_Transform.localPosition = new Vector3(-5, 0, 0);
                break;
        }

        parent.FindChild("End").GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);

        // Rows are visited in child order. Each row before row 6 is hidden. Row 6 becomes the
        // commission row, and the loop breaks there, so rows after it keep the state Reset left
        // them in. Row 5 is hidden and then shown again with the badge further down, which only
        // happens if it comes before row 6 in the hierarchy.
        foreach (Transform tempTransform in parent)
        {
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {
                if (tempTransform.name != "6")
                {
                    tempTransform.gameObject.SetActive(false);
                }
                else
                {
                    tempTransform.gameObject.SetActive(true);
                    tempTransform.localScale = new Vector3(1, 1, 1);

                    // A nonzero removeCommision shows 0% on the player's own win, and
                    // Initialization has set the commission to 0 for the settlement.
                    if (gameplayManager.currentWinner == "Player" && GameVariables.gameSave.removeCommision != 0)
                    {
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "Commision", GameVariables.Language);
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "-" + "0" + "%";
                    }
                    else
                    {
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "Commision", GameVariables.Language);
                        // The commission is shown to one decimal place. For example, 0.08 is shown
                        // as "-8.0%". A CPU winner pays the flat 10%.
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "-" + ((gameplayManager.currentWinner == "Player" ? commission : 0.1) * 100).ToString("N1") + "%";
                    }
                    // The commission label is smaller in EN_US, 30 against 35.
                    if (GameVariables.Language == "EN_US")
                    {
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 30;
                    }
                    else
                    {
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 35;
                    }
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = coffeeColor;
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").localScale = new Vector3(1, 1, 1);
                    break;
                }

                // Only the player's own win shows the badge row, and it shows whatever the badge's
                // effect is.
                if (gameplayManager.currentWinner == "Player" && tempTransform.name == "5")
                {
                    tempTransform.gameObject.SetActive(true);
                    tempTransform.FindChild("Icon").gameObject.SetActive(true);
                    tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-0.9f, 0, 0);
                    tempTransform.localScale = new Vector3(1, 1, 1);
                    string tempBadgeLevel = string.Empty;

                    // With no entry named badge, the row reads "LV" alone and its percentage comes
                    // from a new BuildingInfo. With several badge entries, the last one wins.
                    BuildingInfo badge = new BuildingInfo();
                    for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                    {
                        if (GameVariables.gameSave.buildingList[i].name == "badge")
                        {
                            badge = GameVariables.gameSave.buildingList[i];
                            tempBadgeLevel = badge.currentLevel.ToString("N0");
                        }
                    }
                    tempTransform.localScale = new Vector3(1, 1, 1);
                    tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = "LV" + tempBadgeLevel;
                    tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "+" + Utilities.CurrencyType(badge.currentEffect) + "%";
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = coffeeColor;
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").localScale = new Vector3(1, 1, 1);
                    tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.18f, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// 確認文字的囑咐像
    /// </summary>
    /// <param name="loser"></param>
    /// <param name="parent"></param>
    /// <param name="lineObj"></param>
    /// <param name="detail"></param>
    /// <param name="subject"></param>
    void TextCheck(LoserMultiplier loser, Transform parent, GameObject lineObj, Vector4 detail, string subject)
    {
        //前置
        foreach (Transform tempTransform in parent)
        {
            // First pass: every detail row is collapsed to zero x-scale. Rows 5 and 6 are shown
            // only in the cases checked below, and all other rows are hidden. The hidden rows
            // become the free slots that the later passes fill, in child order.
            if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
            {

                tempTransform.localScale = new Vector3(0f, 0, 1);
                //先確認牌型數量文字是否有顯示
                if (tempTransform.name == "1")
                {
                    // Row 1 is switched on only to set its label and number position, then
                    // switched off again, so it stays a free slot for the passes below.
                    tempTransform.gameObject.SetActive(true);
                    tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "CardsCount", GameVariables.Language);
                    switch (GameVariables.Language)
                    {
                        case "ZH_TW":
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2, 0, 0);
                            break;
                        case "EN_US":
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2, 0, 0);
                            break;
                    }
                    tempTransform.gameObject.SetActive(false);
                }

                if (tempTransform.name == "6")
                {
                    // detail arrives as a Vector3 widened to Vector4 with w = 0, and only x, y and
                    // z are read. The commission row appears only when this seat's net x - y is
                    // positive, because only a positive net is charged. A CPU seat shows the flat
                    // 10%. The player shows the commission rate, or 0% while removeCommision is
                    // set.
                    if (detail.x - detail.y > 0)
                    {
                        tempTransform.gameObject.SetActive(true);
                        tempTransform.localScale = new Vector3(1, 1, 1);
                        if (subject == "Player" && GameVariables.gameSave.removeCommision != 0)
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "Commision", GameVariables.Language);
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "-" + "0" + "%";
                        }
                        else
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "Commision", GameVariables.Language);
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "-" + ((subject == "Player" ? commission : 0.1) * 100).ToString("N1") + "%";
                        }
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 30;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = coffeeColor;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        tempTransform.gameObject.SetActive(false);
                    }
                }
                else if (tempTransform.name == "5")
                {
                    // The badge row appears only for the player with a positive net, which matches
                    // where PreGameOver applies the badge bonus.
                    if (detail.x - detail.y > 0)
                    {
                        if (subject == "Player")
                        {
                            tempTransform.gameObject.SetActive(true);
                            tempTransform.FindChild("Icon").gameObject.SetActive(true);
                            tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-0.9f, 0, 0);
                            tempTransform.localScale = new Vector3(1, 1, 1);
                            string tempBadgeLevel = string.Empty;

                            BuildingInfo badge = new BuildingInfo();
                            for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
                            {
                                if (GameVariables.gameSave.buildingList[i].name == "badge")
                                {
                                    badge = GameVariables.gameSave.buildingList[i];
                                    tempBadgeLevel = badge.currentLevel.ToString("N0");
                                }
                            }
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = "LV" + tempBadgeLevel;
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "+" + Utilities.CurrencyType(badge.currentEffect) + "%";
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = coffeeColor;
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localScale = new Vector3(1, 1, 1);
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.18f, 0, 0);
                        }
                        else
                        {
                            tempTransform.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        tempTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    tempTransform.gameObject.SetActive(false);
                }
            }
            else if (tempTransform.name == "End")
            {
                tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
            }
        }

        // A loser's holder shows all its lines, unlike the winner's single Line_5.
        foreach (Transform tempTransform in lineObj.transform)
        {
            tempTransform.gameObject.SetActive(true);
        }

        // Each block below fills the first hidden row it meets and then breaks, so the rows take
        // their content in this order: points gained, card penalty, X2, X3, X4. Rows 5 and 6 are
        // skipped when active. If the hidden rows run out, later items are not shown.
        if (detail.x != 0)
        {
            foreach (Transform tempTransform in parent)
            {
                if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
                {
                    if (!tempTransform.gameObject.activeSelf)
                    {
                        tempTransform.gameObject.SetActive(true);
                        // Row 1 keeps the number position set in the first pass. Other rows get
                        // fixed label and number offsets.
                        if (tempTransform.name != "1")
                        {
                            tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-1.1f, 0, 0);
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);
                        }
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "GameOver_Point", GameVariables.Language);
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;

                        // detail.x is the points gained before the stake, written as a whole
                        // number because PreGameOver stored it through an int cast.
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "+ " + detail.x;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = greenColor;

                        if (tempTransform.FindChild("Icon") != null)
                        {
                            tempTransform.FindChild("Icon").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
                else if (tempTransform.name == "End")
                {
                    tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
                }
            }
        }

        // z is the raw card count times 3, so it differs from the real loss y whenever a
        // multiplier applies. 9 cards with HasMoreThan8 show "- 27" here and X2 below, while y is
        // 54.
        if (detail.z != 0)//扣牌張數(扣點)
        {
            foreach (Transform tempTransform in parent)
            {
                if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
                {
                    if (!tempTransform.gameObject.activeSelf)
                    {
                        tempTransform.gameObject.SetActive(true);
                        if (tempTransform.name != "1")
                        {
                            tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-1.1f, 0, 0);
                            tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);
                        }
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = Utilities.TextString("Others", "GameOver_Penalty", GameVariables.Language);
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;

                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "- " + detail.z;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = redColor;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);

                        if (tempTransform.FindChild("Icon") != null)
                        {
                            tempTransform.FindChild("Icon").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
                else if (tempTransform.name == "End")
                {
                    tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
                }

            }
        }

        // The MT8, MT11 and MT13 texts are built even when their rows stay hidden. Their [cards]
        // placeholder takes the loser's card count.
        MultiplierText m_8 = new MultiplierText("MT8", GameVariables.Language);//扣牌張數*2(扣點)
        // This uses the same above-1 test as GameOverCalculation, so the factor rows shown match
        // the factors applied.
        if (loser.HasMoreThan8 > 1)
        {
            foreach (Transform tempTransform in parent)
            {
                if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
                {
                    if (!tempTransform.gameObject.activeSelf)
                    {
                        tempTransform.gameObject.SetActive(true);
                        tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-1.1f, 0, 0);
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = m_8.Text;
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text.Replace("[cards]", loser.CardCounts.ToString());
                        // For X2, ZH_TW text uses size 35. For X3 and X4 it uses 30. EN_US uses 25
                        // for all three.
                        if (GameVariables.Language == "EN_US")
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;
                        }
                        else
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 35;
                        }
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "X2";
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = redColor;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);

                        if (tempTransform.FindChild("Icon") != null)
                        {
                            tempTransform.FindChild("Icon").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
                else if (tempTransform.name == "End")
                {
                    tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
                }
            }
        }

        MultiplierText m_11 = new MultiplierText("MT11", GameVariables.Language);//扣牌張數*3(扣點)
        if (loser.HasMoreThan11 > 1)
        {
            foreach (Transform tempTransform in parent)
            {
                if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
                {
                    if (!tempTransform.gameObject.activeSelf)
                    {
                        tempTransform.gameObject.SetActive(true);
                        tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-1.1f, 0, 0);
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = m_11.Text;
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text.Replace("[cards]", loser.CardCounts.ToString());
                        if (GameVariables.Language == "EN_US")
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;
                        }
                        else
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 30;
                        }
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "X3";
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = redColor;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);

                        if (tempTransform.FindChild("Icon") != null)
                        {
                            tempTransform.FindChild("Icon").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
                else if (tempTransform.name == "End")
                {
                    tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
                }
            }
        }

        MultiplierText m_13 = new MultiplierText("MT13", GameVariables.Language);//扣牌張數*4(扣點)
        if (loser.HasMoreThan13 > 1)
        {
            foreach (Transform tempTransform in parent)
            {
                if (tempTransform.name != "Line" && tempTransform.name != "Name" && tempTransform.name != "Frame" && tempTransform.name != "End" && tempTransform.name != "Card")
                {
                    if (!tempTransform.gameObject.activeSelf)
                    {
                        tempTransform.gameObject.SetActive(true);
                        tempTransform.FindChild(tempTransform.name).localPosition = new Vector3(-1.1f, 0, 0);
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = m_13.Text;
                        tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text = tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().text.Replace("[cards]", loser.CardCounts.ToString());
                        if (GameVariables.Language == "EN_US")
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 25;
                        }
                        else
                        {
                            tempTransform.FindChild(tempTransform.name).GetComponent<TextMesh>().fontSize = 30;
                        }
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().text = "X4";
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").GetComponent<TextMesh>().color = redColor;
                        tempTransform.FindChild(tempTransform.name).FindChild("Number").localPosition = new Vector3(2.38f, 0, 0);

                        if (tempTransform.FindChild("Icon") != null)
                        {
                            tempTransform.FindChild("Icon").gameObject.SetActive(false);
                        }
                        break;
                    }
                }
                else if (tempTransform.name == "End")
                {
                    tempTransform.GetComponent<TextMesh>().text = Utilities.TextString("Others", "End", GameVariables.Language);
                }
            }
        }

        // The slide-in clip plays last, after every row is set. Reset plays the matching out clip.
        parent.GetComponent<Animation>().Play("GameOver_Loser_In");
    }

    /// <summary>
    /// 計算出牌區卡牌的顯示位置
    /// </summary>
    /// <param name="deckList"></param>
    /// <param name="parent"></param>
    void DeckSpawner(System.Collections.Generic.List<Vector3> deckList, Transform parent)
    {
        // Sorting orders start at 58. Each card's body gets order + 2, its parts get order + 3,
        // and order rises by 2 per card. So card 1 uses 60 and 61, card 2 uses 62 and 63, and each
        // card draws over the one before it.
        int order = 58;

        float cardX = 0;
        int tempNum = 0;

        // Fixed at 2. Together with 4, it marks the y values that take the b_ number sprites.
        tempNum = 2;

        // Cards sit 0.15 apart, so the row spans 0.15 × (count - 1), and shifting the parent left
        // by half of that centres it. For 5 cards the parent moves to -0.3 and the cards sit at 0
        // to 0.6, so they span -0.3 to 0.3 around the seat. An empty list spawns nothing but still
        // shifts the parent right by 0.075.
        parent.localPosition = new Vector3((0.075f * ((deckList.Count - 1))) * -1, -.25f, 0);
        // Cards are drawn on the GamePlay sorting layer. Reset sets them back to Default before
        // despawning.
        string tempLayerName = "GamePlay";
        for (int i = 0; i < deckList.Count; i++)
        {
            Transform card = PoolManager.Pools["CardSpawner"].Spawn("Card", parent);
            ChangeLayerName(card, tempLayerName);
            card.localScale = new Vector3(.2f, .2f, 1);
            card.localPosition = new Vector3(cardX, 1.94f, 0);
            // Collider, tag and back sprite are set again for every spawn, because pooled
            // instances come back with whatever state they had before.
            card.FindChild("Card").GetComponent<BoxCollider>().enabled = false;
            card.FindChild("Card").tag = "Card";
            card.FindChild("Card").GetComponent<tk2dSprite>().SetSprite("card");
            card.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = order + 2;

            int order_card = order + 3;
            order += 2;

            foreach (Transform cardPart in card.FindChild("Card"))
            {
                switch (cardPart.name)
                {
                    case "Number":
                        string numberPrefix = string.Empty;
                        // A y equal to tempNum (2) or 4 picks the b_ number sprites, and any other
                        // y picks the r_ ones. The sprite name then ends with x, for example
                        // "b_9".
                        if (deckList[i].y == tempNum || deckList[i].y == 4)
                        {
                            numberPrefix = "b_";
                        }
                        else
                        {
                            numberPrefix = "r_";
                        }
                        cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite(numberPrefix + deckList[i].x);
                        cardPart.gameObject.GetComponent<tk2dSprite>().SortingOrder = order_card;
                        break;
                    case "Suit":
                        // An x of 9, 10 or 11 uses the suit sprite with an s suffix, such as
                        // suit_1s, and also shows face art below. Every other x uses the plain
                        // suit sprite.
                        switch (deckList[i].x.ToString())
                        {
                            case "9":
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("suit_" + deckList[i].y + "s");
                                break;
                            case "10":
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("suit_" + deckList[i].y + "s");
                                break;
                            case "11":
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("suit_" + deckList[i].y + "s");
                                break;
                            default:
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("suit_" + deckList[i].y);
                                break;
                        }

                        cardPart.gameObject.GetComponent<tk2dSprite>().SortingOrder = order_card;
                        break;
                    default:
                        // Any other child of the card is face art. It is shown with j, q or k for
                        // an x of 9, 10 or 11, and hidden otherwise.
                        switch (deckList[i].x.ToString())
                        {
                            case "9":
                                cardPart.gameObject.SetActive(true);
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("j");
                                break;
                            case "10":
                                cardPart.gameObject.SetActive(true);
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("q");
                                break;
                            case "11":
                                cardPart.gameObject.SetActive(true);
                                cardPart.gameObject.GetComponent<tk2dSprite>().SetSprite("k");
                                break;
                            default:
                                cardPart.gameObject.SetActive(false);
                                break;
                        }
                        cardPart.gameObject.GetComponent<tk2dSprite>().SortingOrder = order_card;
                        break;
                }
            }

            // The next card goes 0.15 to the right, which matches the centring offset above.
            cardX = cardX + 0.15f;
        }
    }

    public void NextValue()
    {
        // Runs all eight tweens together for 0.5 seconds. Mode 1 tweens each balance text from the
        // balance captured in PreGameOver to the settled balance. Mode 2 tweens each amount text
        // from 0 to the seat's settled change. The end values are read when this is called, so it
        // shows this round only after PreGameOver.
        gameObject.RunAction(CCSpawn.Create(CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_1_Currency_Text, cpu_1_Currency, "1" }, tempCPU_1_InGameCurrency, GamePlayManager.cpu_1_Currency),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_2_Currency_Text, cpu_2_Currency, "1" }, tempCPU_2_InGameCurrency, GamePlayManager.cpu_2_Currency),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_3_Currency_Text, cpu_3_Currency, "1" }, tempCPU_3_InGameCurrency, GamePlayManager.cpu_3_Currency),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { playerInGameCurrency, playerCurrency, "1" }, tempPlayerInGameCurrency, GameVariables.gameSave.Currency),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_1_Currency_Text, cpu_1_Currency, "2" }, this.tempCPU_1_Currency, this.score_CPU_1_GameOver),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_2_Currency_Text, cpu_2_Currency, "2" }, this.tempCPU_2_Currency, this.score_CPU_2_GameOver),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { gameplayManager.cpu_3_Currency_Text, cpu_3_Currency, "2" }, this.tempCPU_3_Currency, this.score_CPU_3_GameOver),
                                                        CCActionTween.Create(0.5f, gameObject, "NumberTweenCallBack", new object[3] { playerInGameCurrency, playerCurrency, "2" }, this.tempPlayerCurrency, this.score_Player_GameOver)));
    }

    void NumberTweenCallBack(params object[] parameter)
    {
        // The callback reads the tweened value as its first argument. The second is the object
        // array given to CCActionTween: balance text, amount text, then mode.
        double number = (System.Double)parameter[0];
        object[] tweenTargets = (object[])parameter[1];

        TextMesh balanceText = (TextMesh)tweenTargets[0];
        TextMesh amountText = (TextMesh)tweenTargets[1];
        string mode = (string)tweenTargets[2];

        switch (mode)
        {
            case "1"://更新遊戲內幣值
                balanceText.text = Utilities.CurrencyType(number);
                break;
            case "2"://額外獎勵金額
                amountText.text = Utilities.CurrencyType(number);
                // Zero counts as a gain and shows "+" in yellow. A negative amount gets "-" and
                // red.
                if (number >= 0)
                {
                    amountText.text = "+" + amountText.text;
                    amountText.color = yellowColor;
                }
                else
                {
                    amountText.text = "-" + amountText.text;
                    amountText.color = redColor;
                }
                break;
        }
    }

    /// <summary>
    /// 顯示遊戲跳出對話
    /// </summary>
    public void CheckInGameAlert()
    {
        // Only the first message is shown, even when several come back. A null or empty result
        // shows no popup.
        string[] tempMessage = JalreTo.GetInGameAlertMessage();

        if (tempMessage != null && tempMessage.Length > 0)
        {
            gem_Obj.SetActive(true);

            int resolveLineLength = 0;

            // Line width in characters per language. Any other language leaves 0.
            switch (GameVariables.Language)
            {
                case "EN_US":
                    resolveLineLength = 40;
                    break;
                case "ZH_TW":
                    resolveLineLength = 20;
                    break;
            }

            tempMessage[0] = ResolveTextSize(tempMessage[0], resolveLineLength);

            gem_Obj.transform.FindChild("Text").GetComponent<TextMesh>().text = tempMessage[0];
            gem_Anim.Play("Gem_In");
        }
    }

    private string ResolveTextSize(string input, int lineLength)
    {
        //Split our entire string into an array of words

        string[] wordArray = new string[0];

        // Only ZH_TW and EN_US produce units. Any other language leaves the array empty, and the
        // method returns an empty string.
        switch (GameVariables.Language)
        {
            case "ZH_TW":
                // ZH_TW text is split into single characters, each its own unit, and lines are
                // joined without a separator.
                wordArray = new string[input.Length];
                for (int i = 0; i < input.Length; i++)
                {
                    wordArray[i] = System.Convert.ToString(input[i]);
                }
                break;
            case "EN_US":
                wordArray = input.Split(' ');
                break;
        }


        // Next we create our return string
        string returnString = string.Empty;
        // This is where we make a temporary string that will hold each
        // line temporarily as we build them up.
        string currentLine = string.Empty;

        // Go through each word in our array.
        foreach (string word in wordArray)
        {
            // We create a new string that is a combination of
            // what we currently have in our temporary line string
            // and the current word from the array. Separated by a space.

            string candidateLine = string.Empty;

            switch (GameVariables.Language)
            {
                case "ZH_TW":
                    candidateLine = currentLine + string.Empty + word;
                    break;
                case "EN_US":
                    // For EN_US the first word gets a leading space because currentLine starts
                    // empty. That space is trimmed at the end.
                    candidateLine = currentLine + " " + word;
                    break;
            }
            // If this new string is longer than our line length
            // then we need to add our line to the return string.
            if (candidateLine.Length > lineLength)
            {
                // To our return string we add our temporary string
                // that is holding the line. As well as a new line character.
                returnString = returnString + currentLine + "\n";
                // Clear our the line by setting it equal to the next word.
                currentLine = word;
            }
            else // Else we haven't gotten a full line. So keep building on it.
            {
                // Example for "aa bb cc" with a width of 5: " aa" fits. " aa bb" is 6, so " aa\n"
                // is flushed and bb starts a new line. "bb cc" is exactly 5 and fits, giving "
                // aa\nbb cc", which becomes "aa\nbb cc" after trimming. A word wider than the line
                // is kept whole on its own line.
                currentLine = candidateLine;
            }
        }

        // This will add any remaning words that didn't get added in our
        // foreach loop.
        //We use the += so we keep the newlines we built in earlier.
        returnString += currentLine;

        // Only a single leading space is removed. If the first word alone is wider than the line,
        // the result starts with a newline instead.
        if (returnString.StartsWith(" "))
        {
            return returnString.Substring(1, returnString.Length - 1);
        }

        return returnString;
    }

    /// <summary>
    /// Equal values give "-", so only a strictly positive difference is signed "+".
    /// </summary>
    string SignValue(float x, float y)
    {
        if (x - y > 0)
        {
            return "+";
        }
        else
        {
            return "-";
        }
    }

    /// <summary>
    /// Returns 1 and colours the text yellow for a positive x - y. Otherwise, zero included, it
    /// returns -1 and colours the text red.
    /// </summary>
    long Conversion(TextMesh text, float x, float y)
    {
        text.color = yellowColor;
        if (x - y > 0)
        {
            text.color = yellowColor;
            return 1;
        }
        else
        {
            text.color = redColor;
            return -1;
        }
    }

    void ChangeLayerName(Transform root, string name)
    {
        // Walks the whole hierarchy under root, depth first, and sets the sorting layer on every
        // MeshRenderer. Objects without one are passed over, but their children are still visited.
        if (root.GetComponent<MeshRenderer>() != null)
        {
            root.GetComponent<MeshRenderer>().sortingLayerName = name;
        }
        foreach (Transform child in root)
        {
            if (child.GetComponent<MeshRenderer>() != null)
            {
                child.GetComponent<MeshRenderer>().sortingLayerName = name;
            }
            ChangeLayerName(child, name);
        }
    }
}
