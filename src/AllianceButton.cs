/*
 * Handles the four buttons on an alliance row: respond, ignore, unfriend and heart upgrade. The
 * switch matches on the pressed button's GameObject name. Presses are dropped during a scene
 * transition, and a no-internet message is shown when offline. Every server call goes through
 * JalreToGamble with Manager.Manager_Static and Alliance.Self_Obj and names a callback method on
 * it, so results come back there rather than to this handler.
 */
using UnityEngine;
using System;
using System.Collections;

public class AllianceButton : MonoBehaviour
{
    private const string RESPOND_BUTTON = "btn_Respond";
    private const string IGNORE_BUTTON = "btn_Ignore";
    private const string UNFRIEND_BUTTON = "btn_Unfriend";
    private const string HEART_BUTTON = "btn_Heart";
        
    public tk2dButton[] buttons;    

    void Start()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].viewCamera = Manager.Main_Camera;
             buttons[i].ButtonPressedEvent += OnButtonReleased;
            
            Alliance.AddAlliesButtons(buttons[i]);
        }
    }

    private void OnButtonReleased(tk2dButton inputButton)
    {
        if (GameVariables.CurrentScene != Scene.Transition)
        {
            if (JalreTo.HasNetwork())
            {
                switch (inputButton.name)
                {
                    case RESPOND_BUTTON:
                        #region Respond Button
                        // Respond and Ignore differ only in the boolean passed to RespondAlliance:
                        // true for Respond, false for Ignore. Both read the uid from the "uid"
                        // TextMesh under the button's parent.
                        string uid = inputButton.transform.parent.FindChild("uid").GetComponent<TextMesh>().text;

                        Loading.LoadingAnimation(true);
                        JalreToGamble.RespondAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnRespondAlliance", uid, true,
                            new int[] { -200, -500, -501 });
                        #endregion
                        break;
                    case IGNORE_BUTTON:
                        #region Ignore Button
                        string ignoreUid = inputButton.transform.parent.FindChild("uid").GetComponent<TextMesh>().text;

                        Loading.LoadingAnimation(true);
                        JalreToGamble.RespondAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnRespondAlliance", ignoreUid, false,
                            new int[] { -200, -500, -501 });
                        #endregion
                        break;
                    case UNFRIEND_BUTTON:
                        #region Unfriend Button
                        // Unlike the other cases, the uid is read from a "uid" child of the button
                        // itself. This is why the Heart case reaches it through the sibling named
                        // btn_Unfriend.
                        string unfriendUid = inputButton.transform.FindChild("uid").GetComponent<TextMesh>().text;

                        // With at least 10 gems, no request is sent here; the player only gets a
                        // No/Yes dialog of type Message.Unfriend that carries the uid. Without
                        // enough gems, a removal trade already pending for this uid is completed
                        // instead. Otherwise the not-enough-diamond message is shown.
                        if (Utilities.HasEnoughGem(10d))
                        {
                            string allianceName = inputButton.transform.parent.parent.FindChild("Backgrounds").FindChild("Name").FindChild("Text").GetComponent<TextMesh>().text;
                            string messageToReplace =Utilities.TextString("Message", "TEXT_ALLIANCE_UNFRIEND", GameVariables.Language);

                            // Every "%" in the localized text is replaced by the alliance name,
                            // read from Backgrounds/Name/Text two levels above the button.
                            messageToReplace = messageToReplace.Replace("%", allianceName);
                            Utilities.Message(messageToReplace, new string[] { "No", "Yes" }, Message.Unfriend, new object[] { unfriendUid });
                        }
                        else if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.RemoveAlliance, unfriendUid))
                        {
                            JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishRemoveAlliance", JalreToGamble.Trade.RemoveAlliance, unfriendUid,
                                new int[] { -200, -500, -501 });
                        }
                        else
                            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language), new string[] { "Submit" }, Message.NoAction, null);
                        #endregion
                        break;
                    case HEART_BUTTON:
                        #region Upgrade Heart Button
                        string upgradeUid = inputButton.transform.parent.FindChild(UNFRIEND_BUTTON).FindChild("uid").GetComponent<TextMesh>().text;
                        // The price is the displayed gem value with thousands separators removed,
                        // so "1,200" becomes "1200" and parses to 1200. Text that still is not an
                        // integer makes int.Parse throw.
                        string upgradeDiamond = inputButton.transform.parent.FindChild("Gem").FindChild("Value").GetComponent<TextMesh>().text;
                        upgradeDiamond = upgradeDiamond.Replace(",", string.Empty);
                        
                        if (Utilities.HasEnoughGem(int.Parse(upgradeDiamond)))
                        {
                            Loading.LoadingAnimation(true);

                            // A pending upgrade trade for this uid is finished instead of starting
                            // a new one. In that branch no gems are deducted.
                            if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeAlliance, upgradeUid))
                            {
                                JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishUpgradeAlliance", JalreToGamble.Trade.UpgradeAlliance, upgradeUid,
                                    new int[] { -200, -500, -501 });
                            }
                            else
                            {
                                Hashtable parameters = new Hashtable();

                                parameters.Add("Price", int.Parse(upgradeDiamond));
                                parameters.Add("Type", "Upgrade");

                                string jsonString = JSON.JsonEncode(parameters);

                                // Gems are subtracted locally before the request is sent. The same
                                // price also goes to the server inside a JSON object with Price
                                // and Type "Upgrade".
                                Utilities.UpdateGem(-int.Parse(upgradeDiamond));
                                JalreToGamble.UpgradeAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnUpgradeAlliance", upgradeUid, jsonString,
                                    new int[] { -200, -500, -501 });
                            }
                        }
                        else if (JalreToGamble.HasUnaccomplishedTrade(JalreToGamble.Trade.UpgradeAlliance, upgradeUid))
                        {
                            JalreToGamble.AccomplishTrade(Manager.Manager_Static, Alliance.Self_Obj, "OnAccomplishUpgradeAlliance", JalreToGamble.Trade.UpgradeAlliance, upgradeUid,
                                new int[] { -200, -500, -501 });
                        }
                        else
                            Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_DIAMOND", GameVariables.Language), new string[] { "Submit" }, Message.NoAction, null);
                        #endregion
                        break;
                }
            }
            else
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }
    }
}
