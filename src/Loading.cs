/*
 * Drives a loading overlay through static members, so other code can show or hide it without
 * holding a reference. Awake copies the serialized Animation and the GameObject into static
 * fields; LoadingAnimation depends on these, so it works only after Awake has run. Showing
 * disables buttons and schedules StartLoading after a 2.5 second delay, while hiding re-enables
 * buttons and plays the exit animation. Start moves the parent to a screen-relative position.
 */
using UnityEngine;
using System.IO;

public class Loading : MonoBehaviour
{
    public tk2dSprite spade_Sprite;
    public tk2dSprite heart_Sprite;
    public tk2dSprite club_Sprite;
    public tk2dSprite diamond_Sprite;

    public Animation self_Anim;

    private Transform resolution_Transform;

    private static bool IsActive;

    public static Animation Self_Anim = null;
    public static GameObject Self_Obj;

    public static void LoadingAnimation(bool shouldPlay)
    {
        // Clears any pending delayed start, so a hide that comes within 2.5 seconds of a show
        // cancels the animation before it begins.
        CocosAction.StopAllActions(Self_Obj);

        if (shouldPlay)
        {
            IsActive = true;
            Utilities.SetAllButtons("false");
            // The call action names StartLoading and passes it the message string after the delay.
            CocosAction.RunAction(Self_Obj, CCSequence.Create(CCDelayTime.Create(2.5f), CCCallFunc.Create(Self_Obj, "StartLoading", "Starting Loading Animation")));
        }

        else
        {
            IsActive = false;
            Utilities.SetAllButtons("true");
            StopLoading();
        }

    }

    void Update()
    {
        // While the overlay is active, the back button is not polled.
        if (!IsActive)
        {
            Utilities.BackButton();
        }
    }

    private void CheckBackButton(string message)
    {
        Utilities.BackButton();
    }

    private void StartLoading(string message)
    {
        JalreTo.DebugLog(message);

        if (!Self_Anim.isPlaying)
        {
            Self_Anim.Play("Loading_Fast");
        }
    }

    public static void StopLoading()
    {
        JalreTo.DebugLog("Loading Stopped");
        CocosAction.StopAllActions(Self_Obj);

        // The exit clip plays only if an animation is running, so hiding before the delay ran
        // leaves the overlay untouched.
        if (Self_Anim.isPlaying)
        {
            Self_Anim.Play("Loading_Out");
        }

    }

    private void Awake()
    {
        // The parent is the object that gets positioned and scaled, not this one.
        resolution_Transform = transform.parent;
            
        Self_Anim=self_Anim;
        
        Self_Obj=gameObject;  

    }

    void Start()
    {
        SceneResolution(resolution_Transform);
    }

    /// <summary>
    /// Turns the target's screen position into a viewport fraction based on a 1136 by 640 layout,
    /// then converts back to world space. A screen x of 568 becomes 0.5. An axis that sits exactly
    /// at 0 is centred at 0.5 instead.
    /// </summary>
    private void SceneResolution(Transform target)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(target.position);

        if (target.position.x != 0 && target.position.y != 0)
        {
            screenPos = new Vector3(screenPos.x / 1136, screenPos.y / 640, 0);
        }

        else if (target.position.x == 0 && target.position.y != 0)
        {
            screenPos = new Vector3(0.5f, screenPos.y / 640, 0);
        }

        else if (target.position.x != 0 && target.position.y == 0)
        {
            screenPos = new Vector3(screenPos.x / 1136, 0.5f, 0);
        }

        else
        {
            screenPos = new Vector3(0.5f, 0.5f, 0);
        }

        screenPos = Camera.main.ViewportToWorldPoint(screenPos);



        // Only x and y come from the conversion; the original z is kept.
        target.position = new Vector3(screenPos.x, screenPos.y, target.position.z);
        target.localScale = new Vector3(GameVariables.Scale, GameVariables.Scale, 1);
    }

}
