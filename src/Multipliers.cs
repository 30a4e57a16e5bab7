using System.Collections.Generic;

/// <summary>
/// End-of-round flags of a loser. Each HasMoreThan flag counts when it is above 1, and the score
/// (the cards left) is then doubled, tripled and quadrupled in turn.
/// </summary>
public class LoserMultiplier
{
  public int CardCounts;
  public int HasMoreThan8;
  public int HasMoreThan11;
  public int HasMoreThan13;
}

/// <summary>
/// How the winner's last play finished. A flag counts when it is above 1 and reports an
/// achievement.
/// </summary>
public class WinnerMultiplier
{
  public int LastIsTwo;
  public int LastIsFoak;
  public int LastIsSF;
  public int LastIsFullHouse;
  public int LastIsStraight;
}

/// <summary>
/// The game-over label of a loser multiplier ("MT8", "MT11", "MT13") in the given language.
/// "[cards]" is replaced by the caller with the number of cards left.
/// </summary>
public class MultiplierText
{
  static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]>
  {
    // { EN_US, ZH_TW }
    { "MT8", new string[] { "[cards] cards x2", "[cards]張 x2" } },
    { "MT11", new string[] { "[cards] cards x3", "[cards]張 x3" } },
    { "MT13", new string[] { "[cards] cards x4", "[cards]張 x4" } },
  };

  public MultiplierText(string id, string language)
  {
    string[] texts;
    if (id == null || !Texts.TryGetValue(id, out texts))
    {
      Text = string.Empty;
      return;
    }
    Text = language == "ZH_TW" ? texts[1] : texts[0];
  }

  public string Text { get; private set; }
}
