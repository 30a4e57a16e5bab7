/*
 * Handles a press on an avatar frame's buy button. An unlocked frame is equipped at once; a locked
 * one brings up a purchase confirmation if the player has enough gems. The frame id is the name of
 * the button's parent and is stored in Purchase.CurrentAvatarFrame first, because the BuyFrame
 * dialog is sent with no arguments of its own.
 */
using UnityEngine;

public class BuyAvatarFrame : MonoBehaviour
{
    public tk2dButton self_Button;
 
    private void Start()
    {
        self_Button.viewCamera = Manager.Main_Camera;
        self_Button.ButtonPressedEvent += OnButtonReleased;

        Purchase.AddBuyButtons(self_Button);
    }

    private void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            string price = inputButton.transform.parent.FindChild("Price").FindChild("Price").GetComponent<TextMesh>().text;
			
			price = price.Replace(",", string.Empty);
		
		    Purchase.CurrentAvatarFrame = inputButton.transform.parent.name;		
		
            double formerPrice = 0;
			
            // The price checked against gems comes from the saved frame list, not from the label.
            // If several entries share the id, the last one wins. If none matches, nothing happens
            // at all, since the second loop finds no match either.
            for (int i = 0; i < GameVariables.gameSave.avatarFrames.Length; i++)
                if (Purchase.CurrentAvatarFrame == GameVariables.gameSave.avatarFrames[i].id)
                    formerPrice = GameVariables.gameSave.avatarFrames[i].price;
			
            for (int i = 0; i < GameVariables.gameSave.avatarFrames.Length; i++)
            {
                if (GameVariables.gameSave.avatarFrames[i].id == Purchase.CurrentAvatarFrame)
                {
                    if (GameVariables.gameSave.avatarFrames[i].unlocked)//Yes
                    {
						// Equipping updates the saved choice, the profile sprite and the shop
						// view, then saves the game.
						GameVariables.gameSave.CurrentAvatarFrame = Purchase.CurrentAvatarFrame;
                  
                        Utilities.ChangeAvatarFrame(Manager.Profile_Sprite, GameVariables.gameSave.CurrentAvatarFrame);

                        Purchase.Self_Obj.SendMessage("AvatarFrameReset");

                        Utilities.SaveGame();
                    }
                    else//No
                    {
                        if (Utilities.HasEnoughGem(formerPrice))
                        {
                            string messageToReplace = Utilities.TextString("Message", "TEXT_NOTICE_DIAMOND_AVATARFRAME", GameVariables.Language);

                            messageToReplace = messageToReplace.Replace("%", Utilities.CurrencyType(formerPrice));
                            Utilities.Message(messageToReplace, new string[] { "No", "Yes" }, Message.BuyFrame, null);
                        }          
						else 
              			     Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language),  new string[] { "Submit" }, Message.NoAction, null);
                    }
                }
            }
        }
    }
}
