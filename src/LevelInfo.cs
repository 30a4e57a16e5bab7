/*
 * Describes a level by id, price and condition, each held in an obscured type from the anti-cheat
 * library.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelInfo
{
  public LevelInfo(ObscuredInt _id, ObscuredDouble _price, ObscuredDouble _condition)
  {
    this.levelID = _id;
    this.price = _price;
    this.condition = _condition;
  }

  public ObscuredInt levelID { get; set; }

  public ObscuredDouble price { get; set; }

  public ObscuredDouble condition { get; set; }
}
