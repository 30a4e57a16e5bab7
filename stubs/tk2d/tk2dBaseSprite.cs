// Stands in for 2D Toolkit's sprite classes (tk2dBaseSprite and its kinds): nothing is drawn; a sprite
// keeps its sprite name, colour, sorting order and scale.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    tk2dSpriteDefinition current = new tk2dSpriteDefinition();

    public Color color { get; set; } = Color.white;
    public int SortingOrder { get; set; }
    public Vector3 scale { get; set; } = new Vector3(1, 1, 1);
    public tk2dSpriteDefinition CurrentSprite { get { return current; } }

    public void SetSprite(string spriteName) { current = new tk2dSpriteDefinition { name = spriteName }; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect { get; set; } = new Rect(0, 0, 1, 1);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50, 50);
}
