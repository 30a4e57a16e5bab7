// Stands in for 2D Toolkit's tk2dSpriteCollectionData: the names of the collection's sprites, which the
// host may lay out; a name not found gives id 0, as in tk2d.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        return 0;
    }
}
