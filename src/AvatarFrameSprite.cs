/*
 * Pairs a Unity sprite with a string id, and a new instance has no sprite.
 */
using UnityEngine;

public class AvatarFrameSprite
{
  public AvatarFrameSprite()
  {
    sprite = null;
    id = string.Empty;
  }

  public Sprite sprite { get; set; }

  public string id { get; set; }
}
