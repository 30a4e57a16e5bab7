using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Issue 4: Big Two hand recognition and comparison, through GamePlayManager's own methods.</summary>
public class HandRulesTests
{
    const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    static object Call(object target, string name, params object[] args)
    {
        return typeof(GamePlayManager).GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
    }

    /// <summary>"3D 10S JC AH 2S": rank 3..2 is x 1..13, suit D C H S is y 1..4.</summary>
    static List<Vector3> Cards(string text)
    {
        const string ranks = "3 4 5 6 7 8 9 10 J Q K A 2";
        List<string> order = ranks.Split(' ').ToList();
        return text.Split(' ').Select(c => new Vector3(order.IndexOf(c.Substring(0, c.Length - 1)) + 1, "DCHS".IndexOf(c[c.Length - 1]) + 1, 0)).ToList();
    }

    static Vector4 Eval(string cards, List<float> flush = null)
    {
        return (Vector4)Call(null, "EvaluateHand", Cards(cards), flush ?? new List<float>());
    }

    static int Kind(string cards) { return (int)Eval(cards).x; }

    /// <summary>May this hand go on a table where that hand was played (or on an opening/free table).</summary>
    static bool Beats(string hand, string table, float state = -1)
    {
        List<float> handFlush = new List<float>(), tableFlush = new List<float>();
        Vector4 h = Eval(hand, handFlush);
        Vector4 t = state >= 0 ? new Vector4(state, 0, 0, 0) : Eval(table, tableFlush);
        return (bool)Call(null, "BeatsTable", h, handFlush, Cards(hand), t, tableFlush);
    }

    const string Dragon = "3D 4C 5H 6S 7D 8C 9H 10S JD QC KH AS 2D";

    [Fact]
    public void HandsAreRecognisedByKind()
    {
        Assert.Equal(1, Kind("2S"));
        Assert.Equal(2, Kind("3D 3S"));
        Assert.Equal(-1, Kind("3D 4D"));
        Assert.Equal(3, Kind("KD KC KS"));
        Assert.Equal(-1, Kind("KD KC AS"));
        Assert.Equal(-1, Kind("3D 3C 3H 3S"));                  // four cards make no play
        Assert.Equal(5, Kind("3D 4C 5H 6S 7D"));
        Assert.Equal(5, Kind("JD QC KH AS 2D"));                // the 2 tops the highest straight
        Assert.Equal(-1, Kind("AD 2C 3H 4S 5D"));               // no wrap-around
        Assert.Equal(-1, Kind("KD AC 2H 3S 4D"));
        Assert.Equal(6, Kind("3D 5D 7D 9D JD"));
        Assert.Equal(7, Kind("3D 3C 3H 5S 5D"));
        Assert.Equal(8, Kind("9D 9C 9H 9S 5D"));
        Assert.Equal(9, Kind("3H 4H 5H 6H 7H"));
        Assert.Equal(-1, Kind("3D 3C 4H 4S 5D"));               // two pairs
        Assert.Equal(13, Kind(Dragon));
        Assert.Equal(-1, Kind("3D 3C 5H 6S 7D 8C 9H 10S JD QC KH AS 2D"));
    }

    [Fact]
    public void HandsOfOneKindCompareByRankThenSuit()
    {
        Assert.True(Beats("3S", "3D"));                          // suits: diamonds < clubs < hearts < spades
        Assert.False(Beats("3H", "3S"));
        Assert.True(Beats("4D", "3S"));
        Assert.True(Beats("2D", "AS"));
        Assert.False(Beats("3D", "3D"));
        Assert.True(Beats("5C 5S", "5D 5H"));                   // pairs by their higher card
        Assert.False(Beats("5D 5H", "5C 5S"));
        Assert.True(Beats("6D 6C", "5H 5S"));
        Assert.True(Beats("4D 4C 4H", "3C 3H 3S"));
        Assert.True(Beats("4D 5C 6H 7S 8D", "3D 4C 5H 6S 7S"));  // straights by the highest card
        Assert.True(Beats("3D 4C 5H 6S 7S", "3C 4D 5S 6H 7H"));
        Assert.True(Beats("JD QC KH AS 2D", "10S JC QH KS AS"));
        Assert.True(Beats("3D 5D 7D 9D KD", "3S 5S 7S 9S QS"));  // flushes from the top rank down, then the suit
        Assert.True(Beats("3D 6D 7D 9D QD", "3S 5S 7S 9S QS"));
        Assert.True(Beats("3S 5S 7S 9S QS", "3C 5C 7C 9C QC"));
        Assert.False(Beats("3C 5C 7C 9C QC", "3S 5S 7S 9S QS"));
        Assert.True(Beats("4D 4C 4H 3S 3D", "3C 3H 3S AS AD"));  // full houses and fours by the rank of the set
        Assert.True(Beats("4D 4C 4H 4S 3D", "3C 3H 3S 3D 2S"));
        Assert.True(Beats("4D 5D 6D 7D 8D", "3S 4S 5S 6S 7S"));  // straight flushes by the highest card
        Assert.True(Beats("3S 4S 5S 6S 7S", "3H 4H 5H 6H 7H"));
    }

    [Fact]
    public void FiveCardKindsRankAndOnlyTheSameCountMayFollow()
    {
        Assert.True(Beats("3D 5D 7D 9D JD", "JS QC KH AS 2S"));   // flush > straight
        Assert.False(Beats("JS QC KH AS 2S", "3D 5D 7D 9D JD"));
        Assert.True(Beats("3D 3C 3H 4S 4D", "3S 5S 7S 9S 2S"));   // full house > flush
        Assert.True(Beats("3D 3C 3H 3S 4D", "2D 2C 2H AS AD"));   // four of a kind > full house
        Assert.True(Beats("3H 4H 5H 6H 7H", "2D 2C 2H 2S AD"));   // straight flush > four of a kind
        Assert.False(Beats("2D 2C 2H 2S AD", "3H 4H 5H 6H 7H"));
        Assert.False(Beats("3D 3C", "2S"));                        // a pair can't follow a single
        Assert.False(Beats("3D 3C 3H 3S 4D", "5D 5C"));            // no bombs
        Assert.False(Beats("3D 4D", "2S", 100));                   // no play is never legal
        Assert.True(Beats(Dragon, "2D 2C 2H 2S AD"));              // a Dragon goes on anything
        Assert.True(Beats("4D 4C", "", 100));                      // a free lead takes any play
        Assert.False(Beats("4D 4C", "", 0));                       // the first lead must hold the 3 of diamonds
        Assert.True(Beats("3D 4C 5H 6S 7D", "", 0));
        Assert.False(Beats("3C", "", 0));
    }

    [Fact]
    public void CandidatesBeatTheTableWeakestFirstAndTheButtonsLightForHeldKinds()
    {
        List<Vector3> hand = Cards("3D 3C 3H 4S 5D 6C 7H 9D JD QD KD 2C 2S");
        var legal = ((System.Collections.IList)Call(null, "LegalHands", hand, Eval("9H"), new List<float>())).Cast<object>()
            .Select(h => (List<Vector3>)h.GetType().GetField("cards").GetValue(h)).ToList();
        Assert.Equal(new[] { "JD", "QD", "KD", "2C", "2S" }.Select(c => Cards(c)[0]), legal.Select(c => Assert.Single(c)));
        var opening = ((System.Collections.IList)Call(null, "LegalHands", hand, new Vector4(0, 0, 0, 0), new List<float>())).Cast<object>()
            .Select(h => (List<Vector3>)h.GetType().GetField("cards").GetValue(h)).ToList();
        Assert.Contains(opening, c => c.Count == 5);
        Assert.All(opening, c => Assert.Contains(new Vector3(1, 1, 0), c));

        using var game = Game.Lobby();
        Assert.True(game.Host.Press("btn_Play") && game.Host.Press("1/btn_Level"));
        GamePlayManager gpm = Game.Root<GamePlay>().gamePlay_Manager;
        Assert.True(game.Host.WaitUntil(() => gpm.hasFinishedDrawing, 20));
        Call(gpm, "HandsCheck", hand, new List<Vector3>());
        Func<Transform, bool> lit = t => t.GetComponent<tk2dSprite>().color == Color.white;
        Assert.True(lit(gpm.btn_Pair_Transform) && lit(gpm.btn_Toak_Transform) && lit(gpm.btn_Straight_Transform));
        Assert.True(lit(gpm.btn_Flush_Transform) && lit(gpm.btn_FullHouse_Transform));
        Assert.False(lit(gpm.btn_Foak_Transform) || lit(gpm.btn_SF_Transform) || lit(gpm.btn_Dragon_Transform));
        Call(gpm, "HandsCheck", Cards(Dragon), new List<Vector3>());
        Assert.True(lit(gpm.btn_Dragon_Transform) && lit(gpm.btn_Straight_Transform));
        Assert.False(lit(gpm.btn_Pair_Transform) || lit(gpm.btn_Flush_Transform));
    }
}
