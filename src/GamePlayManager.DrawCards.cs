/*
 * Resets the table for a new deal, then deals 52 random draws from deck_List into four 13-card
 * hands as a Unity coroutine that yields once per card. First it clears pooled card objects left
 * from the previous round and rebuilds deck_List through DeckGeneration. It then uses the current
 * level and Utilities.GetWinRate to decide whether the player or one randomly chosen CPU gets
 * extra draws from the cards whose x is 8 or more. Each dealt entry's z holds its spawned card's
 * local x, and that key later matches the sorted hand lists back to their Transforms. After
 * sorting the hands and choosing who leads, it runs HandsCheck on the player's hand, sets
 * hasFinishedDrawing and sends PlayCard to GamePlay.Self_Obj.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

public partial class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Must be started with StartCoroutine, because calling it directly only builds the iterator
    /// and none of the body runs. hasFinishedDrawing stays false for the whole deal and becomes
    /// true only after every hand is sorted and checked, so other code can poll it to wait for the
    /// deal.
    /// </summary>
    public IEnumerator DrawCards()
    {
        GameVariables.HasPlayed = true;

        // Hides the four markers that show which seat leads; the sorting passes near the end turn
        // on only the marker for the seat that will lead.
        upper_CPU_1.gameObject.SetActive(false);
        upper_CPU_2.gameObject.SetActive(false);
        upper_CPU_3.gameObject.SetActive(false);
        upper_Player.gameObject.SetActive(false);
        
        // Per-deal counters and flags start at zero; spades2 and diamonds3 are set to 1 during the
        // deal only if the player receives those two particular cards.
        diamonds3 = 0;
        spades2 = 0;
        highcard2 = 0;
        pair = 0;
        threeofakind = 0;
        straight = 0;
        fullhouse = 0;
        
        // Refreshes the language-dependent UI and resets the buttons before anything is dealt, so
        // no state from the previous hand is left showing.
        LanguageSetting();

        ButtonReset(0);

        mask_Obj.SetActive(false);

        // Applies the saved HideBar preference: when it is set, the Bottom bar moves to local y -2
        // and the toggle label reads Off; otherwise the bar sits at 0 and the label reads On.
        if (ObscuredPrefs.GetBool("HideBar"))
        {
            bottom_Transform.FindChild("Bottom").localPosition = new Vector3(0, -2, 0);

            // Text
            hideText.text = "Off";
        }
        else
        {
            bottom_Transform.FindChild("Bottom").localPosition = new Vector3(0, 0, 0);

            // Text
            hideText.text = "On";
        }

        // Turns off the turn arrows beside all four seats; none should show until play starts.
        cpu_1_Transform.FindChild("Arrow").gameObject.SetActive(false);
        cpu_2_Transform.FindChild("Arrow").gameObject.SetActive(false);
        cpu_3_Transform.FindChild("Arrow").gameObject.SetActive(false);
        playerCurrency_Transform.FindChild("Arrow").gameObject.SetActive(false);

        // Each table keeps a few fixed named children (Effects, Pass and Clear, plus YouWin on the
        // player table, and YouWin alone under the dragon cards), so a child count above 3, 4 or 1
        // means cards from the previous round are still attached.
        if (cpu_1_TableTransform.childCount > 3 || cpu_2_TableTransform.childCount > 3 || cpu_3_TableTransform.childCount > 3 || playerTableTransforms.childCount > 4 || dragonCards_Transform.childCount > 1)
        {
            // The outer while repeats the foreach pass until the table is back to its fixed
            // children. Active cards move under spawnerTransform and go back to the CardSpawner
            // pool, while the named children are only hidden.
            while (cpu_1_TableTransform.childCount > 3)
            {
                foreach (Transform child in cpu_1_TableTransform)
                {
                    if (child.name != "Effects" && child.name != "Pass" && child.name != "Clear")
                    {
                        if (child.gameObject.activeSelf)
                        {
                            child.parent = spawnerTransform;
                            PoolManager.Pools["CardSpawner"].Despawn(child);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            while (cpu_2_TableTransform.childCount > 3)
            {
                foreach (Transform child in cpu_2_TableTransform)
                {
                    if (child.name != "Effects" && child.name != "Pass" && child.name != "Clear")
                    {
                        if (child.gameObject.activeSelf)
                        {
                            child.parent = spawnerTransform;
                            PoolManager.Pools["CardSpawner"].Despawn(child);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            while (cpu_3_TableTransform.childCount > 3)
            {
                foreach (Transform child in cpu_3_TableTransform)
                {
                    if (child.name != "Effects" && child.name != "Pass" && child.name != "Clear")
                    {
                        if (child.gameObject.activeSelf)
                        {
                            child.parent = spawnerTransform;
                            PoolManager.Pools["CardSpawner"].Despawn(child);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            // Same clearing for the player table, which keeps four fixed children because YouWin
            // is also exempt there.
            while (playerTableTransforms.childCount > 4)
            {
                foreach (Transform child in playerTableTransforms)
                {
                    if (child.name != "Effects" && child.name != "Pass" && child.name != "YouWin" && child.name != "Clear")
                    {
                        if (child.gameObject.activeSelf)
                        {
                            child.parent = spawnerTransform;
                            PoolManager.Pools["CardSpawner"].Despawn(child);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            // The dragon card area keeps only YouWin; every other active child there goes back to
            // the pool.
            while (dragonCards_Transform.childCount > 1)
            {
                foreach (Transform child in dragonCards_Transform)
                {
                    if (child.name != "YouWin")
                    {
                        if (child.gameObject.activeSelf)
                        {
                            child.parent = spawnerTransform;
                            PoolManager.Pools["CardSpawner"].Despawn(child);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

        // Scales the player's hand by the screen's aspect ratio relative to 1.7777778. For
        // example, 1920x1080 gives 1.0 and 1024x768 gives about 0.75, so narrower screens get a
        // smaller hand.
        float scale = Screen.width / (float) Screen.height / 1.7777778f;
        // A viewport point near the bottom centre at depth 100 is converted to world space and
        // used as the anchor for the player's hand.
        Vector3 tempPosition = new Vector3(0.49955985f, 0.00640625f, 100);
        tempPosition = Camera.main.ViewportToWorldPoint(tempPosition);
        playerCards_Transform.position = tempPosition;
        playerCards_Transform.localScale = new Vector3(scale, scale, 1);

        // Refreshes the four currency labels from the CPU fields and from the saved player
        // currency.
        cpu_1_Currency_Text.text = Utilities.CurrencyType(cpu_1_Currency);
        cpu_2_Currency_Text.text = Utilities.CurrencyType(cpu_2_Currency);
        cpu_3_Currency_Text.text = Utilities.CurrencyType(cpu_3_Currency);
        playerCurrency.text = Utilities.CurrencyType(GameVariables.gameSave.Currency);

        hasFinishedDrawing = false;
        // Moves every card still under the hand to spawnerTransform, and then the whole
        // CardSpawner pool is despawned if it reports any items.
        foreach (Transform child in playerCards_Transform)
        {
            child.parent = spawnerTransform;
        }

        if (PoolManager.Pools["CardSpawner"].Count > 0)
        {
            PoolManager.Pools["CardSpawner"].DespawnAll();
        }

        // Each of the 52 draws below takes one entry out of deck_List, so the deck must hold at
        // least 52 cards when this call returns.
        DeckGeneration();

        playerTurnCounter = 0;
        hasFinishedDrawing = false;

        currentSelections = new List<Vector3>();
        currentCPUSelection = new List<Vector3>();
        currentTransforms = new List<Transform>();
        lastOne_Cpu_1.SetActive(false);
        lastOne_Cpu_2.SetActive(false);
        lastOne_Cpu_3.SetActive(false);
        lastOne_Player.SetActive(false);

        // currentTableHands starts as all zeros on the very first round, and with 100 in x once a
        // previous winner exists.
        if (lastWinner == "None")
        {
            currentTableHands = new Vector4(0, 0, 0, 0);
        }
        else
        {
            currentTableHands = new Vector4(100, 0, 0, 0);
        }

        currentHands = Vector4.zero;

        // New per-hand lists: each entry copies x and y from the deck, and its z is later reused
        // as a layout key for the matching card Transform.
        own_Deck_List = new List<Vector3>();
        own_DeckTransform_List = new List<Transform>();
        cpu_1_Deck_List = new List<Vector3>();
        cpu_2_Deck_List = new List<Vector3>();
        cpu_3_Deck_List = new List<Vector3>();
        sim_Cpu_1_Deck_List = new List<Vector3>();
        sim_Cpu_2_Deck_List = new List<Vector3>();
        sim_Cpu_3_Deck_List = new List<Vector3>();
        sim_Cpu_4_Deck_List = new List<Vector3>();
        cpu_1_DeckTransform_List = new List<Transform>();
        cpu_2_DeckTransform_List = new List<Transform>();
        cpu_3_DeckTransform_List = new List<Transform>();

        // Starting x slots: the player's hand runs from -6 upward and every CPU hand from 100
        // upward. These positions also act as the keys stored in each entry's z.
        float own_xPosition = -6;
        float cpu_1_xPosition = 100;
        float cpu_2_xPosition = 100;
        float cpu_3_xPosition = 100;
        int own_Index = 0;
        int cpu_1_Index = 0;
        int cpu_2_Index = 0;
        int cpu_3_Index = 0;
        // drawOrder cycles 1, 2, 3, 4 and back to 1, dealing in turn to the player, CPU 3, CPU 2
        // and CPU 1.
        int drawOrder = 1;

        winDelayCounter = 0;
        isFinished = false;
        isNoHand = false;

        // The difficulty is set to Hard on every deal, whatever value it held before.
        difficulty = Difficulty.Hard;

        // Collapses the no-cards indicator to zero width and height so it is invisible at the
        // start of the hand.
        noHand_Transform.FindChild("noCards_").localScale = new Vector3(0, 0, 1);

        // With a bet added, the bet panel is refreshed, and its Bet_In animation plays only if the
        // panel was hidden, so a panel that is already showing doesn't animate again. Without a
        // bet, both language children shrink to zero and the panel is hidden.
        if (GameOverManager.HasAddedBet == true)
        {
            BetNumberCheck();

            if (!bet_Transform.gameObject.activeSelf)
            {
                bet_Transform.gameObject.SetActive(true);
                bet_Transform.GetComponent<Animation>().Play("Bet_In");
            }
        }
        else
        {
            bet_Transform.FindChild("ZH_TW").localScale = Vector3.zero;
            bet_Transform.FindChild("EN_US").localScale = Vector3.zero;
            bet_Transform.gameObject.SetActive(false);
        }

        // Favoured-draw flags are cleared on every deal and then set again only by the win-rate
        // checks below.
        isPlayerLavaMob = false;
        whichCPULavaMob = 0;
        float winRate = Utilities.GetWinRate();
        hold_Big2_Chance = 90;
        // Threshold in percent from level L, with k = floor((L-1)/5): 100*(1 - 0.05(L-1) + 0.25k -
        // min(0.5, about 0.1k)). L=1 gives 100, L=5 gives 80, L=6 gives 1 - 0.25 + 0.25 - 0.1 =
        // 0.9, so 90, and L=11 gives 80. playerLavaMob sits 30 below this value and never drops
        // under 0, so it is 70 at L=1.
        float cpuLavaMob = ((float)(1 - 0.05f * (GameVariables.CurrentLevel - 1) + (0.25 * (Math.Floor((double)(GameVariables.CurrentLevel - 1) / 5))) - (Math.Min(0.5, 0.10000000149011612*Math.Floor((double)(GameVariables.CurrentLevel - 1) / 5))))) * 100;
        float playerLavaMob = Math.Max(cpuLavaMob - 30, 0);

        // Levels 1 to 5 map to 50, 40, 30, 20 and 10; any other level, including 0 or less, gives
        // 0.
        switch (GameVariables.CurrentLevel)
        {
            case 1:
                dumbCPU_Chance = 50;
                break;
            case 2:
                dumbCPU_Chance = 40;
                break;
            case 3:
                dumbCPU_Chance = 30;
                break;
            case 4:
                dumbCPU_Chance = 20;
                break;
            case 5:
                dumbCPU_Chance = 10;
                break;
            default:
                dumbCPU_Chance = 0;
                break;
        }

        // A win rate at or below playerLavaMob flags the player for favoured draws. At or above
        // cpuLavaMob, one CPU is flagged instead. Any value between the two leaves every seat on
        // plain draws.
        if (winRate <= playerLavaMob)
        {
            isPlayerLavaMob = true;
        }
        else if (winRate >= cpuLavaMob)
        {
            // Random.Range with int bounds excludes the upper bound, so this picks CPU 1, 2 or 3.
            whichCPULavaMob = UnityEngine.Random.Range(1, 4);

            double bonus = 0;

            // If several buildings are named lucky_star, the last one's currentEffect is used; if
            // none is, bonus stays 0.
            for (int i = 0; i < GameVariables.gameSave.buildingList.Length; i++)
            {
                if (GameVariables.gameSave.buildingList[i].name == "lucky_star")
                {
                    bonus = GameVariables.gameSave.buildingList[i].currentEffect;
                }
            }

            // Compares the building effect times ten with a roll from 0 to 999. An effect of 5
            // gives 50, so rolls 0 to 50 pass, 51 chances in 1000. With a bonus of 0, a roll of 0
            // still passes. When this passes, the player and one CPU are both flagged.
            int bonusInt = (int) Mathf.Round ((float) bonus * 10f);
            int bonusChance = UnityEngine.Random.Range(0, 1000);
            
            if(bonusInt >= bonusChance)
            {
                isPlayerLavaMob = true;
            }
        }

        // Candidate pool for favoured draws: a copy of every deck entry whose x is 8 or more.
        // Every draw below removes its card from both this list and deck_List, so no card is dealt
        // twice.
        List<Vector2> luckStar_Deck_List = new List<Vector2>();

        for (int i = 0; i < deck_List.Count; i++)
        {
            if (deck_List[i].x >= 8f)
            {
                luckStar_Deck_List.Add(deck_List[i]);
            }
        }

        currentSelections = new List <Vector3>();
        currentCPUSelection = new List<Vector3>();
        currentTransforms = new List<Transform>();
        resetCounter = 0;

        if (lastWinner == "None")
        {
            currentTableHands = new Vector4(0, 0, 0, 0);
        }
        else
        {
            currentTableHands = new Vector4(100, 0, 0, 0);
        }

        currentHands = Vector4.zero;
        currentFlush = new List<float>();
        currentTableFlush = new List<float>();
        currentPairCounts = 0;
        currentToAKCounts = 0;
        currentFoAKCounts = 0;
        currentStraightCounts = 0;
        currentStraightFlushCounts = 0;
        currentFlushCounts = 0;
        dragonCounts = 0;
        btn_pairCounts = 0;
        btn_toakCounts = 0;
        btn_foakCounts = 0;
        btn_straightCounts = 0;
        btn_straightflushCounts = 0;
        btn_fullHouseCounts = 0;
        btn_flushCounts = 0;
        playTimer = 0;
        // currentUpperHandOrder starts at Null; the player's sorting pass sets it to South only
        // when the player leads the first round, and from then on the Pass button is not reset to
        // green.
        currentUpperHandOrder = HandOrder.Null;
        canPlayHands = false;
        smartTransform_List = new List<List<Transform>>();
        smart_Counter = "0";
        smart_Index = 0;
        tipTransform_List = new List<List<Transform>>();
        drawSeed = 0;

        if (drawSeed != 0)
        {
            UnityEngine.Random.seed = drawSeed;
        }
        else
        {
            // Seeds Unity's random generator from the current clock tick count truncated to int,
            // so each deal gets a different sequence.
            DateTime now = DateTime.Now;
            int resetSeed = (int)now.Ticks;
            UnityEngine.Random.seed = resetSeed;
        }

        // Draw A Card From The Deck and Store It In deck_List[]

        for (int i = 0; i < 52; i++)
        {
            // Each iteration deals one card to the seat named by drawOrder; 52 iterations give
            // each of the four seats 13 cards.
            switch (drawOrder.ToString())
            {
                case "1":
                    // Declare Draw Index
                    int drawIndex = 0;
                    // A roll from 0 to 99 is compared with luckStarModePercentage, so a setting of
                    // p gives a flagged seat a p% chance on each of its draws to take from the
                    // favoured pool.
                    int luckstarChance = UnityEngine.Random.Range(0, 100);
                   
                    // If Player Lava Mob and the Lucky Star chance hits, draw luckStar_Deck_List
                    if (isPlayerLavaMob && luckstarChance < luckStarModePercentage)
                    {
                        // When the favoured pool is empty, the draw falls back to the full deck.
                        if (luckStar_Deck_List.Count > 0)
                        {
                            drawIndex = UnityEngine.Random.Range(0, luckStar_Deck_List.Count);

                            // Store this particular card (in the form of a vector3) into Own_Deck_List
                            own_Deck_List.Add(luckStar_Deck_List[drawIndex]);

                            // Remove This Particular Card From Original Deck And luckStar Deck
                            if(deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                // Removal is by value, because the card's position in deck_List is
                                // not drawIndex, which indexes the favoured pool.
                                deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }

                            if (luckStar_Deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                luckStar_Deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }
                        }
                        else
                        {
                            drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                            // Store this particular card (in the form of a vector3) into Own_Deck_List
                            own_Deck_List.Add(deck_List[drawIndex]);

                            // Remove This Particular Card From Original Deck
                            deck_List.Remove(deck_List[drawIndex]);
                        }
                    }
                    else
                    {
                        // Plain draw: a uniform pick from whatever is left in deck_List.
                        drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                        // Store this particular card (in the form of a vector3) into Own_Deck_List
                        own_Deck_List.Add(deck_List[drawIndex]);

                        // Plain draws also remove the card from the favoured pool, so it cannot
                        // come out again through that list.
                        if (luckStar_Deck_List.Contains(deck_List[drawIndex]))
                        {
                            luckStar_Deck_List.Remove(deck_List[drawIndex]);
                        }

                        // Remove This Particular Card From Original Deck
                        deck_List.Remove(deck_List[drawIndex]);
                    }

                        // Edit the X position to arrange the card

                        own_Deck_List[own_Index] = new Vector3(own_Deck_List[own_Index].x, own_Deck_List[own_Index].y, own_xPosition);

                        // Just before this, the entry's z was set to own_xPosition, the card's
                        // local x; the sorting pass later finds this Transform by comparing
                        // localPosition.x with that z. Each card sits one unit to the right of and
                        // one unit nearer than the previous card, and sorting orders step by two
                        // so the child sprites fit between cards.
                        Transform tempCard = PoolManager.Pools["CardSpawner"].Spawn("Card", playerCards_Transform);
                        tempCard.localPosition = new Vector3(own_xPosition, 1.74f, (own_Index * -1));
                        tempCard.localScale = new Vector3(1, 1, 1);
                        // Only the player's cards get an enabled collider and the Card tag, which
                        // mark them as pickable; CPU cards are tagged CPU_Card instead.
                        tempCard.FindChild("Card").GetComponent<BoxCollider>().enabled = true;
                        tempCard.FindChild("Card").tag = "Card";
                        tempCard.FindChild("Card").GetComponent<tk2dSprite>().SetSprite("card");
                        tempCard.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = own_Index * 2;
                        // The deal sound plays only for the player's cards, once per card.
                        button_AudioPlayer.PlayOneShot(Manager.Effect_Clips[1]);
                    int order = own_Index * 2;

                    // Flags two specific cards in the player's hand for later checks: x 13 with y
                    // 4, and x 1 with y 1.
                    if (own_Deck_List[own_Index].y == 4 && own_Deck_List[own_Index].x == 13)
                    {
                        spades2 = 1;
                    }

                    if (own_Deck_List[own_Index].y == 1 && own_Deck_List[own_Index].x == 1)
                    {
                        diamonds3 = 1;
                    }

                    // Walks the card's child sprites and styles each one by name: Number, Suit,
                    // and any other child treated as the face overlay.
                    foreach (Transform child in tempCard.FindChild("Card"))
                        {
                            switch (child.name)
                            {
                                case "Number":
                                    string suit = string.Empty;

                                    // Chooses the number sprite prefix: b_ when y equals suitType
                                    // or 4, r_ for every other y.
                                    if (own_Deck_List[own_Index].y == suitType || own_Deck_List[own_Index].y == 4)
                                    {
                                        suit = "b_";
                                    }
                                    else
                                    {
                                        suit = "r_";
                                    }

                                child.GetComponent<tk2dSprite>().SetSprite(suit + own_Deck_List[own_Index].x.ToString());
                                    child.GetComponent<tk2dSprite>().SortingOrder = order + 2;

                                    break;

                                case "Suit":

                                // x values 9, 10 and 11 use the suit sprite with an s suffix;
                                // every other x uses the plain suit sprite.
                                switch (own_Deck_List[own_Index].x.ToString())
                                {
                                    case "9":
                                        child.GetComponent<tk2dSprite>().SetSprite("suit_" + own_Deck_List[own_Index].y.ToString() + "s");

                                        break;

                                    case "10":
                                        child.GetComponent<tk2dSprite>().SetSprite("suit_" + (own_Deck_List[own_Index].y).ToString() + "s");

                                        break;

                                    case "11":
                                        child.GetComponent<tk2dSprite>().SetSprite("suit_" + (own_Deck_List[own_Index].y).ToString() + "s");

                                        break;

                                    default:
                                        child.GetComponent<tk2dSprite>().SetSprite("suit_" + own_Deck_List[own_Index].y.ToString());

                                        break;
                                }
                                child.GetComponent<tk2dSprite>().SortingOrder = order + 2;

                                    break;

                                default:
                                    // The same three x values enable the overlay and set it to j,
                                    // q or k; for any other x the overlay is hidden.
                                    switch (own_Deck_List[own_Index].x.ToString())
                                    {
                                        case "9":
                                            child.gameObject.SetActive(true);
                                            child.GetComponent<tk2dSprite>().SetSprite("j");
                                            break;
                                        case "10":
                                            child.gameObject.SetActive(true);
                                            child.GetComponent<tk2dSprite>().SetSprite("q");
                                            break;
                                        case "11":
                                            child.gameObject.SetActive(true);
                                            child.GetComponent<tk2dSprite>().SetSprite("k");
                                            break;
                                        default:
                                            child.gameObject.SetActive(false);
                                            break;
                                    }

                                    // The overlay sits one sorting step above the card, while the
                                    // number and suit sit two steps above it.
                                    child.GetComponent<tk2dSprite>().SortingOrder = order + 1;

                                    break;
                            }
                        }

                        own_xPosition++;

                        own_DeckTransform_List.Add(tempCard);

                    // The per-seat index counts the cards dealt so far and always addresses the
                    // entry just added to that seat's list.
                    own_Index++;
                    drawOrder = 2;
                    break;

                case "2":
                    // Declare Draw Index
                    drawIndex = 0;
                    luckstarChance = UnityEngine.Random.Range(0, 100);

                    // If CPU 3 is the Lava Mob and the Lucky Star chance hits, draw luckStar_Deck_List
                    if (whichCPULavaMob == 3 && luckstarChance < luckStarModePercentage)
                    {
                        if (luckStar_Deck_List.Count > 0)
                        {
                            drawIndex = UnityEngine.Random.Range(0, luckStar_Deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_3_Deck_List
                            cpu_3_Deck_List.Add(luckStar_Deck_List[drawIndex]);

                            // Remove This Particular Card From Original Deck
                            if (deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }

                            if (luckStar_Deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                luckStar_Deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }
                        }
                        else
                        {
                            drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_3_Deck_List
                            cpu_3_Deck_List.Add(deck_List[drawIndex]);
                            deck_List.Remove(deck_List[drawIndex]);
                        }
                    }
                    else
                    {
                        drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                        // Store this particular card (in the form of a vector3) into cpu_3_Deck_List
                        cpu_3_Deck_List.Add(deck_List[drawIndex]);

                        if (luckStar_Deck_List.Contains(deck_List[drawIndex]))
                        {
                            luckStar_Deck_List.Remove(deck_List[drawIndex]);
                        }

                        // Remove This Particular Card From Original Deck
                        deck_List.Remove(deck_List[drawIndex]);
                    }

                    // The label shows the running card count. The CPU card is then spawned under
                    // spawnerTransform with a card-back sprite at x from 100 upward, and that same
                    // x goes into the entry's z as its lookup key.
                    count_Cpu_3.text = cpu_3_Deck_List.Count.ToString();

                        // Edit the X position to arrange the card

                        cpu_3_Deck_List[cpu_3_Index] = new Vector3(cpu_3_Deck_List[cpu_3_Index].x, cpu_3_Deck_List[cpu_3_Index].y, cpu_3_xPosition);

                        // Create Card Deck Texture and Enable The Scripts

                        Transform cpu_3_Card = PoolManager.Pools["CardSpawner"].Spawn("Card", new Vector3(cpu_3_xPosition, 2.38f, 0), Quaternion.Euler(new Vector3(0, 0, 0)), spawnerTransform);
                            cpu_3_Card.localPosition = new Vector3(cpu_3_xPosition, 2.38f, 0);
                            cpu_3_Card.localScale = new Vector3(1, 1, 1);
                            cpu_3_Card.FindChild("Card").tag = "CPU_Card";
                            cpu_3_Card.FindChild("Card").GetComponent<tk2dSprite>().SetSprite("icon_ai_card");
                            // Sorting order is the card's index in the hand, so later cards draw
                            // on top.
                            cpu_3_Card.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = cpu_3_Index;

                            cpu_3_xPosition++;
                            cpu_3_DeckTransform_List.Add(cpu_3_Card);

                    cpu_3_Index++;
                    // CPU 3 is followed by CPU 2.
                    drawOrder = 3;
                    break;

                    case "3":
                    // Declare Draw Index
                    drawIndex = 0;
                    luckstarChance = UnityEngine.Random.Range(0, 100);

                    // If CPU 2 is the Lava Mob and the Lucky Star chance hits, draw luckStar_Deck_List
                    if (whichCPULavaMob == 2 && luckstarChance < luckStarModePercentage)
                    {
                        if (luckStar_Deck_List.Count > 0)
                        {
                            drawIndex = UnityEngine.Random.Range(0, luckStar_Deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_2_Deck_List
                            cpu_2_Deck_List.Add(luckStar_Deck_List[drawIndex]);

                            // Remove This Particular Card From Original Deck
                            if (deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }

                            if (luckStar_Deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                luckStar_Deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }
                        }
                        else
                        {
                            drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_2_Deck_List
                            cpu_2_Deck_List.Add(deck_List[drawIndex]);
                            deck_List.Remove(deck_List[drawIndex]);
                        }
                    }
                    else
                    {
                        drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                        // Store this particular card (in the form of a vector3) into cpu_2_Deck_List
                        cpu_2_Deck_List.Add(deck_List[drawIndex]);

                        if (luckStar_Deck_List.Contains(deck_List[drawIndex]))
                        {
                            luckStar_Deck_List.Remove(deck_List[drawIndex]);
                        }

                        // Remove This Particular Card From Original Deck
                        deck_List.Remove(deck_List[drawIndex]);
                    }

                        // CPU 2's cards sit at local y 10, compared with 2.38 for CPU 3 and 2.05
                        // for CPU 1.
                        count_Cpu_2.text = cpu_2_Deck_List.Count.ToString();

                        // Edit the X position to arrange the card

                        cpu_2_Deck_List[cpu_2_Index] = new Vector3(cpu_2_Deck_List[cpu_2_Index].x, cpu_2_Deck_List[cpu_2_Index].y, cpu_2_xPosition);

                        // Create Card Deck Texture and Enable The Scripts

                        Transform cpu_2_Card = PoolManager.Pools["CardSpawner"].Spawn("Card", new Vector3(cpu_2_xPosition, 10, 0), Quaternion.Euler(Vector3.zero), spawnerTransform);
                            cpu_2_Card.localPosition = new Vector3(cpu_2_xPosition, 10, 0);
                            cpu_2_Card.localScale = new Vector3(1, 1, 1);
                            cpu_2_Card.FindChild("Card").tag = "CPU_Card";
                            cpu_2_Card.FindChild("Card").GetComponent<tk2dSprite>().SetSprite("icon_ai_card");
                            cpu_2_Card.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = cpu_2_Index;

                            cpu_2_xPosition++;
                            cpu_2_DeckTransform_List.Add(cpu_2_Card);

                    cpu_2_Index++;
                    drawOrder = 4;
                    break;

                    case "4":
                    // Declare Draw Index
                    drawIndex = 0;
                    luckstarChance = UnityEngine.Random.Range(0, 100);

                    // If CPU 1 is the Lava Mob and the Lucky Star chance hits, draw luckStar_Deck_List
                    if (whichCPULavaMob == 1 && luckstarChance < luckStarModePercentage)
                    {
                        if (luckStar_Deck_List.Count > 0)
                        {
                            drawIndex = UnityEngine.Random.Range(0, luckStar_Deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_1_Deck_List
                            cpu_1_Deck_List.Add(luckStar_Deck_List[drawIndex]);

                            // Remove This Particular Card From Original Deck
                            if (deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }

                            if (luckStar_Deck_List.Contains(luckStar_Deck_List[drawIndex]))
                            {
                                luckStar_Deck_List.Remove(luckStar_Deck_List[drawIndex]);
                            }
                        }
                        else
                        {
                            drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                            // Store this particular card (in the form of a vector3) into cpu_1_Deck_List
                            cpu_1_Deck_List.Add(deck_List[drawIndex]);
                            deck_List.Remove(deck_List[drawIndex]);
                        }
                    }
                    else
                    {
                        drawIndex = UnityEngine.Random.Range(0, deck_List.Count);

                        // Store this particular card (in the form of a vector3) into cpu_1_Deck_List
                        cpu_1_Deck_List.Add(deck_List[drawIndex]);

                        if (luckStar_Deck_List.Contains(deck_List[drawIndex]))
                        {
                            luckStar_Deck_List.Remove(deck_List[drawIndex]);
                        }

                        // Remove This Particular Card From Original Deck
                        deck_List.Remove(deck_List[drawIndex]);
                    }

                        count_Cpu_1.text = cpu_1_Deck_List.Count.ToString();

                        // Edit the X position to arrange the card

                        cpu_1_Deck_List[cpu_1_Index] = new Vector3(cpu_1_Deck_List[cpu_1_Index].x, cpu_1_Deck_List[cpu_1_Index].y, cpu_1_xPosition);

                        // Create Card Deck Texture and Enable The Scripts

                        Transform cpu_1_Card = PoolManager.Pools["CardSpawner"].Spawn("Card", new Vector3(cpu_1_xPosition, 2.05f, 0), Quaternion.Euler(new Vector3(0, 0, 0)), spawnerTransform);
                            cpu_1_Card.localPosition = new Vector3(cpu_1_xPosition, 2.05f, 0);
                            cpu_1_Card.localScale = new Vector3(1, 1, 1);
                            cpu_1_Card.FindChild("Card").tag = "CPU_Card";
                            cpu_1_Card.FindChild("Card").GetComponent<tk2dSprite>().SetSprite("icon_ai_card");
                            cpu_1_Card.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = cpu_1_Index;

                            cpu_1_xPosition++;
                            cpu_1_DeckTransform_List.Add(cpu_1_Card);

                    cpu_1_Index++;
                    // CPU 1 closes the cycle and passes the next card back to the player.
                    drawOrder = 1;
                    break;
                default:
                    break;
            }

            // Yields once per card, so the deal is spread over frames and each player card's sound
            // plays on its own step.
            yield return new WaitForSeconds(0.0f);
        }

        // Sort cards by index (Each player has 13 cards)

        List<Transform> temp_DeckTransform_List_Remove = new List<Transform>(own_DeckTransform_List);
        // Sorting builds the Transform list in hand order: each matched Transform moves from the
        // Remove copy to the Add list.
        List<Transform> temp_DeckTransform_List_Add = new List<Transform>();

        // List.Sort is not a stable sort, so cards that share an x can end up in any y order; the
        // passes below settle that.
        own_Deck_List.Sort((a, b) => a.x.CompareTo(b.x));

        // 使同數字蕉葉方塊順序
        for (int x = 0; x < own_Deck_List.Count; x++)
        {
            // Bubble passes over neighbouring pairs: when two neighbours share an x, the lower y
            // is moved first. For example, (5,3),(5,1) becomes (5,1),(5,3). Running one pass per
            // card is enough to settle any run of equal x.
            for (int i = 0; i < own_Deck_List.Count; i++)
            {
                if (i < own_Deck_List.Count - 1)
                {
                    if (own_Deck_List[i].x == own_Deck_List[i + 1].x)
                    {
                        if (own_Deck_List[i].y > own_Deck_List[i + 1].y)
                        {
                            Vector3 tempVectorHolder_1 = own_Deck_List[i + 1];
                            Vector3 tempVectorHolder_2 = own_Deck_List[i];

                            own_Deck_List[i + 1] = tempVectorHolder_2;
                            own_Deck_List[i] = tempVectorHolder_1;
                        }
                    }
                }
            }
        }
        // 使同數字蕉葉方塊順序 END

        for (int i = 0; i < own_Deck_List.Count; i++)
        {
            // Finds the Transform whose local x still equals this entry's stored z. It moves that
            // card to slot -6+i with z -i and sorting order 2i, then writes the new x back into z
            // so the key stays valid. The break right after the removal stops the foreach before
            // it walks the changed list.
            foreach (Transform child in temp_DeckTransform_List_Remove)
            {
                if (child.localPosition.x == own_Deck_List[i].z)
                {
                    child.localPosition = new Vector3(-6 + (i * 1), child.localPosition.y, (i * -1));
                    child.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = i * 2;

                    int order = child.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder;
                    
                    foreach (Transform sprite in child.FindChild("Card"))
                    {
                        switch (sprite.name)
                        {
                            // Suit_A sprites go one step above the card and every other child goes
                            // two steps above; continue skips the shared line for Suit_A.
                            case "Suit_A":
                                sprite.GetComponent<tk2dSprite>().SortingOrder = order + 1;
                                
                                continue;
                            default:
                                break;
                        }

                        sprite.GetComponent<tk2dSprite>().SortingOrder = order + 2;
                    }

                    own_Deck_List[i] = new Vector3(own_Deck_List[i].x, own_Deck_List[i].y, -6 + (i * 1));
                    temp_DeckTransform_List_Add.Add(child);
                    temp_DeckTransform_List_Remove.Remove(child);
                    break;
                }
            }

            // On the first round, whoever holds rank 1 of suit 1 leads. After that the last winner
            // leads. On the first round the Pass button turns black for the leader, presumably
            // because they can't pass, and the cards after that one leave it black.
            if (lastWinner == "None")
            {
                if (own_Deck_List[i].x == 1)
                {
                    if (own_Deck_List[i].y == 1)
                    {
                        handOrder = HandOrder.South;
                        playOrder = HandOrder.South;
                        currentUpperHandOrder = HandOrder.South;
                        btn_Pass_Sprite.FindChild("Left").GetComponent<tk2dSprite>().SetSprite("btn_bg_black");
                        btn_Pass_Sprite.FindChild("Right").GetComponent<tk2dSprite>().SetSprite("btn_bg_black");
                        btn_Pass_Sprite.FindChild("btn_word_pass").GetComponent<tk2dSprite>().SetSprite("btn_word_pass2");
                        upper_Player.gameObject.SetActive(true);
                        upper_Player.SetSprite("GameUI_Diamond3");
                    }
                    else if (currentUpperHandOrder != HandOrder.South)
                    {
                        btn_Pass_Sprite.FindChild("Left").GetComponent<tk2dSprite>().SetSprite("btn_bg_green");
                        btn_Pass_Sprite.FindChild("Right").GetComponent<tk2dSprite>().SetSprite("btn_bg_green");
                        btn_Pass_Sprite.FindChild("btn_word_pass").GetComponent<tk2dSprite>().SetSprite("btn_word_pass");
                    }
                }
                else if (currentUpperHandOrder != HandOrder.South)
                {
                    btn_Pass_Sprite.FindChild("Left").GetComponent<tk2dSprite>().SetSprite("btn_bg_green");
                    btn_Pass_Sprite.FindChild("Right").GetComponent<tk2dSprite>().SetSprite("btn_bg_green");
                    btn_Pass_Sprite.FindChild("btn_word_pass").GetComponent<tk2dSprite>().SetSprite("btn_word_pass");
                }
            }
            else if (lastWinner == "Player")
            {
                // This branch runs once for every card in the hand, so the same lead settings are
                // applied 13 times with the same result.
                handOrder = HandOrder.South;
                playOrder = HandOrder.South;
                btn_Pass_Sprite.FindChild("Left").GetComponent<tk2dSprite>().SetSprite("btn_bg_black");
                btn_Pass_Sprite.FindChild("Right").GetComponent<tk2dSprite>().SetSprite("btn_bg_black");
                btn_Pass_Sprite.FindChild("btn_word_pass").GetComponent<tk2dSprite>().SetSprite("btn_word_pass2");
                upper_Player.gameObject.SetActive(true);
                upper_Player.SetSprite("GameUI_Win");
            }
        }

        // The Add list now holds the Transforms in sorted order, so index i names the same card
        // here and in own_Deck_List.
        own_DeckTransform_List = temp_DeckTransform_List_Add;
        
        for (int i = 0; i < own_DeckTransform_List.Count; i++)
        {
            if (i < own_DeckTransform_List.Count - 1)
            {
                // Every card except the last gets a narrow box shifted left, matching the one-unit
                // spacing of the overlapping cards. The last card, which has nothing on top of it,
                // keeps the full 2.45-wide box.
                own_DeckTransform_List[i].Find("Card").GetComponent<BoxCollider>().size = new Vector3(1f, 3.5f, 1);
                own_DeckTransform_List[i].Find("Card").GetComponent<BoxCollider>().center = new Vector3(-0.7f, 0, 0);
            }
            else
            {
                own_DeckTransform_List[i].Find("Card").GetComponent<BoxCollider>().size = new Vector3(2.45f, 3.5f, 1f);
                own_DeckTransform_List[i].Find("Card").GetComponent<BoxCollider>().center = new Vector3(0f, 0, 0);
            }
        }

        // Arrange CPU 1's deck
        temp_DeckTransform_List_Remove = new List<Transform>(cpu_1_DeckTransform_List);
        // CPU hands are sorted by x only and laid out from 100 upward. Assigning a Vector2 to
        // localPosition resets the local z to 0.
        temp_DeckTransform_List_Add = new List<Transform>();

        cpu_1_Deck_List.Sort((a, b) => a.x.CompareTo(b.x));

        for (int i = 0; i < cpu_1_Deck_List.Count; i++)
        {
            foreach (Transform child in temp_DeckTransform_List_Remove)
            {
                if (child.localPosition.x == cpu_1_Deck_List[i].z)
                {
                    child.localPosition = new Vector2(100 + (i * 1), child.localPosition.y);
                    child.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = i;
                    cpu_1_Deck_List[i] = new Vector3(cpu_1_Deck_List[i].x, cpu_1_Deck_List[i].y, 100 + (i * 1));
                    temp_DeckTransform_List_Add.Add(child);
                    temp_DeckTransform_List_Remove.Remove(child);
                    break;
                }
            }

            // On the first round, the CPU holding x 1 with y 1 leads; CPU 1 is West, CPU 2 North
            // and CPU 3 East. On later rounds, lastWinner alone picks the leader.
            if (lastWinner == "None")
            {
                if (cpu_1_Deck_List[i].x == 1)
                {
                    if (cpu_1_Deck_List[i].y == 1)
                    {
                        handOrder = HandOrder.West;
                        playOrder = HandOrder.West;
                        upper_CPU_1.gameObject.SetActive(true);
                        upper_CPU_1.SetSprite("GameUI_Diamond3");
                    }
                }
            }
            else if (lastWinner == "CPU_1")
            {
                handOrder = HandOrder.West;
                playOrder = HandOrder.West;
                upper_CPU_1.gameObject.SetActive(true);
                upper_CPU_1.SetSprite("GameUI_Win");
            }

        }

        // The CPU 1 Transform list is replaced by its sorted copy, matching cpu_1_Deck_List index
        // for index.
        cpu_1_DeckTransform_List = temp_DeckTransform_List_Add;

        // Arrange CPU 2's deck
        temp_DeckTransform_List_Remove = new List<Transform>(cpu_2_DeckTransform_List);
        temp_DeckTransform_List_Add = new List<Transform>();

        cpu_2_Deck_List.Sort((a, b) => a.x.CompareTo(b.x));

        for (int i = 0; i < cpu_2_Deck_List.Count; i++)
        {
            foreach (Transform child in temp_DeckTransform_List_Remove)
            {
                if (child.localPosition.x == cpu_2_Deck_List[i].z)
                {
                    child.localPosition = new Vector2(100 + (i * 1), child.localPosition.y);
                    child.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = i;
                    cpu_2_Deck_List[i] = new Vector3(cpu_2_Deck_List[i].x, cpu_2_Deck_List[i].y, 100 + (i * 1));
                    temp_DeckTransform_List_Add.Add(child);
                    temp_DeckTransform_List_Remove.Remove(child);
                    break;
                }
            }

            // Same lead rule for CPU 2, seated North.
            if (lastWinner == "None")
            {
                if (cpu_2_Deck_List[i].x == 1)
                {
                    if (cpu_2_Deck_List[i].y == 1)
                    {
                        handOrder = HandOrder.North;
                        playOrder = HandOrder.North;
                        upper_CPU_2.gameObject.SetActive(true);
                        upper_CPU_2.SetSprite("GameUI_Diamond3");
                    }
                }
            }
            else if (lastWinner == "CPU_2")
            {
                handOrder = HandOrder.North;
                playOrder = HandOrder.North;
                upper_CPU_2.gameObject.SetActive(true);
                upper_CPU_2.SetSprite("GameUI_Win");
            }

        }

        cpu_2_DeckTransform_List = temp_DeckTransform_List_Add;

        // Arrange CPU 3's deck
        temp_DeckTransform_List_Remove = new List<Transform>(cpu_3_DeckTransform_List);
        temp_DeckTransform_List_Add = new List<Transform>();

        cpu_3_Deck_List.Sort((a, b) => a.x.CompareTo(b.x));

        for (int i = 0; i < cpu_3_Deck_List.Count; i++)
        {
            foreach (Transform child in temp_DeckTransform_List_Remove)
            {
                if (child.localPosition.x == cpu_3_Deck_List[i].z)
                {
                    child.localPosition = new Vector2(100 + (i * 1), child.localPosition.y);
                    child.FindChild("Card").GetComponent<tk2dSprite>().SortingOrder = i;
                    cpu_3_Deck_List[i] = new Vector3(cpu_3_Deck_List[i].x, cpu_3_Deck_List[i].y, 100 + (i * 1));
                    temp_DeckTransform_List_Add.Add(child);
                    temp_DeckTransform_List_Remove.Remove(child);
                    break;
                }
            }

            // Same lead rule for CPU 3, seated East.
            if (lastWinner == "None")
            {
                if (cpu_3_Deck_List[i].x == 1)
                {
                    if (cpu_3_Deck_List[i].y == 1)
                    {
                        handOrder = HandOrder.East;
                        playOrder = HandOrder.East;
                        upper_CPU_3.gameObject.SetActive(true);
                        upper_CPU_3.SetSprite("GameUI_Diamond3");
                    }
                }
            }
            else if (lastWinner == "CPU_3")
            {
                handOrder = HandOrder.East;
                playOrder = HandOrder.East;
                upper_CPU_3.gameObject.SetActive(true);
                upper_CPU_3.SetSprite("GameUI_Win");
            }
        }

        cpu_3_DeckTransform_List = temp_DeckTransform_List_Add;

        // Evaluates the sorted player hand with an empty selection; this runs before
        // hasFinishedDrawing turns true.
        HandsCheck(own_Deck_List, currentSelections);

        hasFinishedDrawing = true;
        // Hands control on through Unity's SendMessage, which calls a PlayCard method on any
        // component of GamePlay.Self_Obj.
        GamePlay.Self_Obj.SendMessage("PlayCard");
    }
}
