/*
 * Pairs a long id with a Texture2D image.
 */
using UnityEngine;

public class ProfilePics
{
  public ProfilePics()
  {
    // With no arguments, the id starts at -1 and the image at null.
    this.id = -1L;
    this.image = null;
  }

  public ProfilePics(long _id, Texture2D _image)
  {
    this.id = _id;
    this.image = _image;
  }

  public long id { get; set; }

  public Texture2D image { get; set; }
}
