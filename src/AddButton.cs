/*
 * Links each assigned invite button to the main camera and registers it with Alliance. On a press,
 * it sends an alliance invite for the uid shown in the button's row. Nothing happens during a
 * scene transition, and a no-internet message is shown when offline.
 */
using UnityEngine;

public class AddButton : MonoBehaviour
{
    private const string INVITE_BUTTON = "btn_Invite";
        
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
                    case INVITE_BUTTON:
                        #region Invite Button

                        // The uid is the text of a "uid" TextMesh under the button's parent. The
                        // row itself (the parent's parent) is stored in
                        // Alliance.InvitedRow_Transform before the request is sent, and
                        // OnInviteAlliance is named as the callback.
                        string uid = inputButton.transform.parent.FindChild("uid").GetComponent<TextMesh>().text;
                        
                        Alliance.InvitedRow_Transform = inputButton.transform.parent.parent;

                        Loading.LoadingAnimation(true);
                        JalreToGamble.InviteAlliance(Manager.Manager_Static, Alliance.Self_Obj, "OnInviteAlliance", uid,
                            new int[] { -200, -500, -501 });
                        #endregion
                        
                        break;
                }                                
            }
            else
                Utilities.Message(Utilities.TextString("Message", "TEXT_ERROR_INTERNET", GameVariables.Language), new string[] { "Submit" }, Message.NoNetwork, null);
        }
    }
}
