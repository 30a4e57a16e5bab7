/// <summary>
/// Avatar frame record whose constructor starts it locked, at level zero, with zero price and an
/// empty id.
/// </summary>
public class AvatarFrame
{
  public AvatarFrame()
  {
    id = string.Empty;
    unlocked = false;
    level = 0;
    price = 0.0;
  }

  public string id { get; set; }

  public bool unlocked { get; set; }

  public int level { get; set; }

  public double price { get; set; }
}
