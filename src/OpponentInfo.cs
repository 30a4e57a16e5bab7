/*
 * Opens the opponent card for a leaderboard row. The row's name gives its 1-based rank, and the
 * matching entry of the coin or total-level ranking becomes the opponent shown. Presses during a
 * scene transition are ignored.
 */
using UnityEngine;

public class OpponentInfo : MonoBehaviour
{
    public tk2dButton self_Button;

    private void Start()
    {
        self_Button.viewCamera = Manager.Main_Camera;
        self_Button.ButtonPressedEvent += OnButtonReleased;

        Leaderboard.AddOpponentButtons(self_Button);
    }

    private void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            // For example, a row named "3" gives index 2. A name that is not an integer makes
            // int.Parse throw.
            int index = int.Parse(inputButton.transform.parent.name) - 1;
            JalreToGamble.Ranking currentRanking = JalreToGamble.RankingCoin;
            
            // Any page other than Level keeps the coin ranking set above.
            switch (Leaderboard.Leaderboard_Page)
            {
                case Page.Coin:
                    currentRanking = JalreToGamble.RankingCoin;
                break;
                case Page.Level:
                    currentRanking = JalreToGamble.RankingTotalLevel;
                break;
            }
            
            // The card is hidden first, then given new data and a position offset from the row,
            // and only then does the in-animation start. With Scale 1 and the row at (0, 0), the
            // card sits at (-1.1, 1.69, 0).
            Leaderboard.Self_Obj.SendMessage("SetOpponentObject", "false");
            
            Leaderboard.Opponent_Data = currentRanking.rankingDatas[index];
            Leaderboard.Opponent_Position = new Vector3(inputButton.transform.parent.position.x - 1.1f * GameVariables.Scale, inputButton.transform.parent.position.y + 1.69f * GameVariables.Scale, 0);
            Leaderboard.Self_Obj.SendMessage("OpponentInAnimation");
            
            Opponent.Opponent_Data = currentRanking.rankingDatas[index];
        }
    }
}
