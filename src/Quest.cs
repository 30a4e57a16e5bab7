/// <summary>
/// One daily quest slot of GameSave.questList. A new Quest() is an empty slot flagged for renewal,
/// so Quests.InitQuest replaces it with a generated quest the next time it runs.
/// </summary>
public class Quest
{
  public Quest()
  {
    shouldRenew = true;
  }

  public Quest(int _id, double _currentEXP, double _destEXP, int _questLevel, double _rewards, bool _shouldRenew)
  {
    id = _id;
    currentEXP = _currentEXP;
    destEXP = _destEXP;
    questLevel = _questLevel;
    rewards = _rewards;
    shouldRenew = _shouldRenew;
  }

  /// <summary>Quest 1 to 18; the text key is "Quest_" + id.</summary>
  public int id { get; set; }

  public double currentEXP { get; set; }

  public double destEXP { get; set; }

  /// <summary>Tier 1 to 4: tiers 1 and 2 pay coins, tiers 3 and 4 pay gems.</summary>
  public int questLevel { get; set; }

  public double rewards { get; set; }

  public bool shouldRenew { get; set; }
}
