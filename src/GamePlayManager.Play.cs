using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

/// <summary>
/// The play engine: the turn loop (PlayCards), the player's input (TouchDetection), hand
/// evaluation, the CPU seats, the table display and the hand-off to GameOver.
///
/// Rules kept everywhere in this file:
/// - A card's strength is its rank first, then its suit: (x - 1) * 4 + y, so the 3 of diamonds is
///   1 and the 2 of spades 52.
/// - Plays are a single, a pair, three of a kind, or five cards: straight < flush < full house <
///   four of a kind with one < straight flush. A play has to hold as many cards as the table and
///   beat it; five-card hands of a higher type beat lower ones. There are no bombs.
/// - Straights are five consecutive ranks in Big Two order (3 ... 2, no wrap), ranked by their
///   highest card. Flushes compare their ranks from the top down, then the suit. Full houses and
///   four of a kind compare the rank of the three or four.
/// - The first lead of a round (table x = 0) has to hold the 3 of diamonds. A leader can't pass.
/// - Passing does not lock a seat out of the trick. When the three other seats pass in a row, the
///   seat that owns the table leads freely (table x = 100).
/// - A Dragon (all 13 ranks) may be played at any turn and ends the round at once.
/// - The last-card markers (lastOne_*) only show that a seat has one card left.
/// </summary>
public partial class GamePlayManager : MonoBehaviour
{
    // Hand types kept in x of the Vector4 summaries. The summary is (type, card count, key,
    // strength): key decides between two hands of the same type, strength sorts candidates.
    const int HAND_NONE = -1;
    const int HAND_SINGLE = 1;
    const int HAND_PAIR = 2;
    const int HAND_TOAK = 3;
    const int HAND_STRAIGHT = 5;
    const int HAND_FLUSH = 6;
    const int HAND_FULLHOUSE = 7;
    const int HAND_FOAK = 8;
    const int HAND_SF = 9;
    const int HAND_DRAGON = 13;
    // The two table states DrawCards sets: the opening lead and a free lead.
    const int TABLE_OPENING = 0;
    const int TABLE_FREE = 100;

    // How far a selected card is raised out of the hand.
    const float SELECT_RAISE = 0.5f;
    // Seconds the finished table stays up before the result screen opens.
    const float WIN_DELAY = 2f;

    /// <summary>
    /// A candidate play: its cards with their summary and flush values.
    /// </summary>
    class HandInfo
    {
        public List<Vector3> cards;
        public Vector4 summary;
        public List<float> flush = new List<float>();
    }

    #region Turn loop
    /// <summary>
    /// Runs every frame while GamePlay.IsPlaying. Nothing happens before the deal is over. The
    /// seat in handOrder acts: the player through the buttons, a CPU once playTimer reaches
    /// gameSpeed. After a round ends it waits winDelayCounter out and hands over to GameOver.
    /// </summary>
    public void PlayCards()
    {
        if (!hasFinishedDrawing)
        {
            return;
        }

        if (isFinished)
        {
            winDelayCounter += Time.deltaTime;
            if (winDelayCounter >= WIN_DELAY && !(gameOverManager.anim_GameOver != null && gameOverManager.isPlaying()))
            {
                GameOverHandOff();
            }
            return;
        }

        // The first frame of a round clears the markers the last round left up.
        if (string.IsNullOrEmpty(currentPlayer))
        {
            RoundStart();
        }

        // A new turn is set up once, on the first frame that sees it.
        if (currentPlayer != SeatName(handOrder))
        {
            BeginTurn(handOrder);
        }

        // The player's turn waits for the buttons; a CPU waits while a pop-up (the leave prompt of
        // the back key) is open.
        if (handOrder == HandOrder.South || IsPopUpOpen())
        {
            return;
        }

        playTimer += Time.deltaTime;
        if (playTimer < gameSpeed)
        {
            return;
        }
        playTimer = 0;

        CPUTurn(handOrder);
    }

    /// <summary>
    /// Hides the Pass, Clear, finished and YouWin markers. DrawCards only sweeps the holders that
    /// still hold cards, so markers on the other holders would stay up.
    /// </summary>
    void RoundStart()
    {
        foreach (HandOrder seat in Seats)
        {
            foreach (Transform child in SeatTable(seat))
            {
                if (child.name == "Pass" || child.name == "Clear" || child.name == "YouWin")
                {
                    child.gameObject.SetActive(false);
                }
            }
            SeatCleared(seat).gameObject.SetActive(false);
        }
        dragonCards_Transform.FindChild("YouWin").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows whose turn it is. On the player's turn the middle buttons scale in, the tips are
    /// listed and the buttons take their look; "noCards_" shows when nothing beats the table.
    /// </summary>
    void BeginTurn(HandOrder seat)
    {
        currentPlayer = SeatName(seat);
        playTimer = 0;
        ShowTurn(seat);

        if (seat == HandOrder.South)
        {
            smart_Counter = "0";
            smart_Index = 0;
            tipTransform_List = ToTransforms(LegalHands(own_Deck_List, currentTableHands, currentTableFlush));
            isNoHand = tipTransform_List.Count == 0;
            noHand_Transform.FindChild("noCards_").localScale = isNoHand ? Vector3.one : new Vector3(0, 0, 1);
            HandsCheck(own_Deck_List, currentSelections);
        }
        else
        {
            isNoHand = false;
            noHand_Transform.FindChild("noCards_").localScale = new Vector3(0, 0, 1);
            ButtonReset(0);
        }
    }

    /// <summary>
    /// The arrow of the seat whose turn it is, and the middle buttons on the player's turn.
    /// HandOrder.Null hides them all.
    /// </summary>
    void ShowTurn(HandOrder seat)
    {
        foreach (HandOrder s in Seats)
        {
            SeatArrow(s).gameObject.SetActive(s == seat);
        }
        foreach (Transform a in middleButtonsAnim.transform)
        {
            a.localScale = seat == HandOrder.South ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// True when the table is empty: the opening lead or a free lead. The leader can't pass.
    /// </summary>
    static bool IsLeading(Vector4 table)
    {
        return table.x == TABLE_OPENING || table.x == TABLE_FREE;
    }

    bool IsPlayerTurn()
    {
        return hasFinishedDrawing && !isFinished && handOrder == HandOrder.South && currentPlayer == SeatName(HandOrder.South);
    }

    /// <summary>
    /// Puts cards on the table for a seat. The cards become the table hand, and the seat owns the
    /// table until someone beats it. An empty hand ends the round.
    /// </summary>
    void PlayHand(HandOrder seat, List<Vector3> cards)
    {
        List<Vector3> deck = SeatDeck(seat);
        List<Transform> deckTransforms = SeatTransforms(seat);

        // The seat's last play leaves the table and its Pass marker goes off.
        ClearSeatTable(seat);

        cards = new List<Vector3>(cards);
        cards.Sort(CompareCards);
        List<Transform> played = new List<Transform>();
        for (int i = 0; i < cards.Count; i++)
        {
            int index = IndexOfCard(deck, cards[i]);
            played.Add(deckTransforms[index]);
            deck.RemoveAt(index);
            deckTransforms.RemoveAt(index);
        }

        currentHands = EvaluateHand(cards, currentFlush);
        currentTableHands = currentHands;
        currentTableFlush = new List<float>(currentFlush);
        currentUpperHandOrder = seat;
        resetCounter = 0;
        lastHands_List = new List<Vector3>(cards);

        LayOnTable(seat, played, cards);

        if (seat == HandOrder.South)
        {
            currentSelections = new List<Vector3>();
            currentTransforms = new List<Transform>();
            smart_Counter = "0";
            smart_Index = 0;

            // Quest counters: single 2s, pairs, three of a kinds, straights and full houses the player puts down.
            if (currentHands.x == HAND_SINGLE && cards[0].x == 13)
            {
                highcard2++;
            }
            if (currentHands.x == HAND_PAIR)
            {
                pair++;
            }
            if (currentHands.x == HAND_TOAK)
            {
                threeofakind++;
            }
            if (currentHands.x == HAND_STRAIGHT)
            {
                straight++;
            }
            if (currentHands.x == HAND_FULLHOUSE)
            {
                fullhouse++;
            }

            ArrangePlayerCards();
            HandsCheck(own_Deck_List, currentSelections);
        }
        else
        {
            SeatCount(seat).text = deck.Count.ToString();
        }

        SeatLastOne(seat).SetActive(deck.Count == 1);

        if (deck.Count == 0)
        {
            RoundEnd(seat);
        }
        else
        {
            handOrder = NextSeat(seat);
        }
    }

    /// <summary>
    /// A seat passes. After three passes in a row the table is cleared and its owner leads.
    /// </summary>
    void PassTurn(HandOrder seat)
    {
        ClearSeatTable(seat);
        SeatTable(seat).FindChild("Pass").gameObject.SetActive(true);
        resetCounter++;

        if (resetCounter >= 3)
        {
            NewTrick();
            handOrder = currentUpperHandOrder;
        }
        else
        {
            handOrder = NextSeat(seat);
        }
    }

    /// <summary>
    /// Clears every seat's table cards and Pass marker and opens a free lead.
    /// </summary>
    void NewTrick()
    {
        foreach (HandOrder seat in Seats)
        {
            ClearSeatTable(seat);
        }
        currentTableHands = new Vector4(TABLE_FREE, 0, 0, 0);
        currentTableFlush = new List<float>();
        resetCounter = 0;
    }
    #endregion

    #region Round end
    /// <summary>
    /// A seat has emptied its hand. The table shows who cleared; PlayCards waits
    /// winDelayCounter out and then calls GameOverHandOff.
    /// </summary>
    void RoundEnd(HandOrder winner)
    {
        isFinished = true;
        currentPlayer = string.Empty;
        currentWinner = SeatName(winner);
        lastWinner = currentWinner;
        winDelayCounter = 0;
        canPlayHands = false;
        isNoHand = false;

        ShowTurn(HandOrder.Null);
        noHand_Transform.FindChild("noCards_").localScale = new Vector3(0, 0, 1);
        ButtonReset(0);

        SeatTable(winner).FindChild("Clear").gameObject.SetActive(true);
        SeatCleared(winner).gameObject.SetActive(true);
        SeatLastOne(winner).SetActive(false);

        if (lastHands_List.Count == 13)
        {
            dragonCards_Transform.FindChild("YouWin").gameObject.SetActive(true);
        }
        else if (winner == HandOrder.South)
        {
            playerTableTransforms.FindChild("YouWin").gameObject.SetActive(true);
        }

        mask_Obj.SetActive(true);
    }

    /// <summary>
    /// Fills what GameOverManager reads (multipliers and the cards left), opens the result screen
    /// over the table and settles the round with PreGameOver: the screen's Initialization sets the
    /// commission that PreGameOver takes. Input stops first, so the cards under the result screen
    /// can't be played.
    /// </summary>
    void GameOverHandOff()
    {
        hasFinishedDrawing = false;
        GamePlay.IsPlaying = false;

        GameOverManager.player_Multiplier = MakeLoserMultiplier(own_Deck_List.Count);
        GameOverManager.cpu_1_Multiplier = MakeLoserMultiplier(cpu_1_Deck_List.Count);
        GameOverManager.cpu_2_Multiplier = MakeLoserMultiplier(cpu_2_Deck_List.Count);
        GameOverManager.cpu_3_Multiplier = MakeLoserMultiplier(cpu_3_Deck_List.Count);
        GameOverManager.winner_Multiplier = MakeWinnerMultiplier(lastHands_List);

        GameOverManager.player_Deck_List = new List<Vector3>(own_Deck_List);
        GameOverManager.cpu_1_Deck_List = new List<Vector3>(cpu_1_Deck_List);
        GameOverManager.cpu_2_Deck_List = new List<Vector3>(cpu_2_Deck_List);
        GameOverManager.cpu_3_Deck_List = new List<Vector3>(cpu_3_Deck_List);

        GameOver.Self_Obj.SendMessage("Initialization");
        gameOverManager.PreGameOver();
    }

    /// <summary>
    /// A loser's flags hold their factor when on and 1 when off: at least 8 cards left doubles,
    /// 11 triples and 13 quadruples the score, stacked.
    /// </summary>
    static LoserMultiplier MakeLoserMultiplier(int cardsLeft)
    {
        LoserMultiplier multiplier = new LoserMultiplier();
        multiplier.CardCounts = cardsLeft;
        multiplier.HasMoreThan8 = cardsLeft >= 8 ? 2 : 1;
        multiplier.HasMoreThan11 = cardsLeft >= 11 ? 3 : 1;
        multiplier.HasMoreThan13 = cardsLeft >= 13 ? 4 : 1;
        return multiplier;
    }

    /// <summary>
    /// Flags (2 on, 1 off) for the hand the winner went out with.
    /// </summary>
    static WinnerMultiplier MakeWinnerMultiplier(List<Vector3> lastHand)
    {
        WinnerMultiplier multiplier = new WinnerMultiplier();
        List<float> flush = new List<float>();
        Vector4 summary = EvaluateHand(lastHand, flush);
        multiplier.LastIsTwo = (summary.x >= HAND_SINGLE && summary.x <= HAND_TOAK && HasTwo(lastHand)) ? 2 : 1;
        multiplier.LastIsStraight = summary.x == HAND_STRAIGHT ? 2 : 1;
        multiplier.LastIsFullHouse = summary.x == HAND_FULLHOUSE ? 2 : 1;
        multiplier.LastIsFoak = summary.x == HAND_FOAK ? 2 : 1;
        multiplier.LastIsSF = summary.x == HAND_SF ? 2 : 1;
        return multiplier;
    }

    /// <summary>
    /// Stops play and clears the table when leaving for the menu: every card goes back to the
    /// pool, the markers and the bet badge are hidden. A deal still running on GamePlay is
    /// stopped, or it would start play again in the menu.
    /// </summary>
    public void Deactivate()
    {
        if (!hasFinishedDrawing && deck_List != null && deck_List.Count > 0 && GamePlay.Self_Obj != null)
        {
            GamePlay gamePlay = GamePlay.Self_Obj.GetComponent<GamePlay>();
            if (gamePlay != null)
            {
                gamePlay.StopAllCoroutines();
            }
        }

        hasFinishedDrawing = false;
        isFinished = false;
        isNoHand = false;
        canPlayHands = false;
        currentPlayer = string.Empty;

        foreach (HandOrder seat in Seats)
        {
            ClearSeatTable(seat);
            HideChildren(SeatTable(seat));
        }
        DespawnCards(dragonCards_Transform);
        HideChildren(dragonCards_Transform);
        DespawnCards(playerCards_Transform);
        DespawnList(cpu_1_DeckTransform_List);
        DespawnList(cpu_2_DeckTransform_List);
        DespawnList(cpu_3_DeckTransform_List);

        own_Deck_List = new List<Vector3>();
        cpu_1_Deck_List = new List<Vector3>();
        cpu_2_Deck_List = new List<Vector3>();
        cpu_3_Deck_List = new List<Vector3>();
        own_DeckTransform_List = new List<Transform>();
        cpu_1_DeckTransform_List = new List<Transform>();
        cpu_2_DeckTransform_List = new List<Transform>();
        cpu_3_DeckTransform_List = new List<Transform>();
        currentSelections = new List<Vector3>();
        currentTransforms = new List<Transform>();
        smartTransform_List = new List<List<Transform>>();
        tipTransform_List = new List<List<Transform>>();

        bet_Transform.FindChild("ZH_TW").localScale = Vector3.zero;
        bet_Transform.FindChild("EN_US").localScale = Vector3.zero;
        bet_Transform.gameObject.SetActive(false);
        mask_Obj.SetActive(false);
        lastOne_Player.SetActive(false);
        lastOne_Cpu_1.SetActive(false);
        lastOne_Cpu_2.SetActive(false);
        lastOne_Cpu_3.SetActive(false);
        upper_Player.gameObject.SetActive(false);
        upper_CPU_1.gameObject.SetActive(false);
        upper_CPU_2.gameObject.SetActive(false);
        upper_CPU_3.gameObject.SetActive(false);
        ShowTurn(HandOrder.Null);
        noHand_Transform.FindChild("noCards_").localScale = new Vector3(0, 0, 1);
        ButtonReset(0);
    }

    static void HideChildren(Transform holder)
    {
        foreach (Transform child in holder)
        {
            child.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Player input
    /// <summary>
    /// The player's touches: a tap on a card in the hand selects or drops it (sliding the finger
    /// over more cards toggles them too); a tap on a button runs it. Buttons are found by the
    /// collider hit, the card colliders sit on each card's "Card" child.
    /// </summary>
    public void TouchDetection()
    {
        if (!hasFinishedDrawing || isFinished || Input.touchCount <= 0 || IsPopUpOpen())
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            currentTouchSelection = null;
            tempTouchSelection = null;
            return;
        }
        if (touch.phase != TouchPhase.Began && touch.phase != TouchPhase.Moved)
        {
            return;
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        if (!Physics.Raycast(ray, out hit, 1000f))
        {
            return;
        }
        Transform target = hit.transform;

        Transform card = target.parent;
        if (card != null && own_DeckTransform_List.Contains(card))
        {
            if (touch.phase == TouchPhase.Began)
            {
                currentTouchSelection = card;
                tempTouchSelection = card;
                ToggleCard(card);
            }
            else if (currentTouchSelection != null && card != tempTouchSelection)
            {
                tempTouchSelection = card;
                ToggleCard(card);
            }
            return;
        }

        if (touch.phase != TouchPhase.Began)
        {
            return;
        }

        if (IsPartOf(target, btn_Play_Sprite))
        {
            PlayButton();
        }
        else if (IsPartOf(target, btn_Pass_Sprite))
        {
            PassButton();
        }
        else if (IsPartOf(target, btn_Reset_Sprite))
        {
            ResetButton();
        }
        else if (IsPartOf(target, btn_Tip_Sprite))
        {
            TipButton();
        }
        else if (IsPartOf(target, btn_Pair_Transform))
        {
            SmartButton("Pair");
        }
        else if (IsPartOf(target, btn_Toak_Transform))
        {
            SmartButton("Toak");
        }
        else if (IsPartOf(target, btn_Straight_Transform))
        {
            SmartButton("Straight");
        }
        else if (IsPartOf(target, btn_Flush_Transform))
        {
            SmartButton("Flush");
        }
        else if (IsPartOf(target, btn_FullHouse_Transform))
        {
            SmartButton("FullHouse");
        }
        else if (IsPartOf(target, btn_Foak_Transform))
        {
            SmartButton("Foak");
        }
        else if (IsPartOf(target, btn_SF_Transform))
        {
            SmartButton("SF");
        }
        else if (IsPartOf(target, btn_Dragon_Transform))
        {
            SmartButton("Dragon");
        }
        else if (target.name == "btn_Setting")
        {
            SettingButton();
        }
        else if (target.name == "btn_Hide" || IsPartOf(target, hideText.transform))
        {
            HideBarButton();
        }
    }

    static bool IsPopUpOpen()
    {
        return PopUp.PopUp_Obj != null && PopUp.PopUp_Obj.activeSelf;
    }

    static bool IsPartOf(Transform hit, Transform button)
    {
        if (button == null)
        {
            return false;
        }
        for (Transform t = hit; t != null; t = t.parent)
        {
            if (t == button)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Play the selection. A play that is not legal is refused and the selection stays.
    /// </summary>
    void PlayButton()
    {
        if (!IsPlayerTurn())
        {
            return;
        }
        currentHands = EvaluateHand(currentSelections, currentFlush);
        canPlayHands = BeatsTable(currentHands, currentFlush, currentSelections, currentTableHands, currentTableFlush);
        if (!canPlayHands)
        {
            ButtonReset(1);
            return;
        }
        PlayHand(HandOrder.South, currentSelections);
    }

    /// <summary>
    /// Pass; not allowed while leading.
    /// </summary>
    void PassButton()
    {
        if (!IsPlayerTurn() || IsLeading(currentTableHands))
        {
            return;
        }
        ClearSelection();
        PassTurn(HandOrder.South);
        ButtonReset(0);
    }

    /// <summary>
    /// Drop the whole selection.
    /// </summary>
    void ResetButton()
    {
        ClearSelection();
        smart_Counter = "0";
        smart_Index = 0;
        HandsCheck(own_Deck_List, currentSelections);
    }

    /// <summary>
    /// Select the next play that beats the table, weakest first, round and round.
    /// </summary>
    void TipButton()
    {
        if (!IsPlayerTurn() || tipTransform_List.Count == 0)
        {
            return;
        }
        CycleSelection("Tip", tipTransform_List);
    }

    /// <summary>
    /// A combination button: selects the next hand of that type in the player's hand, the ones
    /// that beat the table first (all of them when none does). Pressing another type starts over.
    /// </summary>
    void SmartButton(string type)
    {
        int handType = HandTypeOf(type);
        List<HandInfo> all = new List<HandInfo>();
        foreach (HandInfo h in FindHands(own_Deck_List, handType == HAND_DRAGON ? 13 : (handType <= HAND_TOAK ? handType : 5)))
        {
            if ((int)h.summary.x == handType)
            {
                all.Add(h);
            }
        }
        List<HandInfo> legal = new List<HandInfo>();
        foreach (HandInfo h in all)
        {
            if (BeatsTable(h.summary, h.flush, h.cards, currentTableHands, currentTableFlush))
            {
                legal.Add(h);
            }
        }
        smartTransform_List = ToTransforms(legal.Count > 0 ? legal : all);
        if (smartTransform_List.Count == 0)
        {
            return;
        }
        CycleSelection(type, smartTransform_List);
    }

    /// <summary>
    /// Selects the first option when counter differs from the last button's, else the next one,
    /// round and round.
    /// </summary>
    void CycleSelection(string counter, List<List<Transform>> options)
    {
        if (smart_Counter != counter)
        {
            smart_Counter = counter;
            smart_Index = 0;
        }
        else
        {
            smart_Index = (smart_Index + 1) % options.Count;
        }
        SelectTransforms(options[smart_Index]);
    }

    static int HandTypeOf(string type)
    {
        switch (type)
        {
            case "Pair":
                return HAND_PAIR;
            case "Toak":
                return HAND_TOAK;
            case "Straight":
                return HAND_STRAIGHT;
            case "Flush":
                return HAND_FLUSH;
            case "FullHouse":
                return HAND_FULLHOUSE;
            case "Foak":
                return HAND_FOAK;
            case "SF":
                return HAND_SF;
            case "Dragon":
                return HAND_DRAGON;
            default:
                return HAND_SINGLE;
        }
    }

    /// <summary>
    /// Opens the settings overlay, which pauses play (Setting.ActivateSetting sets
    /// GamePlay.IsPlaying false; its exit button resumes).
    /// </summary>
    void SettingButton()
    {
        Setting.SettingUpdate();
        Setting.Self_Obj.SendMessage("ActivateSetting");
    }

    /// <summary>
    /// Hides or shows the bottom bar, remembered in "HideBar" as DrawCards reads it.
    /// </summary>
    void HideBarButton()
    {
        bool hideBar = !ObscuredPrefs.GetBool("HideBar", false);
        ObscuredPrefs.SetBool("HideBar", hideBar);
        bottom_Transform.FindChild("Bottom").localPosition = hideBar ? new Vector3(0, -2, 0) : Vector3.zero;
        hideText.text = hideBar ? "Off" : "On";
    }

    void ToggleCard(Transform card)
    {
        int index = currentTransforms.IndexOf(card);
        if (index >= 0)
        {
            currentTransforms.RemoveAt(index);
            currentSelections.RemoveAt(index);
            card.localPosition = new Vector3(card.localPosition.x, 1.74f, card.localPosition.z);
        }
        else
        {
            SelectCard(card);
        }
        smart_Counter = "0";
        HandsCheck(own_Deck_List, currentSelections);
    }

    void SelectCard(Transform card)
    {
        int index = own_DeckTransform_List.IndexOf(card);
        if (index < 0 || currentTransforms.Contains(card))
        {
            return;
        }
        currentTransforms.Add(card);
        currentSelections.Add(own_Deck_List[index]);
        card.localPosition = new Vector3(card.localPosition.x, 1.74f + SELECT_RAISE, card.localPosition.z);
    }

    void ClearSelection()
    {
        for (int i = 0; i < currentTransforms.Count; i++)
        {
            Transform card = currentTransforms[i];
            card.localPosition = new Vector3(card.localPosition.x, 1.74f, card.localPosition.z);
        }
        currentSelections = new List<Vector3>();
        currentTransforms = new List<Transform>();
    }

    void SelectTransforms(List<Transform> cards)
    {
        string counter = smart_Counter;
        ClearSelection();
        for (int i = 0; i < cards.Count; i++)
        {
            SelectCard(cards[i]);
        }
        smart_Counter = counter;
        HandsCheck(own_Deck_List, currentSelections);
    }

    /// <summary>
    /// Candidate plays of the player's hand as their card Transforms, in the same order.
    /// </summary>
    List<List<Transform>> ToTransforms(List<HandInfo> hands)
    {
        List<List<Transform>> result = new List<List<Transform>>();
        for (int i = 0; i < hands.Count; i++)
        {
            List<Transform> cards = new List<Transform>();
            for (int j = 0; j < hands[i].cards.Count; j++)
            {
                cards.Add(own_DeckTransform_List[IndexOfCard(own_Deck_List, hands[i].cards[j])]);
            }
            result.Add(cards);
        }
        return result;
    }
    #endregion

    #region Buttons and badges
    /// <summary>
    /// Counts the combinations in hand for the combination buttons (lit when the hand holds one),
    /// and checks whether the selection can be played now (canPlayHands, the Play button's look).
    /// </summary>
    void HandsCheck(List<Vector3> hand, List<Vector3> selection)
    {
        btn_pairCounts = 0;
        btn_toakCounts = 0;
        btn_straightCounts = 0;
        btn_flushCounts = 0;
        btn_fullHouseCounts = 0;
        btn_foakCounts = 0;
        btn_straightflushCounts = 0;
        dragonCounts = 0;

        foreach (HandInfo h in FindHands(hand, 0))
        {
            switch ((int)h.summary.x)
            {
                case HAND_PAIR:
                    btn_pairCounts++;
                    break;
                case HAND_TOAK:
                    btn_toakCounts++;
                    break;
                case HAND_STRAIGHT:
                    btn_straightCounts++;
                    break;
                case HAND_FLUSH:
                    btn_flushCounts++;
                    break;
                case HAND_FULLHOUSE:
                    btn_fullHouseCounts++;
                    break;
                case HAND_FOAK:
                    btn_foakCounts++;
                    break;
                case HAND_SF:
                    btn_straightflushCounts++;
                    break;
                case HAND_DRAGON:
                    dragonCounts++;
                    break;
            }
        }

        SetButtonLight(btn_Pair_Transform, btn_pairCounts > 0);
        SetButtonLight(btn_Toak_Transform, btn_toakCounts > 0);
        SetButtonLight(btn_Straight_Transform, btn_straightCounts > 0);
        SetButtonLight(btn_Flush_Transform, btn_flushCounts > 0);
        SetButtonLight(btn_FullHouse_Transform, btn_fullHouseCounts > 0);
        SetButtonLight(btn_Foak_Transform, btn_foakCounts > 0);
        SetButtonLight(btn_SF_Transform, btn_straightflushCounts > 0);
        SetButtonLight(btn_Dragon_Transform, dragonCounts > 0);

        currentHands = EvaluateHand(selection, currentFlush);
        canPlayHands = IsPlayerTurn() && BeatsTable(currentHands, currentFlush, selection, currentTableHands, currentTableFlush);

        if (IsPlayerTurn())
        {
            ButtonReset(1);
        }
    }

    void SetButtonLight(Transform button, bool on)
    {
        tk2dSprite sprite = button.GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            sprite.color = on ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }

    /// <summary>
    /// Mode 0 gives the middle buttons their idle look (black halves, the "2" words). Mode 1 lights
    /// what the player can use now: Pass unless leading, Reset with a selection, Tip with a play
    /// available, Play when the selection is legal.
    /// </summary>
    void ButtonReset(int mode)
    {
        bool playerTurn = mode != 0 && IsPlayerTurn();
        bool pass = playerTurn && !IsLeading(currentTableHands);
        SetButtonLook(btn_Pass_Sprite, pass);
        SetButtonLook(btn_Reset_Sprite, playerTurn && currentSelections != null && currentSelections.Count > 0);
        SetButtonLook(btn_Tip_Sprite, playerTurn && tipTransform_List != null && tipTransform_List.Count > 0);
        SetButtonLook(btn_Play_Sprite, playerTurn && canPlayHands);

        ChangeSprite(btn_Pass_Sprite.FindChild("btn_word_pass"), pass ? "btn_word_pass" : "btn_word_pass2");
        ChangeSprite(btn_Play_Sprite.FindChild("btn_word_card_"), (playerTurn && canPlayHands ? "btn_word_card_" : "btn_word_card2_") + GameVariables.Language);
    }

    void SetButtonLook(Transform button, bool on)
    {
        ChangeSprite(button.FindChild("Left"), on ? "btn_bg_green" : "btn_bg_black");
        ChangeSprite(button.FindChild("Right"), on ? "btn_bg_green" : "btn_bg_black");
    }

    void ChangeSprite(Transform target, string spriteName)
    {
        if (target == null)
        {
            return;
        }
        tk2dSprite sprite = target.GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            sprite.SetSprite(spriteName);
        }
    }

    /// <summary>
    /// The doubled-bet badge: the label of the current language gets its scale back and shows the
    /// stake factor (2 to the number of added bets, as PreGameOver doubles the stake per add).
    /// Without an added bet nothing changes, so LanguageSetting may call it at any time.
    /// </summary>
    void BetNumberCheck()
    {
        betNumberTransform = bet_Transform.FindChild(GameVariables.Language == "ZH_TW" ? "ZH_TW" : "EN_US");
        if (GameOverManager.HasAddedBet == false || currentBetCounts <= 0 || betNumberTransform == null)
        {
            return;
        }
        betNumber = "X" + Math.Pow(2, currentBetCounts).ToString();
        betNumberTransform.localScale = Vector3.one;
        Transform number = betNumberTransform.FindChild("Number");
        if (number != null && number.GetComponent<TextMesh>() != null)
        {
            number.GetComponent<TextMesh>().text = betNumber;
        }
    }
    #endregion

    #region Table display
    /// <summary>
    /// Moves played cards to the seat's table holder (a Dragon to dragonCards_Transform), face up
    /// and no longer touchable.
    /// </summary>
    void LayOnTable(HandOrder seat, List<Transform> cards, List<Vector3> values)
    {
        Transform holder = values.Count == 13 ? dragonCards_Transform : SeatTable(seat);
        float spacing = values.Count == 13 ? 0.4f : 0.6f;
        for (int i = 0; i < cards.Count; i++)
        {
            Transform t = cards[i];
            t.parent = holder;
            t.localPosition = new Vector3((i - (cards.Count - 1) / 2f) * spacing, 0, i * -1);
            t.localScale = new Vector3(0.6f, 0.6f, 1);
            Transform face = t.FindChild("Card");
            face.GetComponent<BoxCollider>().enabled = false;
            face.tag = "Card";
            face.GetComponent<tk2dSprite>().SetSprite("card");
            SetCardFace(t, values[i], i * 2);
        }
    }

    /// <summary>
    /// The face art of a card, as DrawCards draws the player's cards.
    /// </summary>
    void SetCardFace(Transform card, Vector3 value, int order)
    {
        card.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = order;
        foreach (Transform child in card.FindChild("Card"))
        {
            tk2dSprite sprite = child.GetComponent<tk2dSprite>();
            switch (child.name)
            {
                case "Number":
                    string color = (value.y == suitType || value.y == 4) ? "b_" : "r_";
                    sprite.SetSprite(color + value.x.ToString());
                    sprite.SortingOrder = order + 2;
                    break;
                case "Suit":
                    bool face = value.x == 9 || value.x == 10 || value.x == 11;
                    sprite.SetSprite("suit_" + value.y.ToString() + (face ? "s" : string.Empty));
                    sprite.SortingOrder = order + 2;
                    break;
                default:
                    switch (value.x.ToString())
                    {
                        case "9":
                            child.gameObject.SetActive(true);
                            sprite.SetSprite("j");
                            break;
                        case "10":
                            child.gameObject.SetActive(true);
                            sprite.SetSprite("q");
                            break;
                        case "11":
                            child.gameObject.SetActive(true);
                            sprite.SetSprite("k");
                            break;
                        default:
                            child.gameObject.SetActive(false);
                            break;
                    }
                    sprite.SortingOrder = order + 1;
                    break;
            }
        }
    }

    /// <summary>
    /// Lays the player's remaining cards out centred (13 cards give x -6..6, as DrawCards does),
    /// writes the new slot back into z and narrows every collider but the last one's.
    /// </summary>
    void ArrangePlayerCards()
    {
        int count = own_DeckTransform_List.Count;
        for (int i = 0; i < count; i++)
        {
            Transform t = own_DeckTransform_List[i];
            float x = i - (count - 1) / 2f;
            float y = currentTransforms.Contains(t) ? 1.74f + SELECT_RAISE : 1.74f;
            t.localPosition = new Vector3(x, y, i * -1);
            own_Deck_List[i] = new Vector3(own_Deck_List[i].x, own_Deck_List[i].y, x);

            int order = i * 2;
            t.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = order;
            foreach (Transform sprite in t.FindChild("Card"))
            {
                sprite.GetComponent<tk2dSprite>().SortingOrder = sprite.name == "Suit_A" ? order + 1 : order + 2;
            }

            BoxCollider box = t.FindChild("Card").GetComponent<BoxCollider>();
            if (i < count - 1)
            {
                box.size = new Vector3(1f, 3.5f, 1);
                box.center = new Vector3(-0.7f, 0, 0);
            }
            else
            {
                box.size = new Vector3(2.45f, 3.5f, 1f);
                box.center = new Vector3(0f, 0, 0);
            }
        }
    }

    /// <summary>
    /// Returns a seat's table cards to the pool and hides its Pass marker. Fixed children stay.
    /// Cards go under spawnerTransform first, so no despawned card is left under the holder.
    /// </summary>
    void ClearSeatTable(HandOrder seat)
    {
        Transform holder = SeatTable(seat);
        Transform pass = holder.FindChild("Pass");
        if (pass != null)
        {
            pass.gameObject.SetActive(false);
        }
        DespawnCards(holder);
    }

    void DespawnCards(Transform holder)
    {
        List<Transform> cards = new List<Transform>();
        foreach (Transform child in holder)
        {
            if (child.name != "Effects" && child.name != "Pass" && child.name != "Clear" && child.name != "YouWin")
            {
                cards.Add(child);
            }
        }
        DespawnList(cards);
    }

    void DespawnList(List<Transform> cards)
    {
        if (cards == null)
        {
            return;
        }
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != null && cards[i].gameObject.activeSelf)
            {
                cards[i].parent = spawnerTransform;
                PoolManager.Pools["CardSpawner"].Despawn(cards[i]);
            }
        }
    }
    #endregion

    #region Seats
    static readonly HandOrder[] Seats = { HandOrder.South, HandOrder.West, HandOrder.North, HandOrder.East };

    // Turns go round as the deal does: player (South), CPU 3 (East), CPU 2 (North), CPU 1 (West).
    static HandOrder NextSeat(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return HandOrder.East;
            case HandOrder.East:
                return HandOrder.North;
            case HandOrder.North:
                return HandOrder.West;
            default:
                return HandOrder.South;
        }
    }

    static string SeatName(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return "Player";
            case HandOrder.West:
                return "CPU_1";
            case HandOrder.North:
                return "CPU_2";
            case HandOrder.East:
                return "CPU_3";
            default:
                return "None";
        }
    }

    List<Vector3> SeatDeck(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return own_Deck_List;
            case HandOrder.West:
                return cpu_1_Deck_List;
            case HandOrder.North:
                return cpu_2_Deck_List;
            default:
                return cpu_3_Deck_List;
        }
    }

    List<Transform> SeatTransforms(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return own_DeckTransform_List;
            case HandOrder.West:
                return cpu_1_DeckTransform_List;
            case HandOrder.North:
                return cpu_2_DeckTransform_List;
            default:
                return cpu_3_DeckTransform_List;
        }
    }

    Transform SeatTable(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return playerTableTransforms;
            case HandOrder.West:
                return cpu_1_TableTransform;
            case HandOrder.North:
                return cpu_2_TableTransform;
            default:
                return cpu_3_TableTransform;
        }
    }

    Transform SeatArrow(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return playerCurrency_Transform.FindChild("Arrow");
            case HandOrder.West:
                return cpu_1_Transform.FindChild("Arrow");
            case HandOrder.North:
                return cpu_2_Transform.FindChild("Arrow");
            default:
                return cpu_3_Transform.FindChild("Arrow");
        }
    }

    GameObject SeatLastOne(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return lastOne_Player;
            case HandOrder.West:
                return lastOne_Cpu_1;
            case HandOrder.North:
                return lastOne_Cpu_2;
            default:
                return lastOne_Cpu_3;
        }
    }

    TextMesh SeatCount(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.West:
                return count_Cpu_1;
            case HandOrder.North:
                return count_Cpu_2;
            default:
                return count_Cpu_3;
        }
    }

    Transform SeatCleared(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.South:
                return playerClearedSprite;
            case HandOrder.West:
                return cpu_1_ClearedSprite;
            case HandOrder.North:
                return cpu_2_ClearedSprite;
            default:
                return cpu_3_ClearedSprite;
        }
    }

    // The sim lists follow the seats as the multipliers do: sim_Cpu_1..3 for CPU 1..3 and
    // sim_Cpu_4 for the player.
    List<Vector3> SimDeck(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.West:
                return sim_Cpu_1_Deck_List;
            case HandOrder.North:
                return sim_Cpu_2_Deck_List;
            case HandOrder.East:
                return sim_Cpu_3_Deck_List;
            default:
                return sim_Cpu_4_Deck_List;
        }
    }

    LoserMultiplier SimMultiplier(HandOrder seat)
    {
        switch (seat)
        {
            case HandOrder.West:
                return sim_Cpu_1_Multiplier;
            case HandOrder.North:
                return sim_Cpu_2_Multiplier;
            case HandOrder.East:
                return sim_Cpu_3_Multiplier;
            default:
                return sim_Cpu_4_Multiplier;
        }
    }
    #endregion

    #region Hand evaluation
    static int CardValue(Vector3 card)
    {
        return ((int)card.x - 1) * 4 + (int)card.y;
    }

    static int CompareCards(Vector3 a, Vector3 b)
    {
        return CardValue(a).CompareTo(CardValue(b));
    }

    static int IndexOfCard(List<Vector3> cards, Vector3 card)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].x == card.x && cards[i].y == card.y)
            {
                return i;
            }
        }
        return -1;
    }

    static bool HasCard(List<Vector3> cards, float x, float y)
    {
        return IndexOfCard(cards, new Vector3(x, y, 0)) >= 0;
    }

    static Vector4 Summary(int type, int count, float key)
    {
        return new Vector4(type, count, key, type * 100 + key);
    }

    /// <summary>
    /// Summarises a set of cards as (type, card count, key, strength); type HAND_NONE when the
    /// cards make no play. For a flush, flush gets its ranks from the top down and then its suit.
    /// </summary>
    static Vector4 EvaluateHand(List<Vector3> cards, List<float> flush)
    {
        flush.Clear();
        Vector4 none = new Vector4(HAND_NONE, 0, 0, 0);
        if (cards == null || cards.Count == 0)
        {
            return none;
        }

        List<Vector3> sorted = new List<Vector3>(cards);
        sorted.Sort(CompareCards);
        int count = sorted.Count;
        Vector3 high = sorted[count - 1];

        int[] rankCounts = new int[14];
        bool sameSuit = true;
        bool straight = true;
        for (int i = 0; i < count; i++)
        {
            rankCounts[(int)sorted[i].x]++;
            if (sorted[i].y != sorted[0].y)
            {
                sameSuit = false;
            }
            if (sorted[i].x != sorted[0].x + i)
            {
                straight = false;
            }
        }
        int most = 0;
        int mostRank = 0;
        int distinct = 0;
        for (int r = 1; r < 14; r++)
        {
            if (rankCounts[r] > 0)
            {
                distinct++;
            }
            if (rankCounts[r] > most)
            {
                most = rankCounts[r];
                mostRank = r;
            }
        }

        switch (count)
        {
            case 1:
                return Summary(HAND_SINGLE, 1, CardValue(high));
            case 2:
                return most == 2 ? Summary(HAND_PAIR, 2, CardValue(high)) : none;
            case 3:
                return most == 3 ? Summary(HAND_TOAK, 3, CardValue(high)) : none;
            case 5:
                if (straight && sameSuit)
                {
                    return Summary(HAND_SF, 5, CardValue(high));
                }
                if (most == 4)
                {
                    return Summary(HAND_FOAK, 5, mostRank);
                }
                if (most == 3 && distinct == 2)
                {
                    return Summary(HAND_FULLHOUSE, 5, mostRank);
                }
                if (sameSuit)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        flush.Add(sorted[i].x);
                    }
                    flush.Add(high.y);
                    return Summary(HAND_FLUSH, 5, CardValue(high));
                }
                if (straight)
                {
                    return Summary(HAND_STRAIGHT, 5, CardValue(high));
                }
                return none;
            case 13:
                return distinct == 13 ? Summary(HAND_DRAGON, 13, CardValue(high)) : none;
            default:
                return none;
        }
    }

    static int CompareFlush(List<float> a, List<float> b)
    {
        for (int i = 0; i < a.Count && i < b.Count; i++)
        {
            if (a[i] != b[i])
            {
                return a[i].CompareTo(b[i]);
            }
        }
        return a.Count.CompareTo(b.Count);
    }

    /// <summary>
    /// True when the cards may be played on this table (see the rules at the top of the file).
    /// </summary>
    static bool BeatsTable(Vector4 hand, List<float> handFlush, List<Vector3> cards, Vector4 table, List<float> tableFlush)
    {
        if (hand.x == HAND_NONE)
        {
            return false;
        }
        if (hand.x == HAND_DRAGON)
        {
            return true;
        }
        if (table.x == TABLE_OPENING)
        {
            return HasCard(cards, 1, 1);
        }
        if (table.x == TABLE_FREE)
        {
            return true;
        }
        if (hand.y != table.y)
        {
            return false;
        }
        if (hand.x != table.x)
        {
            return hand.x > table.x;
        }
        if (hand.x == HAND_FLUSH)
        {
            return CompareFlush(handFlush, tableFlush) > 0;
        }
        return hand.z > table.z;
    }

    /// <summary>
    /// Weakest first: fewer cards, then lower type, then lower key.
    /// </summary>
    static int CompareHands(HandInfo a, HandInfo b)
    {
        if (a.summary.y != b.summary.y)
        {
            return a.summary.y.CompareTo(b.summary.y);
        }
        if (a.summary.x != b.summary.x)
        {
            return a.summary.x.CompareTo(b.summary.x);
        }
        if (a.summary.x == HAND_FLUSH)
        {
            return CompareFlush(a.flush, b.flush);
        }
        return a.summary.z.CompareTo(b.summary.z);
    }

    static HandInfo MakeHand(List<Vector3> cards)
    {
        HandInfo hand = new HandInfo();
        hand.cards = cards;
        hand.summary = EvaluateHand(cards, hand.flush);
        return hand;
    }

    /// <summary>
    /// Every play of a given card count in a hand (0: every count), weakest first. Five-card plays
    /// are built from the ranks and suits the hand holds rather than from every five-card pick.
    /// </summary>
    static List<HandInfo> FindHands(List<Vector3> hand, int count)
    {
        List<List<Vector3>> raw = new List<List<Vector3>>();
        List<Vector3> sorted = new List<Vector3>(hand);
        sorted.Sort(CompareCards);
        List<Vector3>[] ranks = new List<Vector3>[14];
        List<Vector3>[] suits = new List<Vector3>[5];
        for (int i = 0; i < 14; i++)
        {
            ranks[i] = new List<Vector3>();
        }
        for (int i = 0; i < 5; i++)
        {
            suits[i] = new List<Vector3>();
        }
        for (int i = 0; i < sorted.Count; i++)
        {
            ranks[(int)sorted[i].x].Add(sorted[i]);
            suits[(int)sorted[i].y].Add(sorted[i]);
        }

        if (count == 0 || count == 1)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                raw.Add(new List<Vector3> { sorted[i] });
            }
        }
        if (count == 0 || count == 2 || count == 3)
        {
            for (int r = 1; r < 14; r++)
            {
                if (count != 3)
                {
                    Combinations(ranks[r], 2, 0, new List<Vector3>(), raw);
                }
                if (count != 2)
                {
                    Combinations(ranks[r], 3, 0, new List<Vector3>(), raw);
                }
            }
        }
        if (count == 0 || count == 5)
        {
            // Straights, straight flushes among them.
            for (int r = 1; r + 4 < 14; r++)
            {
                Straights(ranks, r, 0, new List<Vector3>(), raw);
            }
            // Flushes that are not also straights (those came above).
            for (int s = 1; s < 5; s++)
            {
                List<List<Vector3>> flushes = new List<List<Vector3>>();
                Combinations(suits[s], 5, 0, new List<Vector3>(), flushes);
                for (int i = 0; i < flushes.Count; i++)
                {
                    bool straight = true;
                    for (int j = 1; j < 5; j++)
                    {
                        if (flushes[i][j].x != flushes[i][0].x + j)
                        {
                            straight = false;
                        }
                    }
                    if (!straight)
                    {
                        raw.Add(flushes[i]);
                    }
                }
            }
            // Full houses and four of a kind with one.
            for (int r = 1; r < 14; r++)
            {
                if (ranks[r].Count >= 3)
                {
                    List<List<Vector3>> triples = new List<List<Vector3>>();
                    Combinations(ranks[r], 3, 0, new List<Vector3>(), triples);
                    for (int r2 = 1; r2 < 14; r2++)
                    {
                        if (r2 == r || ranks[r2].Count < 2)
                        {
                            continue;
                        }
                        List<List<Vector3>> pairs = new List<List<Vector3>>();
                        Combinations(ranks[r2], 2, 0, new List<Vector3>(), pairs);
                        foreach (List<Vector3> triple in triples)
                        {
                            foreach (List<Vector3> two in pairs)
                            {
                                List<Vector3> house = new List<Vector3>(triple);
                                house.AddRange(two);
                                raw.Add(house);
                            }
                        }
                    }
                }
                if (ranks[r].Count == 4)
                {
                    for (int i = 0; i < sorted.Count; i++)
                    {
                        if (sorted[i].x != r)
                        {
                            List<Vector3> four = new List<Vector3>(ranks[r]);
                            four.Add(sorted[i]);
                            raw.Add(four);
                        }
                    }
                }
            }
        }
        if ((count == 0 || count == 13) && sorted.Count == 13)
        {
            raw.Add(sorted);
        }

        List<HandInfo> found = new List<HandInfo>();
        for (int i = 0; i < raw.Count; i++)
        {
            HandInfo h = MakeHand(raw[i]);
            if (h.summary.x != HAND_NONE)
            {
                found.Add(h);
            }
        }
        found.Sort(CompareHands);
        return found;
    }

    static void Combinations(List<Vector3> pool, int k, int start, List<Vector3> current, List<List<Vector3>> found)
    {
        if (current.Count == k)
        {
            found.Add(new List<Vector3>(current));
            return;
        }
        for (int i = start; i <= pool.Count - (k - current.Count); i++)
        {
            current.Add(pool[i]);
            Combinations(pool, k, i + 1, current, found);
            current.RemoveAt(current.Count - 1);
        }
    }

    static void Straights(List<Vector3>[] ranks, int rank, int step, List<Vector3> current, List<List<Vector3>> found)
    {
        if (step == 5)
        {
            found.Add(new List<Vector3>(current));
            return;
        }
        foreach (Vector3 card in ranks[rank + step])
        {
            current.Add(card);
            Straights(ranks, rank, step + 1, current, found);
            current.RemoveAt(current.Count - 1);
        }
    }

    /// <summary>
    /// The plays of a hand that may go on this table, weakest first. A leader may play any count;
    /// a Dragon is always allowed.
    /// </summary>
    static List<HandInfo> LegalHands(List<Vector3> hand, Vector4 table, List<float> tableFlush)
    {
        bool leading = IsLeading(table);
        List<HandInfo> plays = FindHands(hand, leading ? 0 : (int)table.y);
        if (!leading && hand.Count == 13)
        {
            plays.AddRange(FindHands(hand, 13));
        }
        List<HandInfo> legal = new List<HandInfo>();
        for (int i = 0; i < plays.Count; i++)
        {
            if (BeatsTable(plays[i].summary, plays[i].flush, plays[i].cards, table, tableFlush))
            {
                legal.Add(plays[i]);
            }
        }
        return legal;
    }

    static bool HasTwo(List<Vector3> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].x == 13)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region CPU
    /// <summary>
    /// A CPU seat's move. A Dragon is always played. Otherwise, with dumbCPU_Chance percent the
    /// seat plays any legal hand at random; else, when following, it keeps its 2s back with
    /// hold_Big2_Chance percent (unless they finish the hand) and picks among the rest by
    /// simulation (Hard) or the weakest play (Easy). No play means a pass; a leader always plays.
    /// </summary>
    void CPUTurn(HandOrder seat)
    {
        List<Vector3> hand = SeatDeck(seat);
        bool leading = IsLeading(currentTableHands);
        List<HandInfo> plays = LegalHands(hand, currentTableHands, currentTableFlush);

        HandInfo choice = null;
        for (int i = 0; i < plays.Count; i++)
        {
            if (plays[i].summary.x == HAND_DRAGON)
            {
                choice = plays[i];
            }
        }

        if (choice == null && plays.Count > 0)
        {
            if (UnityEngine.Random.Range(0, 100) < dumbCPU_Chance)
            {
                choice = plays[UnityEngine.Random.Range(0, plays.Count)];
            }
            else
            {
                List<HandInfo> options = new List<HandInfo>(plays);
                if (!leading && hand.Count > 4 && UnityEngine.Random.Range(0, 100) < hold_Big2_Chance)
                {
                    options.RemoveAll(p => HasTwo(p.cards) && p.cards.Count < hand.Count);
                }
                if (options.Count > 0)
                {
                    choice = difficulty == Difficulty.Hard ? SimulateBest(seat, options, leading) : options[0];
                }
            }
            if (choice == null && leading)
            {
                choice = plays[0];
            }
        }

        if (choice == null)
        {
            PassTurn(seat);
            return;
        }

        PlayHand(seat, choice.cards);
    }

    /// <summary>
    /// Tries a short list of moves (the weakest of each card count and type, and a pass when
    /// following), each played out simulationCounts times with every hand known, and keeps the one
    /// with the best average result for this seat.
    /// </summary>
    HandInfo SimulateBest(HandOrder seat, List<HandInfo> options, bool leading)
    {
        List<HandInfo> shortList = new List<HandInfo>();
        Dictionary<float, int> perKind = new Dictionary<float, int>();
        for (int i = 0; i < options.Count && shortList.Count < 8; i++)
        {
            float kind = options[i].summary.y * 100 + options[i].summary.x;
            int taken = 0;
            perKind.TryGetValue(kind, out taken);
            if (taken < 2)
            {
                perKind[kind] = taken + 1;
                shortList.Add(options[i]);
            }
        }
        if (!leading)
        {
            shortList.Add(null);
        }
        if (shortList.Count == 1)
        {
            return shortList[0];
        }

        HandInfo best = null;
        float bestScore = float.MinValue;
        for (int i = 0; i < shortList.Count; i++)
        {
            float total = 0;
            for (int s = 0; s < simulationCounts; s++)
            {
                total += Playout(seat, shortList[i]);
            }
            float score = total / Math.Max(1, simulationCounts);
            if (score > bestScore)
            {
                bestScore = score;
                best = shortList[i];
            }
        }
        return best;
    }

    /// <summary>
    /// Plays the round out from the current table after the given move (null: a pass), every seat
    /// following SimMove, and scores the end for the seat as GameOverManager would.
    /// </summary>
    float Playout(HandOrder seat, HandInfo first)
    {
        sim_Cpu_1_Deck_List = new List<Vector3>(cpu_1_Deck_List);
        sim_Cpu_2_Deck_List = new List<Vector3>(cpu_2_Deck_List);
        sim_Cpu_3_Deck_List = new List<Vector3>(cpu_3_Deck_List);
        sim_Cpu_4_Deck_List = new List<Vector3>(own_Deck_List);

        Vector4 table = currentTableHands;
        List<float> tableFlush = new List<float>(currentTableFlush);
        HandOrder owner = currentUpperHandOrder;
        int passes = resetCounter;
        HandOrder turn = seat;
        HandOrder winner = HandOrder.Null;
        sim_Winner_Multiplier = new WinnerMultiplier();

        for (int step = 0; step < 200; step++)
        {
            List<Vector3> hand = SimDeck(turn);
            HandInfo move = step == 0 ? first : SimMove(hand, table, tableFlush);
            if (move == null)
            {
                passes++;
            }
            else
            {
                for (int i = 0; i < move.cards.Count; i++)
                {
                    hand.RemoveAt(IndexOfCard(hand, move.cards[i]));
                }
                table = move.summary;
                tableFlush = move.flush;
                owner = turn;
                passes = 0;
                if (hand.Count == 0)
                {
                    winner = turn;
                    sim_Winner_Multiplier = MakeWinnerMultiplier(move.cards);
                    break;
                }
            }

            if (passes >= 3)
            {
                table = new Vector4(TABLE_FREE, 0, 0, 0);
                tableFlush = new List<float>();
                passes = 0;
                turn = owner;
            }
            else
            {
                turn = NextSeat(turn);
            }
        }

        return SimScore(seat, winner);
    }

    /// <summary>
    /// The move every seat makes in a simulation: lead the lowest card in the largest play that
    /// holds it, follow with the weakest play that beats the table, with a little chance thrown
    /// in so the playouts differ.
    /// </summary>
    HandInfo SimMove(List<Vector3> hand, Vector4 table, List<float> tableFlush)
    {
        List<HandInfo> plays = LegalHands(hand, table, tableFlush);
        if (plays.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < plays.Count; i++)
        {
            if (plays[i].summary.x == HAND_DRAGON)
            {
                return plays[i];
            }
        }

        if (IsLeading(table))
        {
            Vector3 lowest = hand[0];
            for (int i = 1; i < hand.Count; i++)
            {
                if (CompareCards(hand[i], lowest) < 0)
                {
                    lowest = hand[i];
                }
            }
            List<HandInfo> withLowest = new List<HandInfo>();
            for (int i = 0; i < plays.Count; i++)
            {
                if (HasCard(plays[i].cards, lowest.x, lowest.y))
                {
                    withLowest.Add(plays[i]);
                }
            }
            if (withLowest.Count == 0)
            {
                withLowest = plays;
            }
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                return withLowest[UnityEngine.Random.Range(0, withLowest.Count)];
            }
            HandInfo largest = withLowest[0];
            for (int i = 1; i < withLowest.Count; i++)
            {
                if (withLowest[i].cards.Count > largest.cards.Count)
                {
                    largest = withLowest[i];
                }
            }
            return largest;
        }

        HandInfo weakest = plays[0];
        if (hand.Count > 4 && HasTwo(weakest.cards) && weakest.cards.Count < hand.Count && UnityEngine.Random.Range(0, 100) < hold_Big2_Chance / 2)
        {
            return null;
        }
        if (plays.Count > 1 && UnityEngine.Random.Range(0, 5) == 0)
        {
            return plays[1];
        }
        return weakest;
    }

    /// <summary>
    /// GameOverManager's settlement in points: the winner gains every loser's score; a loser gains
    /// the other losers' scores and pays three times its own. No winner within the step limit
    /// scores the seat's own loss.
    /// </summary>
    float SimScore(HandOrder seat, HandOrder winner)
    {
        sim_Cpu_1_Multiplier = MakeLoserMultiplier(sim_Cpu_1_Deck_List.Count);
        sim_Cpu_2_Multiplier = MakeLoserMultiplier(sim_Cpu_2_Deck_List.Count);
        sim_Cpu_3_Multiplier = MakeLoserMultiplier(sim_Cpu_3_Deck_List.Count);
        sim_Cpu_4_Multiplier = MakeLoserMultiplier(sim_Cpu_4_Deck_List.Count);

        float own = SimLoserScore(seat);
        if (winner == HandOrder.Null)
        {
            return -own;
        }

        float others = 0;
        foreach (HandOrder other in Seats)
        {
            if (other != seat && other != winner)
            {
                others += SimLoserScore(other);
            }
        }
        return seat == winner ? others : others - 3 * own;
    }

    float SimLoserScore(HandOrder seat)
    {
        LoserMultiplier multiplier = SimMultiplier(seat);
        return (float)gameOverManager.GameOverCalculation(multiplier.CardCounts, multiplier, sim_Winner_Multiplier);
    }
    #endregion
}
