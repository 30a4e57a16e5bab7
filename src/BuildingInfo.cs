/// <summary>
/// The saved state of one building (GameSave.buildingList). The numbers are copied from the
/// server's BuildingData, except minLevel and previousLevel, which come from the text table.
/// </summary>
public class BuildingInfo
{
  public BuildingInfo()
  {
    name = string.Empty;
  }

  /// <summary>The building key, which is also the name of its transform in the building strip.</summary>
  public string name;

  public int currentLevel;
  public int minLevel;
  public int maxLevel;
  public int secondLevel;
  public int previousLevel;

  public double currentEffect;
  public double nextEffect;
  public double secondEffect;

  public double upgradeCost;
  public double upgradeSecondCost;
  public double immediateUpgradeCost;
  public double immediateUpgradeSecondCost;

  /// <summary>Times are in seconds.</summary>
  public double upgradeTime;
  public double upgradeSecondTime;
  public double upgradeRemainTime;

  public bool needSync;
  public bool isUpgrading;
  public bool upgraded;

  /// <summary>DateTime.ToBinary of the upgrade's end; 0 means no end time.</summary>
  public long remainDateTime;
}
