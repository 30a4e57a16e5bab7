using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlayManager : MonoBehaviour
{

    /************************************************************/
    // FUNCTION: SetSpeed sets the game speed to one of three values
    /************************************************************/
    public void SetSpeed()
    {
        // Saved setting 0, 1 or 2 maps to 1.5, 0.5 or 0.05; any other value leaves gameSpeed
        // unchanged.
        if (GameVariables.gameSave.GameSpeed == 0)// value = 0
        {
            gameSpeed = 1.5f;
        }
        else if (GameVariables.gameSave.GameSpeed == 1)// value =1
        {
            gameSpeed = .5f;
        }
        else if (GameVariables.gameSave.GameSpeed == 2)// value =2
        {
            gameSpeed = .05f;
        }
    }
    /************************************************************/
    // generates a list of vectors: 1-13 represent the card number and 1-4 represent the suit
    /************************************************************/
    private void DeckGeneration()
    {
        // Rebuilt from scratch each call, so repeated calls never duplicate cards.
        deck_List = new List<Vector2>();
        for (int i = 1; i < 14; i++)// card numbers 1-13
        {
            // Ranks outer, suits inner: order is (1,1),(1,2),(1,3),(1,4),(2,1)... giving 13 x 4 =
            // 52 cards.
            for (int j = 1; j < 5; j++)// suits
            {
                deck_List.Add(new Vector2(i,j));//cards Ace to 13the king 
            }
        }
    }
}
